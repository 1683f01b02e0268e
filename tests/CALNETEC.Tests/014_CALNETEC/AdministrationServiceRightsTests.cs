/*
 * Tests that the backup, core and update administration services act only for a session of the
 * system mandant. Each test starts a CoreAdminRunTime and first runs the calls with two refused
 * sessions: a random ID that no login made, and a standard client session started with fresh
 * random IDs. It then logs the Administrator in at the system mandant and expects the same calls
 * to succeed. Refused calls don't throw: they return an empty, null or false result and leave
 * state unchanged.
 */
using System;
using System.IO;
using System.Linq;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.AdminClient.Server;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.CoreAdmin;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Session;
using Xunit;

namespace CALNETEC.Tests.CoreAdmin
{
	/// <summary>
	/// The administration services serve only a session of the system mandant, as the administration client has one:
	/// a session id that no login made and a session of a user of another mandant are refused.
	/// </summary>
	public class AdministrationServiceRightsTests
	{
		private static Guid AdminSession(CoreAdminRunTime yRunTime)
		{
			// The ID of this real login is what the services check.
			return yRunTime.Login.PerformLogin(yRunTime.LoginData(CoreAdminRunTime.AdminPassword, MandantenInfo.SystemMandant.ID)).SessionId;
		}

		private static Guid[] RefusedSessions(CoreAdminRunTime yRunTime)
		{
			ClientSessionContext otherMandant = new ClientSessionContext("Benutzer", Guid.NewGuid(), Guid.NewGuid(), "", Guid.Empty);
			ClientSessionData session = yRunTime.Environment.Environment.SessionManager.StartNewClientSession(otherMandant, ClientSessionType.Standard, "Login");
			// The session must really start; otherwise both refused cases would only be unknown
			// IDs.
			Assert.NotNull(session);
			return new[] { Guid.NewGuid(), session.SessionId };
		}

		[Fact]
		public void BackupService_ChangesPaths_BacksUp_AndReadsOnlyForASystemMandantSession()
		{
			using (CoreAdminRunTime runTime = new CoreAdminRunTime())
			{
				BackupManager backups = runTime.Environment.BackupManager;
				IBackupManagementService service = new BackupManagementService(backups, backups, runTime.Environment.Environment.SessionManager);
				string server = backups.GetAllServerNames()[0];
				string elsewhere = Path.Combine(runTime.Sql.Folder, "anderswo");
				// Backups go to the runtime's SQL folder, so the files they write can be counted
				// there.
				backups.SetServerBackupPath(server, runTime.Sql.Folder);
				string path = backups.GetServerBackupPath(server);

				foreach (Guid session in RefusedSessions(runTime))
				{
					// The refused setter leaves the path as it was, the backup reports false, and
					// the getter returns "".
					service.SetServerBackupPath(session, server, elsewhere);
					Assert.Equal(path, backups.GetServerBackupPath(server));
					Assert.False(service.PerformRegularDatabaseBackup(session, "MAIN"));
					Assert.Equal("", service.GetServerBackupPath(session, server));
				}
				// None of the refused calls wrote a MAIN backup file.
				Assert.Empty(Directory.GetFiles(runTime.Sql.Folder, "MAIN_*.SBK"));

				Guid admin = AdminSession(runTime);
				Assert.Equal(path, service.GetServerBackupPath(admin, server));
				Assert.True(service.PerformRegularDatabaseBackup(admin, "MAIN"));
				Assert.NotEmpty(Directory.GetFiles(runTime.Sql.Folder, "MAIN_*.SBK"));
				service.SetServerBackupPath(admin, server, elsewhere);
				Assert.NotEqual(path, backups.GetServerBackupPath(server));
			}
		}

		[Fact]
		public void CoreService_ListsCoresAndTheirLogsOnlyForASystemMandantSession()
		{
			using (CoreAdminRunTime runTime = new CoreAdminRunTime())
			{
				CAServiceRunTimeEnvironment rte = runTime.Environment;
				CoreWindowsServiceManagementService cores = new CoreWindowsServiceManagementService(rte.Environment.CoreConfigManager,
					rte.CoreInstallationManager, rte.Environment.SessionManager, rte.CoreAutoConfigManager);
				// A unique name, so the test core never clashes with another configured core.
				string coreName = "Kern" + Guid.NewGuid().ToString("N").Substring(0, 8);
				CoreDynamicConfiguration core = new CoreDynamicConfiguration();
				core.ServiceName = "Core" + coreName;
				ExceptionListener listener = new ExceptionListener("test");
				// The listener must stay free of exceptions; its text is the failure message.
				rte.Environment.CoreConfigManager.SetConfiguration(core, coreName, Guid.Empty, listener);
				Assert.False(listener.HasCatchedExceptions, listener.ToString());
				// The log files of the core are read from this folder under the running directory,
				// which the finally block deletes.
				string coreFolder = Path.Combine(rte.Directories.CoreRunningDirectory, coreName);
				Directory.CreateDirectory(coreFolder);
				try
				{
					File.WriteAllText(Path.Combine(coreFolder, "CoreService.log"), "Core-Parole erhalten");

					foreach (Guid session in RefusedSessions(runTime))
					{
						// Refused: no core names, and null for both the log list and the download.
						Assert.Empty(cores.GetAllCoreNames(session));
						Assert.Null(cores.ListLogFiles(session, coreName, listener));
						Assert.Null(cores.DownloadLogFile(session, coreName, "CoreService.log", listener));
					}

					Guid admin = AdminSession(runTime);
					Assert.Contains(coreName, cores.GetAllCoreNames(admin));
					// Exactly the one log file written above is listed.
					Assert.Equal(new[] { "CoreService.log" }, cores.ListLogFiles(admin, coreName, listener).Select(f => f.Filename));
					Assert.NotNull(cores.DownloadLogFile(admin, coreName, "CoreService.log", listener));
				}
				finally
				{
					Directory.Delete(coreFolder, true);
				}
			}
		}

		[Fact]
		public void UpdateServices_GrantPackageAndUpdateRightsOnlyToASystemMandantSession()
		{
			using (CoreAdminRunTime runTime = new CoreAdminRunTime())
			{
				ClientSessionManager sessions = runTime.Environment.Environment.SessionManager;
				// The rights checks need only the session manager.
				UpdatePackageManagementService packages = new UpdatePackageManagementService(null, null, null, null, null, null, sessions);
				IUpdatePerformingManagementService updates = new UpdatePerformingManagementService(runTime.Environment.UpdateManager, sessions);

				// The rights checks answer false for both refused sessions.
				foreach (Guid session in RefusedSessions(runTime))
				{
					Assert.False(packages.CheckSessionRightsPackageImport(session));
					Assert.False(packages.CheckSessionRightsPackageRead(session));
					Assert.False(packages.CheckSessionRightsPackageCleanup(session));
					Assert.False(updates.CheckSessionRightsPerformUpdate(session));
					Assert.False(updates.CheckSessionRightsReadUpdateInfos(session));
				}

				// The same five checks answer true for the Administrator's session at the system
				// mandant.
				Guid admin = AdminSession(runTime);
				Assert.True(packages.CheckSessionRightsPackageImport(admin));
				Assert.True(packages.CheckSessionRightsPackageRead(admin));
				Assert.True(packages.CheckSessionRightsPackageCleanup(admin));
				Assert.True(updates.CheckSessionRightsPerformUpdate(admin));
				Assert.True(updates.CheckSessionRightsReadUpdateInfos(admin));
			}
		}
	}
}
