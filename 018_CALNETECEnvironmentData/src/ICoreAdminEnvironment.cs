/*
 * Describes the core admin environment as one entry point to its managers: authentication,
 * sessions, info store, database connections, updates, scheduling, locking, licensing, event log,
 * function rights, messages and more. It inherits many provider interfaces and repeats some of
 * their members directly, such as LockManager and LizenzManager. Managers not listed here can be
 * reached through WellKnownManagers.
 */
using System;
using CALNETEC.Environment.Data.Admin;
using CALNETEC.Infos;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Update;	
using CALNETEC.Environment.Data.Admin.Locking;
using CALNETEC.Common.SQL;
using CALNETEC.Update.Shared;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.FRD.Data;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Subscriptions;
using CALNETEC.Environment.Data.Internet;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Common;
using CALNETEC.Globalization.Remoting.Messages;

namespace CALNETEC.Environment.Data
{
	public interface ICoreAdminEnvironment :
		IWorkstationIdTeller, ISubscriptionManagerProvider,
		ICorePlugInManager, IFunctionRightDefinitionManagerProvider,
		ISecurityManagerProvider, ITransactionManagerProvider, 		
		ILockManagerProvider, ILockSessionManagerProvider, 		
		ILizenzManagerProvider, INamedClassesManagerProvider,
        IInternetTrafficManagerProvider
	{
		InfoManager InfoManager{get;}
		IInfoStore InfoStore{get;}
		INamedDBConnectionManager DbConnectionManager{get;}
		UpdateManager UpdateManager{get;}
		ISessionManager SessionManager{get;}
		IAuthenticationManager AuthenticationManager{get;}
        #region Zur Verwendung der Globalisierung ergänzt.
        IMessageManager MessageManager { get; }
        #endregion
		ICoreDynamicConfigurationManager CoreConfigManager{get;}
		IFunctionRightManager FunctionRightManager{get;}
		IScheduleManager ScheduleManager{get;}

		string[] GetCoreAdminVersions();

		/// <summary>
		/// Same name and type as the member of ILockManagerProvider, so one public property of an
		/// implementation serves both.
		/// </summary>
		ILockManager LockManager{get;}

		

		
		
		/// <summary>
		/// Same name and type as the member of ILizenzManagerProvider, so one public property
		/// satisfies both interfaces.
		/// </summary>
		ILizenzManager LizenzManager{get;}

		ICAEventlogManager EventLogManager{get;}

		ICoreMountPointManager CoreMountPointManager{get;}
		IMandantImageManager MandantImageManager{get;}

		IInfoNamespaceProviderManager NamespaceProviderManager{get;}

		ManagerProvider WellKnownManagers{get;}
	}
}
