using System;
using CALNETEC.Common.SQL.Schema;

namespace CALNETEC.Environment.UpdateActions
{
    /// <summary>
    /// Holds the column, default, primary key and index definitions for the tables used by
    /// sessions, record locks, licences, security and the event log. A database update compares
    /// these definitions against the live database to create or change tables.
    /// </summary>
    public class TableStructuresForEnvironment
    {
        /// <summary>
        /// Adds the schema definition of every environment table to yDatabaseInfo, one table per
        /// call. Each call only registers columns and keys; nothing is written to the database
        /// here. Calling this twice on the same object adds every table name a second time, and
        /// what AddTable does with a duplicate name is decided by SQLDatabaseInfo.
        /// </summary>
        public void InsertAllTables(SQLDatabaseInfo yDatabaseInfo)
        {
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
        /// One row per open client session. Every column except Ended, Logged, LastKeepAlive,
        /// MandantenId and LTicketID is non-null and carries a default, so an insert that names
        /// only SessionId still succeeds.
        /// </summary>
        private void InsertTableSessionClientSession(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SessionClientSession");
            tmpRowSetInfo.Columns.Add("SessionId", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("UserId", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("UserName", SQLTypes.NVarChar, 50, SQLColumnNullable.No).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("WorkstationId", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("WorkstationName", SQLTypes.NVarChar, 50, SQLColumnNullable.No).ColumnDefaultWert = "('')";
            // '1.1.1753' is the earliest value the SQL Server datetime type accepts, so the
            // default is the lowest possible date rather than a null.
            tmpRowSetInfo.Columns.Add("Started", SQLTypes.DateTime, SQLColumnNullable.No).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("Ended", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("Logged", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("Deactivated", SQLTypes.Bit, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("AbortedAbnormal", SQLTypes.Bit, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("SessionType", SQLTypes.Int, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            // NChar is fixed length, so a shorter culture name is stored padded with spaces up to
            // five characters; compare trimmed values.
            tmpRowSetInfo.Columns.Add("CultureName", SQLTypes.NChar, 5, SQLColumnNullable.No).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("LastKeepAlive", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("MandantenId", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("LTicketID", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("OrgUnitID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Keys.SetPrimaryKey("SessionId");
            // SessionId is already the primary key, so this index leads with the same column and
            // adds MandantenId so that queries on both are answered from the index.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession", IndexAttributes.NonClustered, "SessionId", "MandantenId");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_Deactivated", IndexAttributes.NonClustered, "Deactivated");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_AbortedAbnormal", IndexAttributes.NonClustered, "AbortedAbnormal");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_MandantenID", IndexAttributes.NonClustered, "MandantenID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_LTicketID", IndexAttributes.NonClustered, "LTicketID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_Started", IndexAttributes.NonClustered, "Started");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_Ended", IndexAttributes.NonClustered, "Ended");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_Logged", IndexAttributes.NonClustered, "Logged");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_UserID", IndexAttributes.NonClustered, "UserID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionClientSession_LastKeepAlive", IndexAttributes.NonClustered, "LastKeepAlive");
        }

        /// <summary>
        /// One row per lock session, linked to its client session through ClientSessionId. Apart
        /// from the key, only AbortedAbnormal is non-null with a default; Deactivated may be null
        /// here, unlike in SessionClientSession.
        /// </summary>
        private void InsertTableSessionLockSession(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SessionLockSession");
            tmpRowSetInfo.Columns.Add("LockSessionid", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("LockSessionName", SQLTypes.NVarChar, 50, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("Started", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("Ended", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("ClientSessionId", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("Deactivated", SQLTypes.Bit, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("Logged", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("AbortedAbnormal", SQLTypes.Bit, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("LastKeepAlive", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Keys.SetPrimaryKey("LockSessionid");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLockSession", IndexAttributes.NonClustered, "ClientSessionId");
            // The numbered name is kept as declared; renaming it makes the update see a different
            // index for the same column.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLockSession_1", IndexAttributes.NonClustered, "LastKeepAlive");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLockSession_Started", IndexAttributes.NonClustered, "Started");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLockSession_Ended", IndexAttributes.NonClustered, "Ended");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLockSession_AbortedAbnormal", IndexAttributes.NonClustered, "AbortedAbnormal");
        }

        private void InsertTableSessionLogClientSession(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            // The column list matches SessionClientSession one for one, so a row can be copied
            // across by column name; a column added to one table must be added to the other as
            // well.
            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SessionLogClientSession");
            tmpRowSetInfo.Columns.Add("SessionId", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("UserId", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("UserName", SQLTypes.NVarChar, 50, SQLColumnNullable.No).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("WorkstationId", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("WorkstationName", SQLTypes.NVarChar, 50, SQLColumnNullable.No).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("Started", SQLTypes.DateTime, SQLColumnNullable.No).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("Ended", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("Logged", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("Deactivated", SQLTypes.Bit, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("AbortedAbnormal", SQLTypes.Bit, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("SessionType", SQLTypes.Int, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("CultureName", SQLTypes.NChar, 5, SQLColumnNullable.No).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("LastKeepAlive", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("MandantenId", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("LTicketID", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("OrgUnitID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            // This history table declares no primary key, so several rows may share a SessionId;
            // IX_SessionLogClientSession_SessionID is the only index that serves a lookup by
            // session.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLogClientSession_Div1", IndexAttributes.NonClustered, "Started", "Ended", "UserName", "UserId", "MandantenId");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLogClientSession_UserId", IndexAttributes.NonClustered, "UserId");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLogClientSession_MandantenId", IndexAttributes.NonClustered, "MandantenId");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLogClientSession_Started", IndexAttributes.NonClustered, "Started");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SessionLogClientSession_SessionID", IndexAttributes.NonClustered, "SessionId");
        }

        private void InsertTableSessionLogLockSession(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            // This history table has no primary key and every column may be null, so the same
            // LockSessionid may appear in any number of rows; AbortedAbnormal is the only column
            // given a default.
            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SessionLogLockSession");
            tmpRowSetInfo.Columns.Add("LockSessionid", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("LockSessionName", SQLTypes.NVarChar, 50, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("Started", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("Ended", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("ClientSessionId", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("Deactivated", SQLTypes.Bit, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("Logged", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("AbortedAbnormal", SQLTypes.Bit, SQLColumnNullable.Yes).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("LastKeepAlive", SQLTypes.DateTime, SQLColumnNullable.Yes);
        }

        /// <summary>
        /// One row per exclusive lock on a record identified by RowID. Its layout matches
        /// LockSharedLock column for column, with LockID as the key.
        /// </summary>
        private void InsertTableLockExclusiveLock(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LockExclusiveLock");
            tmpRowSetInfo.Columns.Add("LockID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("LockSessionID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("RowID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            // CreateDate and ExpireDate default to the lowest datetime, so a row inserted without
            // them reads as already expired.
            tmpRowSetInfo.Columns.Add("CreateDate", SQLTypes.DateTime, SQLColumnNullable.No).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("ExpireDate", SQLTypes.DateTime, SQLColumnNullable.No).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("LockActive", SQLTypes.Bit, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Keys.SetPrimaryKey("LockID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_ExclusiveLock", IndexAttributes.NonClustered, "RowID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_ExclusiveLock_LockSessionID", IndexAttributes.NonClustered, "LockSessionID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_ExclusiveLock_CreateDate", IndexAttributes.NonClustered, "CreateDate");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_ExclusiveLock_ExpireDate", IndexAttributes.NonClustered, "ExpireDate");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_ExclusiveLock_LockActive", IndexAttributes.NonClustered, "LockActive");
        }

        /// <summary>
        /// Lock history with no primary key, so repeated entries for the same lock are allowed.
        /// LockID may be null while LockSessionID and RowID always hold a value.
        /// </summary>
        private void InsertTableLockLog(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LockLog");
            tmpRowSetInfo.Columns.Add("LogDate", SQLTypes.DateTime, SQLColumnNullable.No).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("LockSessionID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("RowID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("LockID", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            // Char with length one holds a single-character lock type code; the empty default is
            // stored padded to one space.
            tmpRowSetInfo.Columns.Add("LockType", SQLTypes.Char, 1, SQLColumnNullable.No).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("TableName", SQLTypes.VarChar, 64, SQLColumnNullable.Yes);
            // Status is limited to sixteen characters; a longer value fails on insert rather than
            // being cut.
            tmpRowSetInfo.Columns.Add("Status", SQLTypes.VarChar, 16, SQLColumnNullable.No).ColumnDefaultWert = "('')";
        }

        /// <summary>
        /// Same columns as LockExclusiveLock, but with no index on ExpireDate.
        /// </summary>
        private void InsertTableLockSharedLock(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LockSharedLock");
            tmpRowSetInfo.Columns.Add("LockID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("LockSessionID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("RowID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("CreateDate", SQLTypes.DateTime, SQLColumnNullable.No).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("ExpireDate", SQLTypes.DateTime, SQLColumnNullable.No).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("LockActive", SQLTypes.Bit, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Keys.SetPrimaryKey("LockID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_SharedLock", IndexAttributes.NonClustered, "RowID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_SharedLock_LockSessionID", IndexAttributes.NonClustered, "LockSessionID");
            // LockID is already the primary key, so this index repeats it with LockSessionID
            // appended so that lookups on both columns are answered from the index alone.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_SharedLock_LockID_LockSessionID", IndexAttributes.NonClustered, "LockID", "LockSessionID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_SharedLock_CreateDate", IndexAttributes.NonClustered, "CreateDate");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_SharedLock_LockActive", IndexAttributes.NonClustered, "LockActive");
        }

        /// <summary>
        /// Per-record summary of lock flags, read together with the two lock tables above.
        /// </summary>
        private void InsertTableLockState(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            // Every row in LockState is keyed by RowID alone, so one locked record has exactly one
            // state row whatever table it lives in; TableName only labels it and is not part of
            // the key.
            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LockState");
            tmpRowSetInfo.Columns.Add("RowID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("TableName", SQLTypes.VarChar, 64, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("SharedLock", SQLTypes.Bit, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("ExclusiveLock", SQLTypes.Bit, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("ExclusiveLockSessionID", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Keys.SetPrimaryKey("RowID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_LockState_TableName", IndexAttributes.NonClustered, "TableName");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_LockState_ExclusiveLockSessionID", IndexAttributes.NonClustered, "ExclusiveLockSessionID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_LockState_ExclusiveLock", IndexAttributes.NonClustered, "ExclusiveLock");
            // This two-column index starts with the primary key column, so it answers "is this
            // RowID exclusively locked" from the index alone without reaching the table row.
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_LockState_RowID_ExclusiveLock", IndexAttributes.NonClustered, "RowID", "ExclusiveLock");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_T_LockState_SharedLock", IndexAttributes.NonClustered, "SharedLock");
        }

        /// <summary>
        /// Assigns a licence item to a holder. HolderID is indexed because assignments are looked
        /// up by holder; ItemID carries no index.
        /// </summary>
        private void InsertTableLizenzAssignment(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LizenzAssignment");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("HolderID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("ItemID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("MaxUsers", SQLTypes.Int, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("UsageFrom", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("UsageUntil", SQLTypes.DateTime, SQLColumnNullable.Yes);
            // CheckSum is fixed at forty characters; a shorter value is padded with spaces, which
            // matters when comparing it with a value computed elsewhere.
            tmpRowSetInfo.Columns.Add("CheckSum", SQLTypes.Char, 40, SQLColumnNullable.No).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("CanDeactivate", SQLTypes.Bit, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("Deactivated", SQLTypes.Bit, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            // NText is a legacy large-text type and cannot be indexed or compared with the
            // equality operator in SQL Server.
            tmpRowSetInfo.Columns.Add("Parameters", SQLTypes.NText, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("LastSession", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("LastModified", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_LizenzAssignment_HolderID", IndexAttributes.NonClustered, "HolderID");
        }

        /// <summary>
        /// Licence holders; the Name index is not unique, so two holders may share a name.
        /// </summary>
        private void InsertTableLizenzHolder(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LizenzHolder");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("Name", SQLTypes.VarChar, 250, SQLColumnNullable.No).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("DemoStart", SQLTypes.DateTime, SQLColumnNullable.No).ColumnDefaultWert = "('1.1.1753')";
            tmpRowSetInfo.Columns.Add("CheckSum", SQLTypes.Char, 40, SQLColumnNullable.No).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("LastSession", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("LastModified", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_LizenzHolder_Name", IndexAttributes.NonClustered, "Name");
        }

        /// <summary>
        /// Counter and Maximum are BigInt, so their range is that of a signed 64-bit number.
        /// </summary>
        private void InsertTableLizenzUsage(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("LizenzUsage");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("Counter", SQLTypes.BigInt, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("Maximum", SQLTypes.BigInt, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
        }

        /// <summary>
        /// Rights, GrantedRights and DeniedRights are BigInt with a default of zero, so a new
        /// assignment starts with no bits set in any of them.
        /// </summary>
        private void InsertTableSecurityAssignment(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SecurityAssignment");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("IdentityID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("ItemID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("ClassID", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("Rights", SQLTypes.BigInt, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("Name", SQLTypes.VarChar, 250, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("GrantedRights", SQLTypes.BigInt, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("DeniedRights", SQLTypes.BigInt, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityAssignment_IdentityID", IndexAttributes.NonClustered, "IdentityID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityAssignment_Name", IndexAttributes.NonClustered, "Name");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityAssignment_ItemID", IndexAttributes.NonClustered, "ItemID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityAssignment_ClassID", IndexAttributes.NonClustered, "ClassID");
        }

        /// <summary>
        /// ParentID may be null, so a group may have no parent; the index on it serves lookups of
        /// child groups.
        /// </summary>
        private void InsertTableSecurityGroup(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SecurityGroup");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("ParentID", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("IsPrinciple", SQLTypes.Bit, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("Name", SQLTypes.VarChar, 50, SQLColumnNullable.No).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("Description", SQLTypes.VarChar, 250, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("LastSession", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("LastModified", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityGroup_ParentID", IndexAttributes.NonClustered, "ParentID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityGroup_IsPrinciple", IndexAttributes.NonClustered, "IsPrinciple");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityGroup_Name", IndexAttributes.NonClustered, "Name");
        }

        /// <summary>
        /// Password is fixed-length Char of eighty, so stored values are padded with spaces to that
        /// length.
        /// </summary>
        private void InsertTableSecurityUser(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SecurityUser");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("Name", SQLTypes.VarChar, 50, SQLColumnNullable.No).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("Password", SQLTypes.Char, 80, SQLColumnNullable.No).ColumnDefaultWert = "('')";
            tmpRowSetInfo.Columns.Add("PWTransport", SQLTypes.Int, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("WrongAttempts", SQLTypes.Int, SQLColumnNullable.No).ColumnDefaultWert = "(0)";
            tmpRowSetInfo.Columns.Add("Description", SQLTypes.VarChar, 250, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("FullName", SQLTypes.VarChar, 250, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("SID", SQLTypes.NVarChar, 50, SQLColumnNullable.Yes);
            // Properties is the only non-null column in this table without a default, so every
            // insert must supply a value for it.
            tmpRowSetInfo.Columns.Add("Properties", SQLTypes.Int, SQLColumnNullable.No);
            // ADID and DefaultMandantID are nullable yet carry a default, so an insert that omits
            // them stores the default, while an explicit null is still accepted.
            tmpRowSetInfo.Columns.Add("ADID", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("DefaultMandantID", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("LastSession", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("LastModified", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityUser_FullName", IndexAttributes.NonClustered, "FullName");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityUser_SID", IndexAttributes.NonClustered, "SID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityUser_Name", IndexAttributes.NonClustered, "Name");
        }

        /// <summary>
        /// Link table between users and groups. Neither index is unique, so the same user and group
        /// pair can be stored more than once.
        /// </summary>
        private void InsertTableSecurityUserXGroup(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("SecurityUserXGroup");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("UserID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("GroupID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            tmpRowSetInfo.Columns.Add("LastSession", SQLTypes.UniqueIdentifier, SQLColumnNullable.Yes);
            tmpRowSetInfo.Columns.Add("LastModified", SQLTypes.DateTime, SQLColumnNullable.Yes);
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityUserXGroup_UserID", IndexAttributes.NonClustered, "UserID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_SecurityUserXGroup_GroupID", IndexAttributes.NonClustered, "GroupID");
        }

        /// <summary>
        /// No column in EventLog has a default and all are non-null, so every insert must supply
        /// every column.
        /// </summary>
        private void InsertTableEventLog(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo tmpRowSetInfo;

            tmpRowSetInfo = yDatabaseInfo.Tables.AddTable("EventLog");
            tmpRowSetInfo.Columns.Add("ID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No);
            tmpRowSetInfo.Columns.Add("Datum", SQLTypes.DateTime, SQLColumnNullable.No);
            tmpRowSetInfo.Columns.Add("EventType", SQLTypes.Int, SQLColumnNullable.No);
            tmpRowSetInfo.Columns.Add("SourceType", SQLTypes.Int, SQLColumnNullable.No);
            tmpRowSetInfo.Columns.Add("Source", SQLTypes.NVarChar, 80, SQLColumnNullable.No);
            tmpRowSetInfo.Columns.Add("Category", SQLTypes.NVarChar, 80, SQLColumnNullable.No);
            // Text is a legacy large-text type; it cannot be indexed, which is why Message has no
            // index.
            tmpRowSetInfo.Columns.Add("Message", SQLTypes.Text, SQLColumnNullable.No);
            tmpRowSetInfo.Columns.Add("SessionID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No);
            tmpRowSetInfo.Columns.Add("UserID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No);
            tmpRowSetInfo.Columns.Add("UserName", SQLTypes.VarChar, 50, SQLColumnNullable.No);
            tmpRowSetInfo.Columns.Add("WorkstationName", SQLTypes.VarChar, 50, SQLColumnNullable.No);
            tmpRowSetInfo.Columns.Add("WorkstationID", SQLTypes.UniqueIdentifier, SQLColumnNullable.No);
            tmpRowSetInfo.Keys.SetPrimaryKey("ID");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_Category", IndexAttributes.NonClustered, "Category");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_EventType", IndexAttributes.NonClustered, "EventType");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_Source", IndexAttributes.NonClustered, "Source");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_SourceType", IndexAttributes.NonClustered, "SourceType");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_UserName", IndexAttributes.NonClustered, "UserName");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_WorkstationName", IndexAttributes.NonClustered, "WorkstationName");
            tmpRowSetInfo.Keys.AddNonPrimaryKey("IX_EventLog_Datum", IndexAttributes.NonClustered, "Datum");
        }
    }
}
