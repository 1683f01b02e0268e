/*
 * Runs scheduled database maintenance: for each configured database it fetches the connection
 * data, walks the database's full-text catalogs and, as the args request, starts incremental
 * filling and checks change tracking on each. A failure in one database is recorded in the result
 * and in that database's sub-listener, and the loop goes on with the next. After the loop, an
 * integrity check of all listed databases can be handed to a backup performer taken from the
 * well-known managers. Message collects one line per step or failure.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Common.SQL;


namespace CALNETEC.Environment.Data.Admin.DBWartung
{	
	public class DBWartungScheduleAction : CALNETEC.Environment.Data.Admin.Scheduling20.ScheduleActionBase
	{
		private static CALNETEC.Common.DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("DBWartungScheduleAction");
		
		public DBWartungScheduleAction()
		{}


		public override CALNETEC.Environment.Data.Admin.Scheduling20.ActionResult PerformAction(ExceptionListener yListener)
		{
			CALNETEC.Environment.Data.Admin.Scheduling20.ActionResult actionresult = new CALNETEC.Environment.Data.Admin.Scheduling20.ActionResult();
			try
			{
				// Success starts true and only failures clear it, so missing or mistyped args,
				// which only log a line below, and databases without catalogs still report
				// success.
				actionresult.Success = true; 
				DBWartungScheduleActionArgs args = this.Parameters as DBWartungScheduleActionArgs;
				if (args != null)
				{
					foreach (string dbunName in args.DBUNNames)
					{
						DebugLog.WriteLine(_logChannel, "Führe DBWartung für DB {0} durch...", dbunName);
						// The sub-listener named "Wartung" plus the database name gathers catalog
						// command errors and exceptions of this database.
						ExceptionListener subLogListener = yListener.NewSubListener("Wartung" + dbunName);
						try
						{
							SqlServerConnectionData dBcsd = this.SchedEnvironment.DbConnectionmanager_GetDBConnectionData(dbunName);
							DebugLog.WriteLine(_logChannel, "Der CS für DB {0} lautet {1}.", dbunName, dBcsd);
							
							SQLDatabaseInfo sqlDatabaseInfo = new SQLDatabaseInfo(dBcsd);
							//Volltextkataloge, falls vorhanden, durchgehen
							if(sqlDatabaseInfo.FullTextCatalogs.Count > 0)
							{							
								foreach(SQLFullTextCatalogInfo ftci in sqlDatabaseInfo.FullTextCatalogs)
								{
									DebugLog.WriteLine(_logChannel, "Warte nun FTC {0}...", ftci.Name);
									
									#region Start Incremental Build
									//1. Starte Inkrementelles Auffüllen
									if (args.StartIncrementalBuild)
									{
										DebugLog.WriteLine(_logChannel, "Es soll nun der Inkremetelle Aufbau für FTC {0} gestartet werden...", ftci.Name);
										// Filling runs before the change tracking check for each
										// catalog; a false return from either command marks
										// failure, but the other command and later catalogs still
										// run.
										if (SQLFullTextCatalogInfo.PerformCommandToSQLFullTextCatalog(
											dBcsd, ftci.Name, 
											SQLFullTextCatalogCommandType.StartIncrementalFilling, 
											subLogListener))
										{
											actionresult.Message += string.Format("Das Inkrementelle Auffüllen von FTC {0} wurde gestartet.\r\n", ftci.Name);
										}
										else
										{
											actionresult.Success = false;
											actionresult.Message += string.Format("Das Inkrementelle Auffüllen von FTC {0} konnte nicht gestartet werden.\r\n", ftci.Name);
										}
									}
								
								
									//2. Prüfe und aktualisiere ChangeTracking.
									if (args.CheckChangeTracking)
									{
										DebugLog.WriteLine(_logChannel, "Es soll nun ChangeTracking für FTC {0} geprüft und aktiviert werden.", ftci.Name);
										if (SQLFullTextCatalogInfo.PerformCommandToSQLFullTextCatalog(
											dBcsd, ftci.Name, 
											SQLFullTextCatalogCommandType.StartChangeTrackingAndUpdatingIndex, 
											subLogListener))
										{
											actionresult.Message += string.Format("Das Prüfen und Aktivieren des ChangeTrackings von FTC {0} wurde durchgeführt.\r\n", ftci.Name);
										}
										else
										{
											actionresult.Success = false;
											actionresult.Message += string.Format("Das Prüfen und Aktivieren des ChangeTrackings von FTC {0} konnte nicht durchgeführt werden.\r\n", ftci.Name);
										}
									}
									#endregion
									
									DebugLog.WriteLine(_logChannel, "Wartung von FTC {0} unabhängig vom Erfolg abgeschlossen.", ftci.Name);
								}
							}
							else
							{
								DebugLog.WriteLine(_logChannel, "Die DB {0} hat KEINE Volltextkataloge.", dbunName);
							}
							
						}							
						catch (Exception ex)
						{
							// Any exception, including one from the connection lookup, ends work
							// on this database only; its remaining catalogs are skipped and later
							// databases are still maintained.
							actionresult.Success = false;
							actionresult.Message += string.Format("Fehler beim Durchführen der DBWartungs-Aktion für DB {0}:\r\n{1}\r\n", dbunName, ex.Message);
							subLogListener.AddExceptionInfo(new ExceptionInfo(ex));
						}
						DebugLog.WriteLine(_logChannel, "DBWartung für DB {0} unabhängig vom Erfolg abgeschlossen.", dbunName);
					}
					#region Internen Datenbankintegritätstest durchführen lassen
					// Runs once for all listed databases after the loop, whatever the earlier
					// outcomes; if no backup performer is registered it is skipped without a
					// message, and an exception from it reaches the general handler below.
					if(args.StartCheckDB)
					{
						CALNETEC.Environment.Data.Backup.IBackupPerformer bp = 
							Intern_CoreAdminEnvironmentProxy.WellKnownManagers.GetManagerByInterface(typeof(CALNETEC.Environment.Data.Backup.IBackupPerformer)) as CALNETEC.Environment.Data.Backup.IBackupPerformer;
						if(bp != null)
						{
							bp.PerformAutomaticCheckDB(args.DBUNNames);
						}
					}
					#endregion
				}
				else
				{
					if (this.Parameters == null)
					{
						DebugLog.WriteLine(_logChannel, "Technisches Scheduling-Problem: Die übergebenen Args waren null.");
					}
					else
					{
						DebugLog.WriteLine(_logChannel, "Technisches Scheduling-Problem: Die übergebenen Args waren nicht vom Typ {0}.", typeof(DBWartungScheduleActionArgs).FullName);
					}
				}
			}
			catch (Exception ex)
			{				
				// Reached by errors outside the per-database handler, such as reading the args or
				// the integrity check; these go to the top-level listener.
				actionresult.Message += string.Format("Allgemeiner Fehler beim Durchführen der DBWartungs-Aktion:\r\n{0}\r\n", ex.Message);				
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				actionresult.Success = false;
			}
			return actionresult;
		}
	}
}
