/*
 * Brings a SQL Server database's structure up to a target defined in code. A missing database is
 * created first. Its snapshot and auto-close/shrink options are set only while no session uses it.
 * The live schema is then diffed against the target, and the resulting script runs in one
 * serializable transaction that is committed only when every batch succeeds. The main database
 * gets three update tables plus the work-database table, while work databases get only the success
 * table. Check times are kept in static fields per database, so repeated calls within the interval
 * only log and return, and most failures are logged rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Update.Shared;
using CALNETEC.Update.SQLSchema;

namespace CALNETEC.Update
{
    /// <summary>
    /// All members are static, so the check timestamps are shared by every caller in the same
    /// application domain rather than kept per instance.
    /// </summary>
    public class UpdateManagerStructureChecker : MarshalByRefObject
    {
        /// <summary>
        /// This is the number of minutes a completed check stays valid. It is public and writable,
        /// so a change affects the next comparison in both check methods. With 10, a database
        /// checked 8 minutes ago is skipped and one checked 12 minutes ago is checked again.
        /// </summary>
        public static int _checkIntervalInMinutes = 10;
        /// <summary>
        /// This is the time the main database was last fully checked. MinValue means never, and
        /// MinValue plus the interval lies in the past, so the first call checks.
        /// </summary>
        private static DateTime _mainDBStructureChecked = DateTime.MinValue;
        /// <summary>
        /// Maps each work database's unique name to the boxed DateTime of its last completed check,
        /// and names without an entry are checked.
        /// </summary>
        private static Hashtable _dbStructureCheckedDateCache = new Hashtable();

        public UpdateManagerStructureChecker()
        {
        }

        /// <summary>
        /// Forces the next calls to check again by clearing the main timestamp and replacing the
        /// whole cache, while the interval is left as it is.
        /// </summary>
        public static void ResetChecks()
        {
            _mainDBStructureChecked = DateTime.MinValue;
            _dbStructureCheckedDateCache = new Hashtable();
        }

        public static void CheckDatabaseStructureMainDB(SqlServerConnectionData yConnectionData)
        {
            DateTime start = DateTime.Now;
            // The check runs only when the last recorded run lies further back than the interval.
            if (_mainDBStructureChecked.AddMinutes(_checkIntervalInMinutes) < DateTime.Now)
            {
                // Pooling is switched off on the object Clone returns, not on the caller's
                // connection data.
                CheckDatabaseStructureMainDBIntern(GetClonedConnectionDataWithoutPooling(yConnectionData));
                DebugLog.WriteLine("UpdateManagerStructureChecker: Struktur der MainDB in " + DateTime.Now.Subtract(start).TotalSeconds.ToString() + "s gecheckt.");
                return;
            }
            DebugLog.WriteLine("UpdateManagerStructureChecker: Struktur der MainDB in " + DateTime.Now.Subtract(start).TotalSeconds.ToString() + "s nicht wirklich gecheckt.");
        }

        /// <summary>
        /// Compares a work database with a target structure supplied by the caller and applies the
        /// differences. There is no caching, no database creation and no pooling change. A name
        /// without connection data does nothing, and any exception is logged, not thrown.
        /// </summary>
        public static void CheckSollStructureWorkDB(string yDBUniqueName, INamedDBConnectionManager yNDBCManager, SQLDatabaseInfo ySollStructure)
        {
            DebugLog.WriteLine("UpdateManagerStructureChecker: Prüfe nun WorkDB-Struktur gegen übergebene SollStructure: " + (ySollStructure == null ? null : ySollStructure.ToString()));
            try
            {
                SqlServerConnectionData connData = yNDBCManager.GetDBConnectionData(yDBUniqueName);
                if (connData != null)
                {
                    BehebeUnterschiede(new SQLDatabaseInfo(connData), ySollStructure, connData);
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("Fehler beim Prüfen der übergebenen Struktur: \r\n" + new ExceptionInfo(ex).ToString());
            }
        }

        /// <summary>
        /// Checks a work database at most once per interval per unique name and reports the
        /// connection's error level through the out parameter. When the check is skipped or the
        /// name has no connection data, NoError is returned.
        /// </summary>
        public static void CheckDatabaseStructureWorkDB(string yDBUniqueName, INamedDBConnectionManager yNDBCManager, out SQLCErrorLevel yErrorLevelConnectionData)
        {
            DateTime start = DateTime.Now;
            bool doCheck = true;
            object lastCheck = _dbStructureCheckedDateCache[yDBUniqueName];
            if (lastCheck != null)
            {
                // The check is skipped while the cached time plus the interval still lies in the
                // future.
                if (((DateTime)lastCheck).AddMinutes(_checkIntervalInMinutes) > DateTime.Now)
                {
                    doCheck = false;
                }
            }
            yErrorLevelConnectionData = SQLCErrorLevel.NoError;
            if (doCheck)
            {
                SqlServerConnectionData connData = yNDBCManager.GetDBConnectionData(yDBUniqueName);
                // The clone helper passes null through, so the null test below still covers a name
                // without connection data.
                connData = GetClonedConnectionDataWithoutPooling(connData);
                if (connData != null)
                {
                    CheckDatabaseStructureWorkDBIntern(connData);
                    // The time is cached only after the check has returned, so a check that throws
                    // is repeated on the next call.
                    _dbStructureCheckedDateCache[yDBUniqueName] = DateTime.Now;
                    // The level is read from the clone the check worked on, so the caller sees
                    // what that object carries after the check.
                    yErrorLevelConnectionData = connData.ErrorLevel;
                }
                DebugLog.WriteLine("UpdateManagerStructureChecker: Struktur der WorkDB " + yDBUniqueName + " in " + DateTime.Now.Subtract(start).TotalSeconds.ToString() + "s gecheckt.");
                return;
            }
            DebugLog.WriteLine("UpdateManagerStructureChecker: Struktur der WorkDB " + yDBUniqueName + " in " + DateTime.Now.Subtract(start).TotalSeconds.ToString() + "s nicht wirklich gecheckt.");
        }

        /// <summary>
        /// Opens a non-pooled connection to the master database of the same server, or returns null
        /// when it cannot. A cached ServerError returns null at once without a connection attempt.
        /// The database name and pooling are changed on the object Clone returns, not on the
        /// argument.
        /// </summary>
        private static SqlConnection OpenMasterDBConnection(SqlServerConnectionData yConnData)
        {
            if (yConnData != null && yConnData.ErrorLevel == SQLCErrorLevel.ServerError)
            {
                return null;
            }
            SqlConnection connection = null;
            try
            {
                SqlServerConnectionData masterConnData = yConnData.Clone() as SqlServerConnectionData;
                masterConnData.Database = "master";
                masterConnData.Pooling = false;
                connection = new SqlConnection(masterConnData.ConnectionString);
                try
                {
                    connection.Open();
                }
                catch (Exception openEx)
                {
                    // The failed connection is closed quietly and null is returned, so callers
                    // only need to test for null.
                    try
                    {
                        connection.Close();
                    }
                    catch
                    {
                    }
                    DebugLog.WriteLine("UpdateManagerStructureChecker: GetMasterTableConnection: Fehler beim Öffnen der DB-Connection:\r\n{0}\r\n", new object[] { new ExceptionInfo(openEx) });
                    connection = null;
                }
            }
            catch (Exception createEx)
            {
                DebugLog.WriteLine("UpdateManagerStructureChecker: GetMasterTableConnection: Fehler beim Erstellen der DB-Connection:\r\n{0}\r\n", new object[] { new ExceptionInfo(createEx) });
                connection = null;
            }
            return connection;
        }

        /// <summary>
        /// Lists the names of all databases on the server in alphabetical order, read through
        /// master.
        /// </summary>
        public static string[] GetDatabaseNames(SqlServerConnectionData yConnectionData)
        {
            // The result starts as an empty array, so a failed connection or read returns an empty
            // array and never null.
            string[] result = new string[0];
            ArrayList names = new ArrayList();
            SqlConnection connection = OpenMasterDBConnection(GetClonedConnectionDataWithoutPooling(yConnectionData));
            if (connection != null)
            {
                SqlCommand command = new SqlCommand("SELECT name FROM sysDatabases ORDER BY name", connection);
                try
                {
                    SqlDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        names.Add(reader.GetString(0));
                    }
                    reader.Close();
                }
                catch (Exception ex)
                {
                    DebugLog.WriteLine("UpdateManagerStructureChecker: GetDatabaseNames: Fehler beim Lesen der DB-Namen:\r\n{0}\r\n", new object[] { new ExceptionInfo(ex) });
                }
                connection.Close();
            }
            if (names.Count > 0)
            {
                result = new string[names.Count];
                names.CopyTo(result);
            }
            return result;
        }

        /// <summary>
        /// Wraps a name as a bracketed identifier and doubles any closing bracket so it cannot end
        /// the identifier early; for example, a]b becomes [a]]b].
        /// </summary>
        private static string QuoteDatabaseName(string yDatabaseName)
        {
            return "[" + yDatabaseName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Creates the target database when its name is not among the server's databases, comparing
        /// names case-insensitively through ToUpper. An empty name list, including one from a
        /// failed read, leads to a CREATE attempt whose failure is logged.
        /// </summary>
        private static void CheckDatabase(SqlServerConnectionData yConnectionData)
        {
            string[] databaseNames = GetDatabaseNames(yConnectionData);
            bool found = false;
            foreach (string name in databaseNames)
            {
                if (name.ToUpper() == yConnectionData.Database.ToUpper())
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                DebugLog.WriteLine("UpdateManagerStructureChecker: Datenbank " + yConnectionData.Database + " wurde NICHT gefunden, wird daher jetzt neu erstellt.");
                SqlConnection connection = OpenMasterDBConnection(yConnectionData);
                if (connection != null)
                {
                    // CREATE DATABASE takes an identifier, not a parameter, so the trimmed name is
                    // bracket-quoted instead.
                    SqlCommand command = new SqlCommand("CREATE DATABASE " + QuoteDatabaseName(yConnectionData.Database.Trim()), connection);
                    try
                    {
                        command.ExecuteNonQuery();
                        DebugLog.WriteLine("UpdateManagerStructureChecker: Datenbank " + yConnectionData.Database + " wurde erstellt.");
                        Thread.Sleep(2000);
                        new SqlCommand("USE " + QuoteDatabaseName(yConnectionData.Database.Trim()), connection).ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        DebugLog.WriteLine("UpdateManagerStructureChecker: Fehler beim Erstellen der Datenbank {0}\r\n{1}\r\n", new object[] { yConnectionData.Database, new ExceptionInfo(ex) });
                    }
                    connection.Close();
                }
            }
            else
            {
                DebugLog.WriteLine("UpdateManagerStructureChecker: Datenbank " + yConnectionData.Database + " wurde gefunden, wird daher nicht erstellt.");
            }
        }

        /// <summary>
        /// Makes sure the database allows snapshot isolation, uses read-committed snapshot and has
        /// auto-close and auto-shrink off. When any session is attached to the database it only
        /// logs, because turning READ_COMMITTED_SNAPSHOT on needs the database free of other
        /// connections. Errors are logged together with the failing command.
        /// </summary>
        private static void CheckDatabaseDefaultProperties(SqlServerConnectionData yConnectionData)
        {
            string dbName = "<unbekannt>";
            // The command is declared outside the try block so the catch can attach it to the
            // logged exception.
            SqlCommand command = null;
            try
            {
                dbName = yConnectionData.Database;
                // Sessions are read from master, so the connection that makes this check does not
                // count as one of them.
                string[] openConnections = GetConnectionInfosForDataBase(yConnectionData);
                if (openConnections.Length != 0)
                {
                    DebugLog.WriteLine("UpdateManagerStructureChecker: Default-Properties der DB \"{0}\" nicht sichergestellt, da folgende Connections offen waren: {1}", new object[] { dbName, CommaSeparated.GetList(openConnections) });
                }
                else
                {
                    // The ALTER statements also run from master, so this connection does not
                    // itself occupy the database it changes.
                    using (SqlConnection connection = OpenMasterDBConnection(GetClonedConnectionDataWithoutPooling(yConnectionData)))
                    {
                        if (connection != null)
                        {
                            using (command = new SqlCommand())
                            {
                                string quotedName = QuoteDatabaseName(dbName);
                                command.Connection = connection;
                                // The ALTER statements run only when at least one of the four
                                // settings differs, so a database that is already correct is not
                                // touched. The name is a parameter in the WHERE clause but a
                                // quoted identifier in ALTER DATABASE, which cannot take a
                                // parameter.
                                command.CommandText = "IF EXISTS( SELECT * FROM SYS.DATABASES WHERE DB_NAME(DATABASE_ID) LIKE @SuchDBName AND (SNAPSHOT_ISOLATION_STATE=0 OR IS_READ_COMMITTED_SNAPSHOT_ON=0 OR IS_AUTO_CLOSE_ON=1 OR IS_AUTO_SHRINK_ON=1)) BEGIN \r\n"
                                    + string.Format("    ALTER DATABASE {0} SET ALLOW_SNAPSHOT_ISOLATION ON \r\n", quotedName)
                                    + string.Format("    ALTER DATABASE {0} SET READ_COMMITTED_SNAPSHOT ON \r\n", quotedName)
                                    + string.Format("    ALTER DATABASE {0} SET AUTO_CLOSE OFF \r\n", quotedName)
                                    + string.Format("    ALTER DATABASE {0} SET AUTO_SHRINK OFF \r\n", quotedName)
                                    + "END \r\n";
                                command.Parameters.AddWithValue("@SuchDBName", dbName);
                                command.ExecuteNonQuery();
                                DebugLog.WriteLine("UpdateManagerStructureChecker: Default-Properties der DB \"{0}\" sichergestellt!", new object[] { dbName });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("UpdateManagerStructureChecker: Fehler beim Sicherstellen der Standard-Props bei DB \"{0}\":\r\n{1}", new object[] { dbName, new ExceptionInfo(ex, command) });
            }
        }

        /// <summary>
        /// Describes each server session whose current database matches the given name, read from
        /// sys.sysprocesses on master. NULL columns become empty strings and text is trimmed. Any
        /// failure, including a master connection that cannot be opened, is logged and returns the
        /// entries collected so far, possibly none.
        /// </summary>
        private static string[] GetConnectionInfosForDataBase(SqlServerConnectionData yConnectionData)
        {
            List<string> infos = new List<string>();
            string dbName = "<unbekannt>";
            SqlCommand command = null;
            try
            {
                dbName = yConnectionData.Database;
                using (SqlConnection connection = OpenMasterDBConnection(GetClonedConnectionDataWithoutPooling(yConnectionData)))
                {
                    using (command = new SqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = "select spid,loginame,hostname,nt_domain,nt_username from sys.sysprocesses where dbid>0 AND DB_name(dbid) like @SuchDBName";
                        command.Parameters.AddWithValue("@SuchDBName", dbName);
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                int spid = Convert.ToInt32(reader[0]);
                                string loginName = reader.IsDBNull(1) ? "" : reader.GetString(1).Trim();
                                string hostName = reader.IsDBNull(2) ? "" : reader.GetString(2).Trim();
                                string ntDomain = reader.IsDBNull(3) ? "" : reader.GetString(3).Trim();
                                string ntUserName = reader.IsDBNull(4) ? "" : reader.GetString(4).Trim();
                                string info;
                                // Windows sessions are shown as user\domain@host[spid], for
                                // example u\d@h[57], and SQL logins without an NT user as
                                // login@host[spid], for example sa@h[58].
                                if (StringHelpers.IsNullOrEmpty(ntUserName))
                                {
                                    info = string.Format("{0}@{1}[{2}]", loginName, hostName, spid);
                                }
                                else
                                {
                                    info = string.Format("{0}\\{1}@{2}[{3}]", ntUserName, ntDomain, hostName, spid);
                                }
                                infos.Add(info);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("UpdateManagerStructureChecker: Fehler beim Prüfen der Verbindungen zu DB \"{0}\":\r\n{1}", new object[] { dbName, new ExceptionInfo(ex) });
            }
            return infos.ToArray();
        }

        /// <summary>
        /// Ensures the main database exists and builds its target structure in code:
        /// UpdateDefinitions, UpdateDependencies and UpdateLog with their keys. After applying the
        /// differences it runs the work-database check on the same database, so the main database
        /// carries UpdateSuccess as well, and only then records the check time.
        /// </summary>
        private static void CheckDatabaseStructureMainDBIntern(SqlServerConnectionData yConnData)
        {
            CheckDatabase(yConnData);
            DebugLog.WriteLine("UpdateManagerStructureChecker: Prüfe nun MainDB-Struktur der Datenbank " + yConnData.Database + ":");
            SQLDatabaseInfo istStructure = new SQLDatabaseInfo(yConnData);
            SQLDatabaseInfo sollStructure = new SQLDatabaseInfo(yConnData.Database);

            SQLRowSetInfo definitions = sollStructure.Tables.AddTable("UpdateDefinitions");
            definitions.Columns.Add("UpdateId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
            definitions.Columns.Add("FolgeNr", SQLTypes.sqlInt, SQLColumnNullable.NotNullable);
            definitions.Columns.Add("ModulId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
            definitions.Columns.Add("Name", SQLTypes.sqlVarchar, 255);
            definitions.Columns.Add("AliasName", SQLTypes.sqlVarchar, 255);
            definitions.Columns.Add("AssemblyName", SQLTypes.sqlVarchar, 255);
            definitions.Columns.Add("ClassName", SQLTypes.sqlVarchar, 255);
            definitions.Keys.SetPrimaryKey(new string[] { "UpdateId" });
            // The key is unique over ModulId and FolgeNr, so within one module each sequence
            // number can be used only once.
            definitions.Keys.AddNonPrimaryKey("UpdateDefinitions_Modul_FolgeNr_Key", IndexAttributes.Unique, new string[] { "ModulId", "FolgeNr" });
            definitions.Keys.AddNonPrimaryKey("UpdateDefinitions_AssemblyName_Key", IndexAttributes.Nonclustered, new string[] { "AssemblyName" });

            SQLRowSetInfo dependencies = sollStructure.Tables.AddTable("UpdateDependencies");
            dependencies.Columns.Add("DepId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
            dependencies.Columns.Add("UpdateId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
            dependencies.Columns.Add("NeededUpdateId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
            dependencies.Keys.SetPrimaryKey(new string[] { "DepId" });
            // An update may depend on several others, one row each.
            dependencies.Keys.AddNonPrimaryKey("UpdateDependencies_UpdateId_Key", IndexAttributes.Nonclustered, new string[] { "UpdateId" });

            SQLRowSetInfo log = sollStructure.Tables.AddTable("UpdateLog");
            log.Columns.Add("LogId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
            log.Columns.Add("UpdateId", SQLTypes.sqlUniqueidentifier);
            log.Columns.Add("DBUniqueName", SQLTypes.sqlVarchar, 80);
            log.Columns.Add("Success", SQLTypes.sqlBit);
            log.Columns.Add("Datum", SQLTypes.sqlDatetime);
            log.Keys.SetPrimaryKey(new string[] { "LogId" });
            log.Keys.AddNonPrimaryKey("UpdateLog_Datum_Key", IndexAttributes.Nonclustered, new string[] { "Datum" });

            BehebeUnterschiede(istStructure, sollStructure, yConnData);
            CheckDatabaseStructureWorkDBIntern(yConnData);
            // The time is set last, so an exception in any step above leaves the main database due
            // for another check on the next call.
            _mainDBStructureChecked = DateTime.Now;
        }

        /// <summary>
        /// Returns the result of Clone with pooling off. A null argument gives null, so callers can
        /// pass connection data they have not checked.
        /// </summary>
        private static SqlServerConnectionData GetClonedConnectionDataWithoutPooling(SqlServerConnectionData yConnectionData)
        {
            if (yConnectionData == null)
            {
                return null;
            }
            SqlServerConnectionData clone = yConnectionData.Clone() as SqlServerConnectionData;
            clone.Pooling = false;
            return clone;
        }

        /// <summary>
        /// Applies the differences between the actual and the target structure. The generated
        /// script runs inside one serializable transaction that is committed only when every batch
        /// reports success and is rolled back otherwise, so a partly applied change is not kept.
        /// Nothing runs when script generation caught an exception or produced an empty script.
        /// </summary>
        private static void BehebeUnterschiede(SQLDatabaseInfo yIstStructure, SQLDatabaseInfo ySollStructure, SqlServerConnectionData yConnectionData)
        {
            SqlGetDifferences diffLoader = new SqlGetDifferences();
            diffLoader.CheckStructureDifferences(yIstStructure, ySollStructure);
            DebugLog.WriteLine("Unterschiede:\r\n");
            DebugLog.WriteLine(diffLoader.Differences);

            ExceptionListener listener = new ExceptionListener("CreateSqlString");
            SQLUtil util = new SQLUtil();
            string script = util.CreateSQLStringFromDataBaseInfoObjekt(diffLoader.Differences, listener);
            if (!listener.HasCatchedExceptions && script != string.Empty)
            {
                SerializableTProvider provider = new SerializableTProvider(yConnectionData, IsolationLevel.Serializable);
                SQLBatchExecutingResultCollection results = util.ExecuteSQLScriptFromString(script, true, provider, listener);
                DebugLog.WriteLine("Structure-Check resultierte in " + results.Count.ToString() + " Batches:");
                // A single failed batch is enough to roll back all of them, and the exceptions of
                // every failed batch are logged first.
                bool allOk = true;
                foreach (SQLBatchExecutingResult result in results)
                {
                    if (!result.ExecutionWasOK)
                    {
                        DebugLog.WriteLine("Batch " + result.BatchId.ToString() + ":");
                        foreach (ExceptionInfo info in result.Listener.VeryAllExceptions)
                        {
                            DebugLog.WriteLine(info);
                        }
                        allOk = false;
                    }
                    else
                    {
                        DebugLog.WriteLine("Batch " + result.BatchId.ToString() + ": OK!!!");
                    }
                }
                if (allOk)
                {
                    DebugLog.WriteLine("Der DB-Structure-Abgleich konnte erfolgreich durchfegührt werden.");
                    provider.Commit();
                    return;
                }
                DebugLog.WriteLine("Der DB-Structure-Abgleich war FEHLERHAFT und wird daher gerollbackt!!");
                provider.Rollback();
            }
        }

        /// <summary>
        /// Ensures the work database exists and has its default options, then adds or fixes the
        /// UpdateSuccess table, keyed on UpdateId with an index on Latest. The structure step is
        /// skipped when the connection data carry an error level other than NoError after the first
        /// two steps.
        /// </summary>
        private static void CheckDatabaseStructureWorkDBIntern(SqlServerConnectionData yConnectionData)
        {
            CheckDatabase(yConnectionData);
            CheckDatabaseDefaultProperties(yConnectionData);
            if (yConnectionData.ErrorLevel == SQLCErrorLevel.NoError)
            {
                DebugLog.WriteLine("UpdateManagerStructureChecker: Prüfe nun WorkDB-Struktur der Datenbank " + yConnectionData.Database + ":");
                SQLDatabaseInfo istStructure = new SQLDatabaseInfo(yConnectionData);
                SQLDatabaseInfo sollStructure = new SQLDatabaseInfo(yConnectionData.Database);
                SQLRowSetInfo success = sollStructure.Tables.AddTable("UpdateSuccess");
                success.Columns.Add("UpdateId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
                success.Columns.Add("Success", SQLTypes.sqlBit);
                success.Columns.Add("Latest", SQLTypes.sqlDatetime);
                success.Keys.SetPrimaryKey(new string[] { "UpdateId" });
                success.Keys.AddNonPrimaryKey("UpdateSuccess_Latest_Key", IndexAttributes.Nonclustered, new string[] { "Latest" });
                BehebeUnterschiede(istStructure, sollStructure, yConnectionData);
                return;
            }
            DebugLog.WriteLine("UpdateManagerStructureChecker: WorkDB-Struktur der Datenbank {0} wird nicht geprüft, da ein gecachter ErrorLevel vorliegt!", new object[] { yConnectionData.Database });
        }
    }
}
