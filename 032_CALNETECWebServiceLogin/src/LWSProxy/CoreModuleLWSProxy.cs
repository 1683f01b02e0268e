/*
 * Runs the login web service in this process while the login logic lives behind remoting proxies
 * reached through the configured core admin URLs. Start builds a LoginWebServiceHost and registers
 * this module as LoginWebService's reactor provider, so every web call resolves its reactor
 * through LoginWSReactor and then the LoginWSReactorProvider property. Each proxy property first
 * runs HandleReconnectToProxyAtCoreAdminUrl, which keeps a working cached proxy or finds a new
 * one. Stop disposes the host and disconnects the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.Data.Admin.WebService;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Common.Exceptions;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Web.Remoting.WebService;
using CALNETEC.Common;

namespace CALNETEC.WebService.Login.LWSProxy
{
    public class CoreModuleLWSProxy : CoreModuleBase, IWebServiceAnchor, CALNETEC.Common.Net.IRemoteManager, ILoginWebServiceReactorProvider
    {
        private LoginWebServiceHost _lwsHost;
        private ILoginManager _loginManagerProxy;
        private ILoginWebServiceReactorProvider _loginWSReactorProvider;
        private IWebServiceAnchor _loginWSAnchor;

        public CoreModuleLWSProxy()
        {
        }

        public ILoginManager LoginManagerProxy
        {
            get
            {
                // Every read re-checks the cached proxy, so a dropped core admin connection is
                // replaced on the next access. The result is null when no URL answered.
                HandleReconnectToProxyAtCoreAdminUrl<ILoginManager>(ref _loginManagerProxy, "LoginRemoteService");
                return _loginManagerProxy;
            }
        }

        public IWebServiceAnchor LoginWSAnchor
        {
            get
            {
                HandleReconnectToProxyAtCoreAdminUrl<IWebServiceAnchor>(ref _loginWSAnchor, "LoginWSAnchor");
                return _loginWSAnchor;
            }
        }

        public ILoginWebServiceReactorProvider LoginWSReactorProvider
        {
            get
            {
                HandleReconnectToProxyAtCoreAdminUrl(ref _loginWSReactorProvider, "LoginWSReactorProvider");
                return _loginWSReactorProvider;
            }
        }

        /// <summary>
        /// Leaves yProxyField as it is when it is non-null and its CheckConnection returns true. A
        /// null field, a false result or an exception from the check all start a new search. The
        /// search clears the field first and walks the core admin URLs in order, keeping the first
        /// proxy whose CheckConnection returns true. For URLs A and B where A throws and B answers,
        /// A is logged and skipped and B's proxy is stored. If neither answers, or the list is
        /// empty, the field ends as null rather than holding the broken proxy.
        /// </summary>
        private void HandleReconnectToProxyAtCoreAdminUrl<T>(ref T yProxyField, string yDescription)
            where T : class, CALNETEC.Common.Net.IRemoteManager
        {
            SessionCallContext ctx = SessionCallContext.GetCurrent();
            bool reConnectionRequired = false;
            try
            {
                if (yProxyField == null)
                {
                    reConnectionRequired = true;
                }
                else
                {
                    if (yProxyField.CheckConnection() == false)
                    {
                        reConnectionRequired = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("CoreModuleLWSProxy: Fehler bei Zugriff auf vorhandenen Proxy für {0}, initiiere neue Verbindung: {1}",
                    new object[] { yDescription, new ExceptionInfo(ex) });
                reConnectionRequired = true;
            }

            if (reConnectionRequired == true)
            {
                yProxyField = null;
                foreach (String coreAdminUrl in CoreEnvironment.Configuration.CoreAdminUrls)
                {
                    try
                    {
                        DebugLog.WriteLine("Verbinde zum {0} über Url {1}...", new object[] { yDescription, coreAdminUrl });
                        // Activator.GetObject only builds a remoting proxy for the URL. The
                        // CheckConnection call below is the first real round trip that proves the
                        // URL works.
                        T newProxy = (T)Activator.GetObject(typeof(T), coreAdminUrl);
                        if (newProxy != null && newProxy.CheckConnection() == true)
                        {
                            DebugLog.WriteLine("Verbindung mit {0} über Url {1} erfolgreich.", new object[] { yDescription, coreAdminUrl });
                            yProxyField = newProxy;
                        }
                        else
                        {
                            yProxyField = null;
                            DebugLog.WriteLine("Verbindung mit {0} über Url {1} NICHT erfolgreich!",
                                    new object[] { yDescription, coreAdminUrl });
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugLogE.WriteLine("Fehler beim Verbinden zum CoreAdmin-{0} über Url {1}: {2}",
                            new object[] { yDescription, coreAdminUrl, new ExceptionInfo(ex) });
                        yProxyField = null;
                    }
                    if (yProxyField != null)
                    {
                        break;
                    }
                }
            }
        }

        public override void Start()
        {
            // A second Start while a host exists does nothing.
            if (_lwsHost == null)
            {
                _lwsHost = new LoginWebServiceHost(this);
                // Registering before the URLs open means a call that arrives right after opening
                // already finds a reactor provider.
                LoginWebService.ConnectToReactorProvider(this, _lwsHost);
                // Opens the portal's URLs that GetWSIsToHost names.
                _lwsHost.HandleConfigChanged();
            }
        }

        protected override void Stop()
        {
            if (_lwsHost != null)
            {
                _lwsHost.Dispose();
            }
            _lwsHost = null;
            // After this, LoginWebService.Reactor returns null until the next Start.
            LoginWebService.Disconnect();
        }

        #region IWebServiceAnchor Members

        public CALNETEC.Environment.Data.Configuration.Dynamic.WebServiceInfo[] GetWSIsToHost()
        {
            List<WebServiceInfo> retval = new List<WebServiceInfo>();
            foreach (WebServiceInfo wsi in CoreEnvironment.Configuration.WebServiceInfos)
            {
                // This is an exact, case-sensitive match on the type name. When no configured
                // entry matches, an empty array is returned.
                if (wsi.WebServiceTypeName == "CALNETEC Engine Login Portal")
                    retval.Add(wsi);
            }
            return retval.ToArray();
        }

        public bool ValidateUserNamePasswordWebServiceTransport(string yUserName, string yPassword, CALNETEC.Environment.Data.Configuration.Dynamic.WebServiceInfo yCalledWebService)
        {
            return LoginWSAnchor.ValidateUserNamePasswordWebServiceTransport(yUserName, yPassword, yCalledWebService);
        }

        public bool CheckConnection()
        {
            // Both remote proxies must answer. The && skips the login manager check when the
            // anchor check fails, and each getter may reconnect first.
            return
                LoginWSAnchor.CheckConnection() &&
                LoginManagerProxy.CheckConnection();
        }
        #endregion

        #region IWebServiceReactorProvider Members

        ILoginWebServiceReactor ILoginWebServiceReactorProvider.LoginWSReactor
        {
            // Reading LoginWSReactorProvider runs the reconnect check each time. So every web call
            // that resolves its reactor through this module can move to another core admin URL.
            get { return LoginWSReactorProvider.LoginWSReactor; }
        }

        #endregion

        /// <summary>
        /// Calls made through the IRemoteManager interface get true without contacting any remote
        /// proxy, unlike the public CheckConnection above.
        /// </summary>
        bool CALNETEC.Common.Net.IRemoteManager.CheckConnection()
        {
            return true;
        }
    }
}
