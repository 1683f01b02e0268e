/*
 * Backs up a SQL Server database to disk, and can first run DBCC CHECKDB and add _CORRUPT to the
 * file name when the check reports rows. DoBackup points the shared _connectionData at master and
 * builds a base path from BackupFolder and the backup name. It then calls CheckDB and
 * PerformBackupDatabaseAndLog. The latter may switch the recovery mode to SIMPLE, backs up the
 * transaction log to .LBK when the mode is not SIMPLE, and then backs up the full database to
 * .SBK. Each step opens its own connection from _connectionData and reports failures into the
 * caller's ExceptionListener instead of throwing, and returns false.
 */
using CALNETEC.Common.Exceptions;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace CALNETEC.Common.SQL.Backup
{
    public class SqlBackupWrapper
    {
        private bool _checkDBBeforeBackup;
        private SqlServerConnectionData _connectionData = new SqlServerConnectionData();
        private string _databaseName = string.Empty;
        private string _backupName = string.Empty;
        private string _backupFolder = string.Empty;
        private string _description = string.Empty;
        /// <summary>
        /// Timeouts are in seconds, as SqlCommand.CommandTimeout expects, so 7200 is two hours; the
        /// property setters below raise lower values to a minimum.
        /// </summary>
        private int _commandTimeOutCmds = 7200;
        private int _commandTimeOutBackup = 7200;
        private int _commandTimeOutCheck = 7200;
        /// <summary>
        /// On by default, so a backup switches the database's recovery mode on the server to SIMPLE
        /// and leaves it there afterwards.
        /// </summary>
        private bool _ensureSimpleRecoveryMode = true;
        private bool _truncateTransactionLog = true;
        /// <summary>
        /// Base path of the latest DoBackup. It is stored before the check result is known, so it
        /// never carries the _CORRUPT suffix, and it never carries the .SBK or .LBK extension.
        /// </summary>
        private string _lastUsedBackupFile = string.Empty;

        public SqlBackupWrapper() { }

        public SqlBackupWrapper(SqlServerConnectionData yConnectionData)
        {
            // Moves the database name out of the connection data into _databaseName and blanks it
            // there, because the connection string must not select the database that is being
            // backed up; the methods below set it to master.
            if (yConnectionData.Database != string.Empty)
            {
                _databaseName = yConnectionData.Database;
                yConnectionData.Database = "";
            }
            _connectionData = yConnectionData;
        }

        public SqlServerConnectionData ConnectionData => _connectionData;

        public string DatabaseName
        {
            get { return _databaseName; }
            set { _databaseName = value; }
        }

        public string BackupName
        {
            get { return _backupName; }
            set { _backupName = value; }
        }

        public string BackupFolder
        {
            get
            {
                // An empty folder falls back to a fixed local path, so Path.Combine in DoBackup
                // always has a directory to use.
                if (_backupFolder != string.Empty) return _backupFolder;
                else return @"c:\CALNETEC.NET\Sqlbackup";
            }	
            set { _backupFolder = value; }
        }

        public int CommandTimeOutCmds
        {
            get { return _commandTimeOutCmds; }
            set 
            {
                _commandTimeOutCmds = value;
                // Values below 120 are raised, e.g. setting 30 stores 120.
                if (_commandTimeOutCmds < 120) _commandTimeOutCmds = 120;
            }
        }

        public int CommandTimeOutBackup
        {
            get { return _commandTimeOutBackup; }
            set 
            {
                _commandTimeOutBackup = value;
                // Values below 3600 are raised, e.g. setting 600 stores 3600; the same floor
                // applies to the CHECKDB timeout below.
                if (_commandTimeOutBackup < 3600) _commandTimeOutBackup = 3600;
            }
        }

        public int CommandTimeOutCheckDB
        {
            get { return _commandTimeOutCheck; }
            set
            {
                _commandTimeOutCheck = value;
                if (_commandTimeOutCheck < 3600) _commandTimeOutCheck = 3600;
            }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public bool DoBackup(ExceptionListener yListener)
        {
            bool dberror, dbcorrupt, backuperr;
            // Runs the full backup and keeps only the overall result, discarding the three detail
            // flags.
            return DoBackup(yListener, out dberror, out dbcorrupt, out backuperr);
        }

        /// <summary>
        /// Führt das Backup der Datenbank aus, nachdem diese ggf. Datenbank vorher geprüft wurde.
        /// Bei einer Beschädigung der Datenbank wird diese dann als sog. ,,Corrupt-Sicherung'' gespeichert
        /// </summary>
        public bool DoBackup(ExceptionListener yListener, out bool yCheckDBError, out bool yCheckDBCorrupt, out bool yBackupError)
        {
            yCheckDBError = false;
            yBackupError = false;
            yCheckDBCorrupt = false;

            ExceptionListener localListener = yListener.NewSubListener("DoBackup");
            // Every statement names the database explicitly, so all later connections go to master
            // rather than to the target database.
            _connectionData.Database = "master";

            bool result = false;

            var backupName = _backupName;

            // With no explicit BackupName, the name becomes the database name, an underscore and a
            // 16-digit timestamp (year, month, day, hour, minute, second, hundredths).
            if (backupName == string.Empty) backupName = _databaseName + "_" + DateTime.Now.ToString("yyyyMMddHHmmssff");

            try
            {
                var fileName = Path.Combine(BackupFolder, backupName);

                // The base path has no extension; PerformBackupLog appends .LBK and
                // PerformBackupDatabase appends .SBK.
                _lastUsedBackupFile = fileName;

                if (_checkDBBeforeBackup)
                {
                    // CheckDB returns false both when it cannot run and when it finds corruption,
                    // so yCheckDBError is set in both cases and only yCheckDBCorrupt tells them
                    // apart.
                    result = CheckDB(out yCheckDBCorrupt, localListener);
                    if (!result) yCheckDBError = true;
                    if (yCheckDBCorrupt) fileName += "_CORRUPT";
                }
                else
                {
                    result = true;
                }

                // The backup call is the left operand, so it runs even after a failed or corrupt
                // check; the result is true only when the check, if enabled, and the backup both
                // succeeded.
                result = PerformBackupDatabaseAndLog(fileName, localListener) && result;

                if (!result) yBackupError = true;
            }
            catch (Exception e)
            {
                // Reached only for errors outside the helpers, which catch their own. result keeps
                // its last value and yBackupError stays false here, and the error goes straight to
                // yListener.
                DebugLogE.WriteLine("SQLBACKUPWRAPPER.DOBACKUP:\r\n" + new ExceptionInfo(e));
                yListener.AddExceptionInfo(new ExceptionInfo(e));
            }

            return result;
        }

        /// <summary>
        /// Führt eine Prüfung auf Beschädigung der Datenbank vor der Sicherung aus
        /// </summary>
        public bool CheckDB(ExceptionListener yListener)
        {
            bool isCorrupt;
            return CheckDB(out isCorrupt, yListener);
        }

        /// <summary>
        /// Führt eine Prüfung auf Beschädigung der Datenbank vor der Sicherung aus
        /// </summary>
        public bool CheckDB(out bool yDBReallyCorrupt, ExceptionListener yListener)
        {
            // The method returns true only when CHECKDB ran and returned no rows; a corrupt
            // database yields false together with yDBReallyCorrupt set.
            yDBReallyCorrupt = false;
            bool b = false;
            SqlCommand cmd = null;
            var localListener = new ExceptionListener("CheckDB");

            try
            {
                _connectionData.Database = "master";

                using (var cnn = new SqlConnection(_connectionData.ConnectionString))
                {
                    cnn.Open();

                    // NO_INFOMSGS suppresses informational output and TABLERESULTS returns the
                    // messages as rows, so a clean database gives an empty result set. The name is
                    // escaped for the N'...' literal.
                    cmd = new SqlCommand(string.Format("DBCC CHECKDB (N'{0}') WITH ALL_ERRORMSGS, NO_INFOMSGS, TABLERESULTS", EscapeLiteral(_databaseName)));
                    cmd.Connection = cnn;
                    cmd.CommandTimeout = _commandTimeOutCheck;

                    using (var textWriter = new StringWriter())
                    {
                        var builder = new StringBuilder();

                        using (var dataReader = cmd.E2XExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                builder.Clear();
                                b = false;

                                // Each row becomes one line of "Column: value" pairs, e.g. "Error:
                                // x Level: y", and NULL columns are left out.
                                for (int i = 0; i < dataReader.FieldCount; i++)
                                {
                                    if (!dataReader.IsDBNull(i))
                                    {
                                        if (i > 0) builder.Append(" ");
                                        builder.AppendFormat("{0}: {1}", dataReader.GetName(i), dataReader[i]);
                                    }
                                }

                                textWriter.WriteLine(builder.ToString());
                            }
                        }

                        var dbccMessages = textWriter.ToString();

                        // Any non-blank output counts as corruption. The exception thrown here is
                        // caught just below, so it only ends up in the listener, carrying the DBCC
                        // text.
                        if (!dbccMessages.IsNullOrEmptyTrimmed())
                        {
                            yDBReallyCorrupt = true;

                            var message = $"Die Datenbank \"{_databaseName}\" weist Beschädigungen auf!\r\n\r\n"
                                + dbccMessages;

                            throw new SQLEngineDatabaseCheckErrorException(_databaseName, message);
                        }
                    }

                    b = true;
                }
            }
            catch (Exception ex)
            {
                // The command is attached so the listener can show the CHECKDB statement that
                // failed.
                localListener.AddExceptionInfo(new ExceptionInfo(ex, cmd));
            }
            finally
            {
                // Exceptions reach the caller's listener only if any occurred, and the local
                // listener is cleared afterwards.
                localListener.WriteToRemoteSubListenerIfHasExceptions(yListener, yClearAndStopSponsoringAfterwards: true);
            }

            return b;
        }

        /// <summary>
        /// Backs up the transaction log on a fresh connection and returns true only if the BACKUP
        /// LOG statement completed.
        /// </summary>
        private bool PerformBackupLog(string yBakFileNameWithoutExtension, ExceptionListener yListener)
        {
            ExceptionListener localListener = yListener.NewSubListener("PerformBackupLog");
            DebugLogP.WriteLine("Verbinde zu SQL-Server " + ConnectionData.ServerName + "...");

            var result = false;

            var sqlCnn = new SqlConnection(this._connectionData.ConnectionString);
            SqlCommand sqlCmd = null;

            try
            {
                sqlCnn.Open();
                DebugLogP.WriteLine("Verbunden.");

                sqlCmd = new SqlCommand();
                sqlCmd.Connection = sqlCnn;
                sqlCmd.CommandTimeout = _commandTimeOutBackup;

                // The identifier is bracket-quoted and the path is quote-escaped, e.g. database
                // a]b becomes [a]]b] and path O'Neil becomes O''Neil, so neither can end the
                // statement early.
                string backuptext = @"BACKUP LOG " + QuoteIdentifier(_databaseName) + " ";
                backuptext = backuptext + @"TO DISK='" + EscapeLiteral(yBakFileNameWithoutExtension) + ".LBK' ";

                sqlCmd.CommandText = backuptext;

                DebugLogP.WriteLine("Starte Sicherung...");
                // Executed as a reader and closed at once; the statement runs to completion on the
                // server before the call returns.
                sqlCmd.E2XExecuteReader(System.Data.CommandBehavior.SequentialAccess).Close();

                DebugLogP.WriteLine("Sicherung durchgeführt.");

                result = true;
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("SQLBACKUPWRAPPER.PERFORMBACKUPSQL:\r\n" + new ExceptionInfo(ex, sqlCmd));
                localListener.AddExceptionInfo(new ExceptionInfo(ex, sqlCmd));
            }
            finally
            {
                TransactionProvider.DisposeIfNotNull(sqlCmd);
                // Errors on close are swallowed so they cannot replace the result already set.
                try { sqlCnn.Close(); }
                catch{}
            }

            return result;
        }

        /// <summary>
        /// Runs BACKUP DATABASE to the .SBK file on a fresh connection and returns true only if the
        /// statement completed.
        /// </summary>
        private bool PerformBackupDatabase(string yBakFileNameWithoutExtension, ExceptionListener yListener)
        {
            ExceptionListener localListener = yListener.NewSubListener("PerformBackupDatabase");

            DebugLogP.WriteLine("Verbinde zu SQL-Server " + this._connectionData.ServerName + "...");

            var result = false;

            using (var sqlCnn = new SqlConnection(this._connectionData.ConnectionString))
            {
                SqlCommand sqlCmd = null;

                try
                {
                    sqlCnn.Open();
                    DebugLogP.WriteLine("Verbunden.");


                    sqlCmd = new SqlCommand();
                    sqlCmd.Connection = sqlCnn;
                    sqlCmd.CommandTimeout = _commandTimeOutBackup;

                    string backuptext = @"BACKUP DATABASE " + QuoteIdentifier(_databaseName) + " ";
                    backuptext = backuptext + @"TO DISK='" + EscapeLiteral(yBakFileNameWithoutExtension) + ".SBK' ";

                    // Builds the WITH clause step by step, e.g. with Description "Nightly" and no
                    // BackupName the statement ends "WITH FORMAT ,MEDIADESCRIPTION='Nightly'
                    // ,STATS=1 ".
                    string optionalPart = "";

                    if (optionalPart != string.Empty) optionalPart += ",";
                    // FORMAT writes a new media header, so an existing file at this path is
                    // overwritten rather than appended to.
                    optionalPart += "FORMAT ";

                    if (_description != string.Empty)
                    {
                        if (optionalPart != string.Empty) optionalPart += ",";

                        optionalPart += "MEDIADESCRIPTION='" + EscapeLiteral(_description) + "' ";
                    }

                    // NAME is only sent when BackupName was set explicitly; the timestamped name
                    // generated in DoBackup is used only for the file.
                    if (_backupName != string.Empty)
                    {
                        if (optionalPart != string.Empty) optionalPart += ",";

                        optionalPart += "NAME='" + EscapeLiteral(_backupName) + "' ";
                    }

                    if (optionalPart != string.Empty) optionalPart += ",";
                    // STATS=1 makes the server report progress at every percent.
                    optionalPart += "STATS=1 ";

                    if (optionalPart != string.Empty) backuptext = backuptext + "WITH " + optionalPart;

                    sqlCmd.CommandText = backuptext;

                    DebugLogP.WriteLine("Starte Sicherung...");
                    sqlCmd.E2XExecuteReader(System.Data.CommandBehavior.SequentialAccess).Close();

                    DebugLogP.WriteLine("Sicherung durchgeführt.");

                    result = true;
                }
                catch (Exception ex)
                {
                    DebugLogE.WriteLine("SQLBACKUPWRAPPER.PERFORMBACKUPSQL:\r\n" + new ExceptionInfo(ex, sqlCmd));
                    localListener.AddExceptionInfo(new ExceptionInfo(ex, sqlCmd));
                    result = false;
                }
                finally
                {
                    TransactionProvider.DisposeIfNotNull(sqlCmd);
                    try { sqlCnn.Close();}
                    catch { }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the recovery model through a parameterised query and returns it upper-cased, e.g.
        /// "SIMPLE" or "FULL". It returns an empty string when the query fails or the result is not
        /// a string.
        /// </summary>
        private string GetDatabaseRecoveryMode(ExceptionListener yListener)
        {
            var result = "";

            var localListener = yListener.NewSubListener("GetDatabaseRecoveryMode");

            var sqlCnn = new SqlConnection(this._connectionData.ConnectionString);
            SqlCommand sqlCmd = null;

            try
            {
                sqlCnn.Open();

                sqlCmd = new SqlCommand();
                sqlCmd.Connection = sqlCnn;
                sqlCmd.CommandTimeout = _commandTimeOutCmds;

                sqlCmd.CommandText = "SELECT DATABASEPROPERTYEX(@DBName,'Recovery')";

                SqlHelpers.AddSqlParameterWithValue(sqlCmd.Parameters, "@DBName", _databaseName);

                var sqlResult = sqlCmd.E2XExecuteScalar();

                // DATABASEPROPERTYEX yields NULL for an unknown database, which is not a string,
                // so the empty result is kept.
                if (sqlResult is string) 
                {
                    result = sqlResult as string;
                    result = result.Trim().ToUpper();
                }
            }
            catch (Exception ex)
            {
                localListener.AddExceptionInfo(new ExceptionInfo(ex, sqlCmd));
                result = "";
            }
            finally
            {
                TransactionProvider.DisposeIfNotNull(sqlCmd);
                try { sqlCnn.Close();}
                catch{}
            }

            return result;
        }

        /// <summary>
        /// Changes the database's recovery model on the server; it returns false and records the
        /// exception if ALTER DATABASE fails.
        /// </summary>
        private bool SetDatabaseRecoveryMode(string yRecoveryMode, ExceptionListener yListener)
        {
            var result = false;

            var localListener = yListener.NewSubListener("GetDatabaseRecoveryMode");

            var sqlCnn = new SqlConnection(this._connectionData.ConnectionString);
            SqlCommand sqlCmd = null;

            try
            {
                sqlCnn.Open();

                sqlCmd = new SqlCommand();
                sqlCmd.Connection = sqlCnn;
                sqlCmd.CommandTimeout = _commandTimeOutCmds;

                // The mode is inserted without quoting; it is only called with the constant
                // "SIMPLE".
                sqlCmd.CommandText = "ALTER DATABASE " + QuoteIdentifier(_databaseName) + " SET Recovery " + yRecoveryMode;

                sqlCmd.E2XExecuteNonQuery();

                result = true;
            }
            catch (Exception ex)
            {
                localListener.AddExceptionInfo(new ExceptionInfo(ex, sqlCmd));
            }
            finally
            {
                TransactionProvider.DisposeIfNotNull(sqlCmd);
                try { sqlCnn.Close();}
                catch{}
            }

            return result;
        }

        /// <summary>
        /// Backs up the log and then the full database to the same base path. It returns true only
        /// when the database backup succeeded and the log backup either succeeded or was not
        /// needed.
        /// </summary>
        private bool PerformBackupDatabaseAndLog(string yBakFileNameWithoutExtension, ExceptionListener yListener)
        {
            var result = false;

            // A private listener is used so that ThrowIfHasCatchedExceptions below only sees
            // errors from this run; they are forwarded to yListener in the finally block.
            var localListener = new ExceptionListener("PerformBackupSQL");

            try
            {
                var dbRecoveryMode = "";

                if (_ensureSimpleRecoveryMode)
                {
                    dbRecoveryMode = GetDatabaseRecoveryMode(localListener);

                    // An empty mode from a failed read also differs from "SIMPLE", so a switch is
                    // attempted then as well.
                    if (dbRecoveryMode != "SIMPLE")
                    {
                        DebugLogP.WriteLine("Der Wiederherstellungsmodus der Datenbank {0} ist {1}, ändere wie verlangt daher auf SIMPLE.",
                                            _databaseName, dbRecoveryMode);

                        SetDatabaseRecoveryMode("SIMPLE", localListener);
                    }
                }

                // The mode is read again so that the log decision uses the state after any switch.
                dbRecoveryMode = GetDatabaseRecoveryMode(localListener);

                // Any error from reading or switching the mode aborts before either backup and
                // lands in the catch with result false.
                localListener.ThrowIfHasCatchedExceptions();

                // The log is backed up before the database. If the log backup fails, the database
                // backup still runs, but the result is false.
                if (dbRecoveryMode != "SIMPLE")
                {
                    DebugLogP.WriteLine("Wiederherstellungsmodus ist {0}, sichere Transaktionsprotokoll der DB {1}...",
                                        dbRecoveryMode, _databaseName);

                    if (PerformBackupLog(yBakFileNameWithoutExtension, localListener))
                    {
                        result = true;

                        DebugLogP.WriteLine("Transaktionsprotokoll der DB {0} gesichert.", _databaseName);
                    }
                    else
                    {
                        result = false;
                        DebugLogW.WriteLine("Fehler beim Sichern des Transaktionsprotokolls der DB {0}.", _databaseName);
                    }
                }
                else
                {
                    DebugLogP.WriteLine("Wiederherstellungsmodus der DB {0} ist {1}, daher keine explizite Sicherung des Transaktionsprotokolls."
                                      , _databaseName, dbRecoveryMode);

                    result = true;
                }

                // The log outcome is kept so that a successful database backup cannot hide a
                // failed log backup: log failed and database ok gives false, both ok gives true.
                var logBackupOk = result;

                // The database backup also runs after a failed log backup, since a log backup
                // needs an existing full backup as its base.
                {
                    DebugLogP.WriteLine("Sichere Datenbank {0} ...", _databaseName);

                    if (PerformBackupDatabase(yBakFileNameWithoutExtension, localListener))
                    {
                        DebugLogP.WriteLine("Datenbank {0} gesichert.", _databaseName);
                        result = logBackupOk;
                    }
                    else
                    {
                        result = false;
                        DebugLogW.WriteLine("Fehler beim Sichern der Datenbank {0}.", _databaseName);
                    }
                }
            }
            catch (Exception ex)
            {
                localListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                localListener.WriteToRemoteSubListenerIfHasExceptions(yListener, yClearAndStopSponsoringAfterwards: true);
            }

            return result;
        }

        /// <summary>
        /// Doubles closing brackets and wraps the name in brackets; null becomes "[]".
        /// </summary>
        private static string QuoteIdentifier(string yName)
        {
            return "[" + (yName ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Doubles single quotes for use inside a T-SQL string literal; null becomes an empty
        /// string.
        /// </summary>
        private static string EscapeLiteral(string yValue)
        {
            return (yValue ?? string.Empty).Replace("'", "''");
        }

        public string LastUsedBackupFile => _lastUsedBackupFile;

        public bool EnsureSimpleRecoveryMode
        {
            get { return _ensureSimpleRecoveryMode; }
            set { _ensureSimpleRecoveryMode = value; }
        }

        public bool TruncateTransactionLog
        {
            get { return _truncateTransactionLog; }
            set { _truncateTransactionLog = value; }
        }

        /// <summary>
        /// Off by default, so DoBackup skips CHECKDB unless this is set.
        /// </summary>
        public bool CheckDBBeforeBackup
        {
            get { return _checkDBBeforeBackup; }
            set { _checkDBBeforeBackup = value; }
        }
    }
}
