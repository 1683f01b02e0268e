using System;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;

using CALNETEC.Infos;

using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin;
using CALNETEC.Environment.Data.Admin.Locking;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.Session;

using CALNETEC.Globalization.Remoting;
using CALNETEC.Globalization.Remoting.Messages;


using CALNETEC.Update.Shared;

namespace CALNETEC.CAClient.Remoting.Client
{
    /// <summary>
    /// Die CoreClientEnvironment ist stellt eine abstrakte Schnittstelle zum Server-Dienst zur verfügung.
    /// </summary>
    public class CoreClientEnvironment : MarshalByRefWithLifetimeManagement, IInfoNamespaceProviderProvider, ILockManagerProvider, ILockSessionManagerProvider, ICAEventlogManagerProvider, IClientPluginProvider, INamedClassesManagerProvider
    {
        /// <summary>
        /// Alter der gespeicherten InfoNamespaceProvider in Minuten
        /// (läuft der in den Minuten ab, wird er nicht mehr aus dem Cache verwendet)
        /// </summary>
        private const int MaximumInfoNamespaceProviderCacheAgeMinutes = 3;
        
        /// <summary>
        /// Die ApplicationInfos.
        /// </summary>
        private ApplicationInfo _applicationInfo = ApplicationInfo.UndefinedApplication;
        /// <summary>
        /// Die LanguageCultures.
        /// </summary>
        private string _languageCulture = string.Empty;

        /// <summary>
        /// Der MessageManagerClient.
        /// </summary>
        private MessageManagerClient _obsoleteMessageManagerClient = null;

        /// <summary>
        /// Der _infoNamespaceProvider.
        /// </summary>
        private IInfoNamespaceProvider _cachedInfoNamespaceProvider = null;
        /// <summary>
        /// Datum des letzten _infoNamespaceProvider.
        /// </summary>
        private DateTime _cachedInfoNamespaceProviderDateTime = DateTime.MinValue;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="CoreClientEnvironment" /> Klasse.
        /// </summary>
        internal CoreClientEnvironment()
        {
            // The constructor only registers this instance with CAEventLog when no event log
            // manager provider is connected yet, so the first environment created keeps that role.
            DebugLog.WriteLine("CORECLIENTENVIRONMENT wurde erzeugt.");

            if (!CAEventLog.Connected)
            {
                CAEventLog.SetEventLogManagerProvider(this);
            }
        }

        /// <summary>
        /// Gibt die von dieser Instanz verwendeten Ressourcen frei.
        /// </summary>
        /// <param name="yInDispose">if set to <c>true</c> [y in dispose].</param>
        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);

            // Close runs after the base dispose; it currently returns at once, so the order
            // matters only if Close gains work that needs the base state.
            Close();

            DebugLog.WriteLine("CORECLIENTENVIRONMENT wurde zerstört !!!");
        }

        internal event ClientConnectionParametersRequestDelegate RequestForClientConnectionParameters;

        internal ClientConnectionParameters ConnectionParameters
        {
            get
            {
                // Every property below re-raises this event on each access; it throws
                // NullReferenceException when no handler is attached, and there is no caching of
                // the parameters themselves.
                return RequestForClientConnectionParameters();
            }
        }

        /// <summary>
        /// The SessionID is used intermal to make it possible for each user to recognize their server-connection
        /// </summary>
        public System.Guid SessionId
        {
            get
            {
                // Read fresh from the connection parameters each time, so it follows whichever
                // ClientInfosProvider the handler returns now.
                return ConnectionParameters.ClientInfosProvider.ClientSessionId;
            }
        }

        #region IInfoNamespaceProviderProvider Member
        
        /// <summary>
        /// Die Infos.
        /// </summary>
        public IInfoNamespaceProvider Infos
        {
            get
            {
                // The cached provider is fetched for the current OrganizationalUnitID; changing
                // that ID through the setter clears the cache.
                if (_cachedInfoNamespaceProvider == null)
                {
                    _cachedInfoNamespaceProvider = ConnectionParameters.LoginToClientNamespaceProviderProvider.GetInfos(OrganizationalUnitID);
                    _cachedInfoNamespaceProviderDateTime = DateTime.Now;
                }
                else
                {
                    // Entries older than MaximumInfoNamespaceProviderCacheAgeMinutes are dropped;
                    // with 3 minutes, a provider cached at 10:00 is refetched on the first access
                    // after 10:03.
                    if (_cachedInfoNamespaceProviderDateTime < DateTime.Now.AddMinutes(-CoreClientEnvironment.MaximumInfoNamespaceProviderCacheAgeMinutes))
                    {
                        _cachedInfoNamespaceProvider = null;
                        // Recursion after clearing the cache goes through the null branch, which
                        // fetches anew and returns without further checks, so it recurses at most
                        // once.
                        return Infos;
                    }
                    // A failed or throwing CheckConnection is treated as a dead remote proxy; any
                    // exception is swallowed and the provider is fetched again.
                    try
                    {
                        if (!_cachedInfoNamespaceProvider.CheckConnection())
                        {
                            _cachedInfoNamespaceProvider = null;
                            return Infos;
                        }
                    }
                    catch
                    {
                        _cachedInfoNamespaceProvider = null;
                        return Infos;
                    }
                }
                // The field is not synchronized, so concurrent callers can each fetch and
                // overwrite the cache.
                return _cachedInfoNamespaceProvider;
            }
        }

        /// <summary>
        /// Die LocalizedCaptions.
        /// </summary>
        public ILocalizedCaptionManager LocalizedCaptions
        {
            get
            {
                return ConnectionParameters.CaptionManager;
            }
        }

        /// <summary>
        /// Die MessageManager.
        /// </summary>
        public MessageManagerClient MessageManagerClient
        {
            get
            {
                // Created once on first use and then kept for the lifetime of this instance, even
                // if the connection parameters later return a different MessageManager.
                if (_obsoleteMessageManagerClient == null)
                {
                    _obsoleteMessageManagerClient = new MessageManagerClient(ConnectionParameters.MessageManager);
                }
                return _obsoleteMessageManagerClient;
            }
        }
        
        /// <summary>
        /// Die ApplicationInfo.
        /// </summary>
        public ApplicationInfo ApplicationInfo
        {
            get
            {
                return ConnectionParameters.ClientInfosProvider.ApplicationInfo;
            }
        }

        /// <summary>
        /// Die UserInfo.
        /// </summary>
        public User UserInfo
        {
            get
            {
                return ConnectionParameters.ClientInfosProvider.UserInfo;
            }
        }

        /// <summary>
        /// Die LanguageCulture.
        /// </summary>
        public string LanguageCulture
        {
            get
            {
                return ConnectionParameters.ClientInfosProvider.LanguageCulture;
            }
        }

        /// <summary>
        /// Die MandantenInfo.
        /// </summary>
        public MandantenInfo MandantenInfo
        {
            get
            {
                return ConnectionParameters.ClientInfosProvider.MandantenInfo;
            }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Close die CoreClient-Verbindung.
        /// </summary>
        public void Close()
        {
            return;
        }

        #endregion

        /// <summary>
        /// Der OrganizationalUnitID.
        /// </summary>
        public System.Guid OrganizationalUnitID
        {
            get
            {
                return ConnectionParameters.ClientInfosProvider.OrganizationalUnitID;
            }
            set
            {
                // The setter writes through to the shared ClientInfosProvider, so it changes the
                // unit for every consumer of those parameters, not just this environment.
                ConnectionParameters.ClientInfosProvider.OrganizationalUnitID = value;
                _cachedInfoNamespaceProvider = null;
            }
        }

        #region IClientPluginProvider-Members

        /// <summary>
        /// Gets the registered client plug ins.
        /// </summary>
        /// <param name="yRequestedType">Type of the y requested.</param>
        /// <returns>PlugInDefinitionAttribute[].</returns>
        public PlugInDefinitionAttribute[] GetRegisteredClientPlugIns(string yRequestedType)
        {
            // The session id is read from the same connection parameters, so the lookup is scoped
            // to the current client session.
            return ConnectionParameters.ClientPlugIns.GetRegisteredClientPlugIns(yRequestedType, ConnectionParameters.ClientInfosProvider.ClientSessionId);
        }

        /// <summary>
        /// Gets the CAWatcher.
        /// </summary>
        public ICAWatcher CAWatcher
        {
            get
            {
                return ConnectionParameters.CAWatcher;
            }
        }

        #endregion
        #region LockManager
        /// <summary>Die LockManager-Schnittstelle (nur Servereigen)</summary>
        public ILockManager LockManager
        {
            get
            {
                return ConnectionParameters.LockManager;
            }
        }
        #endregion
        #region LockSessionManager
        /// <summary>Die LockSessionManager-Schnittstelle (nur Servereigen)</summary>
        public ILockSessionManager LockSessionManager
        {
            get
            {
                return ConnectionParameters.LockSessionManager;
            }
        }
        #endregion
        #region EventLogManager
        /// <summary>Die EventLogManager-Schnittstelle (nur Servereigen)</summary>
        public ICAEventlogManager EventLogManager
        {
            get
            {
                return ConnectionParameters.EventLogManager;
            }
        }
        #endregion

        #region INamedClassesManagerProvider-Members

        /// <summary>
        /// Explicit implementation: reachable only through an INamedClassesManagerProvider
        /// reference.
        /// </summary>
        INamedClassesManager INamedClassesManagerProvider.NamedClassesManager
        {
            get
            {
                return ConnectionParameters.NamedClassesManagerProvider.NamedClassesManager;
            }
        }

        #endregion
    }
}
