using System.IO;
using Xunit;

namespace CALNETEC.Tests.BackupSql
{
	public class BackupSqlTests
	{
		[Fact]
		public void WithoutDatabaseNamePrintsUsageAndReturnsErrorCode()
		{
			string output;
			// Called with no arguments at all; exit code 1 with the usage line and no start
			// message shows the program stops before it tries any backup.
			int exitCode = ProgramRunner.Run("BackupSql", out output);

			Assert.Equal(1, exitCode);
			Assert.Contains("BackupSql.exe [<DatabaseName>]", output);
			Assert.DoesNotContain("Starte Sicherung", output);
		}

		/// <summary>Backs yDatabase up with BackupSql into the stand-in's folder; the path of the backup file.</summary>
		internal static string BackUp(SqlServerStandIn ySql, string yDatabase, out string yOutput)
		{
			Assert.Equal(0, ProgramRunner.Run("BackupSql", out yOutput, yDatabase, "Server=" + ySql.Server, ySql.UserArg, ySql.PasswordArg,
				"BackupFolder=" + ySql.Folder, "BackupName=Sicherung"));
			return Path.Combine(ySql.Folder, "Sicherung.SBK");
		}

		[Fact]
		public void BacksUpDatabaseFilledThroughSqlClientAndSwitchesItToSimpleRecovery()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				sql.MakeFilledDatabase("Kunden");
				string output;
				string backup = BackUp(sql, "Kunden", out output);

				Assert.Contains("Sicherung erfolgreich abgeschlossen in Datei " + Path.Combine(sql.Folder, "Sicherung"), output);
				Assert.True(File.Exists(backup));
				// The backup also leaves the source database in SIMPLE recovery, read back from
				// master through DATABASEPROPERTYEX.
				Assert.Equal(new[] { "SIMPLE" }, sql.Rows("master", "SELECT DATABASEPROPERTYEX('Kunden', 'Recovery')"));
			}
		}

		[Fact]
		public void BackupOfMissingDatabaseFailsWithErrorCode()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				string output;
				int exitCode = ProgramRunner.Run("BackupSql", out output, "Fehlt", "Server=" + sql.Server, sql.UserArg, sql.PasswordArg,
					"BackupFolder=" + sql.Folder, "BackupName=Sicherung");

				Assert.Equal(1, exitCode);
				Assert.Contains("Wärend des Sicherns traten Fehler auf", output);
				// No .SBK file may remain when the database named Fehlt does not exist on the
				// server.
				Assert.False(File.Exists(Path.Combine(sql.Folder, "Sicherung.SBK")));
			}
		}

		[Fact]
		public void ListDatabasesListsSourceAndRestoredDatabase()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				sql.MakeFilledDatabase("Kunden");
				string output;
				string backup = BackUp(sql, "Kunden", out output);
				Assert.Equal(0, ProgramRunner.Run("RestoreSql", out output, sql.Server, backup, "KundenKopie", sql.UserArg, sql.PasswordArg));

				// Kunden is passed together with ListDatabases, yet the listing must name both it
				// and the restored KundenKopie, each as a tab-prefixed line.
				int exitCode = ProgramRunner.Run("BackupSql", out output, "Kunden", "ListDatabases", "Server=" + sql.Server, sql.UserArg,
					sql.PasswordArg, "BackupFolder=" + sql.Folder);

				Assert.Equal(0, exitCode);
				Assert.Contains("Folgende Datenbanken existieren auf dem Server " + sql.Server, output);
				Assert.Contains("\tKunden" + System.Environment.NewLine, output);
				Assert.Contains("\tKundenKopie" + System.Environment.NewLine, output);
			}
		}
	}
}
