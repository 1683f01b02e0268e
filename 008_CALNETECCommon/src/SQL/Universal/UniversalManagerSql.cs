/*
 * Reads and writes the rows of one SQL Server table, whose table and id column names are given at
 * construction, by turning data holders into SQL text and reader rows back into data holders.
 * Writes are cut into chunks, and each chunk is sent as one command made of statements from
 * UniversalManagerSqlBuilder. Reads fill a first holder, then fresh holders made by NewHolderBase,
 * and hand each one to a callback, an array, a sink or a transport table. Around most reads,
 * writes and deletes the instance calls its registered manipulation handlers before and after the
 * SQL work, and an error a Before hook leaves in the listener aborts the operation. Most methods
 * catch exceptions, record them in a sub listener of the ExceptionListener passed in, and return
 * false, -1, null or an empty array. Each command is logged through SqlActionLogger with its
 * affected rows and elapsed time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Text;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal.QueryDef;

namespace CALNETEC.Common.SQL.Universal
{
    /// <summary>
    /// Die Basisklasse für die *SqlAccess Klassen. Diese Basisklasse übernimmt den gesamten SQL Part.
    /// Dabei muss die abgeleitete Klasse natürlich wissen in welcher Tabelle die zu behandelnden Daten liegen.
    /// </summary>
    public class UniversalManagerSql : MarshalByRefObject
    {
        /// <summary>
        /// Process-wide switch shared by every instance. When true,
        /// CreateHighPressureBulkInsertionModeTableHint yields an exclusive-lock table hint and
        /// UpdateOrInsertRecords hands the string XLock to the statement builder. Because it is
        /// static, changing it affects every manager from the next command each one builds.
        /// </summary>
        private static bool _highPressureBulkInsertionMode = false;

        public static bool HighPressureBulkInsertionMode
        {
            get { return UniversalManagerSql._highPressureBulkInsertionMode; }
            set { UniversalManagerSql._highPressureBulkInsertionMode = value; }
        }

        public static string CreateHighPressureBulkInsertionModeTableHint()
        {
            // The returned hint has a space on both sides so it can be appended right after a
            // table name, for example giving FROM T WITH (XLock). With the switch off the empty
            // string leaves the SQL text unchanged.
            if (HighPressureBulkInsertionMode)
            {
                return " WITH (XLock) ";
            }
            else
            {
                return "";
            }
        }


        /// <summary>
        /// Default timeout in seconds. Each new instance copies this value into
        /// _sqlCommandTimeOutSec in its field initializer, so changing the static later does not
        /// affect instances that already exist.
        /// </summary>
        private static int _defaultsqlCommandTimeOutSec = 90;

        public static int DefaultSQLCommandTimeOutSec
        {
            get { return UniversalManagerSql._defaultsqlCommandTimeOutSec; }
            set { UniversalManagerSql._defaultsqlCommandTimeOutSec = value; }
        }

        private string _idColumnName = String.Empty;
        private string _sqlTableName = String.Empty;

        /// <summary>
        /// Logger owned by this instance. It is returned by the SqlActionLogger property only while
        /// _TakeStaticActionLogger is false.
        /// </summary>
        private SqlActionLogger _instanceSqlActionLogger = new SqlActionLogger();

        /// <summary>
        /// Cached schema of the managed table, filled lazily by GetEnsuredSchemaTypeInfo on the
        /// first write or partial update and then reused.
        /// </summary>
        private SQLTableSchemaTypeInfo _tableSchemaTypeInfo;

        /// <summary>
        /// Base timeout per command. Queries, deletes and counts use it as it is, while batch
        /// writes multiply it by the number of holders in the batch, so a base of 90 seconds and 10
        /// holders give 900 seconds.
        /// </summary>
        private int _sqlCommandTimeOutSec = DefaultSQLCommandTimeOutSec;


        /// <summary>
        /// Der StatischeSqlActionLogger sollte beim beim Start der Applikation aus der config.xml geladen werden.
        /// (Ob diese Applikation &quot;3000_services.xml&quot; läd zählt hier nicht).
        /// </summary>
        private static SqlActionLogger _staticsSqlActionLogger = new SqlActionLogger();

        /// <summary>
        /// When true, every instance's SqlActionLogger getter returns the one shared static logger
        /// instead of its own, so all commands of all managers are logged in one place.
        /// </summary>
        public static bool _TakeStaticActionLogger = false;

        public SqlActionLogger SqlActionLogger
        {
            get
            {
                // The setter below always replaces the instance logger. While the static flag is
                // true, a logger assigned through the setter is stored but not returned until the
                // flag is cleared again.
                if (_TakeStaticActionLogger)
                {
                    return _staticsSqlActionLogger;
                }
                else
                {
                    return _instanceSqlActionLogger;
                }
            }
            set
            {
                _instanceSqlActionLogger = value;
            }
        }

        public string IdColumnName
        {
            get { return _idColumnName; }
            set { _idColumnName = value; }
        }

        public string TableName
        {
            get { return _sqlTableName; }
        }
        
        /// <summary>
        /// Read by every query, delete and count command as its CommandTimeout, and multiplied by
        /// the batch size for writes. Changing it affects only this instance.
        /// </summary>
        [Obsolete("Bitte prüfen!!! Dies kann der TransactionProvider schon eh schon länger!!!")]
        public int SqlCommandTimeOutSec
        {
            get { return _sqlCommandTimeOutSec; }
            set { _sqlCommandTimeOutSec = value; }
        }

        /// <summary>
        /// Default Konstruktor
        /// </summary>
        /// <param name="yIdColumnName">Name der Spalte innerhalb der Tabelle, welche als ID dient (Index Feld).</param>
        /// <param name="yTableName">Name der Tabelle innerhalb der zu arbeiten ist.</param>
        public UniversalManagerSql(string yIdColumnName, string yTableName)
        
        {
            // The names are stored exactly as given and are later placed into generated SQL text;
            // in FROM clauses the table name is wrapped in square brackets. Nothing here checks
            // that the table or the column exists.
            _idColumnName = yIdColumnName;
            _sqlTableName = yTableName;
        }

        /// <summary>
        /// Diese Methode dient der ausschließlichen Direktabfrage von genau der Id-Spalte für eine ExecuteScalar-Abfrage.
        /// </summary>
        public static object GetSQLScalar(string ySQLCommand, SqlParameter[] yParameters, SqlConnection yConnection, ExceptionListener yListener)
        {
            // Binds the command directly to yConnection, because no transaction provider is passed
            // to the private overload.
            return GetSQLScalar(ySQLCommand, yParameters, null, yConnection, yListener);
        }

        public static object GetSQLScalar(string ySQLCommand, SqlParameter[] yParameters, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            // Runs under the transaction provider. The private overload takes the provider branch,
            // so the null connection is never used.
            return GetSQLScalar(ySQLCommand, yParameters, yTProvider, null, yListener);
        }

        private static object GetSQLScalar(string ySQLCommand, SqlParameter[] yParameters, TransactionProvider yTProvider, SqlConnection yConnection, ExceptionListener yListener)
        {
            // Both public overloads end here. The provider, when present, takes precedence over
            // the connection. On any exception the exception and the command are recorded in
            // yListener and null is returned, which looks the same to a caller as a scalar result
            // of null.
            object value = null;
            SqlCommand command = null;
            try
            {
                command = new SqlCommand(ySQLCommand);
                if (yTProvider != null)
                {
                    yTProvider.ApplyToSQLCommand(command);

                    // The table name after FROM is extracted and recorded for the provider only
                    // when table logging is enabled, so the parsing cost is paid only in that
                    // case.
                    if (TPTableLogger.TPTableLoggerEnabled)
                    {
                        try
                        {
                            // Example: for SELECT Id FROM [dbo].[Orders] WHERE Id = @p the text
                            // after FROM trims to [dbo].[Orders] WHERE ..., and the loop keeps
                            // letters, digits, square brackets and dots up to the first other
                            // character, here the space, which yields [dbo].[Orders]. A name
                            // containing an underscore is cut at that character.
                            string tableName = ySQLCommand.RightFromCI("FROM").Trim();
                            System.Text.StringBuilder sb = new System.Text.StringBuilder();
                            foreach (char ch in tableName)
                            {
                                if (!char.IsLetterOrDigit(ch) && ch != '[' && ch != ']' && ch != '.')
                                {
                                    break;
                                }
                                else
                                {
                                    sb.Append(ch);
                                }
                            }

                            // Any failure while extracting or recording the name is swallowed by
                            // the empty catch, so the scalar query itself still runs.
                            yTProvider.AddTPTableLoggerEntry(sb.ToString());

                        }
                        catch { };
                    }

                }
                else
                {
                    command.Connection = yConnection;
                }
                // A null parameter array is allowed and adds no parameters. Each parameter is
                // added through SqlHelpers.AddSqlParameter rather than placed straight into the
                // collection.
                if (yParameters != null)
                {
                    foreach (SqlParameter par in yParameters)
                    {
                        SqlHelpers.AddSqlParameter(command.Parameters, par);
                    }
                }
                value = command.E2XExecuteScalar();
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex, command));
            }
            return value;
        }

        public static GenericDataHolder GetGenericDataHolder(SQLDatabaseInfo yDBInfo, string yTableName, ExceptionListener yExListener)
        {
            // Passes a null field list, which the full overload reads as all columns of the table.
            return GetGenericDataHolder(yDBInfo, yTableName, null, yExListener);
        }

        public static GenericDataHolder GetGenericDataHolder(SQLDatabaseInfo yDBInfo, string yTableName, string[] yFieldNames, ExceptionListener yExListener)
        {
            // Builds a holder description from schema metadata only; no row data is queried. Any
            // failure is recorded under the sub listener BuildDataHolder and null is returned.
            ExceptionListener exListener = yExListener.NewSubListener("BuildDataHolder");
            GenericDataHolder dh = null;
            try
            {
                SQLRowSetInfo rowSetInfo = yDBInfo.Tables[yTableName];
                StringCollection fieldsWeAre = new StringCollection();
                // Explicit field names are taken as given, duplicates included, and are not
                // checked against the table's columns here.
                if (yFieldNames != null)
                {
                    fieldsWeAre.AddRange(yFieldNames);
                }
                else
                {
                    foreach (SQLColumnInfo colInfo in rowSetInfo.Columns)
                    {
                        fieldsWeAre.Add(colInfo.ColumnName);
                    }
                }

                // Primary key columns are appended when missing, because the holder is created
                // with them as its key fields. Example: requested fields {Name} with key {Id} give
                // the field array {Name, Id}; requested {Id, Name} stays unchanged.
                SQLKeyInfo keyInfo = rowSetInfo.Keys.GetPrimaryKey();
                foreach (string keyColName in keyInfo.ColumnNames)
                {
                    if (!fieldsWeAre.Contains(keyColName))
                    {
                        fieldsWeAre.Add(keyColName);
                    }
                }

                string[] fieldArray = new string[fieldsWeAre.Count];
                fieldsWeAre.CopyTo(fieldArray, 0);

                // The key column names from the schema become the holder's key list, and the third
                // argument is an empty string array.
                dh = new GenericDataHolder(fieldArray, keyInfo.ColumnNames, new string[0]);

                // Timestamp marking walks every column of the table, not only the selected ones,
                // so a timestamp column left out of yFieldNames is still flagged on the holder.
                foreach (SQLColumnInfo colInfo in rowSetInfo.Columns)
                {
                    if (colInfo.ColumnTyp == SQLTypes.sqlTimestamp)
                    {
                        dh.SetTimeStampField(colInfo.ColumnName, true);
                    }
                }
            }
            catch (Exception e)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(e));
            }

            return dh;
        }

        public static GenericDataHolder GetGenericDataHolder(SqlServerConnectionData yConnection, string yTableName, ExceptionListener yExListener)
        {
            return GetGenericDataHolder(yConnection, yTableName, null, yExListener);
        }

        public static GenericDataHolder GetGenericDataHolder(SqlServerConnectionData yConnection, string yTableName, string[] yFieldNames, ExceptionListener yExListener)
        {
            // Loads the database schema through the connection data and passes this sub listener
            // on, so errors from loading the schema and from building the holder are grouped under
            // GetSQLDatabaseInfo.
            ExceptionListener exListener = yExListener.NewSubListener("GetSQLDatabaseInfo");
            GenericDataHolder dh = null;
            try
            {
                dh = GetGenericDataHolder(new SQLDatabaseInfo(yConnection), yTableName, yFieldNames, exListener);
            }
            catch (Exception e)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(e));
            }

            return dh;
        }

        public static GenericDataHolder GetGenericDataHolder(TransactionProvider yTProvider, string yTableName, ExceptionListener yExListener)
        {
            return GetGenericDataHolder(yTProvider, yTableName, null, yExListener);
        }

        public static GenericDataHolder GetGenericDataHolder(TransactionProvider yTProvider, string yTableName, string[] yFieldNames, ExceptionListener yExListener)
        {
            // Same as the connection-data overload, except that the schema is read through the
            // transaction provider and therefore inside its connection and transaction.
            ExceptionListener exListener = yExListener.NewSubListener("GetSQLDatabaseInfo");
            GenericDataHolder dh = null;
            try
            {
                dh = GetGenericDataHolder(new SQLDatabaseInfo(yTProvider), yTableName, yFieldNames, exListener);
            }
            catch (Exception e)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(e));
            }

            return dh;
        }

        /// <summary>
        /// Registriere einen DataHolder-Manipulations-Handler (statisch) für alle betroffenen Universal*Managern.
        /// 
        /// !!! Würde vorher QueryRecords per INSTANCE geregistriert, so verhindert dies einen erneuten statischen Aufruf des selben Handlers !!!
        /// </summary>
        /// <remarks>
        /// Registriere einen DataHolder-Manipulations-Handler (statisch) für alle betroffenen Universal*Managern.
        /// 
        /// !!! Würde vorher QueryRecords per INSTANCE geregistriert, so verhindert dies einen erneuten statischen Aufruf des selben Handlers !!!
        /// </remarks>
        public static void RegisterStaticManipulationHandler(IUniversalDataholderManipulationHandler yHandler)
        {
            // Static handlers live in one collection shared by all managers. A null handler is
            // ignored instead of being added.
            if (yHandler != null)
            {
                UniversalDataholderManipulationHandlerCollection.StaticHandlers.Add(yHandler);
            }
        }
        /// <summary>
        /// Deregistriere einen DataHolder-Manipulations-Handler (statisch) für alle betroffenen Universal*Manager.
        /// </summary>
        /// <remarks>
        /// Deregistriere einen DataHolder-Manipulations-Handler (statisch) für alle betroffenen Universal*Manager.
        /// </remarks>
        public static void UnregisterStaticManipulationHandler(IUniversalDataholderManipulationHandler yHandler)
        {
            if (yHandler != null)
            {
                // Mirrors registration: a null handler is ignored, and removal affects every
                // manager at once.
                UniversalDataholderManipulationHandlerCollection.StaticHandlers.Remove(yHandler);
            }

        }

        /// <summary>
        /// Handlers registered on this instance only. Each Before and After hook in this class is
        /// called through this collection.
        /// </summary>
        private UniversalDataholderManipulationHandlerCollection _manipulationHandlers = new UniversalDataholderManipulationHandlerCollection();

        /// <summary>
        /// Register a Instance-Local DataHolder-Manipulation Handler
        /// </summary>
        public void RegisterManipulationHandler(IUniversalDataholderManipulationHandler yHandler)
        {
            // A null handler is ignored, so callers may pass an optional handler without checking
            // it first.
            if (yHandler != null)
            {
                _manipulationHandlers.Add(yHandler);
            }
        }

        /// <summary>
        /// Unregister a Instance-Local DataHolder-Manipulation Handler
        /// </summary>
        public void UnregisterManipulationHandler(IUniversalDataholderManipulationHandler yHandler)
        {
            if (yHandler != null)
            {
                // Removal affects only this instance's collection, not the static one.
                _manipulationHandlers.Remove(yHandler);
            }
        }

        /// <summary>
        /// Diese Methode fügt einen einzelnen Datensatz an, oder Updated einen bestehenden Datensatz. Was geschieht erkennt diese Methode selbst. Die Kriterien die dafür verwendet werden sind:<BR></BR>
        /// - Hat der DataHolder bereits einmal in der Datenbank "gelebt"?<BR></BR>
        /// - Wird eines der Felder des Primärschlüssels einen NULL-Wert gesetzt?<BR></BR>
        /// </summary>
        /// <param name="yDataHolder">Der zu setzende Datensatz.</param>
        /// <returns>True wenn der Satz ordungsgemäß gesetzt werden konnte.</returns>
        public bool SetRecord(UniversalDataHolderBase yDataHolder, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            // Wraps the single holder in a one-element array, so the write is one chunk and one
            // SQL command, with the same handler calls as the array overload.
            return this.SetRecords(new UniversalDataHolderBase[] { yDataHolder }, DEFAULT_SET_MAXIMUM_COUNT_PER_COMMAND, yTProvider, yListener);
        }

        /// <summary>
        /// SetRecords and InsertRecords cut arrays into chunks of this size; 25 holders become
        /// commands of 10, 10 and 5 statements.
        /// </summary>
        private const int DEFAULT_SET_MAXIMUM_COUNT_PER_COMMAND = 10; // default war 200, jedoch: beim c60005-Prepare treten bei > 90 Datensätzen bei Large-Datenbank "parser stack overflow errors" auf!

        /// <summary>
        /// Diese Methode fügt einen Array von Datensätze in einem einzelnen Kommando als einzelnes Query an, oder Updated diese. Was geschieht erkennt diese Methode selbst. Die Kriterien die dafür verwendet werden sind:<BR></BR>
        /// - Hat der DataHolder bereits einmal in der Datenbank "gelebt"?<BR></BR>
        /// - Wird eines der Felder des Primärschlüssels einen NULL-Wert gesetzt?<BR></BR>
        /// Dabei wird die Liste der DataHolder in mehrere Kommandos zerkleinert, wenn die Stückelung 10 überschritten hat. 
        /// </summary>
        /// <param name="yDataHolders">Der zu bearbeitende Datensatz bzw. Array von Datensätzen.</param>
        /// <returns>True wenn die Sätze ordungsgemäß gesetzt werden konnten.</returns>
        public bool SetRecords(UniversalDataHolderBase[] yDataHolders, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            return SetRecords(yDataHolders, DEFAULT_SET_MAXIMUM_COUNT_PER_COMMAND, yTProvider, yListener);
        }

        /// <summary>
        /// Write path: the Before hook sees the whole array once, then each chunk is finalized and
        /// written by InternSetRecords in update-or-insert mode, and the After hook sees the whole
        /// array only if every chunk succeeded.
        /// </summary>
        public bool SetRecords(UniversalDataHolderBase[] yDataHolders, int yMaximumCountPerCommand, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            bool retVal = false;
            ExceptionListener exListener = yListener.NewSubListener("SetRecordsAdvanced");
            // An empty array returns true at once, without calling any handler or touching the
            // database.
            if (yDataHolders.Length > 0)
            {
                ArrayList alStueckelungs = new ArrayList();
                try
                {
                    _manipulationHandlers.BeforeSetRecords(yDataHolders, yTProvider, exListener);
                    // A handler that reports an error through the listener aborts the whole call
                    // here, before any SQL is built. The throw is caught below and retVal stays
                    // false.
                    exListener.ThrowIfHasCatchedExceptions();

                    // Chunking example with chunk size 10 and 23 holders: from 0 takes 10, from 10
                    // takes 10, and from 20 finds 20 + 10 >= 23 and takes the remaining 3, giving
                    // chunks of 10, 10 and 3. Each chunk is copied into a new array, so statement
                    // indices restart at zero in every command.
                    int from = 0;
                    while (from < yDataHolders.Length)
                    {
                        int iStueckelung = yMaximumCountPerCommand;
                        if (from + iStueckelung >= yDataHolders.Length)
                        {
                            iStueckelung = yDataHolders.Length - from;
                        }

                        UniversalDataHolderBase[] subHolders = new UniversalDataHolderBase[iStueckelung];
                        Array.Copy(yDataHolders, from, subHolders, 0, iStueckelung);

                        alStueckelungs.Add(subHolders);

                        from += iStueckelung;
                    }

                    retVal = true;
                    // The && short-circuits: once a chunk fails or anything lands in the listener,
                    // the later chunks are not written at all. Chunks already sent are not undone
                    // here.
                    foreach (UniversalDataHolderBase[] ubdh in alStueckelungs)
                    {
                        retVal = retVal && (this.InternSetRecords(ubdh, yTProvider, false, false, exListener) && (!exListener.HasCatchedExceptions));
                    }

                    if (retVal)
                    {
                        // The After hook receives the original full array, not the chunks.
                        _manipulationHandlers.AfterSetRecords(yDataHolders, yTProvider, exListener);
                        exListener.ThrowIfHasCatchedExceptions();
                    }

                }
                catch (Exception ex)
                {
                    exListener.AddExceptionInfo(new ExceptionInfo(ex));
                }
            }
            else
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Diese Methode fügt einen einzelnen Datensatz an, erwartet dabei aber ein, daß die Daten NICHT innerhalb der Datenbank vorhanden sind. Gelingt ein Anfügen nicht, so kracht dabei ein SQL-Fehler.
        /// </summary>
        /// <param name="yDataHolder">Der zu setzende Datensatz.</param>
        /// <returns>True wenn der Satz ordungsgemäß gesetzt werden konnte.</returns>
        public bool InsertRecord(UniversalDataHolderBase yDataHolder, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            // Inserts one holder as a single one-element chunk, with the same handler calls as the
            // array overload.
            return InsertRecords(new UniversalDataHolderBase[] { yDataHolder }, DEFAULT_SET_MAXIMUM_COUNT_PER_COMMAND, yTProvider, yListener);
        }

        /// <summary>
        /// Diese Methode fügt einen Array von Datensätze, erwartet dabei aber ein, daß die Daten NICHT innerhalb der Datenbank vorhanden sind. Gelingt ein Anfügen nicht, so kracht dabei ein SQL-Fehler.
        /// </summary>
        /// <param name="yDataHolders">Der zu setzende Array an Datensätzen.</param>
        /// <returns>True wenn alle Sätze ordungsgemäß gesetzt werden konnte.</returns>
        public bool InsertRecords(UniversalDataHolderBase[] yDataHolders, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            return InsertRecords(yDataHolders, DEFAULT_SET_MAXIMUM_COUNT_PER_COMMAND, yTProvider, yListener);
        }

        /// <summary>
        /// Same flow as SetRecords, but InternSetRecords is told to insert only, so the statements
        /// come from BuildInsertCommandText, and a row that already exists makes the SQL fail
        /// instead of being updated.
        /// </summary>
        public bool InsertRecords(UniversalDataHolderBase[] yDataHolders, int yMaximumCountPerCommand, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            bool retVal = false;
            ExceptionListener exListener = yListener.NewSubListener("SetRecordsAdvanced");
            if (yDataHolders.Length > 0)
            {
                ArrayList alStueckelungs = new ArrayList();
                try
                {
                    _manipulationHandlers.BeforeSetRecords(yDataHolders, yTProvider, exListener);
                    exListener.ThrowIfHasCatchedExceptions();

                    int from = 0;
                    while (from < yDataHolders.Length)
                    {
                        int iStueckelung = yMaximumCountPerCommand;
                        if (from + iStueckelung >= yDataHolders.Length)
                        {
                            iStueckelung = yDataHolders.Length - from;
                        }

                        UniversalDataHolderBase[] subHolders = new UniversalDataHolderBase[iStueckelung];
                        Array.Copy(yDataHolders, from, subHolders, 0, iStueckelung);

                        alStueckelungs.Add(subHolders);

                        from += iStueckelung;
                    }

                    retVal = true;
                    foreach (UniversalDataHolderBase[] ubdh in alStueckelungs)
                    {
                        // The third argument true selects OnlyInsertRecords. As in SetRecords, the
                        // first failing chunk stops the remaining ones.
                        retVal = retVal && (this.InternSetRecords(ubdh, yTProvider, true, false, exListener) && (!exListener.HasCatchedExceptions));
                    }

                    if (retVal)
                    {
                        _manipulationHandlers.AfterSetRecords(yDataHolders, yTProvider, exListener);
                        exListener.ThrowIfHasCatchedExceptions();
                    }
                }
                catch (Exception ex)
                {
                    exListener.AddExceptionInfo(new ExceptionInfo(ex));
                }
            }
            else
            {
                retVal = true;
            }
            return retVal;

        }

        /// <summary>
        /// Shared by the set, insert and transfer paths: every holder is finalized first, then all
        /// holders go into one SQL command. yIsTransfer selects FinalizeBeforeTransferRecord with
        /// the provider's alias, otherwise FinalizeBeforeSetRecord is used; yIsOnlyInsert selects
        /// insert statements over update-or-insert ones.
        /// </summary>
        private bool InternSetRecords(UniversalDataHolderBase[] yDataHolders, TransactionProvider yTProvider, bool yIsOnlyInsert, bool yIsTransfer, ExceptionListener yListener)
        {
            bool retVal = true;
            ExceptionListener exListener = yListener.NewSubListener("SetRecords");
            // An empty array returns true without finalizing anything or sending SQL, which is
            // what TransferRecords relies on when no row matched.
            if (yDataHolders.Length > 0)
            {
                try
                {
                    // Because retVal is combined with &&, once a holder fails to finalize, the
                    // later holders are neither finalized nor context-filled, and the write below
                    // is skipped.
                    foreach (UniversalDataHolderBase ubdh in yDataHolders)
                    {
                        ExceptionListener exInnerListener = exListener.NewSubListener("FinalizeBeforeSetRecord");
                        if (yIsTransfer)
                        {
                            retVal = retVal && ubdh.FinalizeBeforeTransferRecord(yTProvider.Alias, exInnerListener) && !exInnerListener.HasCatchedExceptions;
                        }
                        else
                        {
                            retVal = retVal && ubdh.FinalizeBeforeSetRecord(exInnerListener) && !exInnerListener.HasCatchedExceptions;
                        }

                        if (retVal)
                        {
                            // Context filling runs only for holders that finalized successfully. A
                            // failure here is only written to the debug log and leaves retVal
                            // unchanged, so the record is still written.
                            try
                            {
                                ubdh.DataHolderContext.FillWithClientContextProvider();
                                ubdh.DataHolderContext.FillWithServerContextProvider(ubdh);
                            }
                            catch (Exception finalEx)
                            {
                                DebugLogE.WriteLine("Fehler beim Aufüllen des DataHolders vom Typ {0} mit Fields aus dem DataHolderContext:\r\n{1}", ubdh.GetType().FullName, new ExceptionInfo(finalEx));
                            }
                        }
                    }

                    // The listener check after each writer makes an error recorded during the
                    // write count as failure, even if the writer itself returned true.
                    if (yIsOnlyInsert)
                    {
                        retVal = retVal && OnlyInsertRecords(yDataHolders, yTProvider, exListener) && !exListener.HasCatchedExceptions;
                    }
                    else
                    {
                        retVal = retVal && UpdateOrInsertRecords(yDataHolders, yTProvider, exListener) && !exListener.HasCatchedExceptions;
                    }

                }
                catch (Exception ex)
                {
                    exListener.AddExceptionInfo(new ExceptionInfo(ex));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Diese Methode gibt alle Daten, welche bereits in der Datenbank existieren und zu dem übergebenen Such-Template passen des im Array
        /// zurück. Berücksichtigt werden jedoch nicht Null-Referenzen,  Felder, welche NULL in der Datenbank stehen haben, sowie für Datenholder,
        /// welche bereits auf DataHolderFilterGemacht verändert wurden.
        /// </summary>
        /// <param name="yDataHolder">Der Template-Such-DataHolder.</param>
        /// <returns>Array von Daten vom gleichen Typ wie (alle Elemente sind castbar nach) der Template-DataHolder, Liste/Null.</returns>
        public T[] GetRecordsGen<T>(T yDataHolder, TransactionProvider yTProvider, ExceptionListener yExListener) where T : UniversalDataHolderBase, new()
        {
            // The underlying array is created with the template's runtime type, which is T or
            // derived from T, so the cast succeeds. This overload goes through the unordered path,
            // which returns an empty array rather than null on failure.
            return GetRecords(yDataHolder, yTProvider, yExListener) as T[];
        }

        /// <summary>
        /// Diese Methode gibt alle Daten, welche bereits in der Datenbank existieren und zu dem übergebenen Such-Template passen des im Array
        /// zurück. Berücksichtigt werden jedoch nicht Null-Referenzen,  Felder, welche NULL in der Datenbank stehen haben, sowie für Datenholder,
        /// welche bereits auf DataHolderFilterGemacht verändert wurden.
        /// </summary>
        /// <param name="yDataHolder">Der Template-Such-DataHolder.</param>
        /// <returns>Array von Daten vom gleichen Typ wie (alle Elemente sind castbar nach) der Template-DataHolder, Liste/Null.</returns>
        public T[] GetRecordsGen<T>(T yDataHolder, UMQDTableLockHint yMinimalLockHint, UMQDTableLockHint yMaximalLockhint, TransactionProvider yTProvider, ExceptionListener yExListener) where T : UniversalDataHolderBase, new()
        {
            // Same as the overload above, with caller-chosen lock hints passed through to the FROM
            // clause builder.
            return GetRecords(yDataHolder, yMinimalLockHint, yMaximalLockhint, yTProvider, yExListener) as T[];
        }

        /// <summary>
        /// Diese Methode gibt alle Daten, welche bereits in der Datenbank existieren und zu dem übergebenen Such-Template passen des im Array
        /// zurück. Berücksichtigt werden jedoch nicht Null-Referenzen,  Felder, welche NULL in der Datenbank stehen haben, sowie für Datenholder,
        /// welche bereits auf DataHolderFilterGemacht verändert wurden.
        /// </summary>
        /// <param name="yDataHolder">Der Template-Such-DataHolder.</param>
        /// <param name="yOrderTagName">Tag-Name des Feldes, nach welchem sortiert werden sollte.</param>
        /// <returns>Array von Daten vom gleichen Typ wie (alle Elemente sind castbar nach) der Template-DataHolder, Liste/Null.</returns>
        public T[] GetRecordsGen<T>(T yDataHolder, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yExListener) where T : UniversalDataHolderBase, new()
        {
            // With an order tag the ordered path is used, which can return null when the query
            // fails. The cast then also yields null.
            return GetRecords(yDataHolder, yOrderTagName, yTProvider, yExListener) as T[];
        }

        /// <summary>
        /// Diese Methode gibt alle Daten, welche bereits in der Datenbank existieren und zu dem übergebenen Such-Template passen des im Array
        /// zurück. Berücksichtigt werden jedoch nicht Null-Referenzen,  Felder, welche NULL in der Datenbank stehen haben, sowie für Datenholder,
        /// welche bereits auf DataHolderFilterGemacht verändert wurden.
        /// </summary>
        /// <param name="yDataHolder">Der Template-Such-DataHolder.</param>
        /// <param name="yOrderTagName">Tag-Name des Feldes, nach welchem sortiert werden sollte.</param>
        /// <returns>Array von Daten vom gleichen Typ wie (alle Elemente sind castbar nach) der Template-DataHolder, Liste/Null.</returns>
        public T[] GetRecordsGen<T>(T yDataHolder, UMQDTableLockHint yMinimalLockHint, UMQDTableLockHint yMaximalLockHint, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yExListener) where T : UniversalDataHolderBase, new()
        {
            return GetRecords(yDataHolder, yMinimalLockHint, yMaximalLockHint, yOrderTagName, yTProvider, yExListener) as T[];
        }

        /// <summary>
        /// Diese Methode gibt bei Existenz nur den ersten Datensatz in der Datenbank als ein einzelnes Element im Array
        /// zurück. Berücksichtigt werden jedoch nicht Null-Referenzen,  Felder, welche NULL in der Datenbank stehen haben, sowie für Datenholder,
        /// welche bereits auf DataHolderFilterGemacht verändert wurden.
        /// </summary>
        /// <param name="yDataHolder">Der Template-Such-DataHolder.</param>
        /// <returns>Array von Daten vom gleichen Typ wie (alle Elemente sind castbar nach) der Template-DataHolder, Liste/Null.</returns>
        public bool GetRecord(UniversalDataHolderBase yDataHolder, TransactionProvider yTProvider, ExceptionListener yExListener)
        {
            // Uses Minimal as the lower and XLock as the upper lock hint.
            // BuildSelectClauseAndFromAndJoins decides from the provider's isolation level which
            // of them, if either, is emitted.
            return (this.GetRecord(yDataHolder, UMQDTableLockHint.Minimal, UMQDTableLockHint.XLock, yTProvider, yExListener));
        }

        /// <summary>
        /// Diese Methode gibt bei Existenz nur den ersten Datensatz in der Datenbank als ein einzelnes Element im Array
        /// zurück. Berücksichtigt werden jedoch nicht Null-Referenzen,  Felder, welche NULL in der Datenbank stehen haben, sowie für Datenholder,
        /// welche bereits auf DataHolderFilterGemacht verändert wurden.
        /// </summary>
        /// <param name="yDataHolder">Der Template-Such-DataHolder.</param>
        /// <returns>Array von Daten vom gleichen Typ wie (alle Elemente sind castbar nach) der Template-DataHolder, Liste/Null.</returns>
        public bool GetRecord(UniversalDataHolderBase yDataHolder, UMQDTableLockHint yMinimalLockHint, UMQDTableLockHint yMaximalLockHint, TransactionProvider yTProvider, ExceptionListener yExListener)
        {
            // OnlyFirst loads the first row into yDataHolder itself and creates no further holder,
            // so the caller reads the result from the holder it passed in; the bool only tells
            // whether a row was found. A failed query also yields an empty array and so returns
            // false.
            UniversalDataHolderBase[] retRecords = InternGetRecordTraditionally(yDataHolder, yMinimalLockHint, yMaximalLockHint, MehrereZeilen.OnlyFirst, yTProvider, yExListener);

            if (retRecords.Length > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Diese Methode gibt alle Daten, welche bereits in der Datenbank existieren und zu dem übergebenen Such-Template passen des im Array
        /// zurück. Berücksichtigt werden jedoch nicht Null-Referenzen,  Felder, welche NULL in der Datenbank stehen haben, sowie für Datenholder,
        /// welche bereits auf DataHolderFilterGemacht verändert wurden.
        /// </summary>
        /// <param name="yDataHolder">Der Template-Such-DataHolder.</param>
        /// <returns>Array von Daten vom gleichen Typ wie (alle Elemente sind castbar nach) der Template-DataHolder, Liste/Null.</returns>
        public UniversalDataHolderBase[] GetRecords(UniversalDataHolderBase yDataHolder, TransactionProvider yTProvider, ExceptionListener yExListener)
        {
            // Without an order tag the traditional path is used, which orders the result in memory
            // with InsertSorted.
            return GetRecords(yDataHolder, UMQDTableLockHint.Minimal, UMQDTableLockHint.XLock, yTProvider, yExListener);
        }

        /// <summary>
        /// Diese Methode gibt alle Daten, welche bereits in der Datenbank existieren und zu dem übergebenen Such-Template passen des im Array
        /// zurück. Berücksichtigt werden jedoch nicht Null-Referenzen,  Felder, welche NULL in der Datenbank stehen haben, sowie für Datenholder,
        /// welche bereits auf DataHolderFilterGemacht verändert wurden.
        /// </summary>
        /// <param name="yDataHolder">Der Template-Such-DataHolder.</param>
        /// <returns>Array von Daten vom gleichen Typ wie (alle Elemente sind castbar nach) der Template-DataHolder, Liste/Null.</returns>
        public UniversalDataHolderBase[] GetRecords(UniversalDataHolderBase yDataHolder, UMQDTableLockHint yMinimalLockHint, UMQDTableLockHint yMaximalLockhint, TransactionProvider yTProvider, ExceptionListener yExListener)
        {
            // AutoAppend loads the first row into the template and each later row into a fresh
            // holder from NewHolderBase, so the template itself is one element of the result.
            return InternGetRecordTraditionally(yDataHolder, yMinimalLockHint, yMaximalLockhint, MehrereZeilen.AutoAppend, yTProvider, yExListener);
        }

        /// <summary>
        /// Diese Methode gibt alle Daten, welche bereits in der Datenbank existieren und zu dem übergebenen Such-Template passen des im Array
        /// zurück. Berücksichtigt werden jedoch nicht Null-Referenzen,  Felder, welche NULL in der Datenbank stehen haben, sowie für Datenholder,
        /// welche bereits auf DataHolderFilterGemacht verändert wurden.
        /// </summary>
        /// <param name="yDataHolder">Der Template-Such-DataHolder.</param>
        /// <param name="yOrderTagName">Tag-Name des Feldes, nach welchem sortiert werden sollte.</param>
        /// <returns>Array von Daten vom gleichen Typ wie (alle Elemente sind castbar nach) der Template-DataHolder, Liste/Null.</returns>
        public UniversalDataHolderBase[] GetRecords(UniversalDataHolderBase yDataHolder, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yExListener)
        {
            // Defaults the lock hints to Minimal and XLock and keeps the order tag.
            return GetRecords(yDataHolder, UMQDTableLockHint.Minimal, UMQDTableLockHint.XLock, yOrderTagName, yTProvider, yExListener);
        }

        /// <summary>
        /// Diese Methode gibt alle Daten, welche bereits in der Datenbank existieren und zu dem übergebenen Such-Template passen des im Array
        /// zurück. Berücksichtigt werden jedoch nicht Null-Referenzen,  Felder, welche NULL in der Datenbank stehen haben, sowie für Datenholder,
        /// welche bereits auf DataHolderFilterGemacht verändert wurden.
        /// </summary>
        /// <param name="yDataHolder">Der Template-Such-DataHolder.</param>
        /// <param name="yOrderTagName">Tag-Name des Feldes, nach welchem sortiert werden sollte.</param>
        /// <returns>Array von Daten vom gleichen Typ wie (alle Elemente sind castbar nach) der Template-DataHolder, Liste/Null.</returns>
        public UniversalDataHolderBase[] GetRecords(UniversalDataHolderBase yDataHolder, UMQDTableLockHint yMinimalLockHint, UMQDTableLockHint yMaximalLockHint, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yExListener)
        {
            // With an order tag the callback path is used, which asks the SQL builder for an ORDER
            // BY and returns null instead of an empty array when the query fails.
            return InternGetRecordInnovatively(yDataHolder, yMinimalLockHint, yMaximalLockHint, MehrereZeilen.AutoAppend, yOrderTagName, yTProvider, yExListener);
        }

        public bool GetRecords(UniversalDataHolderBase ySuchTemplate, IUniversalDataHolderSink yDataHolderSink, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yExListener)
        {
            // Defaults the lock hints to Minimal and XLock for the sink-based read.
            return GetRecords(ySuchTemplate, UMQDTableLockHint.Minimal, UMQDTableLockHint.XLock, yDataHolderSink, yOrderTagName, yTProvider, yExListener);
        }

        public bool GetRecords(UniversalDataHolderBase ySuchTemplate, UMQDTableLockHint yMinimalLockHint, UMQDTableLockHint yMaximalLockHint, IUniversalDataHolderSink yDataHolderSink, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yExListener)
        {
            // The sink state gets no query definition. Rows flow through
            // HandleQueryDataHolderWithHandleDataHolderSinkState, which buffers them, respects the
            // sink's clipping size and abort request, and flushes full packages.
            UniversalManagerSql.HandleDHSinkState handlerState = new UniversalManagerSql.HandleDHSinkState(yDataHolderSink, new Hashtable(), null, yTProvider, yExListener);

            bool retVal = false;
            try
            {
                _manipulationHandlers.BeforeGetRecordsWithSink(ySuchTemplate, yDataHolderSink, handlerState.HandlerState, yTProvider, yExListener);
                yExListener.ThrowIfHasCatchedExceptions();
                retVal = InternGetRecordWithCallBack(ySuchTemplate, yMinimalLockHint, yMaximalLockHint, UniversalManagerSql.MehrereZeilen.AutoAppend, HandleQueryDataHolderWithHandleDataHolderSinkState, handlerState, yOrderTagName, yTProvider, yExListener);
                // Holders still buffered below the package size are sent here, then EndSend closes
                // the sink, even when no row was added and BeginSend was therefore never called.
                // If a Before handler throws, both calls are skipped, because this overload has no
                // finally block.
                handlerState.SendDataHoldersIfThere();
                handlerState.EndSend();

                _manipulationHandlers.AfterGetRecordsWithSink(ySuchTemplate, yDataHolderSink, handlerState.HandlerState, yTProvider, yExListener);
            }
            catch (Exception ex)
            {
                yExListener.AddExceptionInfo(new ExceptionInfo(ex));
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Reads matching rows through the source provider and writes them through the destination
        /// provider using transfer finalization and update-or-insert statements. There is no
        /// chunking here, so all fetched holders go into a single command whose timeout is the base
        /// timeout times the row count. The Get hooks run inside GetRecords, then the Set hooks run
        /// around the write.
        /// </summary>
        public bool TransferRecords(UniversalDataHolderBase ySuchTemplate, TransactionProvider ySourceTP, TransactionProvider yDestinationTP, ExceptionListener yListener)
        {
            bool retVal = false;
            ExceptionListener exListener = yListener.NewSubListener("TransferRecords");
            try
            {
                // With no matching row, InternSetRecords does nothing and returns true, so the
                // transfer counts as successful; the Set hooks still run with an empty array.
                UniversalDataHolderBase[] holders = GetRecords(ySuchTemplate, ySourceTP, exListener);
                exListener.ThrowIfHasCatchedExceptions();
                _manipulationHandlers.BeforeSetRecords(holders, yDestinationTP, exListener);
                exListener.ThrowIfHasCatchedExceptions();
                retVal = InternSetRecords(holders, yDestinationTP, false, true, exListener);
                exListener.ThrowIfHasCatchedExceptions();
                _manipulationHandlers.AfterSetRecords(holders, yDestinationTP, exListener);
            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return retVal;
        }

        public bool TransferRecords(UniversalDataHolderBase yCloneTemplate, UniversalManagerQueryDef yQueryDef, TransactionProvider ySourceTP, TransactionProvider yDestinationTP, ExceptionListener yListener)
        {
            bool retVal = false;
            ExceptionListener exListener = yListener.NewSubListener("TransferRecords");
            try
            {
                // Query-definition variant: QueryRecord loads the first row into yCloneTemplate
                // and the other rows into fresh holders, then the same write sequence follows.
                UniversalDataHolderBase[] holders = QueryRecord(yCloneTemplate, yQueryDef, ySourceTP, exListener);
                exListener.ThrowIfHasCatchedExceptions();
                _manipulationHandlers.BeforeSetRecords(holders, yDestinationTP, exListener);
                exListener.ThrowIfHasCatchedExceptions();
                retVal = InternSetRecords(holders, yDestinationTP, false, true, exListener);
                exListener.ThrowIfHasCatchedExceptions();
                _manipulationHandlers.AfterSetRecords(holders, yDestinationTP, exListener);
            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return retVal;
        }

        /// <summary>
        /// Diese Methode updated "spate Updates" der vorhandenen Felder des Update-Templates in die betroffene Zeile innerhalb der Datenbank (SQL "UPDATE" -Anweisung).
        /// </summary>
        /// <param name="yUpdateTemplates">Der Template-Such-DataHolder/das Array mit Template-Such-DataHoldern.</param>
        public bool UpdateRecordPartial(UniversalDataHolderBase yUpdateTemplate, TransactionProvider yTP, ExceptionListener yListener)
        {
            // Wraps the single template in an array and uses the default chunk size of the array
            // overload.
            return this.UpdateRecordsPartial(new UniversalDataHolderBase[] { yUpdateTemplate }, yTP, yListener);
        }

        /// <summary>
        /// Diese Methode updated "spate Updates" der vorhandenen Felder des Update-Templates in die betroffene Zeile innerhalb der Datenbank (SQL "UPDATE" -Anweisung).
        /// </summary>
        /// <param name="yUpdateTemplates">Der Template-Such-DataHolder/das Array mit Template-Such-DataHoldern.</param>
        public bool UpdateRecordsPartial(UniversalDataHolderBase[] yUpdateTemplates, TransactionProvider yTP, ExceptionListener yListener)
        {
            // Default chunk size 50 for partial updates, unlike the 10 used by SetRecords and
            // InsertRecords.
            return this.UpdateRecordsPartial(yUpdateTemplates, 50, yTP, yListener);
        }

        /// <summary>
        /// Diese Methode updated "spate Updates" der vorhandenen Felder des Update-Templates in die betroffene Zeile innerhalb der Datenbank (SQL "UPDATE" -Anweisung).
        /// </summary>
        /// <param name="yUpdateTemplates">Der Template-Such-DataHolder/das Array mit Template-Such-DataHoldern.</param>
        public bool UpdateRecordsPartial(UniversalDataHolderBase[] yUpdateTemplates, int yStueckelung, TransactionProvider yTP, ExceptionListener yListener)
        {
            // Every holder is finalized for a partial update and context-filled before any handler
            // or SQL runs. The && keeps later finalize calls from running after a failure, but
            // context filling still runs for every holder.
            bool retVal = true;
            ExceptionListener exListener = yListener.NewSubListener("UpdateRecordsPartial");
            try
            {
                foreach (UniversalDataHolderBase ubdh in yUpdateTemplates)
                {
                    ExceptionListener exFinalListener = exListener.NewSubListener("FinalizeBeforePartialUpdateRecord");
                    retVal = retVal && ubdh.FinalizeBeforePartialUpdateRecord(exFinalListener) && !exFinalListener.HasCatchedExceptions;

                    try
                    {
                        ubdh.DataHolderContext.FillWithClientContextProvider();
                        ubdh.DataHolderContext.FillWithServerContextProvider(ubdh);
                    }
                    catch (Exception finalEx)
                    {
                        DebugLogE.WriteLine("Fehler beim Aufüllen des DataHolders vom Typ {0} mit Fields aus dem DataHolderContext:\r\n{1}", ubdh.GetType().FullName, new ExceptionInfo(finalEx));
                    }
                }
                // The Before hook runs even when finalization already failed, and an error it
                // reports aborts here. The SQL is skipped when retVal is already false.
                _manipulationHandlers.BeforePartialUpdateRecords(yUpdateTemplates, yTP, exListener);
                exListener.ThrowIfHasCatchedExceptions();

                retVal = retVal && InternPartialUpdateRecords(yUpdateTemplates, yStueckelung, yTP, exListener);

                if (retVal)
                {
                    // The After hook runs only when finalization and every chunk of the update
                    // succeeded.
                    _manipulationHandlers.AfterPartialUpdateRecords(yUpdateTemplates, yTP, exListener);
                }
            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return retVal;

        }

        /// <summary>
        /// Diese Methode updated "spate Updates" der vorhandenen Felder des Update-Templates in die betroffene Zeile innerhalb der Datenbank (SQL "UPDATE" -Anweisung).
        /// </summary>
        /// <param name="yUpdateTemplate">Der Template-Such-DataHolder/das Array mit Template-Such-DataHoldern.</param>
        /// <param name="ySuchTemplate">DataHolder Instanz zur Suche, nach welchem Kriterium der Updatetemplate angewendet werden soll. (WHERE Anteil beim SqlUpdate)</param>
        public bool UpdateRecordsPartialWithSuchTemplate(UniversalDataHolderBase yUpdateTemplate, UniversalDataHolderBase ySuchTemplate, TransactionProvider yTP, ExceptionListener yListener)
        {
            // Single-holder variant with a separate ySuchTemplate that selects the target rows.
            // The update template is finalized and context-filled, but no manipulation handler is
            // called on this path, and ySuchTemplate is passed to the builder unchanged.
            bool retVal = true;
            ExceptionListener exListener = yListener.NewSubListener("UpdateRecordsPartial");
            try
            {
                ExceptionListener exFinalListener = exListener.NewSubListener("FinalizeBeforePartialUpdateRecord");
                retVal = retVal && yUpdateTemplate.FinalizeBeforePartialUpdateRecord(exFinalListener) && !exFinalListener.HasCatchedExceptions;

                try
                {
                    yUpdateTemplate.DataHolderContext.FillWithClientContextProvider();
                    yUpdateTemplate.DataHolderContext.FillWithServerContextProvider(yUpdateTemplate);
                }
                catch (Exception finalEx)
                {
                    DebugLogE.WriteLine("Fehler beim Aufüllen des DataHolders vom Typ {0} mit Fields aus dem DataHolderContext:\r\n{1}", yUpdateTemplate.GetType().FullName, new ExceptionInfo(finalEx));
                }

            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            // The update runs outside the try and reports into yListener directly. It is skipped
            // when finalization failed.
            retVal = retVal && this.PartialUpdateRecordsWithSuchTemplate(yUpdateTemplate, ySuchTemplate, yTP, yListener);

            return retVal;
        }


        /// <summary>
        /// Carries a caller's callback and state object through InternQueryRecord, which accepts
        /// only one state object. HandleQueryDataHolderWithCallBackState unpacks it and calls the
        /// callback with the caller's own state. The same handler dictionary is handed to the
        /// Before and After callback hooks.
        /// </summary>
        private class HandleDHWithCallbackState
        {
            private UniversalManagerQueryDef _qd;
            private IDictionary _handlerState;
            private TransactionProvider _tProvider;
            private ExceptionListener _listener;
            private object _externalState;
            private UniversalManagerSql.HandleDataHolderAtQueryDelegate _callback;

            public HandleDHWithCallbackState(UniversalManagerSql.HandleDataHolderAtQueryDelegate yCallback, object yExternalState, IDictionary yHandlerState, UniversalManagerQueryDef yQD, TransactionProvider yTProvider, ExceptionListener yListener)
            {
                this._callback = yCallback;
                this._externalState = yExternalState;

                this._handlerState = yHandlerState;
                this._qd = yQD;
                this._tProvider = yTProvider;
                this._listener = yListener;
            }

            public IDictionary HandlerState
            {
                get { return _handlerState; }
            }

            public UniversalManagerQueryDef Qd
            {
                get { return _qd; }
            }

            public TransactionProvider TProvider
            {
                get { return _tProvider; }
            }

            public ExceptionListener Listener
            {
                get { return _listener; }
            }

            public object ExternalState
            {
                get { return _externalState; }
            }

            public UniversalManagerSql.HandleDataHolderAtQueryDelegate Callback
            {
                get { return _callback; }
            }
        }

        /// <summary>
        /// Buffers fetched holders between the query loop and an IUniversalDataHolderSink. The
        /// first Add triggers the sink's BeginSend, holders are delivered in arrays by
        /// SendDataHoldersIfThere, and the owner must call EndSend to close the sink.
        /// </summary>
        private class HandleDHSinkState
        {
            private UniversalManagerQueryDef _qd;
            private IDictionary _handlerState;
            private IUniversalDataHolderSink _sink;

            /// <summary>
            /// _aborted is set when the sink asks to abort. _fetchedSoLong counts every row
            /// offered, including the one that exceeds the clipping size.
            /// </summary>
            private bool _aborted = false;
            private int _fetchedSoLong = 0;
            private int _clippingSize;
            private int _packageSize;

            private ArrayList _alDataHolders = new ArrayList();
            private bool _begun = false;
            private TransactionProvider _tProvider;
            private ExceptionListener _listener;

            public HandleDHSinkState(IUniversalDataHolderSink ySink, IDictionary yHandlerState, UniversalManagerQueryDef yQD, TransactionProvider yTProvider, ExceptionListener yListener)
            {
                this._sink = ySink;
                // Clipping and package sizes are copied from the sink once here, so changes made
                // on the sink during a running query are not seen.
                this._clippingSize = this._sink.ClippingSize;
                this._packageSize = this._sink.PackageSize;
                this._handlerState = yHandlerState;
                this._qd = yQD;
                this._tProvider = yTProvider;
                this._listener = yListener;
            }

            public IUniversalDataHolderSink Sink
            {
                get
                {
                    return _sink;
                }
            }

            /// <returns>die count</returns>
            public int Count
            {
                get
                {
                    return this._alDataHolders.Count;
                }
            }

            /// <summary>
            /// BeginSend is called once, before the first holder is buffered, and never for a query
            /// that returns no rows.
            /// </summary>
            public void Add(UniversalDataHolderBase yDataHolder)
            {
                if (!_begun)
                {
                    _begun = true;
                    this.Sink.BeginSend();
                }
                lock (_alDataHolders)
                {
                    _alDataHolders.Add(yDataHolder);
                }
            }

            /// <summary>
            /// The buffer is taken inside the lock and handed to the sink outside it, so the sink
            /// call does not hold the lock. Nothing is sent when the buffer is empty.
            /// </summary>
            public void SendDataHoldersIfThere()
            {
                UniversalDataHolderBase[] holders = null;
                lock (_alDataHolders)
                {
                    if (_alDataHolders.Count > 0)
                    {
                        holders = PopHolders();
                    }
                }

                if (holders != null)
                {
                    this.Sink.SendDataHolder(holders);
                }
            }

            /// <summary>
            /// Copies the buffer into a typed array and clears it, so each holder is delivered
            /// once. The C# lock is re-entrant, so taking it again while SendDataHoldersIfThere
            /// holds it does not block.
            /// </summary>
            private UniversalDataHolderBase[] PopHolders()
            {
                UniversalDataHolderBase[] returnValue = new UniversalDataHolderBase[0];
                lock (_alDataHolders)
                {
                    returnValue = (UniversalDataHolderBase[])_alDataHolders.ToArray(typeof(UniversalDataHolderBase));
                    _alDataHolders.Clear();
                }
                return returnValue;
            }

            public bool Aborted
            {
                get
                {
                    return this._aborted;
                }
                set
                {
                    this._aborted = value;
                }
            }

            public void EndSend()
            {
                this.Sink.EndSend();
            }

            public int FetchedSoLong
            {
                get
                {
                    return _fetchedSoLong;
                }
                set
                {
                    _fetchedSoLong = value;
                }
            }

            public int ClippingSize
            {
                get
                {
                    return _clippingSize;
                }
            }

            /// <summary>
            /// Only informs the sink. Reading stops because the row handler returns false right
            /// after this call.
            /// </summary>
            public void SetClipped()
            {
                _sink.SetClipped();
            }

            public int PackageSize
            {
                get
                {
                    return _packageSize;
                }
                set
                {
                    _packageSize = value;
                }
            }

            public IDictionary HandlerState
            {
                get { return _handlerState; }
            }

            public UniversalManagerQueryDef Qd
            {
                get { return _qd; }
            }

            public TransactionProvider TProvider
            {
                get { return _tProvider; }
            }

            public ExceptionListener Listener
            {
                get { return _listener; }
            }
        }

        public T[] QueryRecords<T>(UniversalManagerQueryDef yQueryDef, TransactionProvider yTProvider, ExceptionListener yListener) where T : UniversalDataHolderBase, new()
        {
            // Passes no order tag; the query definition's own order fields still apply.
            return this.QueryRecords<T>(yQueryDef, null, yTProvider, yListener);
        }

        /// <summary>
        /// Typed query: one fresh T goes to the Before and After hooks while another fresh T
        /// receives the first row, and the anonymous callback collects each loaded holder that is a
        /// T. On any failure the result is an empty array, and the After hook runs only when the
        /// query succeeded.
        /// </summary>
        public T[] QueryRecords<T>(UniversalManagerQueryDef yQueryDef, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yListener) where T : UniversalDataHolderBase, new()
        {
            T[] retRecords = new T[0];
            ExceptionListener exListener = yListener.NewSubListener("QueryRecord");

            try
            {
                T cloneTemplate = new T();
                _manipulationHandlers.BeforeQueryRecords(cloneTemplate, yQueryDef, yTProvider, exListener);
                exListener.ThrowIfHasCatchedExceptions();

                List<T> alReturnWert = new List<T>();
                bool queryOk = InternQueryRecord(new T(), delegate(UniversalDataHolderBase yDH, object yState)
                {
                    // Holders made by NewHolderBase that are not of type T are dropped silently.
                    // The callback always returns true, so every row is read.
                    T typedHolder = yDH as T;
                    if (typedHolder != null)
                    {
                        alReturnWert.Add(typedHolder);
                    }
                    return true;
                }, null, yQueryDef, yOrderTagName, yTProvider, exListener);
                exListener.ThrowIfHasCatchedExceptions();

                if (queryOk)
                {
                    retRecords = alReturnWert.ToArray();

                    _manipulationHandlers.AfterQueryRecords(cloneTemplate, retRecords, yQueryDef, yTProvider, exListener);
                    exListener.ThrowIfHasCatchedExceptions();
                }
            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return retRecords;
        }

        /// <summary>
        /// Diese Methode gibt bei Existenz nur den ersten Datensatz in der Datenbank als ein einzelnes Element im Array
        /// zurück. Berücksichtigt werden jedoch nicht Null-Referenzen,  Felder, welche NULL in der Datenbank stehen haben, sowie für Datenholder,
        /// welche bereits auf DataHolderFilterGemacht verändert wurden.
        /// </summary>
        /// <param name="yDataHolder">Der Template-Such-DataHolder.</param>
        /// <returns>Array von Daten vom gleichen Typ wie (alle Elemente sind castbar nach) der Template-DataHolder, Liste/Null.</returns>
        public UniversalDataHolderBase[] QueryRecord(UniversalDataHolderBase yDataHolder, UniversalManagerQueryDef yQueryDef, TransactionProvider yTProvider, ExceptionListener yExListener)
        {
            // Passes no order tag to the full overload.
            return QueryRecord(yDataHolder, yQueryDef, null, yTProvider, yExListener);
        }

        /// <summary>
        /// Diese Methode gibt bei Existenz nur den ersten Datensatz in der Datenbank als ein einzelnes Element im Array
        /// zurück. Berücksichtigt werden jedoch nicht Null-Referenzen,  Felder, welche NULL in der Datenbank stehen haben, sowie für Datenholder,
        /// welche bereits auf DataHolderFilterGemacht verändert wurden.
        /// </summary>
        /// <param name="yDataHolder">Der Template-Such-DataHolder.</param>
        /// <param name="yOrderTagName">Eigentlich YDataHolder.dataholderContext.orderTagName, welcher ggf als Order-Kriterium herhalten soll.</param>
        /// <returns>Array von Daten vom gleichen Typ wie (alle Elemente sind castbar nach) der Template-DataHolder, Liste/Null.</returns>
        public UniversalDataHolderBase[] QueryRecord(UniversalDataHolderBase yDataHolder, UniversalManagerQueryDef yQueryDef, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            // The empty result array already has the template's runtime type, so callers can cast
            // it to a derived array type even when no row comes back or the query fails.
            UniversalDataHolderBase[] retRecords = (UniversalDataHolderBase[])Array.CreateInstance(yDataHolder.GetType(), 0);
            ExceptionListener exListener = yListener.NewSubListener("QueryRecord");

            try
            {
                _manipulationHandlers.BeforeQueryRecords(yDataHolder, yQueryDef, yTProvider, exListener);
                exListener.ThrowIfHasCatchedExceptions();

                ArrayList alResult = new ArrayList();
                // HandleQueryDataHolder appends each holder to alResult in reader order; the first
                // element is yDataHolder itself, loaded with the first row.
                if (this.InternQueryRecord(yDataHolder, HandleQueryDataHolder, alResult, yQueryDef, yOrderTagName, yTProvider, exListener))
                {
                    if (alResult.Count > 0)
                    {
                        // Example: for a template of derived type D and three rows the result is a
                        // D[3], which can be cast to D[].
                        retRecords = (UniversalDataHolderBase[])Array.CreateInstance(yDataHolder.GetType(), alResult.Count);
                        alResult.CopyTo(retRecords);
                    }

                    _manipulationHandlers.AfterQueryRecords(yDataHolder, retRecords, yQueryDef, yTProvider, exListener);
                    exListener.ThrowIfHasCatchedExceptions();
                }
            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return retRecords;
        }

        public bool QueryRecord(UniversalDataHolderBase yFirstDataHolder, HandleDataHolderAtQueryDelegate yHandleDataHolderCallBack, object yState, UniversalManagerQueryDef yQueryDef, TransactionProvider yTProvider, ExceptionListener yExListener)
        {
            // Passes no order tag to the full callback overload.
            return QueryRecord(yFirstDataHolder, yHandleDataHolderCallBack, yState, yQueryDef, null, yTProvider, yExListener);
        }

        public bool QueryRecord(UniversalDataHolderBase yFirstDataHolder, HandleDataHolderAtQueryDelegate yHandleDataHolderCallBack, object yState, UniversalManagerQueryDef yQueryDef, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            bool retVal = false;
            ExceptionListener exListener = yListener.NewSubListener("QueryRecord");

            try
            {
                // The user callback and state are wrapped so the callback keeps receiving its own
                // yState, while the handler hooks get a separate new Hashtable.
                HandleDHWithCallbackState callbackState = new HandleDHWithCallbackState(yHandleDataHolderCallBack, yState, new Hashtable(), yQueryDef, yTProvider, exListener);

                _manipulationHandlers.BeforeQueryRecordsWithCallback(yFirstDataHolder, yQueryDef, yHandleDataHolderCallBack, yState, callbackState.HandlerState, yTProvider, exListener);
                exListener.ThrowIfHasCatchedExceptions();

                // The callback may return false to stop reading. The query still counts as
                // successful and the After hook still runs.
                retVal = InternQueryRecord(yFirstDataHolder, HandleQueryDataHolderWithCallBackState, callbackState, yQueryDef, yOrderTagName, yTProvider, exListener);

                if (retVal)
                {
                    _manipulationHandlers.AfterQueryRecordsWithCallback(yFirstDataHolder, yQueryDef, yHandleDataHolderCallBack, yState, callbackState.HandlerState, yTProvider, exListener);
                    exListener.ThrowIfHasCatchedExceptions();
                }
            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return retVal;
        }

        public bool QueryRecord(UniversalDataHolderBase yFirstDataHolder, IUniversalDataHolderSink yDataHolderSink, UniversalManagerQueryDef yQueryDef, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            bool retVal = false;
            // The sink state is created before the try, so the finally below can always flush and
            // close the sink, even when a Before handler throws or the query fails.
            HandleDHSinkState sinkState = new HandleDHSinkState(yDataHolderSink, new Hashtable(), yQueryDef, yTProvider, yListener);
            ExceptionListener exListener = yListener.NewSubListener("QueryRecord");

            try
            {
                try
                {
                    _manipulationHandlers.BeforeQueryRecordsWithSink(yFirstDataHolder, yQueryDef, yDataHolderSink, sinkState.HandlerState, yTProvider, exListener);
                    exListener.ThrowIfHasCatchedExceptions();

                    retVal = InternQueryRecord(yFirstDataHolder, HandleQueryDataHolderWithHandleDataHolderSinkState, sinkState, yQueryDef, yOrderTagName, yTProvider, exListener);
                }
                finally
                {
                    sinkState.SendDataHoldersIfThere();
                    sinkState.EndSend();

                    // The After hook runs only on success. Because this code is inside finally, an
                    // exception thrown by ThrowIfHasCatchedExceptions here replaces any exception
                    // already leaving the try, and the outer catch records it.
                    if (retVal)
                    {
                        _manipulationHandlers.AfterQueryRecordsWithSink(yFirstDataHolder, yQueryDef, yDataHolderSink, sinkState.HandlerState, yTProvider, exListener);
                        exListener.ThrowIfHasCatchedExceptions();
                    }
                }
            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return retVal;
        }

        public void QueryRecord<T>(UniversalDataHolderTransportTable<T> yTable, UniversalManagerQueryDef yQueryDef, TransactionProvider yTProvider, ExceptionListener yExListener) where T : UniversalDataHolderBase
        {
            // Passes no order tag to the full transport-table overload.
            this.QueryRecord<T>(yTable, yQueryDef, null, yTProvider, yExListener);
        }

        /// <summary>
        /// Rows go into the transport table as raw value arrays in reader column order, and the
        /// table's clone template only shapes the SELECT list. Only the Before hook is called on
        /// this path.
        /// </summary>
        public void QueryRecord<T>(UniversalDataHolderTransportTable<T> yTable, UniversalManagerQueryDef yQueryDef, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yListener) where T : UniversalDataHolderBase
        {
            ExceptionListener exListener = yListener.NewSubListener("QueryRecord");

            try
            {
                _manipulationHandlers.BeforeQueryRecords(yTable.CloneTemplate, yQueryDef, yTProvider, exListener);
                exListener.ThrowIfHasCatchedExceptions();

                if (this.InternQueryRecord<T>(yTable, yQueryDef, yOrderTagName, yTProvider, exListener))
                {
                    exListener.ThrowIfHasCatchedExceptions();
                }
            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// Assembles the full SELECT for a query definition: optional prefix text, column list with
        /// joins and lock hints, WHERE from the condition, ORDER BY, and, when an offset is set,
        /// two wrapping SELECT TOP layers for paging. Condition parameters are added to yCommand as
        /// a side effect, so the text and the command must be used together.
        /// </summary>
        private string BuildQueryDefSelectCommandText(UniversalDataHolderBase yTemplate, UniversalManagerQueryDef yQueryDef, string yOrderTagName, TransactionProvider yTProvider, SqlCommand yCommand)
        {
            StringBuilder commandText = new StringBuilder();

            // PreSqlCommandText is written first. When paging applies, it ends up inside the
            // innermost derived table.
            if (!yQueryDef.PreSqlCommandText.IsNullOrEmptyTrimmed())
            {
                commandText.Append(yQueryDef.PreSqlCommandText);
            }

            // Count is long.MaxValue when there is no limit; the check avoids adding Offset to it,
            // which would overflow. Example: Count 10 and Offset 20 give topCount 30, so the inner
            // query returns at most the first 30 rows.
            long topCount = long.MaxValue;
            if (yQueryDef.Count < long.MaxValue)
            {
                topCount = yQueryDef.Count + yQueryDef.Offset;
            }

            commandText.Append(BuildSelectClauseAndFromAndJoins(yTProvider, yQueryDef.MainTableMinimalLockHint, yQueryDef.MainTableMaximalLockHint, yTemplate, yQueryDef.AdditionalColumns, yQueryDef.OnlyAdditionalColumns, yQueryDef.DistinctSelect, yQueryDef.JoinDefinitions, yQueryDef.MainTableAlias, topCount));

            yQueryDef.Parameters.AddConditionParametersToSqlCommand(yCommand);

            // The condition is rendered against the alias when one is set, otherwise against the
            // table name, matching what the FROM clause declares.
            string conditionTableAlias = _sqlTableName;
            if (yQueryDef.MainTableAlias != string.Empty)
            {
                conditionTableAlias = yQueryDef.MainTableAlias;
            }

            string whereClause = yQueryDef.Condition.GetConditionExpression(conditionTableAlias);
            if (whereClause != string.Empty)
            {
                commandText.Append(" WHERE " + whereClause);
            }

            // The ORDER BY comes from the template's order tag and the query definition's order
            // field names, qualified with the alias or the table name.
            string orderClause = UniversalManagerSqlBuilder.GetOrderStringFromDataHolder(yTemplate, yOrderTagName, yQueryDef.OrderByFieldNames, yQueryDef.MainTableAlias, _sqlTableName);
            if (orderClause != string.Empty)
            {
                commandText.Append(" ORDER BY " + orderClause);
            }

            // Paging wraps the statement twice: ST1 keeps TOP Count of the Count+Offset rows under
            // one order string, then ST2 keeps TOP Count again under the other. Example: Offset 20
            // and Count 10 give an inner TOP 30, then 10 rows in ST1 and ST2. The two order
            // strings differ only in the boolean passed to GetOrderStringFromDataHolder.
            if (yQueryDef.Offset > 0)
            {
                // The outer column list and order strings use bare names with no table prefix,
                // because their columns now come from the derived tables ST1 and ST2.
                string fieldNames = UniversalManagerSqlBuilder.BuildFieldNamesInSelectClause("", yQueryDef.AdditionalColumns, yTemplate, yQueryDef.OnlyAdditionalColumns);

                string innerOrder = UniversalManagerSqlBuilder.GetOrderStringFromDataHolder(yTemplate, yOrderTagName, yQueryDef.OrderByFieldNames, "", "", true);
                string pagedSelect = String.Format("SELECT TOP {0} {1} FROM ({2}) AS ST1 ORDER BY {3}", yQueryDef.Count, fieldNames, commandText.ToString(), innerOrder);

                string outerOrder = UniversalManagerSqlBuilder.GetOrderStringFromDataHolder(yTemplate, yOrderTagName, yQueryDef.OrderByFieldNames, "", "", false);
                pagedSelect = String.Format("SELECT TOP {0} {1} FROM ({2}) AS ST2 ORDER BY {3}", yQueryDef.Count, fieldNames, pagedSelect, outerOrder);

                return pagedSelect;
            }

            return commandText.ToString();
        }

        /// <summary>
        /// Core reader loop for query definitions: applies the provider and the timeout, builds the
        /// SQL, runs a reader, and for each row fills a holder, marks it persisted and hands it to
        /// the callback. The first row goes into yFirstDataHolder itself, each later row into a new
        /// holder from NewHolderBase. Returns true when the reader ended or the callback stopped
        /// it, and false after any exception, which is recorded together with the command.
        /// </summary>
        private bool InternQueryRecord(UniversalDataHolderBase yFirstDataHolder, HandleDataHolderAtQueryDelegate yHandleDataHolderCallBack, object yState, UniversalManagerQueryDef yQueryDef, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            bool retVal = false;
            ExceptionListener exListener = yListener.NewSubListener("InternQueryRecord");

            using (SqlCommand command = new SqlCommand())
            {
                try
                {
                    yTProvider.ApplyToSQLCommand(command);
                    command.CommandTimeout = _sqlCommandTimeOutSec;
                    // Records the table for the provider's table logger before the command runs.
                    yTProvider.AddTPTableLoggerEntry(_sqlTableName);

                    command.CommandText = BuildQueryDefSelectCommandText(yFirstDataHolder, yQueryDef, yOrderTagName, yTProvider, command);
                    // Logging starts after the command text and parameters are complete, so the
                    // entry shows the statement that is executed. Affected rows and elapsed time
                    // are filled in after the reader closes.
                    SqlActionEntry sae = this.SqlActionLogger.LogNewAction(command);

                    int fetchedInstances = 0;
                    // The reader is opened and fully consumed inside the section returned by
                    // PushPopDontReUseSection; both are disposed in reverse order when the block
                    // ends.
                    using (yTProvider.PushPopDontReUseSection())
                    {
                        using (SqlDataReader rdr = command.E2XExecuteReader())
                        {
                            // Column names are read once from the reader, and each reader column,
                            // including join and additional columns, is then assigned to every
                            // holder by name.
                            ArrayList fieldNames = new ArrayList();
                            for (int i = 0; i < rdr.FieldCount; i++)
                            {
                                fieldNames.Add(rdr.GetName(i));
                            }

                            UniversalDataHolderBase ubdhInstance = yFirstDataHolder;
                            while (rdr.Read())
                            {
                                fetchedInstances++;

                                ubdhInstance.OnBeforeFillFromFetch();
                                try
                                {
                                    // Change monitoring is suppressed while loading and the
                                    // changed status is reset afterwards, so a freshly fetched
                                    // holder reports no pending changes.
                                    using (ubdhInstance.SuppressChangeMonitoringSection())
                                    {
                                        foreach (string sFieldName in fieldNames)
                                        {
                                            ubdhInstance[sFieldName] = rdr[sFieldName];
                                        }
                                    }
                                    ubdhInstance.ResetChangedStatus();
                                }
                                finally
                                {
                                    // OnAfterFillFromFetch runs in finally so it always pairs with
                                    // OnBeforeFillFromFetch. If a field assignment throws, the
                                    // exception still ends the loop and the query returns false.
                                    ubdhInstance.OnAfterFillFromFetch();
                                }

                                // The holder is marked persisted before the callback, so the
                                // callback already sees it as persisted.
                                ubdhInstance.SetDataHolderWasPersisted(true, true);

                                bool continueLoop = yHandleDataHolderCallBack(ubdhInstance, yState);

                                // The next holder is made before the stop check, from the holder
                                // just filled rather than from the original template.
                                ubdhInstance = ubdhInstance.NewHolderBase();

                                if (!continueLoop)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    sae.AffectedRows = fetchedInstances;
                    sae.StopTimeMeasuring();
                    retVal = true;
                }
                catch (Exception ex)
                {
                    exListener.AddExceptionInfo(new ExceptionInfo(ex, command));
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same SQL building and logging as the holder-based loop, but each row is copied with
        /// GetValues into a new object array and added to the transport table. No holder events or
        /// persisted flags are involved.
        /// </summary>
        private bool InternQueryRecord<T>(UniversalDataHolderTransportTable<T> yTable, UniversalManagerQueryDef yQueryDef, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yListener) where T : UniversalDataHolderBase
        {
            bool retVal = false;
            ExceptionListener exListener = yListener.NewSubListener("InternQueryRecord");

            SqlCommand command = new SqlCommand();
            try
            {
                yTProvider.ApplyToSQLCommand(command);
                command.CommandTimeout = _sqlCommandTimeOutSec;
                yTProvider.AddTPTableLoggerEntry(_sqlTableName);

                command.CommandText = BuildQueryDefSelectCommandText(yTable.CloneTemplate, yQueryDef, yOrderTagName, yTProvider, command);
                SqlActionEntry sae = this.SqlActionLogger.LogNewAction(command);

                int fetchedRows = 0;
                using (yTProvider.PushPopDontReUseSection())
                {
                    using (SqlDataReader rdr = command.E2XExecuteReader())
                    {
                        ArrayList fieldNames = new ArrayList();
                        for (int i = 0; i < rdr.FieldCount; i++)
                        {
                            fieldNames.Add(rdr.GetName(i));
                        }

                        while (rdr.Read())
                        {
                            // fetchedRows is logged as the affected row count once the reader is
                            // done.
                            fetchedRows++;
                            object[] values = new object[fieldNames.Count];
                            rdr.GetValues(values);
                            yTable.AddData(values);
                        }
                    }
                }

                sae.AffectedRows = fetchedRows;
                sae.StopTimeMeasuring();
                retVal = true;
            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex, command));
            }

            return retVal;
        }

        /// <summary>
        /// Collects each holder into the ArrayList passed as state and never stops the query early.
        /// </summary>
        private bool HandleDataHolderAndInsertInArrayList(UniversalDataHolderBase yDataHolder, object yState)
        {
            ((ArrayList)yState).Add(yDataHolder);
            return true;
        }

        /// <summary>
        /// Same collector as above, used by the query-definition array overload of QueryRecord.
        /// </summary>
        private bool HandleQueryDataHolder(UniversalDataHolderBase yDataHolder, object yState)
        {
            ((ArrayList)yState).Add(yDataHolder);
            return true;
        }

        /// <summary>
        /// Called once per row. Example with ClippingSize 100 and PackageSize 50: the 51st row
        /// makes Count exceed 50, so 51 holders are sent; row 101 raises FetchedSoLong to 101,
        /// marks the sink clipped and stops the query, so that row is neither buffered nor sent. A
        /// ClippingSize of zero or less means no limit.
        /// </summary>
        private bool HandleQueryDataHolderWithHandleDataHolderSinkState(UniversalDataHolderBase yDataHolder, object yState)
        {
            bool retVal = true;

            UniversalManagerSql.HandleDHSinkState ycState = (UniversalManagerSql.HandleDHSinkState)yState;
            ycState.FetchedSoLong++;
            if ((ycState.ClippingSize <= 0) || (ycState.FetchedSoLong <= ycState.ClippingSize))
            {
                ycState.Add(yDataHolder);
            }
            else
            {
                ycState.SetClipped();
                retVal = false;
            }

            if (retVal)
            {

                if (ycState.Count > ycState.PackageSize)
                {
                    ycState.SendDataHoldersIfThere();
                }

                // Abort is checked after each buffered row. Setting Aborted and returning false
                // ends the reader loop without an error, so the query still reports success.
                if (ycState.Sink.GetAbortRequested())
                {
                    retVal = false;
                    ycState.Aborted = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Unwraps the state built by the callback overload of QueryRecord and forwards the row
        /// with the caller's own state object. The caller's return value decides whether reading
        /// continues.
        /// </summary>
        private bool HandleQueryDataHolderWithCallBackState(UniversalDataHolderBase yDataHolder, object yState)
        {
            HandleDHWithCallbackState ycState = (HandleDHWithCallbackState)yState;
            return ycState.Callback(yDataHolder, ycState.ExternalState);
        }


        /// <summary>
        /// This delegate declares a generic Handle-Method for processing UniversalDataHolderBase base - instances resulting from a Query.
        /// </summary>
        /// <param name="yDataHolder"></param>
        /// <param name="yState">Externaler Status, also das Object yState welches an QueryRecord übergeben wurde. (Default = null)</param>
        /// <returns>Return false if no further processing is desired</returns>
        public delegate bool HandleDataHolderAtQueryDelegate(UniversalDataHolderBase yDataHolder, object yState);

        /// <summary>
        /// The schema is loaded on first use through the provider passed then and cached for the
        /// lifetime of the instance; later calls do not use their provider argument.
        /// </summary>
        private SQLTableSchemaTypeInfo GetEnsuredSchemaTypeInfo(TransactionProvider yTProvider)
        {
            if (_tableSchemaTypeInfo == null)
            {
                _tableSchemaTypeInfo = SQLTableSchemaTypeInfo.GetTableSchemaInfo(_sqlTableName, yTProvider);
            }
            return _tableSchemaTypeInfo;
        }

        /// <summary>
        /// Ordered read path built on InternGetRecordWithCallBack: holders are collected in reader
        /// order and turned into an array of the template's runtime type. On failure it returns
        /// null when the query fails, but an empty typed array when a handler reports an error and
        /// the catch runs.
        /// </summary>
        private UniversalDataHolderBase[] InternGetRecordInnovatively(UniversalDataHolderBase yDataHolder, UMQDTableLockHint yMinimalLockHint, UMQDTableLockHint yMaximalLockHint, MehrereZeilen yMehrereZeilen, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            UniversalDataHolderBase[] retBaseRecords = (UniversalDataHolderBase[])Array.CreateInstance(yDataHolder.GetType(), 0);
            ArrayList pool = new ArrayList();
            ExceptionListener exListener = yListener.NewSubListener("InternGetRecordInnovatively");

            try
            {
                // The Before hook is told whether only the first row is wanted; every caller shown
                // here passes AutoAppend, so this flag is false.
                _manipulationHandlers.BeforeGetRecords(yDataHolder, yMehrereZeilen == MehrereZeilen.OnlyFirst, yTProvider, exListener);
                exListener.ThrowIfHasCatchedExceptions();


                if (InternGetRecordWithCallBack(yDataHolder, yMinimalLockHint, yMaximalLockHint, yMehrereZeilen, HandleDataHolderAndInsertInArrayList, pool, yOrderTagName, yTProvider, exListener))
                {
                    if (pool.Count > 0)
                    {
                        retBaseRecords = (UniversalDataHolderBase[])pool.ToArray(yDataHolder.GetType());
                    }

                    _manipulationHandlers.AfterGetRecords(yDataHolder, retBaseRecords, yTProvider, exListener);
                }
                else
                {
                    retBaseRecords = null;
                }
            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return retBaseRecords;
        }


        private enum ColumnSuche
        {
            NotNull,
            Null,
            Egal
        }

        /// <summary>
        /// Selects whether a read loop creates a new holder for each row and goes on, or stops
        /// after loading the first row into the template.
        /// </summary>
        private enum MehrereZeilen
        {
            AutoAppend,
            OnlyFirst
        }

        /// <summary>
        /// Builds the SELECT from the template's field values through
        /// BuildSelectCommandTextFromDataHolder, with no joins and no TOP limit, and walks the
        /// reader like InternQueryRecord. Holders reporting CanBulkFill receive each row in one
        /// BulkFill call with names and values; others are filled field by field with change
        /// monitoring suppressed.
        /// </summary>
        private bool InternGetRecordWithCallBack(UniversalDataHolderBase yTemplateForNewDataHolders, UMQDTableLockHint yTableMinimalLockHint, UMQDTableLockHint yTableMaximalLockHint, MehrereZeilen yMehrereZeilen, HandleDataHolderAtQueryDelegate yHandleDataHolderCallBack, object yState, string yOrderTagName, TransactionProvider yTProvider, ExceptionListener yExListener)
        {
            bool retVal = false;

            UniversalDataHolderBase ubdhInstance = yTemplateForNewDataHolders;

            SqlCommand command = new SqlCommand();
            try
            {
                yTProvider.ApplyToSQLCommand(command);
                yTProvider.AddTPTableLoggerEntry(_sqlTableName);
                command.CommandTimeout = _sqlCommandTimeOutSec;

                // DISTINCT is always off on this path.
                bool isDistinct = false;
                
                command.CommandText = BuildSelectCommandTextFromDataHolder(yTProvider, yTableMinimalLockHint, yTableMaximalLockHint, ubdhInstance, command, isDistinct, yOrderTagName, long.MaxValue);
                SqlActionEntry sae = this.SqlActionLogger.LogNewAction(command);

                using (yTProvider.PushPopDontReUseSection())
                {
                    using (SqlDataReader rdr = command.E2XExecuteReader())
                    {

                        // CanBulkFill is read once from the first holder and applied to every
                        // later holder as well, so holders made by NewHolderBase are expected to
                        // behave like the template.
                        bool headerArrayRequested = ubdhInstance.CanBulkFill;
                        int iFieldCount = rdr.FieldCount;
                        string[] fieldNamesArray = new string[rdr.FieldCount];
                        for (int i = 0; i < iFieldCount; i++)
                        {
                            fieldNamesArray[i] = rdr.GetName(i);
                        }

                        bool terminateLoopRequested = false;
                        int fetchedInstances = 0;
                        // With OnlyFirst the flag is set after the first row; the loop condition
                        // then calls Read once more before seeing the flag, so only the first row
                        // is handed over.
                        while (rdr.Read() && (!terminateLoopRequested))
                        {
                            fetchedInstances++;

                            ubdhInstance.OnBeforeFillFromFetch();
                            try
                            {
                                if (headerArrayRequested)
                                {
                                    object[] values = new object[iFieldCount];
                                    rdr.GetValues(values);
                                    ubdhInstance.BulkFill(fieldNamesArray, values);
                                }
                                else
                                {
                                    using (ubdhInstance.SuppressChangeMonitoringSection())
                                    {
                                        foreach (string sFieldName in fieldNamesArray)
                                        {
                                            ubdhInstance[sFieldName] = rdr[sFieldName];
                                        }
                                    }
                                    ubdhInstance.ResetChangedStatus();
                                }
                            }
                            finally
                            {
                                ubdhInstance.OnAfterFillFromFetch();
                            }

                            ubdhInstance.SetDataHolderWasPersisted(true, true);

                            // The callback decides whether reading continues; returning false ends
                            // the loop after this row, while the query still counts as successful.
                            bool continueLoop = yHandleDataHolderCallBack(ubdhInstance, yState);

                            if (yMehrereZeilen == MehrereZeilen.AutoAppend)
                            {
                                ubdhInstance = ubdhInstance.NewHolderBase();
                            }
                            else if (yMehrereZeilen == MehrereZeilen.OnlyFirst)
                            {
                                terminateLoopRequested = true;
                            }

                            if (!continueLoop)
                            {
                                break;
                            }
                        }

                        sae.AffectedRows = fetchedInstances;
                        sae.StopTimeMeasuring();
                        retVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                yExListener.AddExceptionInfo(new ExceptionInfo(ex, command));
            }
            return retVal;
        }

        /// <summary>
        /// Unordered read path that collects holders in a SortedArrayList via InsertSorted, so the
        /// returned order is the list's sort order rather than the reader's. The template receives
        /// the first row, the array has the template's runtime type, and any exception, including
        /// one from the Before hook, yields an empty typed array. The After hook runs with the
        /// final array even when nothing matched.
        /// </summary>
        private UniversalDataHolderBase[] InternGetRecordTraditionally(UniversalDataHolderBase yDataHolder, UMQDTableLockHint yTableMinimalLockHint, UMQDTableLockHint yTableMaximalLockHint, MehrereZeilen yMehrereZeilen, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            UniversalDataHolderBase ubdhInstance = yDataHolder;

            UniversalDataHolderBase[] retBaseRecords = (UniversalDataHolderBase[])Array.CreateInstance(yDataHolder.GetType(), 0);

            SortedArrayList alResult = new SortedArrayList();

            ExceptionListener exListener = yListener.NewSubListener("InternGetRecordTraditionally");

            SqlCommand command = new SqlCommand();

            try
            {
                _manipulationHandlers.BeforeGetRecords(yDataHolder, yMehrereZeilen == MehrereZeilen.OnlyFirst, yTProvider, exListener);
                exListener.ThrowIfHasCatchedExceptions();

                yTProvider.ApplyToSQLCommand(command);
                command.CommandTimeout = _sqlCommandTimeOutSec;
                bool isDistinct = false;
                yTProvider.AddTPTableLoggerEntry(_sqlTableName);
                // No order tag and no TOP limit are passed, so the WHERE clause comes only from
                // the template's field values.
                command.CommandText = BuildSelectCommandTextFromDataHolder(yTProvider, yTableMinimalLockHint, yTableMaximalLockHint, ubdhInstance, command, isDistinct, null, long.MaxValue);
                SqlActionEntry sae = this.SqlActionLogger.LogNewAction(command);

                using (yTProvider.PushPopDontReUseSection())
                {
                    using (SqlDataReader rdr = command.E2XExecuteReader())
                    {
                        // Wir holen die folgenden zwei Felder nur einmal!
                        bool headerArrayRequested = ubdhInstance.CanBulkFill;
                        int iFieldCount = rdr.FieldCount;
                        string[] fieldNamesArray = new string[rdr.FieldCount];
                        for (int i = 0; i < iFieldCount; i++)
                        {
                            fieldNamesArray[i] = rdr.GetName(i);
                        }

                        bool terminateLoopRequested = false;
                        int fetchedInstances = 0;
                        while (rdr.Read() && (!terminateLoopRequested))
                        {
                            fetchedInstances++;

                            ubdhInstance.OnBeforeFillFromFetch();
                            try
                            {
                                if (headerArrayRequested)
                                {
                                    object[] values = new object[iFieldCount];
                                    rdr.GetValues(values);
                                    ubdhInstance.BulkFill(fieldNamesArray, values);
                                    // Both fill branches mark the holder persisted inside the try,
                                    // before OnAfterFillFromFetch runs, whereas the callback path
                                    // marks it afterwards.
                                    ubdhInstance.SetDataHolderWasPersisted(true,true);
                                }
                                else
                                {
                                    using (ubdhInstance.SuppressChangeMonitoringSection())
                                    {
                                        foreach (string sFieldName in fieldNamesArray)
                                        {
                                            ubdhInstance[sFieldName] = rdr[sFieldName];
                                        }
                                    }
                                    ubdhInstance.ResetChangedStatus();
                                    ubdhInstance.SetDataHolderWasPersisted(true, true);
                                }
                            }
                            finally
                            {
                                ubdhInstance.OnAfterFillFromFetch();
                            }

                            // InsertSorted places each holder at its sorted position rather than
                            // appending it.
                            alResult.InsertSorted(ubdhInstance);

                            if (yMehrereZeilen == MehrereZeilen.AutoAppend)
                            {
                                ubdhInstance = ubdhInstance.NewHolderBase();
                            }
                            else if (yMehrereZeilen == MehrereZeilen.OnlyFirst)
                            {
                                terminateLoopRequested = true;
                            }
                        }

                        sae.AffectedRows = fetchedInstances;
                        sae.StopTimeMeasuring();
                    }
                }

                // If no row matched, the empty typed array created at the start is kept.
                if (alResult.Count > 0)
                {
                    retBaseRecords = (UniversalDataHolderBase[])Array.CreateInstance(yDataHolder.GetType(), alResult.Count);
                    alResult.CopyTo(retBaseRecords);
                }


                _manipulationHandlers.AfterGetRecords(yDataHolder, retBaseRecords, yTProvider, exListener);
            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex, command));
            }

            return retBaseRecords;
        }

        /// <summary>
        /// Writes one chunk as a batch: for each holder the builder receives cmd and the holder's
        /// index i and returns an update-or-insert statement, the statements are joined into one
        /// command text, and the whole batch runs in a single ExecuteNonQuery.
        /// </summary>
        private bool UpdateOrInsertRecords(UniversalDataHolderBase[] yDataHolders, TransactionProvider yTransactionProvider, ExceptionListener yListener)
        {
            bool retVal = false;

            SqlCommand cmd = new SqlCommand();
            try
            {
                yTransactionProvider.ApplyToSQLCommand(cmd);

                yTransactionProvider.AddTPTableLoggerEntry(_sqlTableName);

                // The cached table schema is handed to the builder for every statement of the
                // batch.
                SQLTableSchemaTypeInfo tableTypeInfo = GetEnsuredSchemaTypeInfo(yTransactionProvider);

                string sLockHint = null;

                // With the high-pressure switch on the builder receives the hint XLock; otherwise
                // it receives null.
                if (UniversalManagerSql.HighPressureBulkInsertionMode)
                {
                    sLockHint = "XLock";
                }

                StringBuilder strB = new StringBuilder();
                for (int i = 0; i < yDataHolders.Length; i++)
                {
                    strB.Append(UniversalManagerSqlBuilder.BuildUpdateOrInsertCommandText(yDataHolders[i], cmd, i, _sqlTableName, _idColumnName, tableTypeInfo, sLockHint));
                }

                cmd.CommandText = strB.ToString();
                // The timeout grows with the batch size: a 90 second base and 10 holders give 900
                // seconds.
                cmd.CommandTimeout = _sqlCommandTimeOutSec * yDataHolders.Length;

                SqlActionEntry sae = this.SqlActionLogger.LogNewAction(cmd);

                // rowsAffected is only logged and is not compared with the number of holders.
                int rowsAffected = cmd.E2XExecuteNonQuery();

                sae.AffectedRows = rowsAffected;
                sae.StopTimeMeasuring();

                foreach (UniversalDataHolderBase ubdh in yDataHolders)
                {
                    // The first flag becomes true, while the second argument passes back the
                    // holder's current DataHolderWasPersisted value, so that value stays what it
                    // was before the write.
                    ubdh.SetDataHolderWasPersisted(true, ubdh.DataHolderWasPersisted);
                }

                retVal = true;
            }
            catch (SqlException ex)
            {
                // Only SqlException is caught here; other exceptions pass to the caller's catch.
                // After a failed batch the persisted flags of all its holders stay as they were.
                yListener.AddExceptionInfo(new ExceptionInfo(ex, cmd));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Insert-only batch writer: statements come from BuildInsertCommandText, and after success
        /// every holder is marked persisted with false as the second flag.
        /// </summary>
        private bool OnlyInsertRecords(UniversalDataHolderBase[] yDataHolders, TransactionProvider yTransactionProvider, ExceptionListener yListener)
        {
            bool retVal = false;

            SqlCommand cmd = new SqlCommand();
            try
            {
                yTransactionProvider.ApplyToSQLCommand(cmd);

                yTransactionProvider.AddTPTableLoggerEntry(_sqlTableName);

                SQLTableSchemaTypeInfo tableTypeInfo = GetEnsuredSchemaTypeInfo(yTransactionProvider);

                StringBuilder strB = new StringBuilder();
                for (int i = 0; i < yDataHolders.Length; i++)
                {
                    strB.Append(UniversalManagerSqlBuilder.BuildInsertCommandText(yDataHolders[i], cmd, i, _sqlTableName, tableTypeInfo));
                }

                cmd.CommandText = strB.ToString();
                cmd.CommandTimeout = _sqlCommandTimeOutSec * yDataHolders.Length;

                SqlActionEntry sae = this.SqlActionLogger.LogNewAction(cmd);

                int rowsAffected = cmd.E2XExecuteNonQuery();

                sae.AffectedRows = rowsAffected;
                sae.StopTimeMeasuring();

                foreach (UniversalDataHolderBase ubdh in yDataHolders)
                {
                    ubdh.SetDataHolderWasPersisted(true, false);
                }

                retVal = true;
            }
            catch (SqlException ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex, cmd));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Diese innere Methode führt ein SQL-Update auf den übergebenen Datensätzen aus.
        /// </summary>
        /// <param name="yUpdateDHs">Die zu piatschenden Datensätze.</param>
        /// <param name="yStueckelung">Von wieviel DHs das ein SQL-Updatecommand erzeugt werden soll.</param>
        /// <returns>Erfolgsmeldung.</returns>
        private bool InternPartialUpdateRecords(UniversalDataHolderBase[] yUpdateDHs, int yStueckelung, TransactionProvider yTransactionProvider, ExceptionListener yListener)
        {
            // Runs partial updates in chunks of yStueckelung holders, each chunk as its own
            // command with its own timeout, while statement indices count across the whole array.
            // Example: 120 holders with chunk size 50 give commands for holders 0-49, 50-99 and
            // 100-119, with timeouts of 4500, 4500 and 1800 seconds at a 90 second base.
            bool retVal = false;
            SqlCommand command = null;
            try
            {
                if (yUpdateDHs.Length > 0)
                {
                    SQLTableSchemaTypeInfo tableTypeInfo = GetEnsuredSchemaTypeInfo(yTransactionProvider);

                    int vonDH = 0;
                    int restDH = yUpdateDHs.Length;

                    while (restDH > 0)
                    {
                        int staffelDH = yStueckelung;
                        // A chunk size of zero or less is treated as one holder per command, so
                        // every pass makes progress.
                        if (staffelDH <= 0)
                        {
                            staffelDH = 1;
                        }

                        if (restDH < staffelDH)
                        {
                            staffelDH = restDH;
                        }


                        command = new SqlCommand();

                        yTransactionProvider.ApplyToSQLCommand(command);

                        yTransactionProvider.AddTPTableLoggerEntry(_sqlTableName);

                        StringBuilder strB = new StringBuilder();

                        for (int i = vonDH; i < vonDH + staffelDH; i++)
                        {
                            strB.Append(UniversalManagerSqlBuilder.BuildPartialUpdateCommandText(yUpdateDHs[i], command, i, _sqlTableName, _idColumnName, tableTypeInfo));
                        }

                        command.CommandText = strB.ToString();
                        command.CommandTimeout = _sqlCommandTimeOutSec * staffelDH;

                        SqlActionEntry sae = this.SqlActionLogger.LogNewAction(command);

                        int rowsAffected = command.E2XExecuteNonQuery();

                        sae.AffectedRows = rowsAffected;
                        sae.StopTimeMeasuring();

                        vonDH += staffelDH;
                        restDH -= staffelDH;

                    }

                    // Holders are marked persisted only after every chunk has run. If a chunk
                    // fails, the earlier chunks have already been executed but no holder is
                    // marked.
                    foreach (UniversalDataHolderBase ubdh in yUpdateDHs)
                    {
                        ubdh.SetDataHolderWasPersisted(true, true);
                    }
                }

                retVal = true;
            }
            catch (SqlException ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex, command));
                retVal = false;
            }

            TransactionProvider.DisposeIfNotNull(command);

            return retVal;
        }

        private void DisposeIfNotNull(SqlCommand yCmd)
        {
            try
            {
                if (yCmd != null)
                {
                    yCmd.Dispose();
                }
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Diese innere Methode führt ein SQL-Update auf den übergebenen Datensätzen aus, aber beschränkt welches Ziel mit welcher Quelle geupdated wird.
        /// </summary>
        /// <param name="yUpdateTemplate">Die zu piatschende Daten.</param>
        /// <param name="ySuchTemplate">Die Ziel Daten.</param>
        /// <returns>Erfolgsmeldung.</returns>
        private bool PartialUpdateRecordsWithSuchTemplate(UniversalDataHolderBase yUpdateTemplate, UniversalDataHolderBase ySuchTemplate, TransactionProvider yTransactionProvider, ExceptionListener yListener)
        {
            // Runs a single UPDATE built from an update template and a separate ySuchTemplate,
            // with a timeout of ten times the base. The command is disposed in finally whether or
            // not the update succeeded.
            bool retVal = false;

            SqlCommand command = new SqlCommand();

            try
            {
                yTransactionProvider.ApplyToSQLCommand(command);

                yTransactionProvider.AddTPTableLoggerEntry(_sqlTableName);

                SQLTableSchemaTypeInfo tableTypeInfo = GetEnsuredSchemaTypeInfo(yTransactionProvider);

                StringBuilder strB = new StringBuilder();

                strB.Append(UniversalManagerSqlBuilder.BuildPartialUpdateWithSuchTemplateCommandText(yUpdateTemplate, ySuchTemplate, command, 0, _sqlTableName, _idColumnName, tableTypeInfo));

                command.CommandText = strB.ToString();
                command.CommandTimeout = _sqlCommandTimeOutSec * 10;

                SqlActionEntry sae = this.SqlActionLogger.LogNewAction(command);

                int rowsAffected = command.E2XExecuteNonQuery();

                sae.AffectedRows = rowsAffected;
                sae.StopTimeMeasuring();

                // Only the update template is marked persisted; ySuchTemplate is left unchanged.
                yUpdateTemplate.SetDataHolderWasPersisted(true, true);

                retVal = true;
            }
            catch (SqlException ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex, command));
                retVal = false;
            }
            finally
            {
                TransactionProvider.DisposeIfNotNull(command);
            }

            return retVal;
        }

        /// <summary>
        /// Produces the SELECT list, the FROM clause with optional alias and lock hint, and every
        /// join. The hint rule for the main table and each table or function join: the minimal hint
        /// when the helper reports it stronger than the provider's isolation level, otherwise the
        /// maximal hint when the helper reports the transaction stronger than it, otherwise none.
        /// </summary>
        private string BuildSelectClauseAndFromAndJoins(IIsolationLevelTainted yTProvider, UMQDTableLockHint yMainTableMinimalLockHint, UMQDTableLockHint yMainTableMaximalLockHint, UniversalDataHolderBase yDataHolder, IEnumerable<string> yAdditionalColumns, bool yIgnoreDataHolderColumns, bool yDistinct, UMQDJoinDefinitionCollection yDefinedJoins, string yMainTableAlias, long yTopCount)
        {
            string[] dhFieldNames = new string[0];
            if (yDataHolder != null)
            {
                dhFieldNames = yDataHolder.GetNames();
            }

            StringBuilder selectClause = new StringBuilder();

            string tableAlias = _sqlTableName;
            if (yMainTableAlias != string.Empty)
            {
                tableAlias = yMainTableAlias;
            }

            // TOP uses yTopCount; callers pass long.MaxValue when there is no limit.
            selectClause.AppendFormat("{0} ", UniversalManagerSqlBuilder.BuildSelectClause(tableAlias, yAdditionalColumns, yDataHolder, yIgnoreDataHolderColumns, yDistinct, yTopCount));

            // The bracketed alias follows the table name in FROM and also qualifies the join
            // conditions below.
            string sEscapedAlias = UniversalManagerSqlBuilder.EnsureSquareBrackets(yMainTableAlias);

            string tableHint = "";

            if (UMQDTableLockHintHelper.TableHintIsStronger(yMainTableMinimalLockHint, yTProvider.IsolationLevel))
            {
                tableHint = UMQDTableLockHintHelper.GetTableHintText(yMainTableMinimalLockHint);
            }
            else if (UMQDTableLockHintHelper.TransactionIsStronger(yMainTableMaximalLockHint, yTProvider.IsolationLevel))
            {
                tableHint = UMQDTableLockHintHelper.GetTableHintText(yMainTableMaximalLockHint);
            }

            if (!tableHint.IsNullOrEmptyTrimmed())
            {
                // A hint text H is wrapped as WITH (H) and appended after the table and alias.
                tableHint = String.Format(" WITH ({0}) ", tableHint);
            }

            selectClause.AppendFormat(" FROM [{0}] {1} {2}", _sqlTableName, sEscapedAlias, tableHint);

            // Join conditions are qualified with the bracketed alias, or with the bare table name
            // when the escaped alias is empty.
            string joinTableAlias = sEscapedAlias;
            if (joinTableAlias == "")
            {
                joinTableAlias = _sqlTableName;
            }

            if (yDefinedJoins.Count > 0)
            {
                // SortDependend is called on the passed collection itself, and the joins are then
                // emitted in that sorted order.
                yDefinedJoins.SortDependend();
                foreach (UMQDJoinDefinition definedJoined in yDefinedJoins)
                {
                    // Three join forms: a subquery built from another query definition, always
                    // aliased; a function-based table expression, always aliased; or a named
                    // table, aliased only when the alias is non-empty and differs from the name
                    // ignoring case.
                    if (definedJoined.SubQuery != null)
                    {
                        string subSelect = UniversalManagerSqlBuilder.BuildSubQueryWholeQueryDefExpression(yTProvider, definedJoined.SubQuery, definedJoined.SubQueryTableName);
                        selectClause.AppendFormat(" {0} ({1}) ", UniversalManagerSqlBuilder.GetJoinTypeKeyWords(definedJoined.JoinType), subSelect);
                        selectClause.AppendFormat(" AS [{0}] ", definedJoined.JoinedTableAlias);
                    }
                    else
                    {
                        if (definedJoined.FunctionBasedTable != null)
                        {
                            selectClause.AppendFormat(" {0} {1} ", UniversalManagerSqlBuilder.GetJoinTypeKeyWords(definedJoined.JoinType), definedJoined.FunctionBasedTable.GetTableExpressionSyntax());
                            selectClause.AppendFormat(" AS [{0}] ", definedJoined.JoinedTableAlias);
                        }
                        else
                        {
                            selectClause.AppendFormat(" {0} [{1}] ", UniversalManagerSqlBuilder.GetJoinTypeKeyWords(definedJoined.JoinType), definedJoined.JoinedTableName);
                            if ((definedJoined.JoinedTableName.ToUpper() != definedJoined.JoinedTableAlias.ToUpper()) && (definedJoined.JoinedTableAlias != string.Empty))
                            {
                                selectClause.AppendFormat(" AS [{0}] ", definedJoined.JoinedTableAlias);
                            }
                        }

                        // Lock hints are applied only to table and function joins; a subquery join
                        // gets none here.
                        string sTableHint = "";

                        if (UMQDTableLockHintHelper.TableHintIsStronger(definedJoined.MinimalLockHint, yTProvider.IsolationLevel))
                        {
                            sTableHint = UMQDTableLockHintHelper.GetTableHintText(definedJoined.MinimalLockHint);
                        }
                        else if (UMQDTableLockHintHelper.TransactionIsStronger(definedJoined.MaximalLockHint, yTProvider.IsolationLevel))
                        {
                            sTableHint = UMQDTableLockHintHelper.GetTableHintText(definedJoined.MaximalLockHint);
                        }

                        if (!sTableHint.IsNullOrEmptyTrimmed())
                        {
                            selectClause.AppendFormat(" WITH ({0}) ", sTableHint);
                        }
                    }

                    // Every join form gets an ON clause from its join condition, rendered against
                    // the main table's qualifier.
                    selectClause.AppendFormat(" ON {0}", definedJoined.JoinCondition.GetConditionExpression(joinTableAlias));
                }
            }

            return selectClause.ToString();
        }

        /// <summary>
        /// Template-based SELECT for the GetRecord paths: no joins, no alias and no additional
        /// columns, followed by the WHERE and optional ORDER BY derived from the template's values,
        /// whose parameters are added to yCommand.
        /// </summary>
        private string BuildSelectCommandTextFromDataHolder(IIsolationLevelTainted yTProvider, UMQDTableLockHint yTableMinimalLockHint, UMQDTableLockHint yTableMaximalLockHint, UniversalDataHolderBase yDataHolder, SqlCommand yCommand, bool yDistinctSelect, string yOrderTagName, long yTopCount)
        {
            StringBuilder command = new StringBuilder();
            UMQDJoinDefinitionCollection definedJoins = new UMQDJoinDefinitionCollection();

            command.Append(BuildSelectClauseAndFromAndJoins(yTProvider, yTableMinimalLockHint, yTableMaximalLockHint, yDataHolder, null, false, yDistinctSelect, definedJoins, string.Empty, yTopCount));
            command.Append(UniversalManagerSqlBuilder.BuildWhereClauseAndOrderStringFromDataHolderAndAddParametersToCommand(yCommand, yDataHolder, yOrderTagName, _sqlTableName));
            return command.ToString();
        }

        private string BuildCountSelectCommandText(UniversalDataHolderBase yDataHolder, SqlCommand yCommand)
        {
            // Counting and deleting both filter only on the template fields whose value is not
            // null, exported as match pairs.
            return UniversalManagerSqlBuilder.BuildCountSelectCommandText(yDataHolder.ExportToMatchPairsWithValueNotNull(), yCommand, _sqlTableName);
        }

        private string BuildDeleteCommandText(UniversalDataHolderBase yDataHolder, SqlCommand yCommand)
        {
            return UniversalManagerSqlBuilder.BuildDeleteCommandText(yDataHolder.ExportToMatchPairsWithValueNotNull(), yCommand, _sqlTableName);
        }

        /// <summary>
        /// Löscht alle Zeilen aus der Tabelle welche auf das OrderCriterium passen.
        /// </summary>
        /// <param name="yDataToDelete"></param>
        /// <returns></returns>
        public bool DeleteRecords(UniversalDataHolderBase yDataToDelete, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            // Delete sequence: a first hook sets the ref flag when handlers want the rows about to
            // be deleted, and those rows are then read first. Then come the Before hook, the
            // DELETE and the After hook, all using the same deletedInstances array.
            bool retVal = false;

            SqlCommand command = new SqlCommand();

            ExceptionListener exListener = yListener.NewSubListener("DeleteRecords");

            try
            {
                bool returnHoldersWanted = false;
                _manipulationHandlers.BeforePreDeleteRecords(yDataToDelete, ref returnHoldersWanted, yTProvider, exListener);
                exListener.ThrowIfHasCatchedExceptions();

                UniversalDataHolderBase[] deletedInstances = new UniversalDataHolderBase[0];
                if (returnHoldersWanted)
                {
                    // A clone is queried because the read path loads the first row into the holder
                    // it is given; querying yDataToDelete directly would fill its unset fields and
                    // so change the delete filter.
                    UniversalDataHolderBase dhClone = yDataToDelete.NewHolderBase();
                    dhClone.ImportFromDataHolder(yDataToDelete);
                    deletedInstances = GetRecords(dhClone, yTProvider, exListener);
                    exListener.ThrowIfHasCatchedExceptions();
                }

                _manipulationHandlers.BeforeDeleteRecords(yDataToDelete, deletedInstances, yTProvider, exListener);
                exListener.ThrowIfHasCatchedExceptions();

                yTProvider.ApplyToSQLCommand(command);
                command.CommandTimeout = _sqlCommandTimeOutSec;

                yTProvider.AddTPTableLoggerEntry(_sqlTableName);

                command.CommandText = BuildDeleteCommandText(yDataToDelete, command);
                SqlActionEntry sae = this.SqlActionLogger.LogNewAction(command);

                int rowsAffected = command.E2XExecuteNonQuery();

                sae.AffectedRows = rowsAffected;
                sae.StopTimeMeasuring();

                retVal = true;

                // After the delete the template is marked persisted with both flags true.
                yDataToDelete.SetDataHolderWasPersisted(true, true);

                _manipulationHandlers.AfterDeleteRecords(yDataToDelete, deletedInstances, yTProvider, exListener);
            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex, command));
            }

            return retVal;
        }

        /// <summary>
        /// Löscht alle Zeilen aus der Tabelle welche auf das OrderCriterium und auf die Querydefinition passen.
        /// 
        /// -- WARNUNG : ALLE Handler: MUST-CHECK
        /// 
        /// </summary>
        /// <param name="yDataToDelete"></param>
        /// <returns></returns>
        public bool DeleteRecords_ByQuery(UniversalDataHolderBase yCloneTemplate, UniversalManagerQueryDef yQueryDef, TransactionProvider yProvider, ExceptionListener yListener)
        {
            // Same hook sequence as DeleteRecords, but the rows for handlers come from QueryRecord
            // on yCloneTemplate, which loads the first row into that template, and the DELETE is
            // built by FillDeleteCommandByQueryDefAndAddParameters from the query definition. The
            // template is not marked persisted afterwards.
            bool retVal = false;

            ExceptionListener exListener = yListener.NewSubListener("DeleteRecordsByQuery");

            SqlCommand command = new SqlCommand();

            try
            {
                bool returnHoldersWanted = false;
                _manipulationHandlers.BeforePreDeleteRecords(yCloneTemplate, ref returnHoldersWanted, yProvider, exListener);
                exListener.ThrowIfHasCatchedExceptions();

                UniversalDataHolderBase[] deletedInstances = new UniversalDataHolderBase[0];
                if (returnHoldersWanted)
                {
                    deletedInstances = this.QueryRecord(yCloneTemplate, yQueryDef, yProvider, exListener);
                    exListener.ThrowIfHasCatchedExceptions();
                }

                _manipulationHandlers.BeforeDeleteRecords(yCloneTemplate, deletedInstances, yProvider, exListener);
                exListener.ThrowIfHasCatchedExceptions();

                yProvider.ApplyToSQLCommand(command);
                command.CommandTimeout = _sqlCommandTimeOutSec;

                yProvider.AddTPTableLoggerEntry(_sqlTableName);

                UniversalManagerSqlBuilder.FillDeleteCommandByQueryDefAndAddParameters(yProvider, command, yQueryDef, _sqlTableName);

                SqlActionEntry sae = this.SqlActionLogger.LogNewAction(command);

                int rowsAffected = command.E2XExecuteNonQuery();

                sae.AffectedRows = rowsAffected;
                sae.StopTimeMeasuring();

                retVal = true;

                _manipulationHandlers.AfterDeleteRecords(yCloneTemplate, deletedInstances, yProvider, exListener);
            }
            catch (Exception ex)
            {
                exListener.AddExceptionInfo(new ExceptionInfo(ex, command));
            }

            return retVal;
        }

        /// <summary>
        /// Returns the count as a long, or -1 when the query fails or yields null or DBNull. The
        /// affected row count is logged as 1, for the single result row.
        /// </summary>
        public long CountRecords(UniversalManagerQueryDef yQueryDef, TransactionProvider yTProvider, ExceptionListener yExListener)
        {
            long retCount = -1;
            SqlCommand command = new SqlCommand();

            try
            {
                yTProvider.ApplyToSQLCommand(command);
                yTProvider.AddTPTableLoggerEntry(_sqlTableName);

                command.CommandText = UniversalManagerSqlBuilder.BuildCountSelectCommandText(yTProvider, yQueryDef, command, _sqlTableName);
                command.CommandTimeout = _sqlCommandTimeOutSec;

                SqlActionEntry sae = this.SqlActionLogger.LogNewAction(command);

                object oResult = command.E2XExecuteScalar();
                if ((oResult != null) && (!(oResult is DBNull)))
                {
                    retCount = Convert.ToInt64(oResult);
                }

                sae.AffectedRows = 1;
                sae.StopTimeMeasuring();
            }
            catch (Exception ex)
            {
                yExListener.AddExceptionInfo(new ExceptionInfo(ex, command));
                retCount = -1;
            }

            return retCount;
        }


        /// <summary>
        /// Diese Methode gibt die Anzahl der Datensätze zurück, welche in der Datenbank vorhanden sind und zu dem übergebenen Such-Template passen.
        /// Berücksichtigt werden jedoch nicht Null-Referenzen,  Felder, welche NULL in der Datenbank stehen haben, sowie für Datenholder,
        /// welche bereits auf DataHolderFilterGemacht verändert wurden.
        /// </summary>
        /// <param name="ySuchData">Der Template-Such-DataHolder.</param>
        /// <returns>Anzahl des Zutreffenden, -1 im Fehlerfall.</returns>
        public int CountRecords(UniversalDataHolderBase ySuchData, TransactionProvider yTProvider, ExceptionListener yExListener)
        {
            // Template variant: filters on the non-null fields of ySuchData, converts the scalar
            // to int, and follows the same -1 rule for failure, null and DBNull.
            int retCount = -1;

            SqlCommand command = new SqlCommand();

            try
            {
                yTProvider.ApplyToSQLCommand(command);
                yTProvider.AddTPTableLoggerEntry(_sqlTableName);

                command.CommandText = BuildCountSelectCommandText(ySuchData, command);
                command.CommandTimeout = _sqlCommandTimeOutSec;

                SqlActionEntry sae = this.SqlActionLogger.LogNewAction(command);

                object oResult = command.E2XExecuteScalar();
                if ((oResult != null) && (!(oResult is DBNull)))
                {
                    retCount = Convert.ToInt32(oResult);
                }

                sae.AffectedRows = 1;
                sae.StopTimeMeasuring();

            }
            catch (Exception ex)
            {
                yExListener.AddExceptionInfo(new ExceptionInfo(ex, command));
                retCount = -1;
            }

            return retCount;
        }

        private class FromClauseBuilder
        {
            UMQDJoinDefinitionCollection _joinDefs;

            public FromClauseBuilder(UMQDJoinDefinitionCollection yJoinDefs)
            {
                _joinDefs = yJoinDefs;
            }


        }

    }
}
