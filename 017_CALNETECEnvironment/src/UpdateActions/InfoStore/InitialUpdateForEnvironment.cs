/*
 * Update step that creates the environment's database tables. Its attributes register it with its
 * id, sequence number 1 and a dependency on the info store's initial update. PerformUpdateAction
 * collects every table from TableStructuresForEnvironment into a database description and asks the
 * update environment to apply that structure.
 */
using System;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Schema;

using CALNETEC.Update.Shared;

namespace CALNETEC.Environment.UpdateActions.InfoStore
{
	/// <summary>
	/// Summary description for InitialUpdateForEnvironment.
	/// </summary>
	[RunUpdateAttribute("{29950916-5829-4173-B235-53B3047BF369}", "{36C08B67-5C97-45f3-B644-4DE507497B0C}", 1,
		 "Initialupdate des Environments")]
	[RunUpdateDependency("{DB5E10FA-DAAC-4E75-AB65-496FC3557FDB}", "Initialupdate des InfoStores")]
	public class InitialUpdateForEnvironment : UpdateActionBase
	{
		TableStructuresForEnvironment _tableStructures=
			new TableStructuresForEnvironment();

		public InitialUpdateForEnvironment()
		{
		}
		/// <summary>
		/// Must equal the first argument of the RunUpdate attribute.
		/// </summary>
		public override Guid UpdateId
		{
			get
			{
				return new Guid("{29950916-5829-4173-B235-53B3047BF369}");
			}

		}
		//Die eigentliche Updatemethode. Rückgabe ist vom TypSuccessStatus!!!!
		public override UpdateSuccessStatus PerformUpdateAction(UpdateEnvironment yUpdateEnvironment)
		{
			SQLDatabaseInfo databaseInfo=new SQLDatabaseInfo("");
			this._tableStructures.InsertAllTables(databaseInfo);
            ExceptionListener listener = new ExceptionListener("doDBS");
            // OK needs both a finished structure update and no errors gathered by the listener;
            // either failure gives Error.
            if (yUpdateEnvironment.DoDBStructureUpdate(databaseInfo, listener).Done && listener.HasCatchedExceptions==false)
			{
				return UpdateSuccessStatus.OK;
			}
			else
			{
				return UpdateSuccessStatus.Error;
			}
		}
	}
}
