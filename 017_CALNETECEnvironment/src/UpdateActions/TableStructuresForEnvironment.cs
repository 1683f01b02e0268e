/*
 * Describes sixteen tables for session tracking, session logs, row locking, licence data
 * ("Lizenz"), security users and groups, and an event log by adding them to the SQLDatabaseInfo
 * the caller passes in. InsertAllTables is the only public entry point and calls one private
 * builder per table in a fixed sequence. Each builder follows the same steps: create the table
 * with Tables.AddTable, declare its columns with type, optional length, nullability and an
 * optional default, then declare its primary key and nonclustered indexes on the returned row-set
 * object. The class keeps no state of its own, and everything it produces accumulates in the
 * caller's SQLDatabaseInfo.
 */
using System;
using CALNETEC.Common.SQL.Schema;

namespace CALNETEC.Environment.UpdateActions
{
    /// <summary>
    /// Stateless builder: its only input and output is the SQLDatabaseInfo handed to
    /// InsertAllTables, so one instance can be reused, and the work depends only on the object
    /// passed in.
    /// </summary>
    public class TableStructuresForEnvironment
    {
        /// <summary>
        /// Adds every table this class knows to yDatabaseInfo by delegating to the private
        /// builders. A null yDatabaseInfo throws a NullReferenceException at the first builder's
        /// access to Tables, before any table is added. Calling this twice on the same object calls
        /// AddTable twice with each name, and what happens then is decided by AddTable, not here.
        /// </summary>
        public void InsertAllTables(SQLDatabaseInfo yDatabaseInfo)
        {
            // The builders declare no foreign keys, so none needs an earlier one to have run. The
            // sequence only fixes the order in which AddTable receives the tables; a new table
            // needs a new builder and a call added to this list.
            InsertTableSessionClientSession(yDatabaseInfo);
            InsertTableSessionLockSession(yDatabaseInfo);
            InsertTableSessionLogClientSession(yDatabaseInfo);
            InsertTableSessionLogLockSession(yDatabaseInfo);
            InsertTableLockExclusiveLock(yDatabaseInfo);
            InsertTableLockLog(yDatabaseInfo);
            InsertTableLockSharedLock(yDatabaseInfo);
            InsertTableLockState(yDatabaseInfo);
            InsertTableLizenzAssignment(yDatabaseInfo);
            InsertTableLizenzHolder(yDatabaseInfo);
            InsertTableLizenzUsage(yDatabaseInfo);
            InsertTableSecurityAssignment(yDatabaseInfo);
            InsertTableSecurityGroup(yDatabaseInfo);
            InsertTableSecurityUser(yDatabaseInfo);
            InsertTableSecurityUserXGroup(yDatabaseInfo);
            InsertTableEventLog(yDatabaseInfo);
        }

        /// <summary>
        /// Client session table: identity of user and workstation, start, end and keep-alive times,
        /// status flags, culture, and several optional IDs, keyed by SessionId and heavily indexed
        /// for lookups by flag, time and user.
        /// </summary>
        private void InsertTableSessionClientSession(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            // AddTable returns the row-set description that every following Columns and Keys call
            // fills in, so all column and key calls must go through this same tmpRowSetInfo.
            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SessionClientSession");
            // Columns.Add returns the new column, so the default can be set in the same statement.
            // ColumnDefaultWert takes the default as SQL expression text, wrapped in parentheses,
            // e.g. "(0)" for bit and int columns and "('')" for text columns.
            tmpRowSetInfo.Columns.Add("SessionId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("UserId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            // The overload with a length argument is used for sized text types; here nvarchar gets
            // 50, so longer user names cannot be stored.
            tmpRowSetInfo.Columns.Add("UserName", SQLTypes.sqlNvarchar, 50, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("WorkstationId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("WorkstationName", SQLTypes.sqlNvarchar, 50, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("Started", SQLTypes.sqlDatetime, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('1.1.1753')";
            // Nullable columns declared without a default, such as Ended and Logged, hold NULL
            // when an insert leaves them out.
            tmpRowSetInfo.Columns.Add("Ended", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("Logged", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("Deactivated", SQLTypes.sqlBit, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("AbortedAbnormal", SQLTypes.sqlBit, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("SessionType", SQLTypes.sqlInt, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            // nchar is fixed-length, so a culture name shorter than 5 characters, e.g. "de", is
            // stored padded to 5.
            tmpRowSetInfo.Columns.Add("CultureName", SQLTypes.sqlNchar, 5, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("LastKeepAlive", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("MandantenId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("LTicketID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("OrgUnitID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            // SessionId is both the primary key and given a fixed default, so only one row at a
            // time can rely on that default; every other insert must supply its own SessionId.
            tmpRowSetInfo.Keys.SetPrimaryKey("SessionId");
            // Composite index over SessionId then MandantenId, in the order the names are passed.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession", IndexAttributes.Nonclustered, "SessionId", "MandantenId");
            // The remaining indexes each cover one column, giving separate lookups by flag,
            // tenant, ticket, each timestamp, user and keep-alive time.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_Deactivated", IndexAttributes.Nonclustered, "Deactivated");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_AbortedAbnormal", IndexAttributes.Nonclustered, "AbortedAbnormal");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_MandantenID", IndexAttributes.Nonclustered, "MandantenID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_LTicketID", IndexAttributes.Nonclustered, "LTicketID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_Started", IndexAttributes.Nonclustered, "Started");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_Ended", IndexAttributes.Nonclustered, "Ended");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_Logged", IndexAttributes.Nonclustered, "Logged");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_UserID", IndexAttributes.Nonclustered, "UserID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_LastKeepAlive", IndexAttributes.Nonclustered, "LastKeepAlive");
        }

        /// <summary>
        /// Lock session table: one row per lock session, with name, start and end times, the client
        /// session it belongs to, flags and keep-alive time, keyed by LockSessionid.
        /// </summary>
        private void InsertTableSessionLockSession(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SessionLockSession");
            // The key column is the only one here, besides AbortedAbnormal, that is not nullable;
            // all others may be left as NULL.
            tmpRowSetInfo.Columns.Add("LockSessionid", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("LockSessionName", SQLTypes.sqlNvarchar, 50, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("Started", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("Ended", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("ClientSessionId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            // Unlike in SessionClientSession, Deactivated here is nullable and has no default, so
            // a row that omits it holds NULL rather than 0.
            tmpRowSetInfo.Columns.Add("Deactivated", SQLTypes.sqlBit, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("Logged", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("AbortedAbnormal", SQLTypes.sqlBit, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("LastKeepAlive", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Keys.SetPrimaryKey("LockSessionid");
            // Supports finding the lock sessions that carry a given ClientSessionId; this is an
            // index only, and no foreign key ties the value to SessionClientSession.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLockSession", IndexAttributes.Nonclustered, "ClientSessionId");
            // Index on LastKeepAlive, next to the time and flag indexes that follow.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLockSession_1", IndexAttributes.Nonclustered, "LastKeepAlive");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLockSession_Started", IndexAttributes.Nonclustered, "Started");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLockSession_Ended", IndexAttributes.Nonclustered, "Ended");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLockSession_AbortedAbnormal", IndexAttributes.Nonclustered, "AbortedAbnormal");
        }

        /// <summary>
        /// Log table with exactly the same sixteen columns, types and defaults as
        /// SessionClientSession. The two definitions are written out separately, so a change to one
        /// is not carried over to the other.
        /// </summary>
        private void InsertTableSessionLogClientSession(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SessionLogClientSession");
            // As in SessionClientSession, SessionId gets a fixed default, but here it is not a
            // primary key, so the same SessionId may appear in many rows.
            tmpRowSetInfo.Columns.Add("SessionId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("UserId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("UserName", SQLTypes.sqlNvarchar, 50, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("WorkstationId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("WorkstationName", SQLTypes.sqlNvarchar, 50, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("Started", SQLTypes.sqlDatetime, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("Ended", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("Logged", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("Deactivated", SQLTypes.sqlBit, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("AbortedAbnormal", SQLTypes.sqlBit, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("SessionType", SQLTypes.sqlInt, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("CultureName", SQLTypes.sqlNchar, 5, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("LastKeepAlive", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("MandantenId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("LTicketID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("OrgUnitID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            // Composite index in the order Started, Ended, UserName, UserId, MandantenId; it
            // serves queries that filter first on Started. The single-column indexes below cover
            // UserId, MandantenId, Started and SessionId on their own.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLogClientSession_Div1", IndexAttributes.Nonclustered, "Started", "Ended", "UserName", "UserId", "MandantenId");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLogClientSession_UserId", IndexAttributes.Nonclustered, "UserId");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLogClientSession_MandantenId", IndexAttributes.Nonclustered, "MandantenId");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLogClientSession_Started", IndexAttributes.Nonclustered, "Started");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLogClientSession_SessionID", IndexAttributes.Nonclustered, "SessionId");
        }

        /// <summary>
        /// Log table with the same column names as SessionLockSession, but every column is nullable
        /// and no primary key or index is declared, so duplicate and partial rows are accepted.
        /// </summary>
        private void InsertTableSessionLogLockSession(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SessionLogLockSession");
            // LockSessionid is nullable here, while in SessionLockSession it is the non-null key.
            tmpRowSetInfo.Columns.Add("LockSessionid", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("LockSessionName", SQLTypes.sqlNvarchar, 50, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("Started", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("Ended", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("ClientSessionId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("Deactivated", SQLTypes.sqlBit, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("Logged", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            // A default on a nullable column is used only when an insert omits the column; an
            // explicit NULL is still stored as NULL.
            tmpRowSetInfo.Columns.Add("AbortedAbnormal", SQLTypes.sqlBit, SQLColumnNullable.Nullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("LastKeepAlive", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
        }

        /// <summary>
        /// Exclusive lock table: one row per lock, tying a lock session to a row ID, with create
        /// and expire times and an active flag, keyed by LockID.
        /// </summary>
        private void InsertTableLockExclusiveLock(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LockExclusiveLock");
            tmpRowSetInfo.Columns.Add("LockID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("LockSessionID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("RowID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            // Both dates are not nullable and share the same fixed default date text, so an insert
            // that omits them gets that value, not NULL.
            tmpRowSetInfo.Columns.Add("CreateDate", SQLTypes.sqlDatetime, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("ExpireDate", SQLTypes.sqlDatetime, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("LockActive", SQLTypes.sqlBit, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Keys.SetPrimaryKey("LockID");
            // Index on RowID for finding the locks held on a given row; indexes on session, both
            // dates and the active flag follow.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_ExclusiveLock", IndexAttributes.Nonclustered, "RowID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_ExclusiveLock_LockSessionID", IndexAttributes.Nonclustered, "LockSessionID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_ExclusiveLock_CreateDate", IndexAttributes.Nonclustered, "CreateDate");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_ExclusiveLock_ExpireDate", IndexAttributes.Nonclustered, "ExpireDate");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_ExclusiveLock_LockActive", IndexAttributes.Nonclustered, "LockActive");
        }

        /// <summary>
        /// Lock log table with no primary key and no indexes, so every insert adds a row and
        /// duplicate entries are kept.
        /// </summary>
        private void InsertTableLockLog(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LockLog");
            tmpRowSetInfo.Columns.Add("LogDate", SQLTypes.sqlDatetime, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("LockSessionID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("RowID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("LockID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            // LockType is a single non-Unicode character, and Status is limited to 16 characters;
            // both default to an empty string.
            tmpRowSetInfo.Columns.Add("LockType", SQLTypes.sqlChar, 1, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
            // TableName is nullable varchar(64), matching the TableName column in LockState.
            tmpRowSetInfo.Columns.Add("TableName", SQLTypes.sqlVarchar, 64, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("Status", SQLTypes.sqlVarchar, 16, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
        }

        /// <summary>
        /// Shared lock table with the same six columns, types and defaults as LockExclusiveLock.
        /// </summary>
        private void InsertTableLockSharedLock(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LockSharedLock");
            tmpRowSetInfo.Columns.Add("LockID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("LockSessionID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("RowID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("CreateDate", SQLTypes.sqlDatetime, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("ExpireDate", SQLTypes.sqlDatetime, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("LockActive", SQLTypes.sqlBit, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            // The index set differs from LockExclusiveLock: there is no ExpireDate index, and a
            // composite LockID plus LockSessionID index is added.
            tmpRowSetInfo.Keys.SetPrimaryKey("LockID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_SharedLock", IndexAttributes.Nonclustered, "RowID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_SharedLock_LockSessionID", IndexAttributes.Nonclustered, "LockSessionID");
            // Composite over the primary key column first, then LockSessionID, so lookups by
            // LockID and session can be answered from this index alone.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_SharedLock_LockID_LockSessionID", IndexAttributes.Nonclustered, "LockID", "LockSessionID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_SharedLock_CreateDate", IndexAttributes.Nonclustered, "CreateDate");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_SharedLock_LockActive", IndexAttributes.Nonclustered, "LockActive");
        }

        /// <summary>
        /// Lock state table: one row per RowID, recording the table name, whether shared and
        /// exclusive locks are set, and which lock session holds the exclusive lock.
        /// </summary>
        private void InsertTableLockState(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LockState");
            tmpRowSetInfo.Columns.Add("RowID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("TableName", SQLTypes.sqlVarchar, 64, SQLColumnNullable.Nullable);
            // Both lock flags are not nullable and default to 0, so a newly inserted row reads as
            // not locked unless the insert sets them.
            tmpRowSetInfo.Columns.Add("SharedLock", SQLTypes.sqlBit, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("ExclusiveLock", SQLTypes.sqlBit, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            // ExclusiveLockSessionID is nullable and has no default, so it is NULL until set.
            tmpRowSetInfo.Columns.Add("ExclusiveLockSessionID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Keys.SetPrimaryKey("RowID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_LockState_TableName", IndexAttributes.Nonclustered, "TableName");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_LockState_ExclusiveLockSessionID", IndexAttributes.Nonclustered, "ExclusiveLockSessionID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_LockState_ExclusiveLock", IndexAttributes.Nonclustered, "ExclusiveLock");
            // Composite over RowID then ExclusiveLock, next to the single-column indexes on each
            // flag, the table name and the exclusive session.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_LockState_RowID_ExclusiveLock", IndexAttributes.Nonclustered, "RowID", "ExclusiveLock");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_LockState_SharedLock", IndexAttributes.Nonclustered, "SharedLock");
        }

        /// <summary>
        /// Licence assignment table: links a holder to an item with a user limit, an optional usage
        /// window, a checksum, deactivation flags, free-form parameters and last-change data, keyed
        /// by ID.
        /// </summary>
        private void InsertTableLizenzAssignment(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LizenzAssignment");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("HolderID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("ItemID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            // MaxUsers is a non-null int defaulting to 0.
            tmpRowSetInfo.Columns.Add("MaxUsers", SQLTypes.sqlInt, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            // UsageFrom and UsageUntil are nullable without defaults, so either end of the window
            // can be left open as NULL.
            tmpRowSetInfo.Columns.Add("UsageFrom", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("UsageUntil", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            // CheckSum is a fixed-length char(40), so shorter values are padded to 40 characters.
            tmpRowSetInfo.Columns.Add("CheckSum", SQLTypes.sqlChar, 40, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("CanDeactivate", SQLTypes.sqlBit, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("Deactivated", SQLTypes.sqlBit, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            // Parameters uses ntext, which has no length limit here, unlike the sized columns.
            tmpRowSetInfo.Columns.Add("Parameters", SQLTypes.sqlNtext, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("LastSession", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("LastModified", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            // HolderID is the only indexed column besides the key, for listing a holder's
            // assignments.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_LizenzAssignment_HolderID", IndexAttributes.Nonclustered, "HolderID");
        }

        /// <summary>
        /// Licence holder table: name, demo start date, checksum and last-change data, keyed by ID
        /// and indexed by Name.
        /// </summary>
        private void InsertTableLizenzHolder(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LizenzHolder");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            // Name allows 250 characters and defaults to an empty string, so rows inserted without
            // a name all share that value; the Name index is not unique.
            tmpRowSetInfo.Columns.Add("Name", SQLTypes.sqlVarchar, 250, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("DemoStart", SQLTypes.sqlDatetime, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("CheckSum", SQLTypes.sqlChar, 40, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("LastSession", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("LastModified", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_LizenzHolder_Name", IndexAttributes.Nonclustered, "Name");
        }

        /// <summary>
        /// Licence usage table: a Counter and a Maximum per ID, both non-null bigint defaulting to
        /// 0, with the primary key as its only index.
        /// </summary>
        private void InsertTableLizenzUsage(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LizenzUsage");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("Counter", SQLTypes.sqlBigint, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("Maximum", SQLTypes.sqlBigint, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
        }

        /// <summary>
        /// Security assignment table: ties an identity to an item and optional class and stores
        /// three 64-bit values named Rights, GrantedRights and DeniedRights, plus an optional name.
        /// </summary>
        private void InsertTableSecurityAssignment(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SecurityAssignment");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("IdentityID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("ItemID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("ClassID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            // All three rights columns are bigint, not nullable, and default to 0 when an insert
            // omits them.
            tmpRowSetInfo.Columns.Add("Rights", SQLTypes.sqlBigint, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("Name", SQLTypes.sqlVarchar, 250, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("GrantedRights", SQLTypes.sqlBigint, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("DeniedRights", SQLTypes.sqlBigint, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            // Four single-column indexes cover lookups by identity, name, item and class; no index
            // spans two of them.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityAssignment_IdentityID", IndexAttributes.Nonclustered, "IdentityID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityAssignment_Name", IndexAttributes.Nonclustered, "Name");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityAssignment_ItemID", IndexAttributes.Nonclustered, "ItemID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityAssignment_ClassID", IndexAttributes.Nonclustered, "ClassID");
        }

        /// <summary>
        /// Security group table: an optional parent, a principle flag, name and description, keyed
        /// by ID.
        /// </summary>
        private void InsertTableSecurityGroup(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SecurityGroup");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            // ParentID is nullable and indexed, so groups without a parent hold NULL, and children
            // of a group can be found through IX_SecurityGroup_ParentID.
            tmpRowSetInfo.Columns.Add("ParentID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("IsPrinciple", SQLTypes.sqlBit, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            // Name is limited to 50 characters here, while Description allows 250.
            tmpRowSetInfo.Columns.Add("Name", SQLTypes.sqlVarchar, 50, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("Description", SQLTypes.sqlVarchar, 250, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("LastSession", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("LastModified", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityGroup_ParentID", IndexAttributes.Nonclustered, "ParentID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityGroup_IsPrinciple", IndexAttributes.Nonclustered, "IsPrinciple");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityGroup_Name", IndexAttributes.Nonclustered, "Name");
        }

        /// <summary>
        /// Security user table: login name, password column, counters, descriptive names, SID,
        /// properties, optional IDs and last-change data, keyed by ID.
        /// </summary>
        private void InsertTableSecurityUser(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SecurityUser");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("Name", SQLTypes.sqlVarchar, 50, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
            // Password is a fixed-length char(80), so shorter stored values are padded to 80
            // characters.
            tmpRowSetInfo.Columns.Add("Password", SQLTypes.sqlChar, 80, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("PWTransport", SQLTypes.sqlInt, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            // WrongAttempts is a non-null int defaulting to 0.
            tmpRowSetInfo.Columns.Add("WrongAttempts", SQLTypes.sqlInt, SQLColumnNullable.NotNullable).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("Description", SQLTypes.sqlVarchar, 250, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("FullName", SQLTypes.sqlVarchar, 250, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("SID", SQLTypes.sqlNvarchar, 50, SQLColumnNullable.Nullable);
            // Properties is the only not-nullable column in this table without a default, so every
            // insert into SecurityUser must supply it.
            tmpRowSetInfo.Columns.Add("Properties", SQLTypes.sqlInt, SQLColumnNullable.NotNullable);
            // ADID and DefaultMandantID are nullable but have a default: an insert that omits them
            // gets the default, while an explicit NULL is kept.
            tmpRowSetInfo.Columns.Add("ADID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("DefaultMandantID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("LastSession", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("LastModified", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            // Indexes on FullName, SID and Name; none is declared unique, so duplicate names are
            // not rejected by these keys.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityUser_FullName", IndexAttributes.Nonclustered, "FullName");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityUser_SID", IndexAttributes.Nonclustered, "SID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityUser_Name", IndexAttributes.Nonclustered, "Name");
        }

        /// <summary>
        /// User-to-group link table: each row pairs a UserID with a GroupID under its own ID, plus
        /// last-change data.
        /// </summary>
        private void InsertTableSecurityUserXGroup(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SecurityUserXGroup");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("UserID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("GroupID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("LastSession", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Columns.Add("LastModified", SQLTypes.sqlDatetime, SQLColumnNullable.Nullable);
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            // UserID and GroupID are indexed separately, giving lookups in both directions;
            // nothing here prevents the same pair from appearing in two rows.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityUserXGroup_UserID", IndexAttributes.Nonclustered, "UserID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityUserXGroup_GroupID", IndexAttributes.Nonclustered, "GroupID");
        }

        /// <summary>
        /// Event log table: date, event and source types, source, category, message, and the
        /// session, user and workstation that raised the event, keyed by ID.
        /// </summary>
        private void InsertTableEventLog(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("EventLog");
            // No column in this table gets a default and all twelve are not nullable, so every
            // insert must supply every value, including ID.
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
            tmpRowSetInfo.Columns.Add("Datum", SQLTypes.sqlDatetime, SQLColumnNullable.NotNullable);
            tmpRowSetInfo.Columns.Add("EventType", SQLTypes.sqlInt, SQLColumnNullable.NotNullable);
            tmpRowSetInfo.Columns.Add("SourceType", SQLTypes.sqlInt, SQLColumnNullable.NotNullable);
            tmpRowSetInfo.Columns.Add("Source", SQLTypes.sqlNvarchar, 80, SQLColumnNullable.NotNullable);
            tmpRowSetInfo.Columns.Add("Category", SQLTypes.sqlNvarchar, 80, SQLColumnNullable.NotNullable);
            // Message uses the non-Unicode text type, while Source and Category are nvarchar(80).
            tmpRowSetInfo.Columns.Add("Message", SQLTypes.sqlText, SQLColumnNullable.NotNullable);
            tmpRowSetInfo.Columns.Add("SessionID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
            tmpRowSetInfo.Columns.Add("UserID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
            tmpRowSetInfo.Columns.Add("UserName", SQLTypes.sqlVarchar, 50, SQLColumnNullable.NotNullable);
            tmpRowSetInfo.Columns.Add("WorkstationName", SQLTypes.sqlVarchar, 50, SQLColumnNullable.NotNullable);
            tmpRowSetInfo.Columns.Add("WorkstationID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            // Seven single-column indexes follow, covering category, event type, source, source
            // type, user name, workstation name and date.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_Category", IndexAttributes.Nonclustered, "Category");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_EventType", IndexAttributes.Nonclustered, "EventType");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_Source", IndexAttributes.Nonclustered, "Source");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_SourceType", IndexAttributes.Nonclustered, "SourceType");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_UserName", IndexAttributes.Nonclustered, "UserName");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_WorkstationName", IndexAttributes.Nonclustered, "WorkstationName");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_Datum", IndexAttributes.Nonclustered, "Datum");
        }
    }
}
