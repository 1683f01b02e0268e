/*
 * Forwards every ICoreMountPoint call to a wrapped mount point, and answers false or null once the
 * wrapped reference is gone.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using System;

namespace CALNETEC.Environment.Data.CACore
{
    [Serializable]
    public class CoreMountPointWrapper: MarshalByRefWithLifetimeManagement, ICoreMountPoint
    {
        private ICoreMountPoint _cmp;

        public CoreMountPointWrapper(ICoreMountPoint yCMP)
        {
            this._cmp = yCMP;
        }

        /// <summary>
        /// After the base Dispose the reference is dropped, so later calls take the fallbacks.
        /// </summary>
        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            this._cmp = null;
        }

        public bool CheckConnection()
        {
            // ?? false turns a missing target into false.
            return _cmp?.CheckConnection() ?? false;
        }

        public ActionResult PerformAction(string yCoreModuleName, CoreModuleActionArgs yParameters,
                                          ExceptionListener yListener)
        {
            // Returns null rather than an empty result when nothing is wrapped.
            return _cmp?.PerformAction(yCoreModuleName, yParameters, yListener);
        }

        public bool IsWebServiceHosted(string yUrlString)
        {
            return _cmp?.IsWebServiceHosted(yUrlString) ?? false;
        }

        public WebServiceInfo GetCoreWebServiceInfoForUrl(Uri yUrl)
        {
            return _cmp?.GetCoreWebServiceInfoForUrl(yUrl);
        }

        public Version GetWebServiceVersionForUrlString(string yUrlString)
        {
            return _cmp?.GetWebServiceVersionForUrlString(yUrlString);
        }

        public Version GetWebServiceVersionForExpandedUrl(Uri yUrl)
        {
            return _cmp?.GetWebServiceVersionForExpandedUrl(yUrl);
        }
    }
}
