/*
 * Describes the FunctionRight table as a schema and passes it to the update environment's
 * structure update. The attribute registers the action, and UpdateId returns the same GUID as the
 * attribute's first argument. PerformUpdateAction builds a database description with an empty
 * name, adds the table, runs DoDBStructureUpdate and maps the outcome to OK or Error.
 */
using System;
using CALNETEC.Update.Shared;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Schema;

namespace CALNETEC.Security.UpdateActions
{
	[RunUpdateAttribute("{3D279039-6041-4995-8124-675D1FE4B1ED}","{E9B1A4E4-0AB9-4ac2-B32E-19AB8AC6F0AC}",1,"Initialupdate FRD")]
	public class UpdateActionForFRD:UpdateActionBase
	{
		public UpdateActionForFRD()
		{

		}

		public override Guid UpdateId
		{
			get{return new Guid("{3D279039-6041-4995-8124-675D1FE4B1ED}");}

		}
	
		public override UpdateSuccessStatus PerformUpdateAction(UpdateEnvironment yUpdateEnvironment)
		{
			SQLDatabaseInfo info=new SQLDatabaseInfo("");

			InsertAllTables(info);

			ExceptionListener listener=new ExceptionListener("doDBS");
			// Error is returned when the update is not done, and also when Done is true but the
			// listener caught any exception.
			if(yUpdateEnvironment.DoDBStructureUpdate(info,listener).Done && !listener.HasCatchedExceptions)
				return UpdateSuccessStatus.OK;
			else
				return UpdateSuccessStatus.Error;
		}
		//===================================================================================================
		private void InsertAllTables(SQLDatabaseInfo yDatabaseInfo)
			{
				InsertTableFunctionRight(yDatabaseInfo);
			}
        //---------------------------------------------------------------------------------------------------------------------
	
		private void InsertTableFunctionRight(SQLDatabaseInfo yDatabaseInfo)
		{
			// These are the columns FunctionRightDefinitionManager reads and writes. None of them
			// may be null, Name allows 150 characters and Description 1024.
			SQLRowSetInfo info=yDatabaseInfo.Tables.AddTable("FunctionRight");
			info.Columns.Add("ID",SQLTypes.sqlUniqueidentifier,SQLColumnNullable.NotNullable); 
			info.Columns.Add("Name",SQLTypes.sqlNvarchar,150,SQLColumnNullable.NotNullable); 
			info.Columns.Add("Description",SQLTypes.sqlNvarchar,1024,SQLColumnNullable.NotNullable); 
			// The manager's UPDATE ... WHERE ID and its follow-up INSERT treat ID as the row's
			// identity, which this key enforces.
			info.Keys.SetPrimaryKey(new string[]{"ID"});
		}
	}
}
