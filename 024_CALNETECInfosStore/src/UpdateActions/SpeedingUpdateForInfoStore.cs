/*
 * Registers a second InfoStore update that adds three stored procedures and no tables.
 * PerformUpdateAction fills an empty SQLDatabaseInfo through InsertAllStoredProcedures and then
 * runs DoDBStructureUpdate with an ExceptionListener. As in InitialUpdateForInfoStore, it reports
 * OK only when Done is true and the listener caught nothing.
 */
using System;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Update.Shared;

namespace CALNETEC.Infos.Store.UpdateActions
{
	/// <summary>
	/// Shares its second argument with InitialUpdateForInfoStore; the third is 2 here against 1
	/// there.
	/// </summary>
	[
	RunUpdate("{D5F915F2-8DA3-4d32-9CA8-3BA4BC5FC89A}",
		"{AB01E1C9-100D-442d-A043-21D454D1481C}",	// Storage-Move
		2,	// Steps-Sum
		"InfoStore-Update zur Beschleunigung"/*Tx*/
	)
	]
	public class SpeedingUpdateForInfoStore : UpdateActionBase
	{
		//==========================================
		public SpeedingUpdateForInfoStore()
		{
		}

		//------------------------------------------
		override public Guid UpdateId
		{
			get { return new Guid("{D5F915F2-8DA3-4d32-9CA8-3BA4BC5FC89A}"); }
		}

		//==========================================
		override public UpdateSuccessStatus PerformUpdateAction(UpdateEnvironment yUpdateEnvironment)
		{
			SQLDatabaseInfo vDatabaseInfo = new SQLDatabaseInfo("");
			
			InsertAllStoredProcedures(vDatabaseInfo);

			ExceptionListener vExceptionListener = new ExceptionListener("doDBS");

			return yUpdateEnvironment.DoDBStructureUpdate(vDatabaseInfo, vExceptionListener).Done
						&& !vExceptionListener.HasCatchedExceptions
			?	UpdateSuccessStatus.OK
			:	UpdateSuccessStatus.Error;
		}

		//==========
		private void InsertAllStoredProcedures(SQLDatabaseInfo yDatabaseInfo)
		{	
			// Only procedure resources are named, so the schema passed on holds no table
			// definitions.
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("GetNodeChunks");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("GetNodeChunksFromFullPath");
			yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("SetNodeChunk");
		}
	}
}
