/*
 * Runs BackupManager inside a full CoreAdminRunTime. A regular backup of MAIN writes a file named
 * after the database and the weekday into the server's backup path, and records a result code and
 * a log. A critical check result refuses backups and appears in the login service's critical-state
 * message. It stays until the mark is cleared.
 */
using System;
using System.IO;
using CALNETEC.CoreAdmin;
using CALNETEC.Environment.Data.Backup;
using Xunit;

namespace CALNETEC.Tests.CoreAdmin
{
	public class BackupManagerTests
	{
		[Fact]
		public void ARegularBackupOfTheMainDatabaseGoesToItsServersBackupPath_UnderTheWeekday_AndIsLogged()
		{
			using (CoreAdminRunTime runTime = new CoreAdminRunTime())
			{
				BackupManager backups = runTime.Environment.BackupManager;
				string server = backups.GetAllServerNames()[0];
				// The backup path points at the folder of the runtime's Sql, so the test can look
				// for the file there.
				backups.SetServerBackupPath(server, runTime.Sql.Folder);

				Assert.True(backups.PerformRegularDatabaseBackup("MAIN", DateTime.Now));

				// The pattern is MAIN_, then the weekday's name, then anything, then .SBK.
				Assert.NotEmpty(Directory.GetFiles(runTime.Sql.Folder, "MAIN_" + DateTime.Now.DayOfWeek + "*.SBK"));
				Assert.Equal(BackupManagerResultCodes.RC_OK, backups.GetLastBackupTryResultCode("MAIN"));
				// After a successful backup MAIN is no longer listed as needing one.
				Assert.DoesNotContain("MAIN", backups.GetNeededDBUniqueNames());
				BackupLogKurzinfo log = backups.GetBackupLogKurzInfos(1)[0];
				Assert.True(log.OK);
				Assert.Contains("MAIN", backups.OpenBackupLogFile(log.FileName));
			}
		}

		[Fact]
		public void ACriticalCheckResultStopsRegularBackups_AndIsTheCriticalState_UntilItIsReset()
		{
			using (CoreAdminRunTime runTime = new CoreAdminRunTime())
			{
				BackupManager backups = runTime.Environment.BackupManager;
				// Marks MAIN as really corrupt, from a check made now.
				backups.SetLastCheckDBTryDate("MAIN", DateTime.Now, BackupManagerResultCodes.RC_DATABASE_REALLY_CORRUPT);

				Assert.False(backups.PerformRegularDatabaseBackup("MAIN", DateTime.Now));
				// The refused backup records no try result code.
				Assert.Equal("", backups.GetLastBackupTryResultCode("MAIN"));
				Assert.Contains("MAIN", runTime.Login.GetCriticalStateMessage());
				// "*" selects every database.
				Assert.Equal(new[] { "MAIN" }, backups.GetDBsMarkedAs(new[] { "*" }, BackupManagerResultCodes.RC_DATABASE_REALLY_CORRUPT));

				// The administration client resets the mark so.
				backups.SetLastCheckDBTryDate("MAIN", DateTime.MinValue, "");
				// With the mark cleared, the critical-state message is gone.
				Assert.Equal("", runTime.Login.GetCriticalStateMessage());
			}
		}
	}
}
