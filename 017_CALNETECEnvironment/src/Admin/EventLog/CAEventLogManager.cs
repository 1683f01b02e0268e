/*
 * Reads, writes and purges rows of the EventLog SQL table for the admin event-log feature, and
 * turns failures into ExceptionListener entries or empty results rather than exceptions. Most
 * public queries create a small SqlWorkerBase subclass that holds the arguments; its DoWork
 * receives a TransactionProvider and calls back into the matching overload of this manager that
 * takes a provider, where the SQL is built and run. WHERE clauses are assembled as strings from
 * optional filters, with every value passed as a SqlParameter. Cleanup counts matching rows first
 * and then deletes them in batches of 100, each in its own serializable unit of work, reporting
 * progress to an IProgressSink.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Admin.EventLog;

namespace CALNETEC.Environment.Admin.EventLog
{
    /// <summary>
    /// Derives from MarshalByRefObject, so callers in another AppDomain or remoting context reach
    /// the instance by reference. The only state is the transaction manager provider, read again on
    /// every call.
    /// </summary>
    public class CAEventLogManager : MarshalByRefObject, ICAEventlogManager
    {
        #region Class CAEventLogSourceComparer

        /// <summary>
        /// Orders CAEventLogSource objects by Name so GetSources can return them sorted.
        /// </summary>
        private class CAEventLogSourceComparer : IComparer
        {
            /// <summary>
            /// Uses string.CompareTo, which is culture-sensitive. Any argument that is not a
            /// CAEventLogSource, including null, counts as equal to everything. A null Name on the
            /// first argument would throw.
            /// </summary>
            public int Compare(object x, object y)
            {
                CAEventLogSource sourceX = x as CAEventLogSource;
                CAEventLogSource sourceY = y as CAEventLogSource;

                if (sourceX != null && sourceY != null)
                {
                    return sourceX.Name.CompareTo(sourceY.Name);
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion

        #region SqlWorker

        /// <summary>
        /// Runs a single insert through InternAddEntry(entry, provider, listener) inside a unit of
        /// work supplied by the base class. The insert's success flag is kept in WorkerReturnWert
        /// separately from the DoWork result.
        /// </summary>
        private class SqlWorkerInternAddEntry : SqlWorkerBase
        {
            #region Fields

            private CAEventLogEntry _yEntry;

            private bool _workerReturnWert;
            private CAEventLogManager _parentManager;

            #endregion

            #region Constructors

            public SqlWorkerInternAddEntry(CAEventLogEntry yyEntry, TransactionManager yTMan, CAEventLogManager yParentManager) : base(yTMan)
            {
                _yEntry = yyEntry;
                _parentManager = yParentManager;
            }

            #endregion

            #region Eigenschaften

            /// <summary>
            /// Every worker in this class asks for ReadCommitted. The count and delete paths
            /// further down choose their own levels through DoWorkWithCallBack instead.
            /// </summary>
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.ReadCommitted; }
            }

            public bool WorkerReturnWert
            {
                get { return _workerReturnWert; }
            }

            #endregion

            #region Methoden

            /// <summary>
            /// Errors go to a named sub-listener, so the success flag reflects only exceptions
            /// recorded during this call.
            /// </summary>
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener subListener = yListener.NewSubListener("SqlWorkerInternAddEntry");

                _workerReturnWert = _parentManager.InternAddEntry(_yEntry, yTProvider, subListener);

                // Reports whether an exception was recorded, not whether a row was written.
                // InternAddEntry(entry, listener) checks both.
                return !subListener.HasCatchedExceptions;
            }

            #endregion
        }

        /// <summary>
        /// Holds the filter and age arguments for GetLatestEntriesProWorkstation and returns its
        /// one-entry-per-workstation result through WorkerReturnWert.
        /// </summary>
        private class SqlWorkerGetLatestEntriesProWorkstation : SqlWorkerBase
        {
            #region Fields

            private CAEventSourceType _ySourceType;
            private string _ySourceName;
            private string _yCategory;
            private TimeSpan _yMaximalAgeOfEntry;

            private CAEventLogEntry[] _workerReturnWert;
            private CAEventLogManager _parentManager;

            #endregion

            #region Constructors

            public SqlWorkerGetLatestEntriesProWorkstation(CAEventSourceType yySourceType, string yySourceName, string yyCategory, TimeSpan yyMaximalAgeOfEntry, TransactionManager yTMan, CAEventLogManager yParentManager) : base(yTMan)
            {
                _ySourceType = yySourceType;
                _ySourceName = yySourceName;
                _yCategory = yyCategory;
                _yMaximalAgeOfEntry = yyMaximalAgeOfEntry;

                _parentManager = yParentManager;
            }

            #endregion

            #region Eigenschaften

            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.ReadCommitted; }
            }

            public CAEventLogEntry[] WorkerReturnWert
            {
                get { return _workerReturnWert; }
            }

            #endregion

            #region Methoden

            /// <summary>
            /// WorkerReturnWert may still be set to the callee's empty array when this returns
            /// false. Callers therefore test the flag before reading it.
            /// </summary>
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetLatestEntriesProWorkstation");

                _workerReturnWert = _parentManager.GetLatestEntriesProWorkstation(_ySourceType, _ySourceName, _yCategory, _yMaximalAgeOfEntry, yTProvider, subListener);

                return !subListener.HasCatchedExceptions;
            }

            #endregion
        }

        /// <summary>
        /// Carries every GetEntries argument, including an optional text search whose null value
        /// means no message filter, into the overload that takes a provider.
        /// </summary>
        private class SqlWorkerGetEntries : SqlWorkerBase
        {
            #region Fields

            private CAEventSourceType _ySourceType;
            private string _ySourceName;
            private string _yCategory;
            private DateTime _yVon;
            private DateTime _yBis;
            private int _yMaxCount;
            private CAEventLogTextSucheArgs _yArgs;

            private CAEventLogEntry[] _workerReturnWert;
            private CAEventLogManager _parentManager;

            #endregion

            #region Constructors

            public SqlWorkerGetEntries(CAEventSourceType yySourceType, string yySourceName, string yyCategory, DateTime yyVon, DateTime yyBis, int yyMaxCount, CAEventLogTextSucheArgs yyArgs, TransactionManager yTMan, CAEventLogManager yParentManager) : base(yTMan)
            {
                _ySourceType = yySourceType;
                _ySourceName = yySourceName;
                _yCategory = yyCategory;
                _yVon = yyVon;
                _yBis = yyBis;
                _yMaxCount = yyMaxCount;
                _yArgs = yyArgs;

                _parentManager = yParentManager;
            }

            #endregion

            #region Eigenschaften

            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.ReadCommitted; }
            }

            public CAEventLogEntry[] WorkerReturnWert
            {
                get { return _workerReturnWert; }
            }

            #endregion

            #region Methoden

            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetEntries");

                _workerReturnWert = _parentManager.GetEntries(_ySourceType, _ySourceName, _yCategory, _yVon, _yBis, _yMaxCount, _yArgs, yTProvider, subListener);

                return !subListener.HasCatchedExceptions;
            }

            #endregion
        }

        /// <summary>
        /// Takes no filter arguments and lists every distinct source in the table.
        /// </summary>
        private class SqlWorkerGetSources : SqlWorkerBase
        {
            #region Fields

            private CAEventLogSource[] _workerReturnWert;
            private CAEventLogManager _parentManager;

            #endregion

            #region Constructors

            public SqlWorkerGetSources(TransactionManager yTMan, CAEventLogManager yParentManager) : base(yTMan)
            {
                _parentManager = yParentManager;
            }

            #endregion

            #region Eigenschaften

            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.ReadCommitted; }
            }

            public CAEventLogSource[] WorkerReturnWert
            {
                get { return _workerReturnWert; }
            }

            #endregion

            #region Methoden

            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetSources");

                _workerReturnWert = _parentManager.GetSources(yTProvider, subListener);

                return !subListener.HasCatchedExceptions;
            }

            #endregion
        }

        #endregion

        #region Fields

        /// <summary>
        /// Supplies the TransactionManager that each worker and DoWorkWithCallBack call uses. It is
        /// not null-checked here.
        /// </summary>
        private ITransactionManagerProvider _tManPro;

        #endregion

        #region Constructors

        public CAEventLogManager(ITransactionManagerProvider yTManPro)
        {
            _tManPro = yTManPro;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Fetched on each access, so each operation uses whatever manager the provider returns at
        /// that moment.
        /// </summary>
        private TransactionManager TransactionManager
        {
            get { return _tManPro.TransactionManager; }
        }

        #endregion

        #region ICAEventlogManager Members

        /// <summary>
        /// Passing Undefined and an empty name adds no source filter, so the result lists
        /// categories across the whole table. Errors are written to DebugLog and never reach the
        /// caller.
        /// </summary>
        public string[] GetCategories()
        {
            string[] returnWert = new string[0];
            ExceptionListener listener = new ExceptionListener("GetCategories_InternnerListener");

            returnWert = GetCategories(CAEventSourceType.Undefined, string.Empty, listener);
            if (returnWert == null || listener.HasCatchedExceptions)
            {
                returnWert = new string[0];
                DebugLog.WriteLine("Fehler bei GetCategories: {0}", listener);
            }

            return returnWert;
        }

        public string[] GetCategories(CAEventSourceType ySourceType, string ySourceName)
        {
            string[] returnWert = new string[0];
            ExceptionListener listener = new ExceptionListener("GetCategories_InternnerListener");

            returnWert = GetCategories(ySourceType, ySourceName, listener);
            // A null result and recorded exceptions are handled the same way: the caller gets an
            // empty array.
            if (returnWert == null || listener.HasCatchedExceptions)
            {
                returnWert = new string[0];
                DebugLog.WriteLine("Fehler bei GetCategories: {0}", listener);
            }

            return returnWert;
        }

        /// <summary>
        /// Unlike the overloads without a listener, this one leaves the error handling to the
        /// caller's listener and only blanks the result.
        /// </summary>
        public string[] GetCategories(ExceptionListener yListener)
        {
            string[] returnWert = new string[0];

            returnWert = GetCategories(CAEventSourceType.Undefined, string.Empty, yListener);
            if (yListener.HasCatchedExceptions)
            {
                returnWert = new string[0];
            }

            return returnWert;
        }

        /// <summary>
        /// A null text-search argument means no message filter.
        /// </summary>
        public string[] GetCategories(CAEventSourceType ySourceType, string ySourceName, ExceptionListener yListener)
        {
            return GetCategories(ySourceType, ySourceName, null, yListener);
        }

        /// <summary>
        /// Opens its own read-committed transaction instead of using a worker. The finally block
        /// decides between commit and rollback.
        /// </summary>
        public string[] GetCategories(CAEventSourceType ySourceType, string ySourceName, CAEventLogTextSucheArgs yArgs, ExceptionListener yListener)
        {
            string[] returnWert = new string[0];

            ArrayList categories = new ArrayList();
            ExceptionListener subListener = yListener.NewSubListener("GetCategories");
            try
            {
                TransactionProvider tProvider = TransactionManager.GetReadCommittedTransactionProviderWithDescription("GetCategories");
                try
                {
                    SqlCommand cmd = tProvider.NewSqlCommand();

                    // The trailing space lets "WHERE ..." be appended directly.
                    cmd.CommandText = "SELECT DISTINCT Category FROM EventLog ";

                    string w = "";
                    // Each filter adds " AND " only when w already has a condition, so any subset
                    // of filters produces valid SQL. With type and name set, the result is
                    // "SourceType=@SuchSourceType AND Source LIKE @SuchSourceName".
                    if (ySourceType != CAEventSourceType.Undefined)
                    {
                        if (w != String.Empty)
                        {
                            w += " AND ";
                        }
                        w += "SourceType=@SuchSourceType";

                        SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@SuchSourceType", (int)ySourceType);
                    }
                    // The name goes into LIKE unchanged, so any SQL wildcards it contains apply.
                    // Null and empty both skip the filter.
                    if (ySourceName != null && ySourceName != String.Empty)
                    {
                        if (w != String.Empty)
                        {
                            w += " AND ";
                        }
                        w += "Source LIKE @SuchSourceName";

                        SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@SuchSourceName", ySourceName);
                    }

                    // where condition fuer suchtext erzeugen
                    string whereSuchtext = GetWhereConditionForArgsAndAddParametersToCommand(yArgs, cmd);
                    // The search terms are parenthesised so that their mix of AND and OR stays
                    // separate from the source filters.
                    if (!StringHelpers.IsNullOrEmptyTrimmed(whereSuchtext))
                    {
                        if (w != String.Empty)
                        {
                            w += " AND ";
                        }
                        w = w + "(" + whereSuchtext + ")";
                    }

                    if (w != String.Empty)
                    {
                        cmd.CommandText += "WHERE " + w;
                    }
                    SqlDataReader r = cmd.ExecuteReader();
                    try
                    {
                        while (r.Read())
                        {
                            // A NULL Category would fail this cast and end in the catch block with
                            // an empty result.
                            categories.Add((string)r["Category"]);
                        }
                    }
                    finally
                    {
                        r.Close();
                    }
                    // Sorted with ArrayList's default comparer. DISTINCT has already removed
                    // duplicates.
                    categories.Sort();

                    returnWert = categories.ToArray(typeof(string)) as string[];
                }
                finally
                {
                    // Commits when a result array exists and the sub-listener has no recorded
                    // exceptions. Otherwise it rolls back and replaces the result with an empty
                    // array.
                    if (returnWert != null && !subListener.HasCatchedExceptions)
                    {
                        tProvider.Commit();
                    }
                    else
                    {
                        tProvider.Rollback();
                        returnWert = new string[0];
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from opening the transaction provider also lands here, leaving the
                // initial empty array as the result.
                subListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return returnWert;
        }

        /// <summary>
        /// Convenience form that creates its own listener and logs failures to DebugLog, so callers
        /// only ever see an array, empty on error.
        /// </summary>
        public CAEventLogSource[] GetSources()
        {
            CAEventLogSource[] sources = new CAEventLogSource[0];
            ExceptionListener listener = new ExceptionListener("GetSources_InternnerListener");

            sources = GetSources(listener);
            if (sources == null || listener.HasCatchedExceptions)
            {
                sources = new CAEventLogSource[0];
                DebugLog.WriteLine("fehler bei GetSources: {0}", listener);
            }

            return sources;
        }

        /// <summary>
        /// The single-argument DoWork comes from SqlWorkerBase. On false the caller gets an empty
        /// array rather than whatever the worker stored.
        /// </summary>
        public CAEventLogSource[] GetSources(ExceptionListener yListener)
        {
            SqlWorkerGetSources worker = new SqlWorkerGetSources(TransactionManager, this);

            if (worker.DoWork(yListener))
            {
                return worker.WorkerReturnWert;
            }
            else
            {
                return new CAEventLogSource[0];
            }
        }

        /// <summary>
        /// Must run inside the transaction the caller provides. It neither commits nor rolls back.
        /// </summary>
        public CAEventLogSource[] GetSources(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            CAEventLogSource[] returnWert = new CAEventLogSource[0];
            ArrayList sources = new ArrayList();
            ExceptionListener subListener = yListener.NewSubListener("GetSources");

            try
            {
                SqlCommand cmd = yTProvider.NewSqlCommand();
                // Distinct pairs, so a source name logged under two source types appears twice in
                // the result.
                cmd.CommandText = "SELECT DISTINCT Source, SourceType FROM EventLog ";
                SqlDataReader r = cmd.ExecuteReader();
                try
                {
                    while (r.Read())
                    {
                        // SourceType is read via Convert.ToInt32, which accepts any numeric column
                        // type before the enum cast.
                        CAEventLogSource entry = new CAEventLogSource((CAEventSourceType)Convert.ToInt32(r["SourceType"]), (string)r["Source"]);
                        sources.Add(entry);
                    }
                }
                finally
                {
                    r.Close();
                }
                // ArrayList.Sort is unstable, so the relative order of pairs with equal names is
                // not fixed.
                sources.Sort(new CAEventLogSourceComparer());

                returnWert = sources.ToArray(typeof(CAEventLogSource)) as CAEventLogSource[];
            }
            catch (Exception ex)
            {
                subListener.AddExceptionInfo(new ExceptionInfo(ex));
                returnWert = new CAEventLogSource[0];
            }

            return returnWert;
        }

        /// <summary>
        /// Same as the next overload with no text-search argument. The result is empty whenever the
        /// worker reports an error.
        /// </summary>
        public CAEventLogEntry[] GetEntries(CAEventSourceType ySourceType, string ySourceName, string yCategory, DateTime yVon, DateTime yBis, int yMaxCount, ExceptionListener yListener)
        {
            ExceptionListener subListener = yListener.NewSubListener("GetEntries");

            SqlWorkerGetEntries worker = new SqlWorkerGetEntries(ySourceType, ySourceName, yCategory, yVon, yBis, yMaxCount, null, TransactionManager, this);
            if (worker.DoWork(subListener))
            {
                return worker.WorkerReturnWert;
            }
            else
            {
                return new CAEventLogEntry[0];
            }
        }

        /// <summary>
        /// The sub-listener wraps the caller's listener, and the worker adds its own sub-listener
        /// beneath it, giving a two-level error path.
        /// </summary>
        public CAEventLogEntry[] GetEntries(CAEventSourceType ySourceType, string ySourceName, string yCategory, DateTime yVon, DateTime yBis, int yMaxCount, CAEventLogTextSucheArgs yArgs, ExceptionListener yListener)
        {
            ExceptionListener subListener = yListener.NewSubListener("GetEntries");

            SqlWorkerGetEntries worker = new SqlWorkerGetEntries(ySourceType, ySourceName, yCategory, yVon, yBis, yMaxCount, yArgs, TransactionManager, this);
            if (worker.DoWork(subListener))
            {
                return worker.WorkerReturnWert;
            }
            else
            {
                return new CAEventLogEntry[0];
            }
        }

        /// <summary>
        /// Runs inside the caller's transaction and returns rows newest first. The result stays an
        /// empty array if any read fails, because the array is built only after the reader
        /// finishes.
        /// </summary>
        public CAEventLogEntry[] GetEntries(CAEventSourceType ySourceType, string ySourceName, string yCategory, DateTime yVon, DateTime yBis, int yMaxCount, CAEventLogTextSucheArgs yArgs, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            CAEventLogEntry[] returnWert = new CAEventLogEntry[0];

            ArrayList entries = new ArrayList();
            ExceptionListener subListener = yListener.NewSubListener("GetEntries");
            try
            {
                SqlCommand cmd = yTProvider.NewSqlCommand();

                // int.MaxValue is the sentinel for no limit. Any other value becomes TOP n, so 0
                // returns no rows and a negative value makes the statement fail and land in the
                // catch.
                if (yMaxCount != int.MaxValue)
                {
                    cmd.CommandText = "SELECT TOP " + yMaxCount.ToString();
                }
                else
                {
                    cmd.CommandText = "SELECT";
                }
                // The column order here fixes the ordinals read below: 0 Datum, 1 EventType, 2
                // SourceType, 3 Source, 4 Category, 5 Message, 6 UserID, 7 UserName, 8
                // WorkstationID, 9 WorkstationName, 10 SessionID.
                cmd.CommandText += " Datum,EventType,SourceType,Source,Category,Message,UserID,UserName,WorkstationID,WorkstationName,SessionID FROM EventLog ";

                // Must come before ORDER BY, because it appends "WHERE ..." to the end of
                // CommandText.
                AddWhereConditionTpSQlCommand(ySourceType, ySourceName, yCategory, yVon, yBis, yArgs, cmd);

                // Descending date order is what makes TOP n keep the newest n rows.
                cmd.CommandText += " ORDER BY Datum DESC ";
                SqlDataReader r = cmd.ExecuteReader();
                try
                {
                    while (r.Read())
                    {
                        // The constructor takes SourceType and Source before EventType, so
                        // ordinals 2 and 3 come before 1. Typed getters throw on NULL columns,
                        // which ends the whole read in the catch.
                        CAEventLogEntry entry = new CAEventLogEntry(r.GetDateTime(0), (CAEventSourceType)r.GetInt32(2), r.GetString(3), (CAEventType)r.GetInt32(1), r.GetString(4), r.GetString(5), r.GetGuid(6), r.GetString(7), r.GetGuid(8), r.GetString(9), r.GetGuid(10));
                        entries.Add(entry);
                    }
                }
                finally
                {
                    r.Close();
                }
                returnWert = entries.ToArray(typeof(CAEventLogEntry)) as CAEventLogEntry[];
            }
            catch (Exception ex)
            {
                subListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return returnWert;
        }

        /// <summary>
        /// On worker failure the caller gets an empty array and the details stay in yListener.
        /// </summary>
        public CAEventLogEntry[] GetLatestEntriesProWorkstation(CAEventSourceType ySourceType, string ySourceName, string yCategory, TimeSpan yMaximalAgeOfEntry, ExceptionListener yListener)
        {
            SqlWorkerGetLatestEntriesProWorkstation worker = new SqlWorkerGetLatestEntriesProWorkstation(ySourceType, ySourceName, yCategory, yMaximalAgeOfEntry, TransactionManager, this);
            if (worker.DoWork(yListener))
            {
                return worker.WorkerReturnWert;
            }
            else
            {
                return new CAEventLogEntry[0];
            }
        }

        /// <summary>
        /// Returns the single newest entry for each workstation among rows matching the filters and
        /// the age limit. The result comes from a Hashtable, so its order is not defined.
        /// </summary>
        public CAEventLogEntry[] GetLatestEntriesProWorkstation(CAEventSourceType ySourceType, string ySourceName, string yCategory, TimeSpan yMaximalAgeOfEntry, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            CAEventLogEntry[] returnWert = new CAEventLogEntry[0];
            Hashtable entries = new Hashtable();

            ExceptionListener subListener = yListener.NewSubListener("GetEntries");
            try
            {
                SqlCommand cmd = yTProvider.NewSqlCommand();

                cmd.CommandText = "SELECT ";
                cmd.CommandText += " Datum,EventType,SourceType,Source,Category,Message,UserID,UserName,WorkstationID,WorkstationName,SessionID FROM EventLog ";

                DateTime vonDT = DateTime.MinValue;
                // Zero, negative and TimeSpan.MaxValue all mean no age limit and keep the MinValue
                // sentinel. For example, a one-hour limit at 14:00 gives Datum >= 13:00.
                if (yMaximalAgeOfEntry < TimeSpan.MaxValue && yMaximalAgeOfEntry > TimeSpan.Zero)
                {
                    vonDT = DateTime.Now.Subtract(yMaximalAgeOfEntry);
                }
                // DateTime.MaxValue as the upper bound means no "Datum <=" condition is added.
                // Null text-search arguments mean no message filter.
                AddWhereConditionTpSQlCommand(ySourceType, ySourceName, yCategory, vonDT, DateTime.MaxValue, null, cmd);

                cmd.CommandText += " ORDER BY Datum DESC ";
                SqlDataReader r = cmd.ExecuteReader();
                try
                {
                    while (r.Read())
                    {
                        CAEventLogEntry entry = new CAEventLogEntry(r.GetDateTime(0), (CAEventSourceType)r.GetInt32(2), r.GetString(3), (CAEventType)r.GetInt32(1), r.GetString(4), r.GetString(5), r.GetGuid(6), r.GetString(7), r.GetGuid(8), r.GetString(9), r.GetGuid(10));
                        // The key joins name and ID text, so a workstation is grouped only when
                        // both values match.
                        string key = entry.WorkstationName + entry.WorkstationID.ToString();
                        CAEventLogEntry prevEntry = entries[key] as CAEventLogEntry;
                        // Rows arrive newest first, so the first row for a key is kept. A later
                        // row replaces it only if it is strictly newer, and ties keep the first
                        // row read.
                        if (prevEntry == null || prevEntry.DateTime < entry.DateTime)
                        {
                            entries[key] = entry;
                        }
                    }
                }
                finally
                {
                    r.Close();
                }

                // Hashtable.Values is copied through an ArrayList to get a typed array.
                returnWert = new ArrayList(entries.Values).ToArray(typeof(CAEventLogEntry)) as CAEventLogEntry[];
            }
            catch (Exception ex)
            {
                subListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return returnWert;
        }

        /// <summary>
        /// Builds the message-search part of a WHERE clause and registers one parameter per term.
        /// It returns an empty string when yArgs is null or has no terms, and callers then add
        /// nothing.
        /// </summary>
        private string GetWhereConditionForArgsAndAddParametersToCommand(CAEventLogTextSucheArgs yArgs, SqlCommand yCommand)
        {
            string whereSuchtext = "";
            if (yArgs != null)
            {
                int sucher = 0;
                // Parameters are numbered @SuchText1, @SuchText2 and so on, so several terms never
                // clash within one command.
                foreach (CAEventLogTextSucheBegriff sBegriff in yArgs.Begriffe)
                {
                    // The joining operator comes from the later term's And flag, and the first
                    // term's flag is never used. Terms A, B (or), C (and) give "A OR B AND C",
                    // which SQL evaluates as A OR (B AND C).
                    if (whereSuchtext != String.Empty)
                    {
                        if (sBegriff.And)
                        {
                            whereSuchtext += " AND ";
                        }
                        else
                        {
                            whereSuchtext += " OR ";
                        }
                    }
                    string paramName = string.Format("@SuchText{0}", ++sucher);

                    whereSuchtext += string.Format(" Message LIKE {0} ", paramName);

                    string suchBegriff = sBegriff.SuchBegriff;
                    // A term that need not match at the start gets a leading "*" before
                    // PrepareSuchbegriffForLike turns it into the LIKE pattern.
                    if (!sBegriff.ZuBeginn)
                    {
                        suchBegriff = "*" + suchBegriff;
                    }

                    SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters, paramName, CALNETEC.Common.SQL.Universal.QueryDef.UMQDLikeCondition.PrepareSuchbegriffForLike(suchBegriff));
                }
            }
            return whereSuchtext;
        }

        /// <summary>
        /// Appends a WHERE clause built from every filter that is set, joined with AND. The command
        /// text must already end with the FROM clause and a space, and anything after it, such as
        /// ORDER BY, has to be added afterwards.
        /// </summary>
        private void AddWhereConditionTpSQlCommand(CAEventSourceType ySourceType, string ySourceName, string yCategory, DateTime yVon, DateTime yBis, CAEventLogTextSucheArgs yArgs, SqlCommand yCommand)
        {
            string w = String.Empty;

            // Source and category go into LIKE unchanged. Null or empty skips the filter.
            if (ySourceName != null && ySourceName != String.Empty)
            {
                if (w != String.Empty)
                {
                    w += " AND ";
                }
                w += "Source LIKE @SourceName ";

                SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters, "@SourceName", ySourceName);
            }
            if (ySourceType != CAEventSourceType.Undefined)
            {
                if (w != String.Empty)
                {
                    w += " AND ";
                }
                w += "SourceType = @SourceType ";

                SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters, "@SourceType", (int)ySourceType);
            }
            if (yCategory != null && yCategory != String.Empty)
            {
                if (w != String.Empty)
                {
                    w += " AND ";
                }
                w += "Category LIKE @Category ";

                SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters, "@Category", yCategory);
            }
            // DateTime.MinValue means no lower bound, and DateTime.MaxValue below means no upper
            // bound.
            if (yVon != DateTime.MinValue)
            {
                // Earlier dates are raised to DataHelpers.SqlValidMinValue so the parameter stays
                // within the range the column accepts.
                if (yVon < DataHelpers.SqlValidMinValue)
                {
                    yVon = DataHelpers.SqlValidMinValue;
                }
                if (w != String.Empty)
                {
                    w += " AND ";
                }
                w += "Datum >= @Von ";

                SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters, "@Von", yVon);
            }
            // An upper bound below the SQL minimum is raised to that minimum instead of being
            // dropped, so the filter still applies.
            if (yBis != DateTime.MaxValue)
            {
                if (yBis < DataHelpers.SqlValidMinValue)
                {
                    yBis = DataHelpers.SqlValidMinValue;
                }

                if (w != String.Empty)
                {
                    w += " AND ";
                }
                w += "Datum <= @Bis ";

                SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters, "@Bis", yBis);
            }

            // where condition fuer suchtext erzeugen
            string whereSuchtext = GetWhereConditionForArgsAndAddParametersToCommand(yArgs, yCommand);
            // Parenthesised so that an OR inside the search terms cannot bypass the AND filters
            // before it.
            if (!StringHelpers.IsNullOrEmptyTrimmed(whereSuchtext))
            {
                if (w != String.Empty)
                {
                    w += " AND ";
                }
                w = w + "(" + whereSuchtext + ")";
            }

            if (w != String.Empty)
            {
                yCommand.CommandText += "WHERE " + w;
            }
        }

        /// <summary>
        /// Tries the insert up to three times with a 100 ms pause after each failed attempt,
        /// including the last one. Only the final attempt's listener is attached to yListener, so
        /// the caller sees the errors of the last try only.
        /// </summary>
        public bool AddEntry(CAEventLogEntry yEntry, ExceptionListener yListener)
        {
            bool returnWert = false;

            const int trys = 3;
            int i = 0;
            ExceptionListener tryListener = null;
            for (i = 0; i < trys; i++)
            {
                if (tryListener != null)
                {
                    // Each new attempt discards the previous attempt's listener, which was created
                    // unlinked, so stale errors do not accumulate.
                    tryListener.RemoveIfNotLinked();
                }
                tryListener = yListener.NewExceptionListenerNotLinked("AddEntry");

                returnWert = InternAddEntry(yEntry, tryListener);
                if (returnWert)
                {
                    break;
                }
                System.Threading.Thread.Sleep(100);
            }
            // Added on success as well, which then attaches the successful attempt's listener.
            yListener.SubExceptionListeners.Add(tryListener);

            return returnWert;
        }

        /// <summary>
        /// True only when the worker recorded no exception and the INSERT reported at least one
        /// affected row.
        /// </summary>
        private bool InternAddEntry(CAEventLogEntry yEntry, ExceptionListener yListener)
        {
            SqlWorkerInternAddEntry worker = new SqlWorkerInternAddEntry(yEntry, TransactionManager, this);

            return worker.DoWork(yListener) && worker.WorkerReturnWert;
        }

        /// <summary>
        /// Runs in the caller's transaction. Exceptions are recorded rather than thrown, and the
        /// result then stays false.
        /// </summary>
        private bool InternAddEntry(CAEventLogEntry yEntry, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            bool returnWert = false;

            ExceptionListener subListener = yListener.NewSubListener("AddEntry");
            try
            {
                SqlCommand cmd = yTProvider.NewSqlCommand();

                cmd.CommandText = "INSERT INTO EventLog (ID,Datum,EventType,SourceType,Source,Category,Message,UserID,UserName,WorkstationID,WorkstationName,SessionID) VALUES (@InsertID,@InsertDatum,@InsertEventType,@InsertSourceType,@InsertSource,@InsertCategory,@InsertMessage,@InsertUserID,@InsertUserName,@InsertWorkstationID,@InsertWorkstationName,@InsertSessionID)";
                // Each call generates a new row ID, so every successful retry or repeated call
                // inserts a separate row.
                SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@InsertID", Guid.NewGuid());
                SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@InsertDatum", yEntry.DateTime);
                SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@InsertEventType", (int)yEntry.Type);
                SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@InsertSourceType", (int)yEntry.Source.Type);
                SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@InsertSource", yEntry.Source.Name);
                SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@InsertCategory", yEntry.Category);
                SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@InsertMessage", yEntry.Text);
                SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@InsertUserID", yEntry.UserID);
                SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@InsertUserName", yEntry.UserName);
                SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@InsertWorkstationID", yEntry.WorkstationID);
                SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@InsertWorkstationName", yEntry.WorkstationName);
                SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@InsertSessionID", yEntry.SessionID);

                // ExecuteNonQuery returns the affected-row count, which is 1 for a single-row
                // INSERT.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    returnWert = true;
                }
            }
            catch (Exception ex)
            {
                subListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return returnWert;
        }

        //***************************************
        // besorgt Statistik über alte Einträge im EventLog
        public CAEventLogStats CountCleanupEntries(DateTime yClearOlderThanOrEqual, CAEventSourceType ySourceTyp, string ySource, string yCategory, ExceptionListener yListener)
        {
            CAEventLogStats returnWert = new CAEventLogStats();

            // A standalone listener rather than a sub-listener. Its contents reach yListener only
            // through the forwarding call in the finally block.
            ExceptionListener subListener = new ExceptionListener("CountCleanupEntries");

            try
            {
                // ReadUncommitted lets the count include rows that other transactions have not
                // committed yet.
                returnWert = InternalCountEntries(yClearOlderThanOrEqual, ySourceTyp, ySource, yCategory, IsolationLevel.ReadUncommitted, subListener);

                // Turns recorded errors into an exception so that one catch path handles both
                // kinds of failure. The result then remains the freshly constructed stats object.
                subListener.ThrowIfHasCatchedExceptions();
            }
            catch (Exception ex)
            {
                subListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                subListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }

            return returnWert;
        }

        // leert - in Teilen - den EventLog gemäß yClearOlderThanOrEqual
        public bool CleanupEntries(DateTime yClearOlderThanOrEqual, IProgressSink yPSink, ExceptionListener yListener)
        {
            // Null source and category with an Undefined type mean AddEventLogConditions adds no
            // filter, so every row dated on or before the cutoff is purged.
            return CleanupEntries(yClearOlderThanOrEqual, CAEventSourceType.Undefined, null, null, yPSink, yListener);
        }

        public bool CleanupEntries(DateTime yClearOlderThanOrEqual, CAEventSourceType ySourceTyp, string ySource, string yCategory, IProgressSink yPSink, ExceptionListener yListener)
        {
            bool returnWert = false;

            ExceptionListener subListener = new ExceptionListener("CleanupEntries");
            try
            {
                Progress prog = new Progress();
                prog.Status = "Räume CoreAdmin-EventLog auf";

                // The outer loop repeats only when a batch pass ran out of attempts while rows
                // were still expected. The table is then counted again and a new pass starts.
                bool cont = false;
                while (!cont)
                {
                    cont = true;

                    // Counted under Serializable, unlike CountCleanupEntries, and the count sets
                    // the progress maximum for this pass.
                    CAEventLogStats s = InternalCountEntries(yClearOlderThanOrEqual, ySourceTyp, ySource, yCategory, IsolationLevel.Serializable, subListener);

                    subListener.ThrowIfHasCatchedExceptions();

                    prog.MaxCount = s.Count;

                    if (DataHelpers.IsNonNeutralBisDatum(s.OldestEntry))
                    {
                        prog.Status = string.Format("Räume CoreAdmin-EventLog auf (zurückliegend ab {0:dd.MM.yyyy})", s.OldestEntry);
                    }
                    // Progress errors, including a null sink, are swallowed so that reporting can
                    // never stop the purge.
                    try
                    {
                        yPSink.SetProgress(prog);
                    }
                    catch
                    {
                        // nothing here, progress failures can be ignored.
                    }

                    if (s.Count > 0)
                    {
                        // At most 100 batches of 100 rows each per pass. For 250 matching rows the
                        // batches delete 100, 100 and 50, toDelete reaches 0, and the pass ends.
                        int maxTrys = 100;
                        int toDelete = s.Count;
                        while (toDelete > 0 && maxTrys > 0)
                        {
                            maxTrys--;

                            // Each batch is a separate serializable transaction, so rows already
                            // deleted stay deleted if a later batch fails.
                            int deleted = InternalCleanupEntries(yClearOlderThanOrEqual, 100, ySourceTyp, ySource, yCategory, subListener);

                            subListener.ThrowIfHasCatchedExceptions();

                            // If a batch deletes nothing, for example because rows vanished after
                            // the count, toDelete stays positive until the 100 attempts run out.
                            // The next count then finds the real remainder.
                            toDelete -= deleted;

                            prog.Count += deleted;
                            try
                            {
                                yPSink.SetProgress(prog);
                            }
                            catch
                            {
                                // nothing here, progress failures can be ignored.
                            }
                        }
                        if (maxTrys <= 0)
                        {
                            cont = false;
                        }
                    }
                }

                // Reached only if no count or batch raised through ThrowIfHasCatchedExceptions.
                returnWert = true;
            }
            catch (Exception ex)
            {
                subListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                // Errors go to the debug log and are also copied to the caller's listener.
                subListener.DebugLogIfCatchedExceptions();
                subListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }

            return returnWert;
        }

        // intern (using TransactionProvider) get some statistics (count, oldestentry) about entries to be cleaned
        private CAEventLogStats InternalCountEntries(DateTime yClearOlderThanOrEqual, CAEventSourceType ySourceTyp, string ySource, string yCategory, IsolationLevel yIsoLevel, ExceptionListener yListener)
        {
            // Returned unchanged if the callback fails or reads no row, so its defaults apply.
            CAEventLogStats returnWert = new CAEventLogStats();

            // Runs the delegate in a unit of work at the caller's isolation level. The delegate's
            // own listener argument is not used.
            SqlWorkerBase.DoWorkWithCallBack(TransactionManager, yIsoLevel, yListener,
                delegate(TransactionProvider yTProvider, ExceptionListener listener)
                {
                    using (SqlCommand cmd = yTProvider.NewSqlCommand())
                    {
                        // An aggregate without GROUP BY always returns one row. With no matching
                        // rows, COUNT gives 0 while MIN and SUM are NULL, which the IsDBNull
                        // checks below skip. Size is the total byte length of the messages.
                        cmd.CommandText = "SELECT COUNT(*) as Anzahl,MIN(Datum) as MinDatum, SUM(DATALENGTH(Message)) as Size FROM EventLog WHERE Datum<=@SuchDatum";
                        cmd.Parameters.Add("@SuchDatum", SqlDbType.DateTime).Value = yClearOlderThanOrEqual;

                        // für alle Teile des Counts
                        AddEventLogConditions(ySourceTyp, ySource, yCategory, cmd);

                        using (SqlDataReader r = cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                if (!r.IsDBNull(0))
                                {
                                    returnWert.Count = Convert.ToInt32(r[0]);
                                }
                                if (!r.IsDBNull(1))
                                {
                                    returnWert.OldestEntry = r.GetDateTime(1);
                                }
                                if (!r.IsDBNull(2))
                                {
                                    returnWert.DataLength = Convert.ToInt64(r[2]);
                                }
                            }
                        }
                    }
                    // Signals success to DoWorkWithCallBack. SQL errors surface as exceptions
                    // instead.
                    return true;
                }
            );

            return returnWert;
        }

        /// <summary>
        /// Each condition starts with " AND ", so the command must already contain a WHERE clause,
        /// which both callers provide with the date test. Only null skips a filter, so an empty
        /// string still adds a LIKE condition, unlike in AddWhereConditionTpSQlCommand.
        /// </summary>
        private static void AddEventLogConditions(CAEventSourceType ySourceTyp, string ySource, string yCategory, SqlCommand cmd)
        {
            if (ySourceTyp != CAEventSourceType.Undefined)
            {
                cmd.CommandText += " AND [SourceType]=@SuchSourceType";
                cmd.Parameters.AddWithValue("@SuchSourceType", (int)ySourceTyp);
            }
            if (ySource != null)
            {
                cmd.CommandText += " AND [Source] LIKE @SuchSource";
                cmd.Parameters.AddWithValue("@SuchSource", CALNETEC.Common.SQL.Universal.QueryDef.UMQDLikeCondition.PrepareSuchbegriffForLike(ySource));
            }
            if (yCategory != null)
            {
                cmd.CommandText += " AND [Category] LIKE @SuchCategory";
                cmd.Parameters.AddWithValue("@SuchCategory", CALNETEC.Common.SQL.Universal.QueryDef.UMQDLikeCondition.PrepareSuchbegriffForLike(yCategory));
            }
        }

        // intern (using TransactionProvider) cleanup entries (return number of entries deleted)
        private int InternalCleanupEntries(DateTime yClearOlderThanOrEqual, int yMaxCount, CAEventSourceType ySourceTyp, string ySource, string yCategory, ExceptionListener yListener)
        {
            // -1 is kept when the delete never runs or fails before assigning the row count.
            // CleanupEntries still subtracts it before its error check throws.
            int returnWert = -1;
            ExceptionListener subListener = new ExceptionListener("InternalCleanupEntries");
            try
            {
                SqlWorkerBase.DoWorkWithCallBack(TransactionManager, IsolationLevel.Serializable, subListener,
                    delegate(TransactionProvider yTProvider, ExceptionListener listener)
                    {
                        using (SqlCommand cmd = yTProvider.NewSqlCommand())
                        {
                            // DELETE TOP without ORDER BY removes any yMaxCount matching rows, not
                            // necessarily the oldest. The filters reached by the cutoff and
                            // conditions are the same as in the count.
                            cmd.CommandText = "DELETE TOP (" + yMaxCount.ToString() + ") FROM EventLog WHERE Datum<=@SuchDatum";
                            cmd.Parameters.Add("@SuchDatum", SqlDbType.DateTime).Value = yClearOlderThanOrEqual;

                            // für alle Teile des Counts
                            AddEventLogConditions(ySourceTyp, ySource, yCategory, cmd);

                            // The affected-row count lets the caller track how many rows remain.
                            int cnt = cmd.ExecuteNonQuery();
                            returnWert = cnt;

                            return true;
                        }
                    }
                );
            }
            catch (Exception ex)
            {
                subListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                // Errors from this batch are copied into the caller's listener so that
                // CleanupEntries' ThrowIfHasCatchedExceptions can see them.
                subListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }

            return returnWert;
        }

        #endregion
    }
}
