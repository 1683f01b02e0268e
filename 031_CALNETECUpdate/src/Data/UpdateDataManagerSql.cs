#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;


using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Update.Shared;

#endregion


namespace CALNETEC.Update.Data
{
	/// <summary>
	/// Stellt Funkionalität für den Update(Manager) zur Verfügung, die SQL-Server-Datenbanken betrifft
	/// </summary>
	/// <remarks>Kapselt alle datenbankspezifischen Aktionen (im Unterschied zur UpdateInfo-Klasse, die alle anderen Funktionen stellt)</remarks>
	public class UpdateDataManagerSql
	{
		/// <summary>
		/// Applies the stored success rows to the UpdateInfo objects the provider returns, for the
		/// one database named by yDBUniqueName. Returns true only when every row was read; any
		/// failure goes to the listener and yields false.
		/// </summary>
		public bool LoadSuccessStatus(
			string yDBUniqueName,
			ReadCommittedTProvider yTProvider,
			IUpdateInfoCollectionProvider yCollectionProvider,
			ExceptionListener yListener)
		{
			bool ret = false;
			SqlCommand cmd = null;
			try
			{
				cmd = yTProvider.NewSqlCommand();
				// Ordering by UpdateId keeps rows of the same update adjacent, so the lookup below
				// runs once per update instead of once per row.
				cmd.CommandText = "SELECT UpdateId, Success, Latest FROM UpdateSuccess ORDER BY UpdateId";
				SqlDataReader rd = cmd.ExecuteReader();
				UpdateInfo currentInfo = null;
				try
				{
					while (rd.Read())
					{
						// UpdateInfo laden
						Guid curUpdateId = rd.GetGuid(0);
						if (currentInfo == null || currentInfo.UpdateId != curUpdateId)
						{
							// The provider may return null for an id it does not know; such rows
							// are read but skipped below.
							currentInfo = yCollectionProvider.GetUpdateInfo(curUpdateId);
						}

						// Info-Werte laden
						UpdateSuccessStatus curSuccess = (UpdateSuccessStatus)rd.GetInt16(1);
						// The Latest column is passed on as the date of the success entry.
						DateTime curDatum = rd.GetDateTime(2);
						// Rows for updates with no matching info are dropped without error.
						if (currentInfo != null)
						{
							currentInfo.Success.SetUpdateSuccessInDB(yDBUniqueName, curDatum, curSuccess);
						}
					}
					// Reached only when the whole reader was consumed without an exception.
					ret = true;
				}
				finally
				{
					// Closed in finally so the reader is released even when the provider or a cast
					// throws, before the outer catch reports the error.
					rd.Close();
				}
			}
			catch (Exception E)
			{
				// Exceptions are only reported, never rethrown; callers must check the return
				// value or the listener.
				yListener.AddExceptionInfo(new ExceptionInfo(E, cmd));
			}

			return ret;
		}


		/// <summary>
		/// Liest alle Update-Definitionen samt ihrer Abhängigkeiten aus der Datenbank
		/// </summary>
		/// <returns>Liste der eingelesenen UpdateInfo-Objekte</returns>
		public List<UpdateInfo> LoadUpdateMainInfos(
			ReadCommittedTProvider yTProvider,
			ExceptionListener yListener)
		{
			// Used only for the timing line written to the debug log at the end.
			DateTime timeStart = System.DateTime.Now; // Zeitmessung
			List<UpdateInfo> ret = new List<UpdateInfo>(); // Rückgabeliste
			SqlCommand cmd = null;
			try
			{
				cmd = yTProvider.NewSqlCommand();
				// die Sql-Abfrage, um alle relelvanten Datenbankinformationen zu ermitteln
				cmd.CommandText =
					"SELECT a.UpdateId,a.ModulId, a.FolgeNr,a.Name, a.AssemblyName, a.ClassName, " +
					"a.AliasName, b.NeededUpdateId, c.Name as NeededUpdateName "+
					"FROM UpdateDefinitions a " +
					"LEFT JOIN UpdateDependencies b ON a.UpdateId=b.UpdateId " +
					"LEFT JOIN UpdateDefinitions c ON b.NeededUpdateId=c.UpdateId " +
					"ORDER BY a.UpdateId";
				// Holds the info of the previous row, so consecutive rows with the same UpdateId
				// add dependencies to one object.
				UpdateInfo curInfo = null; // aktuell betrachtete Info
				// The LEFT JOINs produce one row per dependency, or a single row with NULL
				// dependency columns when an update has none; rows for one update stay together
				// because of ORDER BY a.UpdateId.
				SqlDataReader rd = cmd.ExecuteReader();  // Sql-Ausführung - fast alle gesuchten Informationen sind im DataReader
				try
				{
					while (rd.Read())
					{
						// die Ids der aktuell betrachteten Datensätze auslesen
						// ReSharper disable once InconsistentNaming
						Guid curUpdateId = rd.GetGuid(0);

						// neuen Eintrag in die aktuelle Liste mit Basisinformationen anlegen
						if (curInfo == null || curInfo.UpdateId != curUpdateId)
						{
							// Definition columns are read only on the first row of each update;
							// later rows repeat them and are ignored.
							Guid curModulId = rd.GetGuid(1);
							int curFolgeNr = rd.GetInt32(2);
							string curName = rd.GetString(3);
							string curAsmName = rd.GetString(4);
							string curClsName = rd.GetString(5);
							// A NULL alias becomes an empty string.
							string curAlias = "";
							if(!rd.IsDBNull(6))
								curAlias = rd.GetString(6);

							// CreateUpdateInfo is the only way to build an UpdateInfo; its fields
							// cannot be set afterwards.
							curInfo = UpdateInfo.CreateUpdateInfo(
								curUpdateId, curModulId, curFolgeNr, curName, curAsmName, curClsName, curAlias);
							ret.Add(curInfo); // und hinzufügen
						}

						// neue Abhängigkeit in die aktuelle Info hinzufügen (vorhandener Eintrag)
						if (!rd.IsDBNull(7))
						{
							// Column 7 is NULL when the update has no dependency row, so nothing
							// is added then.
							Guid curNeededId = rd.GetGuid(7);
							// The name stays empty when the needed id has no matching definition
							// row, as the second LEFT JOIN then returns NULL.
							string curNeededName = String.Empty;
							if (!rd.IsDBNull(8))
								curNeededName = rd.GetString(8);
							curInfo.Dependencies.Add(curNeededId, curNeededName);
						}
					}
				}
				catch (Exception E)
				{
					// An error while reading keeps the infos read so far; the partial list is
					// still returned.
					yListener.AddExceptionInfo(new ExceptionInfo(E));
				}
				finally
				{
					// immer alles schließen
					rd.Close();
				}
			}
			catch (Exception E)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(E, cmd));
			}
			// Logged even when an error occurred, so the time covers failed reads too.
			DebugLog.WriteLine("UpdateDataManagerSql: Haupt-Update-Liste in "+DateTime.Now.Subtract(timeStart).TotalSeconds.ToString()+"s eingelesen.");
			// Returns an empty list when the command itself fails.
			return ret;
		}

		/// <summary>
		/// Sichert den Update-Status in der Datenbank
		/// </summary>
		/// <param name="yUpdateId"></param>
		/// <param name="yStatus"></param>
		/// <param name="yTProvider"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public bool SetUpdateStatusDB(Guid yUpdateId, UpdateSuccessStatus yStatus, SerializableTProvider yTProvider, ExceptionListener yListener)
		{
			// Update first, insert only when no row was affected: an upsert done as two statements
			// inside the serializable transaction the provider supplies.
			bool ret = false;

			// es wird versucht, den vorhandenen Datensatz upzudated, sollte der nicht existieren, wird er
			// hinzugefügt (ein Update einer nicht vorhandenen Info hätte den Status über die Funktion
			// SetUpdateSuccessInDB bei der Erstellung der jeweiligen UpdateInfo in der Collection übernommen)
			bool tryInsert = false;
			{
				SqlCommand cmd = null;
				try
				{
					cmd = yTProvider.NewSqlCommand("UPDATE UpdateSuccess SET Success=@curSuccess, Latest=@curLatest WHERE UpdateId=@curUpdateId ");

					short curSuccess = Convert.ToInt16(yStatus);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curSuccess", curSuccess);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curLatest", System.DateTime.Now);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curUpdateId", yUpdateId);

					// Zero affected rows means no status row exists yet for this update.
					if (cmd.ExecuteNonQuery() > 0)
						ret = true;
					else
						tryInsert = true; // versuch insert, kein Datensatz zum Update vorhanden
				}
				catch (Exception E)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(E, cmd));
				}
			}

			// Skipped when the UPDATE threw, so a failed UPDATE never falls through to an INSERT.
			if (tryInsert)
			{
				SqlCommand cmd = null;
				try
				{
					// Both statements take fresh commands from the same provider, so they share
					// its transaction.
					cmd = yTProvider.
						NewSqlCommand(
						"INSERT INTO UpdateSuccess (UpdateId,Success,Latest) VALUES (@curUpdateId,@curSuccess,@curLatest)");
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curUpdateId", yUpdateId);
					short curSuccess = Convert.ToInt16(yStatus);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curSuccess", curSuccess);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curLatest", System.DateTime.Now);
					if (cmd.ExecuteNonQuery() > 0)
						ret = true;
				}
				catch (Exception E)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(E, cmd));
				}
			}

			// True only when one of the two statements affected a row.
			return ret;
		}

		/// <summary>
		/// Setzt die Update-Definitionen
		/// </summary>
		/// <param name="yUpdateId"></param>
		/// <param name="yModulId"></param>
		/// <param name="yFolgeNr"></param>
		/// <param name="yName"></param>
		/// <param name="yAssemblyName"></param>
		/// <param name="yClassName"></param>
		/// <param name="yAliasName"></param>
		/// <param name="yTProvider"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public bool SetUpdateDefinition(
			Guid yUpdateId,
			Guid yModulId,
			int yFolgeNr,
			string yName,
			string yAssemblyName,
			string yClassName,
			string yAliasName,
			SerializableTProvider yTProvider,
			ExceptionListener yListener)
		{
			// Same update-then-insert pattern as SetUpdateStatusDB, keyed on UpdateId.
			bool ret = false;
			bool tryInsert = false;

			// es wird wieder erst versucht, den vorhandenen Datensatz upzudated, sollte der nicht existieren, wird er
			// hinzugefügt
			{
				SqlCommand cmd = null;
				try
				{
					cmd =
						yTProvider.NewSqlCommand(
						"UPDATE UpdateDefinitions SET ModulId=@curModulId, FolgeNr=@curFolgeNr, Name=@curName,AssemblyName=@curAssemblyName, ClassName=@curClassName,AliasName=@curAliasName WHERE UpdateId=@curUpdateId ");
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curModulId", yModulId);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curFolgeNr", yFolgeNr);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curName", yName);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curAssemblyName", yAssemblyName);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curClassName", yClassName);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curAliasName", yAliasName);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curUpdateId", yUpdateId);

					if (cmd.ExecuteNonQuery() > 0)
					{
						tryInsert = false;
						ret = true;
					}
					else
					{
						tryInsert = true;
						ret = false;
					}
				}
				catch (Exception E)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(E, cmd));
				}
			}

			// Not reached when the UPDATE threw; tryInsert then stays false and the method returns
			// false.
			if (tryInsert)
			{
				SqlCommand cmd = null;
				try
				{
					cmd =
						yTProvider.
						NewSqlCommand(
						"INSERT INTO UpdateDefinitions (Name,AssemblyName,ClassName,UpdateId,ModulId,FolgeNr,AliasName) VALUES (@curName,@curAssemblyName,@curClassName,@curUpdateId,@curModulId,@curFolgeNr,@curAliasName) ");

					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curName", yName);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curAssemblyName", yAssemblyName);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curClassName", yClassName);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curUpdateId", yUpdateId);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curModulId", yModulId);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curFolgeNr", yFolgeNr);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curAliasName", yAliasName);
					if (cmd.ExecuteNonQuery() > 0)
						ret = true;
				}
				catch (Exception E)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(E, cmd));
				}
			}

			return ret;
		}

		/// <summary>
		/// aktualisiert die DB um die Updates des übergebenen Updates
		/// </summary>
		/// <param name="yUpdateId">UpdateId</param>
		/// <param name="yNeededUpdateIds">Liste der benötigten Updates</param>
		/// <param name="yTProvider">für DB-Zugriffe</param>
		/// <param name="yListener">für Exceptions</param>
		/// <returns>Ob die Datenbank aktualisiert wurde oder nicht</returns>
		public bool SetUpdateDependenciesOfUpdate(
			Guid yUpdateId,
			Guid[] yNeededUpdateIds,
			SerializableTProvider yTProvider,
			ExceptionListener yListener
			)
		{
			bool ret = false; // ist der Rückgabewert dieser Funktion

			// A sub-listener so errors of this call can be checked on their own through
			// HasCatchedExceptions.
			ExceptionListener finalListener = yListener.NewSubListener("SetUpdateDependenciesOfUpdateInDB");

			// 1. erst mal die in der Datenbank gespeicherten Werte holen
			Guid[] dbids = GetDependenciesForUpdate(yUpdateId, yTProvider, finalListener);

			// 2. wenn ohne Fehler
			if (!finalListener.HasCatchedExceptions)
			{
				// Stays true only while every delete and insert succeeds; once false, the &&
				// short-circuit skips every later delete and insert.
				bool isOk = true;

				// 3. Datensätze, die nicht in den übergebenen vorhanden sind, werden aus der DB gelöscht
				foreach (Guid id in dbids)
				{
					// Entries stored in the database but missing from yNeededUpdateIds are
					// removed. Example: stored {A,B}, passed {B,C} deletes A and inserts C; B is
					// left alone.
					if (Array.IndexOf(yNeededUpdateIds, id) < 0)
					{
						// ok, werden nicht verwendet, löschen

						ExceptionListener newListener = finalListener.NewSubListener("DeleteSingleDependency");
						// A step counts as failed when it returns false or reported an exception
						// to its own listener.
						isOk = isOk && DeleteUpdateDependency(yUpdateId, id, yTProvider, newListener) && !newListener.HasCatchedExceptions;
					}
				}

				// Datensätze, die nicht in der DB vorhanden sind, werden jetzt hinzugefügt
				foreach (Guid id in yNeededUpdateIds)
				{
					// Only ids not yet stored are inserted, so repeated calls with the same array
					// change nothing.
					if (Array.IndexOf(dbids, id) < 0)
					{
						// ok, neuer Datensatz, hinzufügen

						ExceptionListener newListener = finalListener.NewSubListener("InsertSingleDependency");
						isOk = isOk && InsertNewUpdateDependency(yUpdateId, id, yTProvider, newListener) && !newListener.HasCatchedExceptions;
					}
				}

				if (isOk)
					ret = true;
			}

			// False when reading the stored dependencies failed; nothing is deleted or inserted in
			// that case.
			return ret;
		}

		/// <summary>
		/// fügt einen Logging-Eintrag in </summary>
		/// <param name="yUpdateId"></param>
		/// <param name="yDBUniqueName"></param>
		/// <param name="yStatus"></param>
		/// <param name="yTProvider"></param>
		public void LogUpdateStatus(Guid yUpdateId, string yDBUniqueName, UpdateSuccessStatus yStatus, SerializableTProvider yTProvider)
		{
			// Writes one log row with a new LogId on every call; failures go only to the debug
			// log, so callers never learn of them.
			SqlCommand cmd = null;
			try 
			{
				cmd = yTProvider.NewSqlCommand(
					"INSERT INTO UpdateLog ( LogId, UpdateId, DBUniqueName, Success, Datum ) VALUES (@curLogId,@curUpdateId,@curDBUniqueName, @curSuccess, @curDatum )");

				SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curLogId", Guid.NewGuid());
				SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curUpdateId", yUpdateId);
				SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curDBUniqueName", yDBUniqueName);
				// Unlike SetUpdateStatusDB, which writes a short, the status is passed here as
				// int.
				SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curSuccess", (int)yStatus);
				SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curDatum", System.DateTime.Now);

				cmd.ExecuteNonQuery();
			}
			catch (Exception E)
			{
				DebugLog.WriteLine("UpdateDataManagerSql: LogUpdateStatus:\r\n"+new ExceptionInfo(E, cmd));
			}
		}

		private Guid[] GetDependenciesForUpdate(
			Guid yUpdateId,
			SerializableTProvider yTProvider,
			ExceptionListener yListener)
		{
			ExceptionListener finalListener = yListener.NewSubListener("GetDependenciesForUpdateFromDB");

			// Stays an empty array when there are no rows or the query fails, so callers never get
			// null.
			Guid[] ret = new Guid[0];	// ist der Rückgabewert dieser Funktion

			SqlCommand cmd = null;
			try
			{
				cmd = yTProvider.NewSqlCommand("SELECT NeededUpdateId FROM UpdateDependencies WHERE UpdateId=@curUpdateId");
				SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curUpdateId", yUpdateId);
				
				ArrayList retList = new ArrayList(); // ist nur temporäre Rückgabevariable
				SqlDataReader rd = cmd.ExecuteReader();
				while (rd.Read())
				{
					// A failure on one row is reported and the loop goes on with the next row.
					try
					{
						// NULL ids are skipped rather than returned.
						if(!rd.IsDBNull(0))
						{
							Guid id = rd.GetGuid(0);
							retList.Add(id);
						}
					}
					catch (Exception E)
					{
						finalListener.AddExceptionInfo(new ExceptionInfo(E));
					}
				}
				// Skipped when the loop throws; the outer catch then reports the error and the
				// empty array is returned.
				rd.Close();

				if(retList.Count > 0)
				{
					// wenn überhaup Datensätze vorhanden waren
					ret = new Guid[retList.Count];
					retList.CopyTo(ret);
				}
			}
			catch (Exception E)
			{
				// An exception before or after reading leaves ret as the empty array.
				finalListener.AddExceptionInfo(new ExceptionInfo(E, cmd));
			}

			return ret;
		}

		private bool DeleteUpdateDependency(
			Guid yUpdateId,
			Guid yNeededUpdateId,
			SerializableTProvider yTProvider,
			ExceptionListener yListener)
		{
			bool ret = false;	// ist der Rückgabewert dieser Funktion

			SqlCommand cmd = null;
			try 
			{
				cmd = yTProvider.NewSqlCommand("DELETE FROM UpdateDependencies WHERE UpdateId=@curUpdateId AND NeededUpdateId=@curNeededUpdateId");
				SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curUpdateId", yUpdateId);
				SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curNeededUpdateId", yNeededUpdateId);

				// The affected row count is ignored; deleting a row that is not there still
				// returns true.
				cmd.ExecuteNonQuery();

				ret = true;
			}
			catch (Exception E)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(E, cmd));
			}

			return ret;
		}

		private bool InsertNewUpdateDependency(
			Guid yUpdateId,
			Guid yNewNeededUpdateId,
			SerializableTProvider yTProvider,
			ExceptionListener yListener)
		{
			bool ret = false;	// ist der Rückgabewert dieser Funktion

			SqlCommand cmd = null;
			try 
			{
				cmd = yTProvider.NewSqlCommand("INSERT INTO UpdateDependencies (DepId, UpdateId, NeededUpdateId) VALUES (@curDepId,@curUpdateId,@curNeededUpdateId)");
				SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curDepId", Guid.NewGuid());
				SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curUpdateId", yUpdateId);
				SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@curNeededUpdateId", yNewNeededUpdateId);
				// True only when a row was actually inserted.
				if (cmd.ExecuteNonQuery() > 0)
					ret = true;
			}
			catch (Exception E)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(E, cmd));
			}

			return ret;
		}
	}
}
