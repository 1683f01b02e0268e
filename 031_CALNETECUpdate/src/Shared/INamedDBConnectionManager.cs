/*
 * Supplies SQL Server connection data per database unique name, all names, the main name and pool
 * limit.
 */
using CALNETEC.Common.SQL;

namespace CALNETEC.Update.Shared
{
	public interface INamedDBConnectionManager
	{
		SqlServerConnectionData GetDBConnectionData(string yDBUniqueName);
		string[] GetAllDBUniqueNames();
		string MainDbName{get;}
		int GetSQLServerMaxPoolSize();
	}
}
