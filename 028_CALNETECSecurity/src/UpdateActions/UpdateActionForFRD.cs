/*
 * Runs as a registered update step that describes the SecurityAssignment table in a schema object
 * and hands it to the update environment to apply to the database. PerformUpdateAction fills the
 * description through InsertAllTables, then calls DoDBStructureUpdate with an exception listener.
 * The step reports Done only when that call's result is Done and the listener caught nothing;
 * otherwise it reports Error.
 */
using System;

using CALNETEC.Update.Shared;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Security.UpdateActions
{
    /// <summary>
    /// The first GUID here is the same value UpdateId returns.
    /// </summary>
    [RunUpdate("{BCC6612E-D980-463a-AE34-1102A88E52A1}", "{EEF9F5D3-CDB4-49be-9A4E-A1DA680EE9FE}", 1, "Initialupdate Security")]
    public class UpdateActionForFRD : UpdateActionBase
    {
        public override Guid UpdateId
        {
            get { return new Guid("{BCC6612E-D980-463a-AE34-1102A88E52A1}"); }
        }

        public override UpdateSuccessStatus PerformUpdateAction(UpdateEnvironment yUpdateEnvironment)
        {
            SQLDatabaseInfo db_structure = new SQLDatabaseInfo("");
            InsertAllTables(db_structure);
            ExceptionListener listener_do_db_structure_update = new ExceptionListener("doDBS");
            // Success needs both a Done result and an empty listener, so an update that completes
            // but records exceptions still yields Error.
            bool db_structure_update_succeeded = yUpdateEnvironment.DoDBStructureUpdate(db_structure, listener_do_db_structure_update).Done;
            if (db_structure_update_succeeded && !listener_do_db_structure_update.HasCatchedExceptions)
                return UpdateSuccessStatus.Done;
            else
                return UpdateSuccessStatus.Error;
        }

        private void InsertAllTables(SQLDatabaseInfo yDatabaseInfo)
        {
            InsertTableSecurityAssignment(yDatabaseInfo);
        }


        private void InsertTableSecurityAssignment(SQLDatabaseInfo yDatabaseInfo)
        {
            SQLRowSetInfo table_info = yDatabaseInfo.Tables.AddTable("SecurityAssignment");
            // ID, IdentityID and ItemID share one nullability setting and default expression,
            // while ClassID uses SQLColumnNullable.No and gets no default.
            table_info.Columns.Add("ID", SQLTypes.guid, SQLColumnNullable.YesNotNull).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            table_info.Columns.Add("IdentityID", SQLTypes.guid, SQLColumnNullable.YesNotNull).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            table_info.Columns.Add("ItemID", SQLTypes.guid, SQLColumnNullable.YesNotNull).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
            table_info.Columns.Add("ClassID", SQLTypes.guid, SQLColumnNullable.No);
            // Rights, GrantedRights and DeniedRights are dword columns defaulting to 0, so rows
            // inserted without them start with no bits set.
            table_info.Columns.Add("Rights", SQLTypes.dword, SQLColumnNullable.YesNotNull).ColumnDefaultWert = "(0)";
            table_info.Columns.Add("Name", SQLTypes.stringvar, 250, SQLColumnNullable.No);
            table_info.Columns.Add("GrantedRights", SQLTypes.dword, SQLColumnNullable.YesNotNull).ColumnDefaultWert = "(0)";
            table_info.Columns.Add("DeniedRights", SQLTypes.dword, SQLColumnNullable.YesNotNull).ColumnDefaultWert = "(0)";
            // ID is the primary key; the four secondary indexes allow duplicates because many
            // assignments can share an identity, name, item or class.
            table_info.Keys.SetPrimaryKey("ID");
            table_info.Keys.AddNonPrimaryKey("IX_SecurityAssignment_IdentityID", IndexAttributes.AllowDuplicates, "IdentityID");
            table_info.Keys.AddNonPrimaryKey("IX_SecurityAssignment_Name", IndexAttributes.AllowDuplicates, "Name");
            table_info.Keys.AddNonPrimaryKey("IX_SecurityAssignment_ItemID", IndexAttributes.AllowDuplicates, "ItemID");
            table_info.Keys.AddNonPrimaryKey("IX_SecurityAssignment_ClassID", IndexAttributes.AllowDuplicates, "ClassID");            
        }
    }
}
