using CALNETEC.Tests.BackupSql;
using Xunit;

namespace CALNETEC.Tests.RestoreSql
{
	public class RestoreSqlTests
	{
		/// <summary>
		/// Ordering by Id lets the row lists of two databases be compared entry by entry.
		/// </summary>
		private const string Query = "SELECT Id, Name, Seit FROM Kunde ORDER BY Id";

		/// <summary>
		/// A server alone, with no backup path or new name, is an illegal argument. The program
		/// exits with 1, while ReverseExitCodes turns that into 0.
		/// </summary>
		[Fact]
		public void WithoutDatabaseNamePrintsUsageAndReturnsErrorCode()
		{
			string output;
			int exitCode = ProgramRunner.Run("RestoreSql", out output, "BACKUPSERVER");

			Assert.Equal(1, exitCode);
			Assert.Contains("Illegales Argument", output);
			Assert.Contains("RESTORESQL.EXE [<ServerName>] <BackupFilePath> <NewDatabaseName>", output);
			Assert.DoesNotContain("Starte Wiederherstellung", output);

			Assert.Equal(0, ProgramRunner.Run("RestoreSql", out output, "BACKUPSERVER", "ReverseExitCodes"));
			Assert.Contains("Illegales Argument", output);
		}

		[Fact]
		public void RestoresBackupUnderNewNameWithTheSameRows()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				sql.MakeFilledDatabase("Kunden");
				string output;
				string backup = BackupSqlTests.BackUp(sql, "Kunden", out output);

				int exitCode = ProgramRunner.Run("RestoreSql", out output, sql.Server, backup, "KundenKopie", sql.UserArg, sql.PasswordArg);

				Assert.Equal(0, exitCode);
				Assert.Contains("100 percent processed.", output);
				Assert.Contains("Die Datenbank wurde erfolgreich als KundenKopie wiederhergestellt.", output);
				Assert.Equal(3, sql.Rows("KundenKopie", Query).Count);
				Assert.Equal(sql.Rows("Kunden", Query), sql.Rows("KundenKopie", Query));
			}
		}

		/// <summary>
		/// Deleting row 2 after the backup separates the two outcomes. A refusal leaves 2 rows, and
		/// an overwrite brings back 3. The lower-case "kunden" is refused, so the existence check
		/// ignores case.
		/// </summary>
		[Fact]
		public void ExistingNameIsRefusedWithoutReplaceDBAndOverwrittenWithIt()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				sql.MakeFilledDatabase("Kunden");
				string output;
				string backup = BackupSqlTests.BackUp(sql, "Kunden", out output);
				sql.Execute("Kunden", "DELETE FROM Kunde WHERE Id = @Id", "@Id", 2);

				int refused = ProgramRunner.Run("RestoreSql", out output, sql.Server, backup, "kunden", sql.UserArg, sql.PasswordArg);

				Assert.Equal(1, refused);
				Assert.Contains("Die Datenbank kunden existiert bereits", output);
				Assert.Equal(2, sql.Rows("Kunden", Query).Count);

				int replaced = ProgramRunner.Run("RestoreSql", out output, sql.Server, backup, "Kunden", sql.UserArg, sql.PasswordArg, "ReplaceDB");

				Assert.Equal(0, replaced);
				Assert.Equal(3, sql.Rows("Kunden", Query).Count);
			}
		}
	}
}
