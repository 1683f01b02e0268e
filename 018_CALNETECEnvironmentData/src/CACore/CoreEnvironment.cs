/*
 * Builds and holds the running environment of a core. The constructor stores the dependencies
 * passed in, copies the throttling settings into the static CoreThrottelingManagement, creates a
 * global subscription listener and registers a mount point with the CoreAdmin. Web-service hosting
 * calls are passed on to the given hoster, and garbage-collection calls to the given collector,
 * which may be null. InitializationReady becomes true at the end of the constructor and false at
 * the start of OnStop. OnStop stops the modules and releases the module environments, the listener
 * and the mount point.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Subscriptions;
using CALNETEC.Update.Shared;
using System;
using System.Diagnostics;

namespace CALNETEC.Environment.Data.CACore
{
    #region CoreEnvironment

    /// <summary>
    /// Die Umgebung eines laufenden Cores: seine dynamische Konfiguration, die Verbindung zur CoreAdmin,
    /// die CoreModule samt ihren Modulumgebungen und der CoreMountPoint, über den die CoreAdmin Aktionen
    /// in den Modulen auslöst. Das Hosten der WebServices übernimmt der übergebene Hoster (der CoreRunner).
    /// </summary>
    public class CoreEnvironment: MarshalByRefObject, ICoreModuleWebServiceHoster, IGCCollector
    {
        private CoreDynamicConfiguration _configuration;
        private MandantenInfo _mandantenInfo;
        private string _runningDir;
        private bool _daemonMode;
        /// <summary>
        /// Only the provider is kept; CoreAdminEnvironmentProxy asks it for the proxy on every
        /// access.
        /// </summary>
        private ICoreAdminEnvironmentProvider _coreAdminEnvironmentProvider;
        private EventLog _eventLog;
        private ICoreCredentialsProvider _credentialsProvider;
        /// <summary>
        /// Does the actual hosting; every ICoreModuleWebServiceHoster member and
        /// GetWebServiceHostingModule delegate to it.
        /// </summary>
        private ICoreModuleWebServiceHoster _webServiceHoster;
        /// <summary>
        /// May be null; DoCollectNow then does nothing and GetSpeicherverbrauch returns -1.
        /// </summary>
        private IGCCollector _gcCollector;

        /// <summary>
        /// Starts empty; OnStop calls its OnStop.
        /// </summary>
        private CoreModuleCollection _coreModules = new CoreModuleCollection();
        private CoreModuleEnvironmentCollection _coreModuleEnvironments;
        private SubscriptionListener _globalSubscriptionListener;
        private CoreMountPoint _mountPoint;
        private bool _initializationReady = false;

        public CoreEnvironment(CoreDynamicConfiguration yConfiguration,
                               MandantenInfo yMandantenInfo,
                               string yRunningDir,
                               bool yDaemonMode,
                               ICoreAdminEnvironmentProvider yCoreAdminEnvironmentProvider,
                               EventLog yEventLog,
                               ICoreCredentialsProvider yCredentialsProvider,
                               ICoreModuleWebServiceHoster yWebServiceHoster,
                               IGCCollector yGCCollector)
        {
            _configuration = yConfiguration;
            _mandantenInfo = yMandantenInfo;
            _runningDir = yRunningDir;
            _daemonMode = yDaemonMode;
            _coreAdminEnvironmentProvider = yCoreAdminEnvironmentProvider;
            _eventLog = yEventLog;
            _credentialsProvider = yCredentialsProvider;
            _webServiceHoster = yWebServiceHoster;
            _gcCollector = yGCCollector;

            // Created after all fields are assigned, because the collection receives this
            // environment.
            _coreModuleEnvironments = new CoreModuleEnvironmentCollection(this);

            // Throtteling gemäß Serverkonfiguration
            CoreThrottelingManagement.Active = _configuration.ThrottelingActive;
            // CoreThrottelingManagement is static, so these settings apply to the whole process,
            // and each new CoreEnvironment overwrites them.
            CoreThrottelingManagement.MaximumEnvironmentAccessesPerHour = _configuration.ThrottelingMaximumAccessesPerHour;

            // Built from the CoreAdmin proxy, so the provider must already deliver a proxy during
            // construction.
            _globalSubscriptionListener = new SubscriptionListener(this.CoreAdminEnvironmentProxy, Guid.Empty, Guid.Empty, false, 0, 0);

            // Den MountPoint bei der CoreAdmin anmelden, damit sie Aktionen in den Modulen auslösen kann.
            _mountPoint = new CoreMountPoint(this);
            // A failed registration is only logged. Construction goes on and InitializationReady
            // still becomes true, so the core then runs without a registered mount point.
            try
            {
                this.CoreAdminEnvironmentProxy.CoreMountPointManager.RegisterMountPoint(_credentialsProvider.MyOwnCredentials.CoreName, _mountPoint);
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("COREENVIRONMENT: Der CoreMountPoint konnte nicht registriert werden:\r\n{0}", new ExceptionInfo(ex));
            }

            // Set only after every setup step, including a registration that failed.
            _initializationReady = true;
            DebugLog.WriteLine("COREENVIRONMENT: Konstruktor aufgerufen...");
        }

        public CoreDynamicConfiguration Configuration
        {
            get { return _configuration; }
        }

        public ICoreAdminEnvironment CoreAdminEnvironmentProxy
        {
            // Read through the provider each time, so a proxy the provider replaces is picked up
            // without changes here.
            get { return _coreAdminEnvironmentProvider.CoreAdminEnvironmentProxy; }
        }

        public CoreModuleCollection CoreModules
        {
            get { return _coreModules; }
        }

        public CoreModuleEnvironmentCollection CoreModuleEnvironments
        {
            get { return _coreModuleEnvironments; }
        }

        public SubscriptionListener GlobalSubscriptionListener
        {
            get { return _globalSubscriptionListener; }
        }

        /// <summary>
        /// Liefert true, wenn der Core im DaemonMode läuft.
        /// </summary>
        public bool DaemonMode
        {
            get { return _daemonMode; }
        }

        /// <summary>
        /// true, sobald die Umgebung aufgebaut ist und bis sie gestoppt wird.
        /// </summary>
        public bool InitializationReady
        {
            get { return _initializationReady; }
        }

        /// <summary>
        /// Die für diesen Core registrierten Server-PlugIns des angefragten Typs, ermittelt von der CoreAdmin.
        /// </summary>
        public PlugInDefinitionAttribute[] GetRegisteredServerPlugIns(string yRequestedType)
        {
            // Passes this core's own credentials, so the CoreAdmin answers for this core.
            return this.CoreAdminEnvironmentProxy.GetRegisteredServerPlugIns(_credentialsProvider.MyOwnCredentials, yRequestedType);
        }

        /// <summary>
        /// Das CoreModul, das einen WebService für die Url hostet, oder null.
        /// </summary>
        public CoreModuleBase GetWebServiceHostingModule(Uri yUrl)
        {
            // Returns the first module, in collection order, for which the hoster reports a host
            // for the Url. It returns null when no module matches or the collection is empty.
            foreach (CoreModuleBase module in _coreModules)
            {
                if (_webServiceHoster.ContainsServiceHostForUrl(module, yUrl))
                {
                    return module;
                }
            }
            return null;
        }

        public bool ContainsServiceHostForUrlString(string yUrlString)
        {
            // The string is converted with CoreAdminDynamicConfiguration.ConvertUriString before
            // the lookup.
            return GetWebServiceHostingModule(CoreAdminDynamicConfiguration.ConvertUriString(yUrlString)) != null;
        }

        public int DetermineThrottelingWaitStateMS()
        {
            // Both throttling members go to the static CoreThrottelingManagement and so share its
            // state with every other user in the process.
            return CoreThrottelingManagement.CalcCurrentThrottelingSleepTimeMS();
        }

        public void RegisterCentralAccessForThrotteling()
        {
            CoreThrottelingManagement.HandleThrottelingAccess();
        }

        /// <summary>
        /// Stoppt die CoreModule und gibt Modulumgebungen, SubscriptionListener und MountPoint frei.
        /// </summary>
        public void OnStop()
        {
            // Cleared first, so callers that check InitializationReady see the environment as
            // stopped while the teardown runs.
            _initializationReady = false;

            // Modules are stopped before their environments are disposed.
            _coreModules.OnStop();
            _coreModuleEnvironments.Dispose();

            if (_globalSubscriptionListener != null)
            {
                try
                {
                    // An error while disposing the listener is logged and swallowed, so the mount
                    // point below is still released. The field is set to null in either case.
                    _globalSubscriptionListener.Dispose();
                }
                catch (Exception ex)
                {
                    DebugLog.WriteLine("COREENVIRONMENT: Fehler beim Freigeben des SubscriptionListeners:\r\n{0}", new ExceptionInfo(ex));
                }
                _globalSubscriptionListener = null;
            }

            // Nulling the listener and mount point lets a later OnStop skip them.
            if (_mountPoint != null)
            {
                _mountPoint.Dispose();
                _mountPoint = null;
            }
        }

        #region ICoreModuleWebServiceHoster Members

        public bool ContainsServiceHostForUrl(CoreModuleBase yCoreModule, Uri yUrl)
        {
            // Returns the same answer GetWebServiceHostingModule uses, since both ask the same
            // hoster.
            return _webServiceHoster.ContainsServiceHostForUrl(yCoreModule, yUrl);
        }

        public bool StartHostingWebServices(CoreModuleBase yCoreModule, WebServiceInfo[] yWebServiceInfos, Version yWebServiceVersion, Type yWebServiceType, Type yContractType)
        {
            return _webServiceHoster.StartHostingWebServices(yCoreModule, yWebServiceInfos, yWebServiceVersion, yWebServiceType, yContractType);
        }

        public bool StartHostingWebServices(CoreModuleBase yCoreModule, WebServiceInfo[] yWebServiceInfos, Version yWebServiceVersion, Func<string[]> yMultiTargetGetter, Func<string, object> yWebServiceGetter, Type yContractType)
        {
            return _webServiceHoster.StartHostingWebServices(yCoreModule, yWebServiceInfos, yWebServiceVersion, yMultiTargetGetter, yWebServiceGetter, yContractType);
        }

        public WebServiceInfo GetWebServiceInfoForUrl(CoreModuleBase yCoreModule, Uri yUrl)
        {
            return _webServiceHoster.GetWebServiceInfoForUrl(yCoreModule, yUrl);
        }

        public Version GetWebServiceVersionForUrl(CoreModuleBase yCoreModule, Uri yUrl)
        {
            return _webServiceHoster.GetWebServiceVersionForUrl(yCoreModule, yUrl);
        }

        #endregion ICoreModuleWebServiceHoster Members

        #region IGCCollector Members

        public void DoCollectNow(GCCollectorOptions yOptions)
        {
            if (_gcCollector != null)
                _gcCollector.DoCollectNow(yOptions);
        }

        public long GetSpeicherverbrauch()
        {
            if (_gcCollector != null)
                return _gcCollector.GetSpeicherverbrauch();
            // -1 signals that no collector is available, so no memory figure can be given.
            return -1;
        }

        #endregion IGCCollector Members
    }

    #endregion CoreEnvironment
}
