/*
 * Resolves SQL Server connection data by database unique name (DBUN). The name MAIN maps to the
 * connection data given at construction, and every other name is looked up in the CoreAdmin
 * dynamic configuration's DbConnectionInfos. Lookups also attach a cached SQL Server version, so
 * later requests need not query the server again. The same lookup feeds the owned
 * SQLFileSpaceFactory, which calls back through the explicit interface members to build file
 * spaces and repository managers. Failures while resolving are written to DebugLog instead of
 * being thrown.
 */
using System;
using System.Collections;
using System.Net;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Infos;
using CALNETEC.Update.Shared;

namespace CALNETEC.Environment.Admin.Configuration
{
	/// <summary>
	/// Summary description for DBConnectionManager.
	/// </summary>
    public class DBConnectionManager : MarshalByRefWithLifetimeManagement, INamedDBConnectionManager, ISQLFileSpaceFactorySqlConnectionDataProvider
    {
        /// <summary>
        /// Runs once for the type before any instance is used, so the manipulation providers are
        /// registered before a file space can be created.
        /// </summary>
        static DBConnectionManager()
        {
            SqlFileSpace.RegisterAllPossibleManipulationProviders();
        }

        private ICoreAdminDynamicConfigProvider _dynConfigProvider;
		private string _mainDbName = "MAIN";
        private SqlServerConnectionData _mainDbConnectionData;

        private SQLFileSpaceFactory _sqlFileSpaceFactory;
        /// <summary>
        /// Caches the SQL Server version per DBUN, keyed by the trimmed upper-case name, for the
        /// lifetime of this instance.
        /// </summary>
        private Hashtable _htSQLServerVersionByDBUN = new Hashtable();

        public DBConnectionManager(
            ICoreAdminDynamicConfigProvider yCADynConfigprovider,
            SqlServerConnectionData yMainDBConnectionData)
        {
            // The factory receives this instance as its connection data provider, so its file
            // space lookups end up in GetDBConnectionData.
            _sqlFileSpaceFactory = new SQLFileSpaceFactory(this);
            _dynConfigProvider = yCADynConfigprovider;
            _mainDbConnectionData = yMainDBConnectionData;
        }

        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            if(_sqlFileSpaceFactory != null) _sqlFileSpaceFactory.Dispose();
            // Nulling the field keeps a second Dispose call from disposing the factory again.
            _sqlFileSpaceFactory = null;
        }

        public SqlServerConnectionData GetDBConnectionData(string yDBUniqueName)
		{
			SqlServerConnectionData retVal = null;
			// The comparison ignores case, so "main" and "Main" also select the main database.
			if(yDBUniqueName.ToUpper() == this.MainDbName.ToUpper())	// "Hardcoded" Standardname im System MAIN !!!
			{
				// A clone is returned so callers cannot change the stored main connection data.
				retVal = (SqlServerConnectionData)_mainDbConnectionData.Clone();
			}
			else
			{
				try
				{
					retVal = _dynConfigProvider.CoreAdminDynamicConfiguration.DbConnectionInfos.GetDBConnectionData(yDBUniqueName);
                    // If cache contains DBUN version, directly set it to drop (yet otherwise necessary) requests
                    // of the SQLServer:
                    System.Version ver = _htSQLServerVersionByDBUN[yDBUniqueName.Trim().ToUpper()] as System.Version;
                    if (ver != null)
                    {
                        retVal.SetSQLServerVersionHint(ver);
                    }
                    else
                    {
                        // Ansonsten anfragen und ggf. cachen.
                        try
                        {
                            // A failed version query is swallowed: the data is returned without a
                            // hint and nothing is cached, so the next call queries the server
                            // again.
                            ver = retVal.SQLServerVersion;
                            retVal.SetSQLServerVersionHint(ver);
                            _htSQLServerVersionByDBUN[yDBUniqueName.Trim().ToUpper()] = ver;
                        }
                        catch
                        {
                        }
                    }
				}
				catch(Exception ex)
				{
					// On failure the error is logged and the method returns retVal as it stands,
					// which is null if the lookup itself threw.
					DebugLog.WriteLine("DBConnectionManager: Fehler beim Ermitteln der ConnectionData zu DBUniqueName={0}:\r\n{1}", yDBUniqueName, new ExceptionInfo(ex));
				}
			}
			return retVal;
		}

		/// <summary>
		/// Calculates a complete list of all SQL-Server-names including both
		/// <list type="bullet">
		/// <item>the SQL-Server of the main database</item>
		/// <item>CoreAdmin.DbConnectionInfos-configured SQL-Servers</item>
		/// </list>
		/// </summary>
		/// <returns>Array without duplicates.</returns>
		public string[] GetAllServerNames()
		{
			ArrayList retVal = new ArrayList();
			Hashtable tmpHt = new Hashtable();		// Table for internal duplicate-checks
			string[] dbUnames = GetAllDBUniqueNames();
            SqlServerConnectionData cData;
			foreach(string dbUName in dbUnames)
			{
				if(dbUName.ToUpper() == MainDbName.ToUpper())
				{
					cData = _mainDbConnectionData;
				}					
				else
				{
					cData = _dynConfigProvider.CoreAdminDynamicConfiguration.DbConnectionInfos.GetDBConnectionData(dbUName);
				}
                if(cData != null)
				{
					string serverName = cData.ServerName;
					// Local aliases are replaced by the machine name. For example, ServerName
					// "localhost" with InstanceName "SQL1" on host "APP1" yields "APP1.SQL1".
					if(serverName == "." || serverName == "localhost")
					{
						serverName = Dns.GetHostName();
					}
					if(cData.InstanceName != "") serverName += "." + cData.InstanceName;
					string uni = serverName.ToLowerInvariant();
					// Duplicates are detected case-insensitively; the first spelling seen is kept,
					// and the order follows GetAllDBUniqueNames.
					if(!tmpHt.ContainsKey(uni))
					{
						tmpHt[uni] = serverName;
						retVal.Add(serverName);
					}
				}
			}
			return (string[])retVal.ToArray(typeof(string));
		}

		public string[] GetAllDBUniqueNames()
		{
			string[] retVal = new string[0];
			try
			{
				string[] yDBUns = this._dynConfigProvider.CoreAdminDynamicConfiguration.DbConnectionInfos.DataBaseUniqueNames;
				// The configured names are followed by MAIN as the last entry, so A and B give A,
				// B, MAIN. If reading the configuration throws, an empty array is returned,
				// without MAIN.
				retVal = new string[yDBUns.Length + 1];
				Array.Copy(yDBUns, 0, retVal, 0, yDBUns.Length);
				retVal[retVal.Length - 1] = this.MainDbName;
			}
			catch(Exception ex)
			{
				DebugLog.WriteLine("DBConnectionManager: Fehler beim Ermitteln der DataBaseUniqueNames:\r\n{0}", new ExceptionInfo(ex));
			}
			return retVal;
		}
						
		public string MainDbName
		{
			get{return this._mainDbName;}
		}

        public int GetSQLServerMaxPoolSize()
        {
            return _dynConfigProvider.CoreAdminDynamicConfiguration.SQLMaxPoolSize;
        }

        public IRepositoryManager GetRepositoryManagerByDBUN(string yDBUN)
        {
            return _sqlFileSpaceFactory.GetRepositoryManagerByDbunOrAlias(yDBUN);
        }
        public ISqlFileSpace GetSQLFileSpaceByDBUN(string yDBUN)
        {
            return _sqlFileSpaceFactory.GetSQLFileSpaceByDBUNOrAlias(yDBUN);
        }

        #region ISQLFileSpaceFactorySqlConnectionDataProvider Member

        SqlServerConnectionData ISQLFileSpaceFactorySqlConnectionDataProvider.GetConnectionDataByDbunOrAlias(string yDBUN)
        {
            // An empty or blank DBUN selects the main database.
            if (StringHelpers.IsNullOrEmptyTrimmed(yDBUN)) return GetDBConnectionData(MainDbName);
            return GetDBConnectionData(yDBUN);
        }

        SqlServerConnectionData ISQLFileSpaceFactorySqlConnectionDataProvider.GetMainDBConnectionData()
        {
            return GetDBConnectionData(MainDbName);
        }

        #endregion
    }
}
