/*
 * Reads schema information for a SQL Server database from the given connection data and logs its
 * text form.
 */
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Schema;

namespace CALNETEC.Common.Test
{
	public class TestForSQLSchema
	{
		public static void Main()
		{
			SQLDatabaseInfo info = new SQLDatabaseInfo(new SqlServerConnectionData("sqlserver2005.example", "sa", "<password>", "WincausNet"));

			DebugLogI.WriteLine("Datenbank:\r\n{0}", info);
		}
	}
}
