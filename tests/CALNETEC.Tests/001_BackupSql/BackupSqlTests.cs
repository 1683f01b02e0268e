using Xunit;

namespace CALNETEC.Tests.BackupSql
{
	public class BackupSqlTests
	{
		[Fact]
		public void WithoutDatabaseNamePrintsUsageAndReturnsErrorCode()
		{
			string output;
			int exitCode = ProgramRunner.Run("BackupSql", out output);

			Assert.Equal(1, exitCode);
			Assert.Contains("BackupSql.exe [<DatabaseName>]", output);
			Assert.DoesNotContain("Starte Sicherung", output);
		}
	}
}
