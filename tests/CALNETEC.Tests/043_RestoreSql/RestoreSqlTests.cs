using Xunit;

namespace CALNETEC.Tests.RestoreSql
{
	public class RestoreSqlTests
	{
		[Fact]
		public void WithoutDatabaseNamePrintsUsageAndReturnsErrorCode()
		{
			string output;
			int exitCode = ProgramRunner.Run("RestoreSql", out output, "BACKUPSERVER");

			Assert.Equal(1, exitCode);
			Assert.Contains("Illegales Argument", output);
			Assert.Contains("RESTORESQL.EXE [<ServerName>] <BackupFilePath> <NewDatabaseName>", output);
			Assert.DoesNotContain("Starte Wiederherstellung", output);
		}
	}
}
