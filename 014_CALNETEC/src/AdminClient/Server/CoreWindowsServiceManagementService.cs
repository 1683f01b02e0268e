/*
 * Lets remote admin clients install, uninstall, start, stop and query cores, create core
 * configurations from templates, list and cancel client sessions, and download core log files.
 * Each operation hands the work to one of four managers set in the constructor. Most operations
 * first check that the caller's session belongs to the system mandant. A denied call returns
 * false, an empty array or null instead of throwing. Uninstall and stop also check the core
 * service's running status before they act.
 */
namespace CALNETEC.AdminClient.Server
{

	using System;
	using CALNETEC.Common;
	using CALNETEC.Common.Exceptions;
	using CALNETEC.AdminClient.Remoting;
	using CALNETEC.Security.Shared;
	using CALNETEC.Security.Shared.Data;
	using CALNETEC.Environment.Admin.Configuration;
	using CALNETEC.Environment.Session;
	using CALNETEC.Environment.Data.Session;
	using CALNETEC.Environment.Data.Configuration;
	using CALNETEC.CoreAdmin.CoreInstallation;


	public class CoreWindowsServiceManagementService : MarshalByRefObjectEverlasting, ICoreWindowsServiceManagementService, ICoreManagementService, CALNETEC.Common.Net.IRemoteManager
	{

		#region member

		CoreDynamicConfigurationManager _coreConfigManager;
		CoreInstallationManager         _coreInstallationManager;
		ClientSessionManager            _sessionManager;
		CoreAutoConfigManager           _autoConfigManager;

		#endregion


		#region construction and destruction

		/// <summary>
		/// Stores the manager references without null checks, so a null argument only fails when a
		/// method that uses it is first called.
		/// </summary>
		public CoreWindowsServiceManagementService(CoreDynamicConfigurationManager yCoreConfigManager,
												   CoreInstallationManager yCoreInstallationManager,
												   ClientSessionManager ySessionManager,
												   CoreAutoConfigManager yAutoConfigManager)
		{
			_coreConfigManager      = yCoreConfigManager;
			_coreInstallationManager = yCoreInstallationManager;
			_sessionManager         = ySessionManager;
			_autoConfigManager      = yAutoConfigManager;
		}

		#endregion


		#region ICoreWindowsServiceManagementService Members

		public bool InstallCore(Guid ySessionId, string yCoreName, Guid yMandantID)
		{
			// The && short-circuits, so no install is attempted when the session check fails.
			return CheckSessionIsAllowedToManageCores(ySessionId) && _coreInstallationManager.DoInstallCoreNow(yCoreName, yMandantID, false, ySessionId, false);
		}


		public bool InstallCore(Guid ySessionId, string yCoreName)
		{
			// Passes Guid.Empty as the mandant id when the caller supplies none.
			return CheckSessionIsAllowedToManageCores(ySessionId) && _coreInstallationManager.DoInstallCoreNow(yCoreName, Guid.Empty, false, ySessionId, false);
		}


		public bool UninstallCore(Guid ySessionId, string yCoreName, bool yOverrideSessions)
		{
			bool rc = false;

			// CanDeinstallCore already runs both session checks and the running-status test, so no
			// separate permission check is needed here.
			if (CanDeinstallCore(ySessionId, yCoreName, yOverrideSessions))
			{
				rc = _coreInstallationManager.DoDeinstallCoreNow(yCoreName, yOverrideSessions);
			}

			return rc;
		}


		public bool StartCore(Guid ySessionId, string yCoreName)
		{
			bool rc = false;

			if (CheckSessionIsAllowedToViewConfig(ySessionId) &&
				CheckSessionIsAllowedToManageCores(ySessionId))
			{
				rc = _coreInstallationManager.DoStartCoreService(yCoreName);
			}

			return rc;
		}


		public bool StopCore(Guid ySessionId, string yCoreName, bool yOverrideSessions)
		{
			bool rc = false;

			// The permission checks run first, so the installation manager's stop test is skipped
			// for denied sessions.
			if (CheckSessionIsAllowedToViewConfig(ySessionId) &&
				CheckSessionIsAllowedToManageCores(ySessionId) &&
				CanStopCoreService(ySessionId, yCoreName, yOverrideSessions))
			{
				rc = _coreInstallationManager.DoStopCoreService(yCoreName, yOverrideSessions);
			}

			return rc;
		}


		public CoreStatus GetCoreStatus(Guid ySessionId, string yCoreName)
		{
			CoreStatus cs = new CoreStatus();

			// Maps the manager's running status to flag combinations. For example,
			// RunningStoppable gives Installed|Running|Stopable, and RunningNotStoppable gives the
			// same flags without Stopable. Error and any unmatched value both become Unknown.
			switch (_coreInstallationManager.GetCoreServiceRunningStatus(yCoreName))
			{
				case CoreInstallationManager.CoreServiceRunningStatus.Error:
					cs.Type = CoreStatusType.Unknown;
					break;


				case CoreInstallationManager.CoreServiceRunningStatus.InstalledButNotRunning:
					cs.Type = CoreStatusType.Installed | CoreStatusType.Stopped;
					break;


				case CoreInstallationManager.CoreServiceRunningStatus.NotInstalled:
					cs.Type = CoreStatusType.NotInstalled;
					break;


				case CoreInstallationManager.CoreServiceRunningStatus.RunningNotStoppable:
					cs.Type = CoreStatusType.Installed | CoreStatusType.Running;
					break;


				case CoreInstallationManager.CoreServiceRunningStatus.RunningStoppable:
					cs.Type = CoreStatusType.Installed | CoreStatusType.Running | CoreStatusType.Stopable;
					break;


				default:
					cs.Type = CoreStatusType.Unknown;
					break;
			}

			return cs;
		}


		public bool CanStopCoreService(Guid ySessionId, string yCoreName, bool yOverrideSessions)
		{
			// The session id is not used here, so the outcome rests only on the installation
			// manager's answer for the core name.
			return _coreInstallationManager.CanStopCoreService(yCoreName, yOverrideSessions);
		}


		public bool CanDeinstallCore(Guid ySessionId, string yCoreName, bool yOverrideSessions)
		{
			if ((!CheckSessionIsAllowedToManageCores(ySessionId)) ||
				(!CheckSessionIsAllowedToViewConfig(ySessionId)))
			{
				return false;
			}

			bool rc = false;

			CoreInstallationManager.CoreServiceRunningStatus crss = _coreInstallationManager.GetCoreServiceRunningStatus(yCoreName);

			// Deinstall is allowed when the core is stopped, not installed, or running and
			// stoppable. RunningNotStoppable and Error leave rc false.
			if ((crss == CoreInstallationManager.CoreServiceRunningStatus.InstalledButNotRunning) ||
				(crss == CoreInstallationManager.CoreServiceRunningStatus.NotInstalled)) rc = true;

			if (crss == CoreInstallationManager.CoreServiceRunningStatus.RunningStoppable) rc = true;

			return rc;
		}


		public bool CreateNewCoreDynamicConfigurationFromTemplate(Guid ySessionID, CALNETEC.Common.Infos.ApplicationInfo yApplicationInfo)
		{
			if (!CheckSessionIsAllowedToManageCores(ySessionID))
			{
				return false;
			}

			// Success is judged only by whether a non-null, non-empty configuration name comes
			// back.
			string cfgName = _autoConfigManager.DoCoreAutoConfigForApplication(yApplicationInfo, ySessionID);

			return ((cfgName != null) && (cfgName != ""));
		}


		public string[] GetAllCoreNames(Guid ySessionId)
		{
			if (CheckSessionIsAllowedToViewConfig(ySessionId))
			{
				return _coreConfigManager.GetAllCoreNames();
			}

			// Denied callers get an empty array rather than null.
			return new string[0];
		}


		public ClientSessionData[] SessionsOnCore(string yCoreName)
		{
			// Gathers session ids across every mandant mapped to the core. The Contains check
			// removes duplicates: if mandants A and B both report session S, S is listed once.
			Guid[] mandantenIds = _coreInstallationManager.GetMandantenIdsOfCoreName(yCoreName);

			var sessions = new System.Collections.ArrayList();

			foreach (Guid mandantenId in mandantenIds)
			{
				foreach (Guid id in _sessionManager.GetSessionIdsFromMandantenId(mandantenId))
				{
					if (!sessions.Contains(id)) sessions.Add(id);
				}
			}


			var csds = new System.Collections.ArrayList();

			foreach (Guid id in sessions)
			{
				ClientSessionData csd = _sessionManager.GetClientSessionDataFromId(id);

				// Sessions whose data lookup returns null are left out, so the result can be
				// shorter than the id list.
				if (csd != null) csds.Add(csd);
			}

			// ToArray with the element type builds a typed array, which the cast needs.
			return (ClientSessionData[])(csds.ToArray(typeof(ClientSessionData)));
		}


		public bool CancelSession(Guid ySessionId)
		{
			// rc starts true, so a client session with no lock sessions goes straight to being
			// closed.
			bool rc = true;

			foreach (LockSession ls in _sessionManager.GetLockSessionsOfClientSessionId(ySessionId))
			{
				// The first lock session that fails to close stops the loop, and the client
				// session itself is then not closed.
				rc = _sessionManager.CloseLockSession(ls.LockSessionId, SessionAbortedAbnormal.Yes);

				if (!rc) break;
			}

			if (rc)
			{
				// The listener gathers exceptions raised while closing. They are logged, not
				// rethrown, so the return value is only CloseClientSession's result.
				var listener = new ExceptionListener("CloseClientSession");
				rc = _sessionManager.CloseClientSession(ySessionId, SessionAbortedAbnormal.Yes, listener);


				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine("Fehler:\r\n{0}", listener);
				}
			}


			return rc;
		}


		public bool CheckConnection()
		{
			// Always answers true, so getting any reply shows the remote service can be reached.
			return true;
		}
		#endregion


		#region local stuff

		/// <summary>
		/// Uses the same system-mandant test as CheckSessionIsAllowedToManageCores, so in this code
		/// the rights to view and to manage always match.
		/// </summary>
		bool CheckSessionIsAllowedToViewConfig(Guid ySessionId)
		{
			return _sessionManager.IsSessionOfSystemMandant(ySessionId);
		}


		bool CheckSessionIsAllowedToManageCores(Guid ySessionId)
		{
			return _sessionManager.IsSessionOfSystemMandant(ySessionId);
		}
		#endregion


		#region Remote Log Downloading
		public bool WriteCompressedCoreLogFiles(string yCoreName, System.IO.Stream yStream, ExceptionListener yListener)
		{
			// Passes the caller's stream and listener straight to the installation manager, which
			// writes the compressed logs into that stream.
			return _coreInstallationManager.WriteCompressedCoreLogFiles(yCoreName, yStream, yListener);
		}

		public AdminLogFileInfo[] ListLogFiles(Guid ySessionID, string yCoreName, ExceptionListener yListener)
		{
			if (!CheckSessionIsAllowedToViewConfig(ySessionID))
			{
				// Denied callers get null here, unlike GetAllCoreNames, so callers must check for
				// null.
				return null;
			}

			return _coreInstallationManager.ListCoreLogFiles(yCoreName, yListener);
		}


		public TransferStreamHolder DownloadLogFile(Guid ySessionID, string yCoreName, string yFileName, ExceptionListener yListener)
		{
			if (!CheckSessionIsAllowedToViewConfig(ySessionID))
			{
				// Returns null for denied sessions; the transfer holder otherwise comes unchanged
				// from the installation manager.
				return null;
			}

			return _coreInstallationManager.DownloadLogFile(yCoreName, yFileName, yListener);
		}
		#endregion
	}
}
