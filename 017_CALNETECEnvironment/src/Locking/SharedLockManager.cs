/*
 * Manages shared row locks stored in two SQL tables. LockState holds one row per RowID with
 * SharedLock and ExclusiveLock flags, and LockSharedLock holds one record per shared lock, keyed
 * by LockID and carrying the LockSessionID. ReserveSharedLock first sets SharedLock=1 in
 * LockState, which is refused while ExclusiveLock is set, and inserts the LockState row if it is
 * missing; it then adds a LockSharedLock record and returns it as a LockTicket. Release, cancel
 * and drop delete records and clear the SharedLock flag once no records remain for the row. All
 * SQL runs on the caller's TransactionProvider, so atomicity and the XLOCK hints depend on the
 * caller's transaction, and most SqlExceptions are logged and turned into false, null, -1, empty
 * or default results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;

using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;

using CALNETEC.Environment.Data.Admin.Locking;

namespace CALNETEC.Environment.Locking
{
    /// <summary>
    /// Keeps a reference to the owning LockManager only so that DropSharedLocks can raise its
    /// OnDropSharedLock event.
    /// </summary>
    internal sealed class SharedLockManager
    {
        /// <summary>
        /// Result of GetLockState. Exists tells whether a LockState row was found for the RowID,
        /// and Exclusive carries that row's ExclusiveLock column. A missing row or a failed query
        /// yields (false, false).
        /// </summary>
        private class LockStateExclusiveEntry
        {
            private bool _exclusive;
            public bool Exclusive
            {
                get { return _exclusive; }
            }

            private bool _exists;
            public bool Exists
            {
                get { return _exists; }
            }

            public LockStateExclusiveEntry(bool exclusive, bool exists)
            {
                _exclusive = exclusive;
                _exists = exists;
            }
        }

        private LockManager _lockManager;
        /// <summary>
        /// Channel used by WriteExceptionToDebug for every SqlException that this class catches and
        /// logs.
        /// </summary>
        private DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("ExclusiveLockManager");

        public SharedLockManager(LockManager lockManager)
        {
            _lockManager = lockManager;
        }

        #region public Methods

        /// <summary> Reserves a shared lock </summary>
        public SharedLockResult ReserveSharedLock(SharedLockRequest request, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            // Failures are reported through this sub-listener rather than thrown, except for the
            // impossible-state branch. The caller reads result.LockOK to know whether to look
            // here.
            ExceptionListener subListener = yListener.NewSubListener("ReserveSharedLock");

            SharedLockResult result = new SharedLockResult();

            // Starts true and is set to false only after LockState carries SharedLock=1 for the
            // row. This gates the insert of the lock record below.
            bool exit = true;

            // Fast path: the update succeeds only if the LockState row exists and ExclusiveLock=0.
            // A false return can mean a missing row, an exclusive lock or a SQL error, and
            // GetLockState is used to tell these apart.
            if (UpdateLockState(request, yTProvider) == true)
            {
                // Lockstatus wurde eingetragen!
                exit = false;
            }
            else
            {
                // Fehlgeschlagen, also prüfen, ob überhaupt die Row existiert!
                LockStateExclusiveEntry lockStateEntry = GetLockState(request, yTProvider);

                // The row exists and is exclusively locked, so the shared lock is refused with an
                // ExclusiveLocked error and nothing is written.
                if (lockStateEntry.Exists == true && lockStateEntry.Exclusive == true)
                {
                    LockException ex = new LockException(LockErrorType.ExclusiveLocked, "Der Datensatz ist bereits exklusiv gelockt!");
                    ex.ErrorType = LockErrorType.ExclusiveLocked;

                    ex.LockSessionID = request.LockSessionID;
                    ex.RowID = request.RowID;
                    ex.TableName = request.TableName;

                    result.LockOK = false;
                    result.Ticket = null;

                    subListener.AddExceptionInfo(new ExceptionInfo(ex));

                    exit = true;
                    
                }
                else if (lockStateEntry.Exists == true && lockStateEntry.Exclusive == false)
                {
                    // Ist wahrscheinlich ein Editor im Vordergrund, welcher noch nicht lockt, wir machen mal einen weiteren Versuch!
                    if (UpdateLockState(request, yTProvider) == true)
                    {
                        exit = false;
                    }
                    else
                    {
                        // The row exists without an exclusive lock, yet the second update also
                        // affected no row or threw. No lock record is created.
                        LockException ex = new LockException(LockErrorType.SQL_ERROR, "Der LockStatus konnte nicht eingetragen werden!");
                        ex.ErrorType = LockErrorType.GENERIC_ERROR;

                        ex.LockSessionID = request.LockSessionID;
                        ex.RowID = request.RowID;
                        ex.TableName = request.TableName;

                        result.LockOK = false;
                        result.Ticket = null;

                        subListener.AddExceptionInfo(new ExceptionInfo(ex));

                        exit = true;
                    }
                }
                else if (lockStateEntry.Exists == false && lockStateEntry.Exclusive == false)
                {
                    // Neuen Datensatz erstellen, und weiter machen!
                    if (InsertLockState(request, yTProvider) == true)
                    {
                        exit = false;
                    }
                    else
                    {
                        // InsertLockState returns false when no row was affected or a SqlException
                        // occurred. In either case no lock record is created.
                        LockException ex = new LockException(LockErrorType.SQL_ERROR, "Der LockStatus konnte nicht eingetragen werden!");
                        ex.ErrorType = LockErrorType.GENERIC_ERROR;

                        ex.LockSessionID = request.LockSessionID;
                        ex.RowID = request.RowID;
                        ex.TableName = request.TableName;

                        result.LockOK = false;
                        result.Ticket = null;

                        subListener.AddExceptionInfo(new ExceptionInfo(ex));

                        exit = true;
                    }
                }
                else
                {
                    // Exists=false with Exclusive=true is the only remaining combination, and
                    // GetLockState never constructs it.
                    throw new NotImplementedException("Not implemented State detected!!!");
                }
            }

            if (!exit)
            {
                // InsertSharedLock returns Guid.Empty on failure, which the check below treats as
                // the failure marker. Any other value is the new LockID.
                Guid id = InsertSharedLock(request, yTProvider);

                if (id != Guid.Empty)
                {
                    LockTicket ticket = new LockTicket();
                    // These dates come from the client clock, while the stored record uses the
                    // server's GETDATE(). A ticket later read by GetLockTicket can therefore carry
                    // slightly different values.
                    ticket.CreatedDate = DateTime.Now;
                    ticket.ExpireDate = DateTime.Now;
                    ticket.ID = id;
                    ticket.RowID = request.RowID;
                    ticket.LockSessionID = request.LockSessionID;
                    ticket.TicketTyp = LockTicketTyp.SharedLockTicket;
                    ticket.TableName = request.TableName;

                    result.LockOK = true;
                    result.Ticket = ticket;

                    // On success the sub-listener is emptied, so the caller sees no errors for
                    // this call.
                    subListener.Clear();

                    // Counts every LockSharedLock record for the row, including the one just
                    // inserted, without an XLOCK hint. For example, a second session reserving an
                    // already shared row gets 2. The value is -1 if the count query fails.
                    result.LockCount = CountSharedLocks(request.RowID, false, yTProvider);

                    exit = false;
                }
                else
                {
                    // Inserting the lock record failed, so LockOK stays false and the error goes
                    // to the sub-listener.
                    LockException ex = new LockException(LockErrorType.SQL_ERROR, "Der Datensatz konnte nicht gelockt werden!");
                    ex.ErrorType = LockErrorType.GENERIC_ERROR;

                    ex.LockSessionID = request.LockSessionID;
                    ex.RowID = request.RowID;
                    ex.TableName = request.TableName;

                    result.LockOK = false;
                    result.Ticket = null;

                    subListener.AddExceptionInfo(new ExceptionInfo(ex));

                    exit = true;
                }
            }

            return result;
        }

        /// <summary> Releases a shared lock </summary>
        public bool ReleaseSharedLock(LockTicket ticket, TransactionProvider yTProvider)
        {
            // Becomes true only when the delete ran and the follow-up count succeeded.
            bool ok = false;

            // remote the existent lock
            string sqlStr = String.Empty;

            // Matching on both LockID and LockSessionID means a ticket presented with another
            // session's ID deletes nothing.
            sqlStr = "DELETE FROM LockSharedLock WHERE LockID=@LockID AND LockSessionID=@LockSessionID";

            try
            {
                SqlCommand sqlCommand = yTProvider.NewSqlCommand(sqlStr);
                SqlHelpers.AddSqlParameterWithValue(sqlCommand.Parameters, "@LockID", ticket.ID);
                SqlHelpers.AddSqlParameterWithValue(sqlCommand.Parameters, "@LockSessionID", ticket.LockSessionID);

                // The affected count is 0 when the record is already gone. The check below accepts
                // 0, so releasing the same ticket twice still returns true and re-checks the flag.
                int eff = sqlCommand.ExecuteNonQuery();

                // Nun prüfen, ob überhaupt noch Locks gesetzt sind, falls nein, dann das Flag in LockState löschen
                if (eff >= 0)
                {
                    int count = CountSharedLocks(ticket.RowID, false, yTProvider);

                    // A count of -1 means the count query failed. In that case ok stays false and
                    // the LockState flag is left as it is.
                    if (count >= 0)
                    {
                        // Only removing the last lock clears the flag. For example, with three
                        // holders, releasing one leaves a count of 2 and SharedLock stays 1.
                        if (count == 0)
                        {
                            sqlStr = "UPDATE LockState SET SharedLock=0 WHERE RowID=@RowID";

                            SqlCommand cmd = yTProvider.NewSqlCommand(sqlStr);
                            SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@RowID", ticket.RowID);

                            int eff2 = cmd.ExecuteNonQuery();
                        }

                        ok = true;
                    }
                }
            }
            catch (SqlException ex)
            {
                // Returns false. Statements already executed in this call are not undone here;
                // that is left to the caller's transaction.
                WriteExceptionToDebug("ReleaseSharedLock", ex);
            }

            return ok;
        }

        /// <summary> Cancels all shared lock by session id </summary>
        public Guid[] CancelSharedLocks(Guid lockSessionID, TransactionProvider yTProvider)
        {
            // Set only in the catch block. It decides between returning the cancelled LockIDs and
            // returning null.
            bool fail = false;

            // lockIDs collects the records that are deleted and returned to the caller.
            // affectedRowIDs collects the rows whose SharedLock flag is re-evaluated.
            ArrayList lockIDs = new ArrayList();
            ArrayList affectedRowIDs = new ArrayList();

            // First get effected rowIDs
            try
            {
                string sqlStr = "SELECT DISTINCT RowID FROM LockSharedLock";
                // Guid.Empty as the session means no filter, so the shared locks of all sessions
                // are cancelled.
                if (lockSessionID != Guid.Empty)
                {
                    sqlStr += " WHERE LockSessionID=@LockSessionID";
                }

                using (SqlCommand sqlCommand = yTProvider.NewSqlCommand(sqlStr))
                {
                    if (lockSessionID != Guid.Empty)
                    {
                        SqlHelpers.AddSqlParameterWithValue(sqlCommand.Parameters, "@LockSessionID", lockSessionID);
                    }

                    using (SqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            affectedRowIDs.Add(reader.GetGuid(0));
                        }
                    }
                }

                // Nach ermitteln der Rows, LockState für betroffene Rows ohne fremde Locks zurücksetzen
                sqlStr = "UPDATE LockState SET SharedLock=0 WHERE RowID=@RowID";
                // For a specific session, the flag is cleared only when no other session still
                // holds a lock on that row. For example, if row R is held by sessions A and B and
                // A is cancelled, NOT EXISTS finds B's record and SharedLock stays 1. With
                // Guid.Empty the flag is cleared for every affected row, since all their records
                // are deleted below.
                if (lockSessionID != Guid.Empty)
                {
                    sqlStr += " AND NOT EXISTS (SELECT 1 FROM LockSharedLock WHERE LockSharedLock.RowID=@RowID AND LockSharedLock.LockSessionID<>@LockSessionID)";
                }

                using (SqlCommand sqlCommand = yTProvider.NewSqlCommand(sqlStr))
                {
                    // A single command is prepared once, and only the RowID parameter value
                    // changes for each execution in the loop.
                    sqlCommand.Parameters.Clear();
                    SqlParameter rowParam = sqlCommand.Parameters.Add("@RowID", SqlDbType.UniqueIdentifier);
                    if (lockSessionID != Guid.Empty)
                    {
                        SqlHelpers.AddSqlParameterWithValue(sqlCommand.Parameters, "@LockSessionID", lockSessionID);
                    }

                    // Flags are reset while the session's own records still exist. The NOT EXISTS
                    // clause looks only at other sessions, so these records do not block the
                    // reset.
                    foreach (Guid rowID in affectedRowIDs)
                    {
                        rowParam.Value = rowID;
                        sqlCommand.ExecuteNonQuery();
                    }
                }

                // Now release the shared locks, first, get all shared lock ids, than delete them all!
                if (!fail)
                {
                    // LockIDs are read before deletion so they can be returned to the caller.
                    sqlStr = "SELECT LockID FROM LockSharedLock";
                    if (lockSessionID != Guid.Empty)
                    {
                        sqlStr += " WHERE LockSessionID=@LockSessionID";
                    }

                    using (SqlCommand sqlCommand = yTProvider.NewSqlCommand(sqlStr))
                    {
                        if (lockSessionID != Guid.Empty)
                        {
                            SqlHelpers.AddSqlParameterWithValue(sqlCommand.Parameters, "@LockSessionID", lockSessionID);
                        }

                        using (SqlDataReader reader = sqlCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                lockIDs.Add(reader.GetGuid(0));
                            }
                        }
                    }
                }

                // Die Locks werden jetzt in einem Rutsch gelöscht!
                sqlStr = "DELETE FROM LockSharedLock WHERE LockID=@LockID";

                // Records are deleted one LockID at a time with a reused command and parameter.
                using (SqlCommand sqlCommand = yTProvider.NewSqlCommand(sqlStr))
                {
                    sqlCommand.Parameters.Clear();
                    SqlParameter lockParam = sqlCommand.Parameters.Add("@LockID", SqlDbType.UniqueIdentifier);

                    foreach (Guid lockID in lockIDs)
                    {
                        lockParam.Value = lockID;
                        sqlCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (SqlException e)
            {
                WriteExceptionToDebug("CancelSharedLocks", e);
                fail = true;
            }

            if (!fail)
            {
                // Returns the cancelled LockIDs, which is an empty array when the session held
                // none.
                return (lockIDs.ToArray(typeof(System.Guid)) as System.Guid[]);
            }
            else
            {
                // On SqlException the method returns null. Updates and deletes already executed in
                // this call remain in the caller's transaction.
                lockIDs.Clear();
                affectedRowIDs.Clear();

                return null;
            }
        }

        // internal method to get all existent shared locks!
        internal SharedLockData[] ListExistentSharedLocks(Guid yRowID, TransactionProvider yTProvider)
        {
            // There is no try/catch here, so a SqlException propagates to the caller.
            List<SharedLockData> result = new List<SharedLockData>();

            // The XLOCK hint keeps the returned records exclusively locked until the caller's
            // transaction ends, so other transactions cannot change them in the meantime.
            string sqlStr = "SELECT LockID, LockSessionID, RowID, CreateDate, ExpireDate, LockActive FROM LockSharedLock WITH(XLock) WHERE RowID=@RowID";

            using (SqlCommand currCommand = yTProvider.NewSqlCommand(sqlStr))
            {
                SqlHelpers.AddSqlParameterWithValue(currCommand.Parameters, "@RowID", yRowID);

                using (SqlDataReader reader = currCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        SharedLockData data = new SharedLockData();

                        data.LockID = reader.GetGuid(0);
                        data.LockSessionID = reader.GetGuid(1);
                        data.RowID = reader.GetGuid(2);
                        data.CreateDate = reader.GetDateTime(3);
                        data.ExpireDate = reader.GetDateTime(4);
                        data.SharedLockActive = reader.GetBoolean(5);

                        result.Add(data);
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Deletes every shared lock of the row regardless of session and clears SharedLock
        /// unconditionally. Drop events are built from the caller-supplied yExistentSharedLocks
        /// rather than from what the DELETE removed, so that array has to be read before this call,
        /// for example with ListExistentSharedLocks.
        /// </summary>
        internal bool DropSharedLocks(string yTableName, Guid yRowID, Guid yExcludeLockIDFromEvents, SharedLockData[] yExistentSharedLocks, TransactionProvider yTProvider)
        {
            bool ok = false;

            try
            {
                using (SqlCommand deleteCommand = yTProvider.NewSqlCommand("DELETE FROM LockSharedLock WHERE RowID=@RowID "))
                {
                    SqlHelpers.AddSqlParameterWithValue(deleteCommand.Parameters, "@RowID", yRowID);
                    deleteCommand.ExecuteNonQuery();
                }

                using (SqlCommand updateCommand = yTProvider.NewSqlCommand("UPDATE LockState SET SharedLock=0 WHERE RowID=@RowID"))
                {
                    SqlHelpers.AddSqlParameterWithValue(updateCommand.Parameters, "@RowID", yRowID);
                    updateCommand.ExecuteNonQuery();
                }

                // Es kann durchaus ein eigener Lock der angegeben wird, enthalten sein, diesen nicht rausgeben, da es einfach verwirrt! 
                foreach (SharedLockData data in yExistentSharedLocks)
                {
                    // The caller's own lock is skipped. Passing Guid.Empty excludes no lock
                    // created by InsertSharedLock, because those IDs come from Guid.NewGuid.
                    if (data.LockID != yExcludeLockIDFromEvents)
                    {
                        LockEventArgs e = new LockEventArgs();
                        
                        e.TableName = yTableName;
                        e.LockID = data.LockID;
                        e.LockSessionID = data.LockSessionID;
                        e.RowID = data.RowID;

                        // Each remaining lock raises a separate OnDropSharedLock event on the
                        // owning LockManager, with this instance as sender.
                        _lockManager.OnDropSharedLock(this, e);
                    }
                }

                ok = true;
            }
            catch (SqlException ex)
            {
                // Returns false. Events not yet raised when the exception occurred are not raised.
                WriteExceptionToDebug("DropSharedLocks", ex);
                ok = false;
            }

            return ok;
        }

        /// <summary> gets all shared locks for a row id </summary>
        public SharedLockData[] GetSharedLocksForRowID(Guid yRowID, TransactionProvider yProvider, ExceptionListener yListener)
        {
            ExceptionListener subListener = yListener.NewSubListener("GetSharedLocksForRowID");
            // On failure the exception goes to the sub-listener and an empty array is returned.
            // Only the listener distinguishes an error from a row without locks.
            List<SharedLockData> results = new List<SharedLockData>();

            try
            {
                // The inner join supplies TableName from LockState. Lock records whose RowID has
                // no LockState row are left out of the result.
                string sqlStr = "SELECT LockSharedLock.LockID, " +
                                      "LockSharedLock.LockSessionID, " +
                                      "LockSharedLock.RowID, " +
                                      "LockSharedLock.CreateDate, " +
                                      "LockSharedLock.ExpireDate, " +
                                      "LockSharedLock.LockActive, " +
                                      "LockState.TableName " +
                                "FROM LockSharedLock INNER JOIN LockState on LockState.RowID=LockSharedLock.RowID " +
                                "WHERE LockSharedLock.RowID=@RowID";

                using (SqlCommand sqlCommand = yProvider.NewSqlCommand(sqlStr))
                {
                    SqlHelpers.AddSqlParameterWithValue(sqlCommand.Parameters, "@RowID", yRowID);

                    using (SqlDataReader dataReader = sqlCommand.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            SharedLockData ticket = new SharedLockData();
                            ticket.LockID = dataReader.GetGuid(0);
                            ticket.LockSessionID = dataReader.GetGuid(1);
                            ticket.RowID = dataReader.GetGuid(2);
                            ticket.CreateDate = dataReader.GetDateTime(3);
                            ticket.ExpireDate = dataReader.GetDateTime(4);
                            ticket.SharedLockActive = dataReader.GetBoolean(5);
                            ticket.TableName = dataReader.GetString(6);

                            results.Add(ticket);
                        }
                    }
                }
            }
            catch (SqlException e)
            {
                // Any rows read before the failure are discarded so that a partial list is never
                // returned.
                WriteExceptionToDebug("GetSharedLocksForRowID", e);
                subListener.AddExceptionInfo(new ExceptionInfo(e));
                results.Clear();
            }

            return results.ToArray();
        }

        /// <summary> Returns the demanded lock ticket. </summary>
        public LockTicket GetLockTicket(Guid yTicketID, TransactionProvider yTProvider)
        {
            // Stays null when no record has this LockID or when the query fails.
            LockTicket ticket = null;

            try
            {
                // Looks the lock up by its LockID and joins LockState only to supply the
                // TableName.
                string sqlStr = "SELECT LockSharedLock.LockID, " +
                                      "LockSharedLock.LockSessionID, " +
                                      "LockSharedLock.RowID, " +
                                      "LockSharedLock.CreateDate, " +
                                      "LockSharedLock.ExpireDate, " +
                                      "LockState.TableName " +
                                "FROM LockSharedLock INNER JOIN LockState ON LockSharedLock.RowID=LockState.RowId " +
                                "WHERE LockID=@TicketID";

                using (SqlCommand command = yTProvider.NewSqlCommand(sqlStr))
                {
                    SqlHelpers.AddSqlParameterWithValue(command.Parameters, "@TicketID", yTicketID);

                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        // hier werden nur gefundene tickets ins ergebiss gesteckt
                        if (dataReader.Read())
                        {
                            ticket = new LockTicket();
                            ticket.ID = dataReader.GetGuid(0);
                            ticket.LockSessionID = dataReader.GetGuid(1);
                            ticket.RowID = dataReader.GetGuid(2);
                            ticket.CreatedDate = dataReader.GetDateTime(3);
                            ticket.ExpireDate = dataReader.GetDateTime(4);
                            ticket.TableName = dataReader.GetString(5);
                            // TicketTyp is always SharedLockTicket, because only LockSharedLock is
                            // queried.
                            ticket.TicketTyp = LockTicketTyp.SharedLockTicket;
                        }
                    }
                }
            }
            catch (SqlException e)
            {
                WriteExceptionToDebug("GetLockTicket", e);
            }

            return ticket;
        }

        /// <summary> Returns the last (youngest) date of a shared lock of a lock session ID </summary>
        public DateTime GetLastDateOfSharedLock(Guid lockSessionID, TransactionProvider yTProvider)
        {
            // DateTime.MinValue is returned when the session has no shared locks or the query
            // fails.
            DateTime lastDate = DateTime.MinValue;

            try
            {
                // MAX over no matching rows yields a single NULL, which arrives as DBNull.Value.
                // The XLOCK hint holds the session's records for the caller's transaction.
                string sqlStr = "SELECT MAX(CreateDate) FROM LockSharedLock WITH (XLOCK) WHERE LockSessionID=@SessionID";

                SqlCommand command = yTProvider.NewSqlCommand(sqlStr);
                SqlHelpers.AddSqlParameterWithValue(command.Parameters, "@SessionID", lockSessionID);

                object result = command.ExecuteScalar();

                if (result != DBNull.Value)
                {
                    lastDate = Convert.ToDateTime(result);
                }
            }
            catch (SqlException ex)
            {
                WriteExceptionToDebug("LastDateOfSharedLock", ex);
            }

            return lastDate;
        }

        #endregion public Methods

        #region private methods

        /// <summary> Returns the current lock state for the requested row </summary>
        private LockStateExclusiveEntry GetLockState(SharedLockRequest request, TransactionProvider provider)
        {
            // Defaults to (false, false). It is also returned on a SqlException, so a query
            // failure looks like a missing row, and ReserveSharedLock then tries InsertLockState.
            LockStateExclusiveEntry bExclusive = new LockStateExclusiveEntry(false, false);

            try
            {
                // XLOCK keeps the LockState row locked for the rest of the caller's transaction,
                // so its ExclusiveLock value cannot change before the retry or insert that
                // follows.
                string sqlStr = "SELECT ExclusiveLock FROM LockState WITH (XLock) WHERE RowID=@RowID";

                using (SqlCommand sqlCommand = provider.NewSqlCommand(sqlStr))
                {
                    SqlHelpers.AddSqlParameterWithValue(sqlCommand.Parameters, "@RowID", request.RowID);

                    object result = sqlCommand.ExecuteScalar();

                    // ExecuteScalar returns null when no row matches. Any value means the row
                    // exists, and it is converted to the Exclusive flag.
                    if (result != null)
                    {
                        bExclusive = new LockStateExclusiveEntry(Convert.ToBoolean(result), true);
                    }
                }
            }
            catch (SqlException e)
            {
                WriteExceptionToDebug("GetLockState", e);
            }

            return bExclusive;
        }

        /// <summary> Inserts a non existent row in LockState </summary>
        private bool InsertLockState(SharedLockRequest request, TransactionProvider provider)
        {
            bool bOK = false;

            try
            {
                // A new LockState row starts shared-locked, with no exclusive lock and no
                // exclusive session.
                string sqlStr = "INSERT LockState (RowID, TableName, SharedLock, ExclusiveLock, ExclusiveLockSessionID) " +
                                "VALUES (@RowID, @TableName, 1, 0, NULL)";

                SqlCommand sqlInsertCommand = provider.NewSqlCommand(sqlStr);
                SqlHelpers.AddSqlParameterWithValue(sqlInsertCommand.Parameters, "@RowID", request.RowID);
                SqlHelpers.AddSqlParameterWithValue(sqlInsertCommand.Parameters, "@TableName", request.TableName);

                int rAffect = sqlInsertCommand.ExecuteNonQuery();

                // true when at least one row was inserted. On a SqlException it stays false.
                bOK = (rAffect > 0);
            }
            catch (SqlException ex)
            {
                WriteExceptionToDebug("InsertLockState", ex);
            }

            return bOK;
        }

        /// <summary> Updates the LockState for the requested row </summary>
        private bool UpdateLockState(SharedLockRequest request, TransactionProvider provider)
        {
            bool ok = false;

            try
            {
                // The ExclusiveLock=0 condition makes this update its own exclusivity check. It
                // also overwrites TableName with the request's value.
                string sqlStr = "UPDATE LockState SET TableName=@TableName, SharedLock=1 WHERE RowID=@RowID AND ExclusiveLock=0";

                SqlCommand sqlUpdateCommand = provider.NewSqlCommand(sqlStr);
                SqlHelpers.AddSqlParameterWithValue(sqlUpdateCommand.Parameters, "@TableName", request.TableName);
                SqlHelpers.AddSqlParameterWithValue(sqlUpdateCommand.Parameters, "@RowID", request.RowID);

                int rAffect = sqlUpdateCommand.ExecuteNonQuery();

                // Zero affected rows covers both a missing row and an exclusively locked row.
                // ReserveSharedLock separates these cases afterwards.
                if (rAffect > 0)
                {
                    ok = true;
                }
                else
                {
                    ok = false;
                }
            }
            catch (SqlException ex)
            {
                WriteExceptionToDebug("UpdateLockState", ex);
                ok = false;
            }

            return ok;
        }

        /// <summary> Inserts a new shared lock in the table </summary>
        private Guid InsertSharedLock(SharedLockRequest request, TransactionProvider provider)
        {
            // The LockID is generated on the client, so it is known without reading it back from
            // the database.
            Guid lockGuid = Guid.NewGuid();

            try
            {
                // CreateDate and ExpireDate are both set to the server's current time, and
                // LockActive starts as 1.
                string sqlStr = "INSERT LockSharedLock (LockID, LockSessionID, RowID, CreateDate, ExpireDate, LockActive) " +
                                "VALUES (@LockID, @LockSessionID, @RowID, GETDATE(), GETDATE(), 1)";

                SqlCommand sqlInsertCommand = provider.NewSqlCommand(sqlStr);
                SqlHelpers.AddSqlParameterWithValue(sqlInsertCommand.Parameters, "@LockID", lockGuid);
                SqlHelpers.AddSqlParameterWithValue(sqlInsertCommand.Parameters, "@LockSessionID", request.LockSessionID);
                SqlHelpers.AddSqlParameterWithValue(sqlInsertCommand.Parameters, "@RowID", request.RowID);

                int eff = sqlInsertCommand.ExecuteNonQuery();

                // Both paths that fail, zero affected rows or an exception, return Guid.Empty as
                // the failure marker.
                if (eff == 0)
                {
                    lockGuid = Guid.Empty;
                }
            }
            catch (SqlException ex)
            {
                WriteExceptionToDebug("InsertSharedLock", ex);
                lockGuid = Guid.Empty;
            }

            return lockGuid;
        }

        /// <summary> Counts the shared locks for the requested row </summary>
        private int CountSharedLocks(Guid rowID, bool yPerformSqlXLock, TransactionProvider provider)
        {
            // -1 marks a failed query, and callers check count >= 0 before trusting the value.
            int count = -1;

            try
            {
                string str = String.Empty;

                // The XLOCK hint is optional, and both calls in this class pass false.
                if(yPerformSqlXLock == true)
                {
                    str = "WITH (XLock)";
                }

                // With yPerformSqlXLock true this produces "SELECT COUNT(*) FROM LockSharedLock
                // WITH (XLock) WHERE RowID=@RowID"; with false the hint is empty.
                string sqlStr = string.Format("SELECT COUNT(*) FROM LockSharedLock {0} WHERE RowID=@RowID", str);

                using (SqlCommand sqlCommand = provider.NewSqlCommand(sqlStr))
                {
                    SqlHelpers.AddSqlParameterWithValue(sqlCommand.Parameters, "@RowID", rowID);
                    count = Convert.ToInt32(sqlCommand.ExecuteScalar());
                }
            }
            catch (SqlException e)
            {
                WriteExceptionToDebug("CountSharedLocks", e);
            }

            return count;
        }

        /// <summary>
        /// The exception text is formatted into the {0} placeholder and written to the class's log
        /// channel with the failing method's name.
        /// </summary>
        private void WriteExceptionToDebug(string objectName, Exception e)
        {
            DebugLog.WriteLine(_logChannel, "SharedLockManager: Objekt " + objectName + " verursachte eine Exception!\r\n{0}", 
                               new ExceptionInfo(e));
        }

        #endregion private methods
    }
}
