using System;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Update.Shared;

namespace CALNETEC.Infos.Store.UpdateActions
{
	/// <summary>
	/// Registers this step under its own id and the Storage-Move id; the number 1 orders it before
	/// the speed step, which carries 2.
	/// </summary>
	[
	RunUpdate("{DB5E10FA-DAAC-4E75-AB65-496FC3557FDB}",
		"{AB01E1C9-100D-442d-A043-21D454D1481C}",	// Storage-Move
		1,
		"Initialupdate des InfoStores"/*Tx*/
	)
	]
	public class InitialUpdateForInfoStore : UpdateActionBase
	{
		//==========================================
		public InitialUpdateForInfoStore()
		{
		}

		//------------------------------------------
		override public Guid UpdateId
		{
			// Must match the first id in the RunUpdate attribute, or the step is tracked under a
			// different id than it is registered with.
			get { return new Guid("{DB5E10FA-DAAC-4E75-AB65-496FC3557FDB}"); }
		}

		//==========================================
		override public UpdateSuccessStatus PerformUpdateAction(UpdateEnvironment yUpdateEnvironment)
		{
			// Collects the whole schema in memory; nothing touches the database until
			// DoDBStructureUpdate runs.
			SQLDatabaseInfo vDatabaseInfo = new SQLDatabaseInfo("");

			InsertAllTables(vDatabaseInfo);

			ExceptionListener vExceptionListener = new ExceptionListener("doDBS");

			// Both checks are needed: the structure update can report Done while the listener
			// still holds caught exceptions, and either case marks the step Failed.
			return yUpdateEnvironment.DoDBStructureUpdate(vDatabaseInfo, vExceptionListener).Done
						&& !vExceptionListener.HasCatchedExceptions
			?	UpdateSuccessStatus.Successful
			:	UpdateSuccessStatus.Failed;
		}

		//==========
		private void InsertAllTables(SQLDatabaseInfo yDatabaseInfo)
		{
			// The tables come before the procedures so the procedures are registered after the
			// tables they use.
			InsertTableInfoContent(yDatabaseInfo);
			InsertTableInfoStructure(yDatabaseInfo);
			InsertAllStoredProcedures(yDatabaseInfo);
		}

		//==========================================
		private void InsertTableInfoContent(SQLDatabaseInfo yDatabaseInfo)
		{
			// DebugList is also added again in InsertAllStoredProcedures, so the schema gets it
			// twice.
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("DebugList");

			SQLRowSetInfo vTableInfoContent = yDatabaseInfo.Tables.AddTable("InfoContent");
			
			// An identity column serves as the primary key, so ContentId is kept unique only by
			// its own index.
			vTableInfoContent.Columns.Add("CntLong", SQLTypes.SQLINT, SQLColumnNullable.NOT_NULL ).IsIdentityColumn = true;

			vTableInfoContent.Columns.Add("ContentId", SQLTypes.UUID, SQLColumnNullable.NOT_NULL );
			// NodeId and OrderNr are nullable, so a chunk can exist without a node or a position.
			vTableInfoContent.Columns.Add("NodeId", SQLTypes.UUID, SQLColumnNullable.NULL );
			vTableInfoContent.Columns.Add("OrderNr", SQLTypes.SQLINT, SQLColumnNullable.NULL );
			vTableInfoContent.Columns.Add("Length", SQLTypes.SQLLONG, SQLColumnNullable.NULL );
			vTableInfoContent.Columns.Add("Content", SQLTypes.SQLIMAGE, 2048, SQLColumnNullable.NULL );
			vTableInfoContent.Columns.Add("ContentType", SQLTypes.SQLLONG, SQLColumnNullable.NULL );

			vTableInfoContent.Keys.SetPrimaryKey("CntLong");
			vTableInfoContent.Keys.AddNonPrimaryKey("IX_InfoContent_ContentId", IndexAttributes.UNIQUE, "ContentId");
			vTableInfoContent.Keys.AddNonPrimaryKey("IX_InfoContent_NodeID",	IndexAttributes.CLUSTER, "NodeID");
			vTableInfoContent.Keys.AddNonPrimaryKey("IX_InfoContent_OrderNr",	IndexAttributes.CLUSTER, "OrderNr");
			// The combined index covers reading one node's chunks in OrderNr order.
			vTableInfoContent.Keys.AddNonPrimaryKey("IX_InfoContent_NodeID_OrderNr", IndexAttributes.CLUSTER, "NodeID", "OrderNr");
		}

		//==========
		private void InsertTableInfoStructure(SQLDatabaseInfo yDatabaseInfo)
		{
			SQLRowSetInfo vTableInfoStructure = yDatabaseInfo.Tables.AddTable("InfoStructure");
			
			vTableInfoStructure.Columns.Add("CntLong", SQLTypes.SQLINT, SQLColumnNullable.NOT_NULL ).IsIdentityColumn = true;

			vTableInfoStructure.Columns.Add("InfoID",	SQLTypes.UUID,	  SQLColumnNullable.NOT_NULL );
			vTableInfoStructure.Columns.Add("Name", SQLTypes.VARCHAR, 100, SQLColumnNullable.NULL );
			// ParentID is nullable, which lets root nodes have no parent.
			vTableInfoStructure.Columns.Add("ParentID",	SQLTypes.UUID,	  SQLColumnNullable.NULL );
			vTableInfoStructure.Columns.Add("Created",	SQLTypes.SQLDATE, SQLColumnNullable.NULL );	
			vTableInfoStructure.Columns.Add("CreateSession", SQLTypes.UUID,	SQLColumnNullable.NULL );
			vTableInfoStructure.Columns.Add("Changed",	SQLTypes.SQLDATE, SQLColumnNullable.NULL );
			vTableInfoStructure.Columns.Add("ChangeSession", SQLTypes.UUID,	SQLColumnNullable.NULL );

			vTableInfoStructure.Keys.SetPrimaryKey("CntLong");
			vTableInfoStructure.Keys.AddNonPrimaryKey("IX_InfoStructure_InfoID",	IndexAttributes.UNIQUE,	"InfoID");
			vTableInfoStructure.Keys.AddNonPrimaryKey("IX_InfoStructure_ParentID",	IndexAttributes.CLUSTER,	"ParentID");
			vTableInfoStructure.Keys.AddNonPrimaryKey("IX_InfoStructure_Name",		IndexAttributes.CLUSTER,	"Name");
			// The ParentID, Name index supports looking up a child by name under a parent.
			vTableInfoStructure.Keys.AddNonPrimaryKey("IX_InfoStructure_ParentID_Name",	IndexAttributes.CLUSTER,	"ParentID", "Name");
		}
		
		//==========================================
		private void InsertAllStoredProcedures(SQLDatabaseInfo yDatabaseInfo)
		{	
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("DebugList");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("GetNodeIdFromFullPath");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("GetNodeTree");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("GetSubNodeIdFromName");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("InternGetNodeIdFromFullPath");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("InternGetNodeTree");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("InternSplitPath");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("ListMySubNodes");

			// The helper function goes in through the UDF list, not the procedure list.
			yDatabaseInfo.UserDefinedFunctions.AddUDFFromResourceFile("IsFilled");
		}
	}
}
