/*
 * Builds and wires together the server-side admin managers around one set of SQL connection data:
 * subscriptions, keep-alive, locks, client sessions, the info store, users, licensing,
 * authentication, scheduling, function rights and security. The constructor creates them in
 * dependency order and often passes this instance as their provider, so every manager reaches the
 * others through this object. Callers construct it, then call
 * InitializeActiveComponentsAndEnsurePrincipals to configure and start the background components,
 * and finally call StopActiveAndTimedComponents to stop them. Lock-drop and session-close events
 * are routed into the subscription manager. The constructor also registers this instance with the
 * static NamedClasses and CAEventLog hooks.
 */
using System;
using System.Data.SqlClient;
using CALNETEC.Common.SQL;
using CALNETEC.Common;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Update;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Admin.Scheduling20;
using CALNETEC.Environment.Admin.Configuration;
using CALNETEC.Environment.Session;
using CALNETEC.Environment.Locking;
using CALNETEC.Environment.Data.Admin.Locking;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Infos.Store;
using CALNETEC.Infos;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Subscriptions;
using CALNETEC.Environment.Admin.Users;
using CALNETEC.Environment.Admin.Licensing;
using CALNETEC.Environment.Admin.Authentication;
using CALNETEC.Environment.Admin.KeepAlive;
using CALNETEC.Environment.Admin.EventLog;
using CALNETEC.Globalization.Messages;
using CALNETEC.Globalization.Remoting.Messages;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.Admin.Users;
using CALNETEC.Environment.Data.Admin.Licensing;
using System.Diagnostics;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.FRD;
using CALNETEC.FRD.Data;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Environment.Admin.CACore;
using CALNETEC.Environment.Admin.Imaging;
using CALNETEC.Environment.Infos;
using CALNETEC.Security;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Environment.Data.Internet;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Security.Shared;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.Environment.Environment
{
	/// <summary>
	/// Derives from MarshalByRefObject, so callers in another application domain work through a
	/// proxy to this one instance. Many interfaces are implemented explicitly and map to the same
	/// field. For example, ICoreAdminEnvironment.FunctionRightManager,
	/// IFunctionRightManagerProvider.FunctionRightManager and
	/// ISecurityManagerProvider.SecurityManager all return _securityManager.
	/// </summary>
	public class CoreAdminEnvironment : MarshalByRefObject, IWorkstationIdTeller,
		ISubscriptionManagerProvider, ICoreAdminEnvironment, ICorePlugInManager,
		IFunctionRightDefinitionManagerProvider, ISecurityManagerProvider, ITransactionManagerProvider,
		ILockManagerProvider, ILockSessionManagerProvider, ILizenzManagerProvider, INamedClassesManagerProvider,
		IInternetTrafficManagerProvider, IFunctionRightManagerProvider, ICAEventlogManagerProvider, ISessionManagerProvider, IMasterSecurityManagerDataRetrieverProvider, IBaseSecurityManagerDataRetrieverProvider, ISecurityItemResolver, ISubscriptionManagerEnvironment
	{

		#region Attribute

		private SqlServerConnectionData _connectionData;
		private UpdateManager _updateManager;
		private ICoreAdminDynamicConfigProvider _dynamicConfigProvider;
		private DBConnectionManager _dbcManager;
		private EventLog _eventLog;
		private ICorePlugInManagerProvider _corePlugInManagerProvider;
		private ScheduleManager _scheduleManager;
		private ClientSessionManager _sessionManager;
		private LockManager _lockManager;
		private InfoStore _infoStore;
		private InfoManager _infoManager;
		private SubscriptionManager _subscriptionManager;
		private UserManager _userManager;
		private LizenzManager _lizenzManager;
		private CoreDynamicConfigurationManager _coreConfigManager;
		private CoreAdminDynamicConfigurationManager _coreAdminConfigManager;
		private ClientSessionGarbageCollector _clientSessionGarbageCollector;
		private AuthenticationManager _authenticationManager;
		private KeepAliveManager _keepAliveManager;
		private MessageManager _messageManager;
		private MandantCoreAssignmentManager _mandantCoreAssignmentManager;
		private CAEventLogManager _caEventLogManager;
		private CoreMountPointManager _coreMountPointManager;
		private ICoreInstallationManagerProvider _cimPro;
		private MandantImageManager _mandantenImageManager;
		private NamespaceProviderManager _namespaceProviderManager;
		private NamedClassManager _namedClassesManager;
		private TransactionManager _transactionManager;
		private FunctionRightDefinitionManager _frdManager;
		private SecurityManager _securityManager;
		/// <summary>
		/// Stays null when none of the three constructor collaborators implements
		/// IInternetTrafficManagerProvider; INetTrafficManager then returns null.
		/// </summary>
		private IInternetTrafficManagerProvider _inetTrafficProvider;
		/// <summary>
		/// The only manager created at field initialisation rather than in the constructor; it
		/// takes no dependencies from this class.
		/// </summary>
		private ManagerProvider _wellKnownManagers = new ManagerProvider();
		/// <summary>
		/// Optional; it is handed to CoreDynamicConfigurationManager even when it is null.
		/// </summary>
		private ICoreDynamicConfigurationRefiner _refiner;

		#endregion


		/// <summary>
		/// The order of the assignments below is required, because each manager receives objects
		/// created before it. Moving a line above the manager it depends on would pass a null
		/// reference.
		/// </summary>
		public CoreAdminEnvironment(
			SqlServerConnectionData ySqlConnectionData,
			ICoreAdminDynamicConfigProvider yDynamicConfigProvider,
			UpdateManager yUpdateManager, // Updates für die CoreAdminEnvironment-Umgebung
			DBConnectionManager yDBCManager,
			EventLog yEventLog,
			ICorePlugInManagerProvider yCorePlugInManagerProvider,
			ICoreInstallationManagerProvider yCIMPro,
			ICoreDynamicConfigurationRefiner yCoreDynConfRefiner = null)
		{

			_connectionData = ySqlConnectionData;
			_dbcManager = yDBCManager;
			_updateManager = yUpdateManager;
			_dynamicConfigProvider = yDynamicConfigProvider;
			_eventLog = yEventLog;
			_corePlugInManagerProvider = yCorePlugInManagerProvider;
			// Created first, because InfoStore, MessageManager and LizenzManager all take it as an
			// argument.
			_transactionManager = new TransactionManager(_connectionData);
			_cimPro = yCIMPro;
			_refiner = yCoreDynConfRefiner;

			// The first of three collaborators that implements IInternetTrafficManagerProvider
			// wins. For example, if the dynamic config provider does not implement it but the
			// plug-in provider does, the plug-in provider is used and the installation provider is
			// never checked.
			_inetTrafficProvider = yDynamicConfigProvider as IInternetTrafficManagerProvider;

			if (_inetTrafficProvider == null)
			{
				_inetTrafficProvider = yCorePlugInManagerProvider as IInternetTrafficManagerProvider;
			}

			if (_inetTrafficProvider == null)
			{
				_inetTrafficProvider = yCIMPro as IInternetTrafficManagerProvider;
			}


			// subscription-managers:
			_subscriptionManager = new SubscriptionManager(this);
			// Reads the SubscriptionManager property, which returns _subscriptionManager, so this
			// line must stay after the subscription manager is assigned.
			_keepAliveManager = new KeepAliveManager(this.SubscriptionManager);
			_lockManager = new LockManager(this);
			// Turns every dropped shared lock into a subscription activation; see
			// _lockManager_DropSharedLock.
			_lockManager.DropSharedLock += new DropLockHandler(_lockManager_DropSharedLock);
			// Needs both the lock manager and the subscription manager, so it comes after both are
			// created.
			_sessionManager = new ClientSessionManager(this, this._lockManager, this._subscriptionManager);
			// When a session closes, its subscriptions are released through
			// _sessionManager_ClientSessionClosed.
			_sessionManager.ClientSessionClosed += new ClientSessionClosedDelegate(_sessionManager_ClientSessionClosed);
			_clientSessionGarbageCollector = new ClientSessionGarbageCollector(this._sessionManager, this._lockManager);

			// The info store shares the transaction manager and the subscription manager.
			// InfoManager, NamedClassManager and MandantImageManager below are all built on this
			// same store.
			_infoStore = new InfoStore(this._transactionManager, this._subscriptionManager);
			_infoManager = new InfoManager(_infoStore);
			_namedClassesManager = new NamedClassManager(_infoStore);
			// _namedClassesManager is assigned on the line before, so the NamedClassesManager
			// property already returns a value when this instance is handed to NamedClasses.
			NamedClasses.Connect(this);
			_messageManager = new MessageManager(_transactionManager, _infoManager);
			_caEventLogManager = new CAEventLogManager(this);
			_mandantenImageManager = new MandantImageManager(_infoStore);
			_coreAdminConfigManager = new CoreAdminDynamicConfigurationManager(_infoManager);
			// Needs _coreAdminConfigManager from the line before; LizenzManager in turn needs this
			// assignment manager.
			this._mandantCoreAssignmentManager = new MandantCoreAssignmentManager(_dynamicConfigProvider, _coreAdminConfigManager);
			_coreConfigManager = new CoreDynamicConfigurationManager(_infoManager, _refiner);
			_userManager = new UserManager(this, this);
			_lizenzManager = new LizenzManager(_lockManager, _transactionManager, _mandantCoreAssignmentManager, this);
			// Depends on the licensing manager and the core configuration manager, both created
			// just above.
			_authenticationManager = new AuthenticationManager(this, _lizenzManager, _coreConfigManager, _infoManager);

			_scheduleManager = new ScheduleManager(_infoStore, this, this);

			_coreMountPointManager = new CoreMountPointManager(_cimPro);

			_frdManager = new FunctionRightDefinitionManager(this);

			_securityManager = new SecurityManager(this);

			// Created last among the managers, because it needs the authentication, licensing,
			// security and session managers.
			_namespaceProviderManager = new NamespaceProviderManager(_infoManager, _authenticationManager, _lizenzManager, _securityManager, _sessionManager);

			DebugLog.WriteLine("COREADMINENVIRONMENT: Konstruktor aufgerufen... ");

			// Registers this instance as the global event-log manager provider; _caEventLogManager
			// already exists at this point.
			CAEventLog.SetEventLogManagerProvider(this);
		}

		/// <summary>
		/// Only writes a debug line and releases nothing; components are stopped through
		/// StopActiveAndTimedComponents.
		/// </summary>
		~CoreAdminEnvironment()
		{
			DebugLog.WriteLine("COREADMINENVIRONMENT: Destruktor aufgerufen... ");
		}

		/// <summary>
		/// Zwingt die Datenbank in den StrongSecurityMode, falls sie nicht bereits / nicht mehr im StrongSecurityMode betrieben wird.
		/// </summary>
		public void PerformActivateStrongSecurityMode()
		{
			// Passes true here, while startup in InitializeActiveComponentsAndEnsurePrincipals
			// passes false. The boolean result is ignored in this method.
			_userManager.EnsurePrinciplesAndAdminExist(true);
		}

		/// <summary>
		/// Never throws. If the lookup fails, the error is logged and HashedSHA1, the default of
		/// UserManagerSQL.SuitablePWT, is returned as the fallback transport.
		/// </summary>
		public SecurityPasswortTransport GetSuitablePWT()
		{
			// Collects any exception from the lookup so it can be written to the debug log instead
			// of being thrown.
			ExceptionListener listener = new ExceptionListener("GetSuitablePWT");
			try
			{
				return _userManager.GetSuitablePWT(listener);
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			// Reached only when the lookup threw, because a successful lookup has already returned
			// inside the try block.
			listener.DebugLogIfCatchedExceptions();
			return SecurityPasswortTransport.HashedSHA1;
		}

		/// <summary>
		/// Weist alle aktiven Komponenten (SubscriptionManager, ClientSessionGarbageCollector, etc.) 
		/// an, sich nach einer initialen Ausgangskonfiguration zu richten, und startet sie.
		/// </summary>
		public void InitializeActiveComponentsAndEnsurePrincipals(CoreAdminDynamicConfiguration yConfiguration)
		{
			// Applies intervals, limits and flags before anything is started, so the first runs
			// already use the given configuration.
			this.ConfigureActiveComponents(yConfiguration);
			// A failure is only logged; startup continues with the remaining steps.
			if (!_userManager.EnsurePrinciplesAndAdminExist(false))
			{
				DebugLog.WriteLine("USERMANAGER: Fehler bei EnsurePrinciplesAndAdminExist.");
			}

			_subscriptionManager.StartActiveComponents();
			// Runs one session collection immediately, then cancels locks, and only afterwards
			// starts the periodic collector.
			_clientSessionGarbageCollector.DoCollectNow();
			_lockManager.CancelLocks();
			_clientSessionGarbageCollector.Start();
			_lockManager.LMGarbageCollector.CollectingEnabled = yConfiguration.LockManagerGCEnabled;

			_keepAliveManager.Start();

			// The update manager is optional; when it is null, no update extension is registered.
			if (_updateManager != null)
			{
				InitUpdateManager();
			}

			// SecurityManager returns _securityManager, which the constructor assigns, so the else
			// branch only logs.
			if (SecurityManager != null)
			{
				SecurityManager.EnsureSystemFunctionRights();
			}
			else
			{
				DebugLog.WriteLine("Die Methode EnsureSystemFunctionRights konnte nicht aufgerufen werden, weil kein FunctionRightManager !=null war.");
			}

			if (_scheduleManager != null)
			{
				// Scheduling is started last, after sessions, locks, keep-alive and function
				// rights have been prepared.
				_scheduleManager.StartScheduling();
			}

			DebugLog.WriteLine("Aktive CoreAdminEnvironment-Komponenten gestartet.");
		}

		/// <summary>
		/// Each component is null-checked before it is stopped. The info store is disposed last,
		/// after the collectors, keep-alive, subscriptions, scheduling, the mount-point collector
		/// and the transaction manager.
		/// </summary>
		public void StopActiveAndTimedComponents()
		{
			if (_clientSessionGarbageCollector != null)
			{
				_clientSessionGarbageCollector.StopGarbageCollecting();
			}

			if (_keepAliveManager != null)
			{
				_keepAliveManager.Stop();
			}

			if (_subscriptionManager != null)
			{
				_subscriptionManager.Close();
			}

			if (_scheduleManager != null)
			{
				_scheduleManager.StopScheduling();
			}

			if (_coreMountPointManager != null)
			{
				_coreMountPointManager.StopMountPointGC();
			}

			if (_transactionManager != null)
			{
				_transactionManager.Close();
			}

            if ( _lockManager != null && _lockManager.LMGarbageCollector != null )
            {
                _lockManager.LMGarbageCollector.StopGarbageCollection();
            }

			if (_infoStore != null)
			{
				_infoStore.Dispose();
			}
		}

		/// <summary>
		/// Only copies values onto the components and starts nothing. yConfiguration and its
		/// GarbageCollector, SubscriptionManager and KeepAliveManager parts are dereferenced
		/// without checks, so none of them may be null.
		/// </summary>
		public void ConfigureActiveComponents(CoreAdminDynamicConfiguration yConfiguration)
		{
			_clientSessionGarbageCollector.IntervalSeconds = yConfiguration.GarbageCollector.IntervalSeconds;
			_clientSessionGarbageCollector.SessionMaxAgeMinutes = yConfiguration.GarbageCollector.SessionMaxAgeMinutes;
			_sessionManager.UseRespawnFromLog = yConfiguration.GarbageCollector.UseRespawnFromLog;

            _subscriptionManager.GCIntervalSeconds = yConfiguration.SubscriptionManager.CollectTimeSek;
            _subscriptionManager.MaximumWorkerThreads = yConfiguration.SubscriptionManager.SubscriptionActivatorMaximumThreadCount;
            _subscriptionManager.SubscriptionActivationJobMaximumAgeMinutes = yConfiguration.SubscriptionManager.SubscriptionActivationJobMaximumAgeMinutes;
            _subscriptionManager.DebugLogIEnabled = yConfiguration.SubscriptionDebugLogIEnabled;
            _subscriptionManager.DebugLogPEnabled = yConfiguration.SubscriptionDebugLogPEnabled;
            _subscriptionManager.DebugLogWEnabled = yConfiguration.SubscriptionDebugLogWEnabled;
            _subscriptionManager.DebugLogEEnabled = yConfiguration.SubscriptionDebugLogEEnabled;
            // The lower and upper UDP port bounds are set before UseUDPDelivery is switched.
            _subscriptionManager.UDPDeliveryMinPortNummer = yConfiguration.SubscriptionManager.UDPMinPortNumber;
            _subscriptionManager.UDPDeliveryMaxPortNummer = yConfiguration.SubscriptionManager.UDPMaxPortNumber;
            _subscriptionManager.UseUDPDelivery = yConfiguration.SubscriptionManager.UseUDPDelivery;

			_keepAliveManager.IntervalSeconds = yConfiguration.KeepAliveManager.TimeIntervalSekunden;

			// Partition size, wait time and interval all tune the lock manager's own garbage
			// collector, which is separate from the client session collector above.
			_lockManager.LMGarbageCollector.PartitionSize = yConfiguration.LockManagerGCPartitionSize;
			_lockManager.LMGarbageCollector.PartitionWaitTimeMS = yConfiguration.LockManagerGCPartitionWaitTimeMS;
			_lockManager.LMGarbageCollector.CollectIntervalMinutes = yConfiguration.LockManagerGCIntervalMinutes;
			_lockManager.LMGarbageCollector.CollectingEnabled = yConfiguration.LockManagerGCEnabled;
		}

		#region Überwachen/Verwalten



		/// <summary>
		/// Each property in this region returns the field assigned in the constructor; nothing is
		/// created lazily.
		/// </summary>
		public InfoManager InfoManager
		{
			get { return _infoManager; }
		}

		public LizenzManager LizenzManager
		{
			get { return _lizenzManager; }
		}

		public InfoStore InfoStore
		{
			get { return _infoStore; }
		}

		public CoreDynamicConfigurationManager CoreConfigManager
		{
			get { return _coreConfigManager; }
		}

		public CoreAdminDynamicConfigurationManager CoreAdminConfigManager
		{
			get { return _coreAdminConfigManager; }
		}

		public ClientSessionManager SessionManager
		{
			get { return _sessionManager; }
		}

		public LockManager LockManager
		{
			get { return _lockManager; }
		}

		public AuthenticationManager AuthenticationManager
		{
			get { return _authenticationManager; }
		}

		public MessageManager MessageManager
		{
			get { return _messageManager; }
		}

		public MandantCoreAssignmentManager MandantCoreAssignmentManager
		{
			get { return _mandantCoreAssignmentManager; }
		}

		/// <summary>
		/// Can be null, because the constructor accepts a null update manager and
		/// InitializeActiveComponentsAndEnsurePrincipals checks for it.
		/// </summary>
		public UpdateManager UpdateManager
		{
			get { return _updateManager; }
		}

		public ICoreAdminDynamicConfigProvider DynamicConfigProvider
		{
			get { return _dynamicConfigProvider; }
		}

		public DBConnectionManager DbConnectionManager
		{
			get { return _dbcManager; }
		}

		public FunctionRightDefinitionManager FunctionRightDefinitionManager
		{
			get { return _frdManager; }
		}

		public SecurityManager SecurityManager
		{
			get { return _securityManager; }
		}

		public ScheduleManager ScheduleManager
		{
			get { return _scheduleManager; }
		}

		public CAEventLogManager EventLogManager
		{
			get { return _caEventLogManager; }
		}

		public CoreMountPointManager CoreMountPointManager
		{
			get { return _coreMountPointManager; }
		}

		public MandantImageManager MandantenImageManager
		{
			get { return _mandantenImageManager; }
		}

		public IInfoNamespaceProviderManager NamespaceProviderManager
		{
			get { return _namespaceProviderManager; }
		}

		#endregion

		#region Geforderters Netzwerk-Interface koordinieren


		/// <summary>
		/// Delegates to the authentication manager and passes it a new listener named "GetWSId".
		/// </summary>
		public Guid GetWorkstationIdFromHostName(string yWorkstationHostName)
		{
			return AuthenticationManager.GetWorkstationIdFromHostName(yWorkstationHostName, new ExceptionListener("GetWSId"));
		}


		public SubscriptionManager SubscriptionManager
		{
			get { return _subscriptionManager; }
		}


		/// <summary>
		/// The explicit interface members below return the same objects as the public properties,
		/// only typed as the interfaces the remote contract expects.
		/// </summary>
		IMessageManager ICoreAdminEnvironment.MessageManager
		{
			get { return this.MessageManager; }
		}

		IAuthenticationManager ICoreAdminEnvironment.AuthenticationManager
		{
			get { return this.AuthenticationManager; }
		}

		ISessionManager ICoreAdminEnvironment.SessionManager
		{
			get { return this.SessionManager; }
		}

		ILockManager ICoreAdminEnvironment.LockManager
		{
			get { return this.LockManager; }
		}

		CALNETEC.Update.Shared.INamedDBConnectionManager ICoreAdminEnvironment.DbConnectionManager
		{
			get { return this.DbConnectionManager; }
		}

		IInfoStore ICoreAdminEnvironment.InfoStore
		{
			get { return this.InfoStore; }
		}

		ICoreDynamicConfigurationManager ICoreAdminEnvironment.CoreConfigManager
		{
			get { return this.CoreConfigManager; }
		}

		ILizenzManager ICoreAdminEnvironment.LizenzManager
		{
			get { return this.LizenzManager; }
		}

		ILizenzManager ILizenzManagerProvider.LizenzManager
		{
			get { return this.LizenzManager; }
		}

		/// <summary>
		/// The function-right manager of this environment is the security manager itself.
		/// </summary>
		IFunctionRightManager ICoreAdminEnvironment.FunctionRightManager
		{
			get { return this._securityManager; }
		}

		CALNETEC.Environment.Data.Admin.Scheduling20.IScheduleManager ICoreAdminEnvironment.ScheduleManager
		{
			get { return this._scheduleManager; }
		}

		ICAEventlogManager ICoreAdminEnvironment.EventLogManager
		{
			get { return this._caEventLogManager; }
		}

		ICoreMountPointManager ICoreAdminEnvironment.CoreMountPointManager
		{
			get { return this._coreMountPointManager; }
		}

		public string[] GetCoreAdminVersions()
		{
			// Returns the loaded versions of the current application domain as computed by
			// StringHelpers.
			return StringHelpers.GetLoadedVersionsOfAppDomain();
		}


		IMandantImageManager ICoreAdminEnvironment.MandantImageManager
		{
			get { return this._mandantenImageManager; }
		}

		/// <summary>
		/// Forwards to the plug-in manager of the provider given to the constructor, so that
		/// provider must not be null when this is called.
		/// </summary>
		CALNETEC.Update.Shared.PlugInDefinitionAttribute[] ICorePlugInManager.GetRegisteredServerPlugIns(CoreCredentials yCredentials, string yRequestedType)
		{
			return _corePlugInManagerProvider.CorePlugInManager.GetRegisteredServerPlugIns(yCredentials, yRequestedType);
		}

		FRD.Data.IFunctionRightDefinitionManager FRD.Data.IFunctionRightDefinitionManagerProvider.FunctionRightDefinitionManager
		{
			get { return _frdManager; }
		}

		IFunctionRightManager IFunctionRightManagerProvider.FunctionRightManager
		{
			get { return this._securityManager; }
		}

		ISecurityManager ISecurityManagerProvider.SecurityManager
		{
			get { return this._securityManager; }
		}

		TransactionManager ITransactionManagerProvider.TransactionManager
		{
			get { return _transactionManager; }
		}

		/// <summary>
		/// Returns the same object as SessionManager, typed as the session interface.
		/// </summary>
		public CALNETEC.Environment.Data.Session.ISessionManager ClientSessionManager
		{
			get { return _sessionManager; }
		}

		#endregion

		#region Hilfs-Methoden

		/// <summary>
		/// Registers this instance as an update extension under the name "CoreAdminEnvironment". It
		/// is called only from startup, and only when _updateManager is not null.
		/// </summary>
		private void InitUpdateManager()
		{
			// Extension für den Updatemanager der CoreAdminEnvironment hinzufügen.
			_updateManager.AddNamedUpdateEnvironmentExtension("CoreAdminEnvironment", this);
		}

		/// <summary>
		/// Wraps the lock event as a parameter of a subscription activation named by
		/// LockEventArgs.SharedLockDroppedSubscriptionName, so the subscription manager can deliver
		/// the drop to its subscribers.
		/// </summary>
		void _lockManager_DropSharedLock(object sender, LockEventArgs e)
		{
			SubscriptionActivationArgs args = new SubscriptionActivationArgs(LockEventArgs.SharedLockDroppedSubscriptionName);
			args.SetParameter(LockEventArgs.SubscriptionParameterName, e);
			_subscriptionManager.ActivateSubscription(args);
		}

		void _sessionManager_ClientSessionClosed (Guid ySessionID, SessionAbortedAbnormal yAbnormal)
		{
			// alle Subscritions die von der abgebrochenen Session bezogen 
			// werden entfernen
			try
			{
				// Exceptions are caught and logged, so a failure here does not propagate back into
				// the session manager that raised the event.
				_subscriptionManager.ReleaseSubscriptionsForSession(ySessionID);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine ("COREADMINENVIRONMENT: Fehler beim Entfernen der Subscriptions für Session {0}:\r\n{1}", ySessionID, new ExceptionInfo(ex));
			}
		}



		#endregion




		#region ILockSessionManagerProvider Members

		/// <summary>
		/// The client session manager also serves as the lock session manager; both names lead to
		/// the same object.
		/// </summary>
		public ILockSessionManager LockSessionManager
		{
			get
			{
				return this.SessionManager;
			}
		}

		#endregion

		#region ILockManagerProvider Members

		ILockManager ILockManagerProvider.LockManager
		{
			get
			{
				return this.LockManager;
			}
		}

		#endregion

		#region ICAEventlogManagerProvider Members

		ICAEventlogManager ICAEventlogManagerProvider.EventLogManager
		{
			get
			{
				return this._caEventLogManager;
			}
		}

		#endregion

		#region IMasterSecurityManagerDataRetrieverProvider Members

		IUserAndGroupManager IMasterSecurityManagerDataRetrieverProvider.UserAndGroupManager
		{
			get
			{
				// The user manager answers user and group queries for the security layer.
				return this._userManager;
			}
		}

		#endregion

		#region IBaseSecurityManagerDataRetrieverProvider Members

		FRD.Data.IFunctionRightDefinitionManager IBaseSecurityManagerDataRetrieverProvider.FunctionRightDefinitionManager
		{
			get
			{
				return this.FunctionRightDefinitionManager;
			}
		}

		ILizenzManager IBaseSecurityManagerDataRetrieverProvider.LizenzManager
		{
			get
			{
				return this.LizenzManager;
			}
		}

		ISessionManager IBaseSecurityManagerDataRetrieverProvider.SessionManager
		{
			get
			{
				return this.SessionManager;
			}
		}

		/// <summary>
		/// Returns the same transaction manager that the rest of this class uses.
		/// </summary>
		TransactionManager IBaseSecurityManagerDataRetrieverProvider.TransactionManagerAssignments
		{
			get
			{
				return this._transactionManager;
			}
		}

		#endregion

		#region INamedClassesManagerProvider Members

		public INamedClassesManager NamedClassesManager
		{
			get
			{
				return this._namedClassesManager;
			}
		}




		#endregion

		#region ISecurityItemResolver Members

		/// <summary>
		/// Chooses the resolution path by comparing class IDs. Users and groups go to the user
		/// manager, whose result is returned unchanged. A function ID that has no definition yields
		/// a SecurityObject named "Funktionsrecht " followed by the GUID, with an empty
		/// description. Any other class returns null.
		/// </summary>
		SecurityItem ISecurityItemResolver.Resolve(Guid yItemID, SecurityObjectClass yClass)
		{
			if (yClass.ID == SecurityObjectClasses.UserAndGroups.ID)
			{
				return this._userManager.ResolveIdentity(yItemID);
			}
			else if (yClass.ID == SecurityObjectClasses.Functions.ID)
			{
				FRD.Data.FunctionRightDefinition frd = this.FunctionRightDefinitionManager.LookupFRD(yItemID);
				if (frd != null)
				{
					return new SecurityObject(yItemID, yClass, frd.Name, frd.Description);
				}
				else
				{
					return new SecurityObject(yItemID, yClass, "Funktionsrecht " + yItemID.ToString(), "");
				}
			}
			else if (yClass.ID == SecurityObjectClasses.Mandanten.ID)
			{
				// An unknown client ID still resolves to an object, named "Mandant " followed by
				// the GUID, so a missing client never becomes null here.
				MandantenInfo mi = this.LizenzManager.GetMandantenInfo(yItemID);
				if (mi != null)
				{
					return new SecurityObject(yItemID, yClass, mi.Name, mi.Bezeichnung);
				}
				else
				{
					return new SecurityObject(yItemID, yClass, "Mandant " + yItemID.ToString(), "");
				}
			}
			else
			{
				return null;
			}
		}

		#endregion

		#region IInternetTrafficManagerProvider Members

		/// <summary>
		/// Returns null when no collaborator provided an internet traffic manager, so callers must
		/// handle null.
		/// </summary>
		public CALNETEC.Environment.Data.Internet.IInternetTrafficManager INetTrafficManager
		{
			get
			{
				if (this._inetTrafficProvider != null)
				{
					return this._inetTrafficProvider.INetTrafficManager;
				}
				else
				{
					return null;
				}
			}
		}

		#endregion

		public ManagerProvider WellKnownManagers
		{
			get { return _wellKnownManagers; }
		}

		/// <summary>
		/// The listener is optional; null is passed on to the user manager unchanged.
		/// </summary>
		public void EnsureLoadedSecurityMode(ExceptionListener yListener = null)
		{
			_userManager.EnsureLoadedSecurityMode(yListener);
		}

		#region ISubscriptionManagerEnvironment Members

		/// <summary>
		/// Returns DateTime.MinValue when the session is unknown or when the lookup throws. The
		/// finally block logs any collected exception in both the success and the error path.
		/// </summary>
		DateTime ISubscriptionManagerEnvironment.GetClientSessionLastKeepAlive(Guid ySessionID)
		{
			DateTime yLastKeepAlive = DateTime.MinValue;

			ExceptionListener listener = new ExceptionListener("GetClientSessionLastKeepAlive");
			try
			{
				ClientSessionData yData = SessionManager.GetClientSessionDataFromId(ySessionID);
				if (yData != null)
				{
					yLastKeepAlive = yData.LastKeepAlive;
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				listener.DebugLogIfCatchedExceptions();
			}

			return yLastKeepAlive;

		}

		/// <summary>
		/// True only when session data exists and is not marked deactivated. An unknown session, a
		/// deactivated one or a thrown exception all give false.
		/// </summary>
		bool ISubscriptionManagerEnvironment.GetClientSessionIsActive(Guid ySessionID)
		{
			bool returnValue = false;

			ExceptionListener listener = new ExceptionListener("GetClientSessionIsActive");
			try
			{
				ClientSessionData yData = SessionManager.GetClientSessionDataFromId(ySessionID);
				if (yData != null && !yData.Deactivated)
				{
					returnValue = true;
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				listener.DebugLogIfCatchedExceptions();
			}

			return returnValue;
		}

		/// <summary>
		/// Returns the session manager's result. If the respawn throws, the exception is logged and
		/// false is returned.
		/// </summary>
		bool ISubscriptionManagerEnvironment.TryRespawnClientSession(Guid ySessionID)
		{
			bool returnValue = false;

			ExceptionListener listener = new ExceptionListener("TryRespawnClientSession");
			
			try
			{
				returnValue = SessionManager.ReSpawnClientSession(ySessionID, listener);
			}
			catch(Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				listener.DebugLogIfCatchedExceptions();
			}

			return returnValue;
		}

		#endregion

		#region IBaseSecurityManagerDataRetrieverProvider Members


		/// <summary>
		/// Returns the client's name when its info is found. If the info is missing or the lookup
		/// throws, yFallBack is returned, so an unknown ID gives back exactly the fallback the
		/// caller passed.
		/// </summary>
		string IBaseSecurityManagerDataRetrieverProvider.LookupMandantName(Guid yMandantID, string yFallBack)
		{
			try
			{
				CALNETEC.Common.Infos.MandantenInfo mi = LizenzManager.GetMandantenInfo(yMandantID);
				if (mi != null)
				{
					return mi.Name;
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine ("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
			return yFallBack;
		}

		#endregion

	}
}
