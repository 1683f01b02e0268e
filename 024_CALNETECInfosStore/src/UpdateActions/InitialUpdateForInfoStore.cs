/*
 * Describes the InfoStore database schema in memory and hands it to the update environment as a
 * registered update action. PerformUpdateAction creates an empty SQLDatabaseInfo and lets
 * InsertAllTables fill it with two tables, their keys, stored procedures and one user-defined
 * function. It then passes the filled description to DoDBStructureUpdate. The schema object is the
 * only state the helpers share, and each one adds to it in turn.
 */
using System;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Update.Shared;

namespace CALNETEC.Infos.Store.UpdateActions
{
	/// <summary>
	/// The first argument is the same GUID that UpdateId returns; the third is 1 here and 2 in
	/// SpeedingUpdateForInfoStore.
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
			// A new Guid is parsed from the literal on every read, so each call yields an equal
			// value rather than a cached one.
			get { return new Guid("{DB5E10FA-DAAC-4E75-AB65-496FC3557FDB}"); }
		}

		//==========================================
		override public UpdateSuccessStatus PerformUpdateAction(UpdateEnvironment yUpdateEnvironment)
		{
			// The schema description starts empty and is filled by InsertAllTables before the
			// structure update receives it.
			SQLDatabaseInfo vDatabaseInfo = new SQLDatabaseInfo("");

			InsertAllTables(vDatabaseInfo);

			// The listener is handed to DoDBStructureUpdate and read back afterwards through
			// HasCatchedExceptions.
			ExceptionListener vExceptionListener = new ExceptionListener("doDBS");

			// Both checks must pass for OK: Done true with one exception caught by the listener
			// gives Error, and so does Done false with none caught.
			return yUpdateEnvironment.DoDBStructureUpdate(vDatabaseInfo, vExceptionListener).Done
						&& !vExceptionListener.HasCatchedExceptions
			?	UpdateSuccessStatus.OK
			:	UpdateSuccessStatus.Error;
		}

		//==========
		private void InsertAllTables(SQLDatabaseInfo yDatabaseInfo)
		{
			// All three helpers add to the same yDatabaseInfo, in this order: the InfoContent
			// table, the InfoStructure table, then procedures and the function.
			InsertTableInfoContent(yDatabaseInfo);
			InsertTableInfoStructure(yDatabaseInfo);
			InsertAllStoredProcedures(yDatabaseInfo);
		}

		//==========================================
		private void InsertTableInfoContent(SQLDatabaseInfo yDatabaseInfo)
		{
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("DebugList");

			SQLRowSetInfo vTableInfoContent = yDatabaseInfo.Tables.AddTable("InfoContent");
			
			// CntLong is an int identity column, so its values come from the database; it becomes
			// the primary key below, not ContentId.
			vTableInfoContent.Columns.Add("CntLong", SQLTypes.sqlInt, SQLColumnNullable.NotNullable ).IsIdentityColumn = true;

			vTableInfoContent.Columns.Add("ContentId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable );
			vTableInfoContent.Columns.Add("NodeId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.Nullable );
			vTableInfoContent.Columns.Add("OrderNr", SQLTypes.sqlInt, SQLColumnNullable.Nullable );
			vTableInfoContent.Columns.Add("Length", SQLTypes.sqlInt, SQLColumnNullable.Nullable );
			// Content is an image column given a size argument of 2048; Length and ContentType sit
			// beside it as nullable ints.
			vTableInfoContent.Columns.Add("Content", SQLTypes.sqlImage, 2048, SQLColumnNullable.Nullable );
			vTableInfoContent.Columns.Add("ContentType", SQLTypes.sqlInt, SQLColumnNullable.Nullable );

			// Keys are declared after the columns they name; ContentId gets its own unique index,
			// so no two rows share a ContentId even though CntLong is the primary key.
			vTableInfoContent.Keys.SetPrimaryKey("CntLong");
			vTableInfoContent.Keys.AddNonPrimaryKey("IX_InfoContent_ContentId", IndexAttributes.Unique, "ContentId");
			vTableInfoContent.Keys.AddNonPrimaryKey("IX_InfoContent_NodeID",	IndexAttributes.Clustered, "NodeID");
			vTableInfoContent.Keys.AddNonPrimaryKey("IX_InfoContent_OrderNr",	IndexAttributes.Clustered, "OrderNr");
			// The composite index lists NodeID first, then OrderNr.
			vTableInfoContent.Keys.AddNonPrimaryKey("IX_InfoContent_NodeID_OrderNr", IndexAttributes.Clustered, "NodeID", "OrderNr");
		}

		//==========
		private void InsertTableInfoStructure(SQLDatabaseInfo yDatabaseInfo)
		{
			SQLRowSetInfo vTableInfoStructure = yDatabaseInfo.Tables.AddTable("InfoStructure");
			
			// InfoStructure follows the InfoContent pattern: an identity CntLong primary key plus
			// a GUID, InfoID, made unique by its own index.
			vTableInfoStructure.Columns.Add("CntLong", SQLTypes.sqlInt, SQLColumnNullable.NotNullable ).IsIdentityColumn = true;

			vTableInfoStructure.Columns.Add("InfoID",	SQLTypes.sqlUniqueidentifier,	  SQLColumnNullable.NotNullable );
			vTableInfoStructure.Columns.Add("Name", SQLTypes.sqlVarchar, 100, SQLColumnNullable.Nullable );
			// ParentID is nullable, so a row may carry no parent.
			vTableInfoStructure.Columns.Add("ParentID",	SQLTypes.sqlUniqueidentifier,	  SQLColumnNullable.Nullable );
			// Created with CreateSession and Changed with ChangeSession form pairs, each a
			// nullable datetime plus a nullable GUID.
			vTableInfoStructure.Columns.Add("Created",	SQLTypes.sqlDatetime, SQLColumnNullable.Nullable );	
			vTableInfoStructure.Columns.Add("CreateSession", SQLTypes.sqlUniqueidentifier,	SQLColumnNullable.Nullable );
			vTableInfoStructure.Columns.Add("Changed",	SQLTypes.sqlDatetime, SQLColumnNullable.Nullable );
			vTableInfoStructure.Columns.Add("ChangeSession", SQLTypes.sqlUniqueidentifier,	SQLColumnNullable.Nullable );

			vTableInfoStructure.Keys.SetPrimaryKey("CntLong");
			vTableInfoStructure.Keys.AddNonPrimaryKey("IX_InfoStructure_InfoID",	IndexAttributes.Unique,	"InfoID");
			vTableInfoStructure.Keys.AddNonPrimaryKey("IX_InfoStructure_ParentID",	IndexAttributes.Clustered,	"ParentID");
			vTableInfoStructure.Keys.AddNonPrimaryKey("IX_InfoStructure_Name",		IndexAttributes.Clustered,	"Name");
			// ParentID comes first in the composite index, then Name.
			vTableInfoStructure.Keys.AddNonPrimaryKey("IX_InfoStructure_ParentID_Name",	IndexAttributes.Clustered,	"ParentID", "Name");
		}
		
		//==========================================
		private void InsertAllStoredProcedures(SQLDatabaseInfo yDatabaseInfo)
		{	
			// Each procedure is loaded by the resource name given, so renaming a resource means
			// changing the matching string here.
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("DebugList");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("GetNodeIdFromFullPath");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("GetNodeTree");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("GetSubNodeIdFromName");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("InternGetNodeIdFromFullPath");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("InternGetNodeTree");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("InternSplitPath");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("ListMySubNodes");

			// The function goes into UserDefinedFunctions, a collection separate from Procedures.
			yDatabaseInfo.UserDefinedFunctions.AddUDFFromResourceFile("IsFilled");
		}
	}
}
