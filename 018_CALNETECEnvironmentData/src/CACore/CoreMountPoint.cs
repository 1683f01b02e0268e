/*
 * Entry point that exposes one core environment to callers: it reports readiness, dispatches
 * actions to core modules by name, and answers web service URL queries through whichever module
 * hosts the URL.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using System;

namespace CALNETEC.Environment.Data.CACore
{
    public class CoreMountPoint: MarshalByRefWithLifetimeManagement, ICoreMountPoint
    {
        private CoreEnvironment _coreEnvironment;

        public CoreMountPoint(CoreEnvironment yCEnv)
        {
            _coreEnvironment = yCEnv;
        }

        /// <summary>
        /// True once the core environment reports InitializationReady.
        /// </summary>
        public bool CheckConnection()
        {
            return _coreEnvironment.InitializationReady;
        }

        /// <summary>
        /// Looks the module up through the case-insensitive CoreModules indexer; an unknown name
        /// yields Success false with an explanatory message. Exceptions go to yListener, and the
        /// result created at the start is returned.
        /// </summary>
        public ActionResult PerformAction(string yCoreModuleName, CoreModuleActionArgs yParameters,
                                          ExceptionListener yListener)
        {
            ActionResult results = new ActionResult();
            try
            {
                CoreModuleBase module = _coreEnvironment.CoreModules[yCoreModuleName];
                if (module != null)
                {
                    results = module.PerformCoreModuleAction(yParameters, yListener);
                }
                else
                {
                    results.Message =
                        String.Format("Das CoreModul mit dem Namen {0} konnte nicht gefunden werden.",
                                      yCoreModuleName);
                    results.Success = false;
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return results;
        }

        /// <summary>
        /// Passes the raw string straight to the core environment.
        /// </summary>
        public bool IsWebServiceHosted(string yUrlString)
        {
            return _coreEnvironment.ContainsServiceHostForUrlString(yUrlString);
        }

        /// <summary>
        /// Null when no module hosts the URL or when the lookup throws, in which case the error is
        /// only logged.
        /// </summary>
        public WebServiceInfo GetCoreWebServiceInfoForUrl(Uri yUrl)
        {
            WebServiceInfo wsi = null;

            try
            {
                CoreModuleBase module = _coreEnvironment.GetWebServiceHostingModule(yUrl);
                if (module != null)
                {
                    wsi = module.GetWebServiceInfoForUrl(yUrl);
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
            }

            return wsi;
        }

        /// <summary>
        /// Expands the string with CoreAdminDynamicConfiguration.ConvertUriString before the
        /// lookup, unlike IsWebServiceHosted, which passes the raw string on.
        /// </summary>
        public Version GetWebServiceVersionForUrlString(string yUrlString)
        {
            Uri url = CoreAdminDynamicConfiguration.ConvertUriString(yUrlString);
            return GetWebServiceVersionForExpandedUrl(url);
        }

        /// <summary>
        /// Null when no module hosts the URL or when an exception was logged.
        /// </summary>
        public Version GetWebServiceVersionForExpandedUrl(Uri yUrl)
        {
            Version wsi = null;

            try
            {
                CoreModuleBase module = _coreEnvironment.GetWebServiceHostingModule(yUrl);
                if (module != null)
                {
                    wsi = module.GetWebServiceVersionForUrl(yUrl);
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
            }

            return wsi;
        }
    }
}
