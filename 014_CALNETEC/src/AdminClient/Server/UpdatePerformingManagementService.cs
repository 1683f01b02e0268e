/*
 * Lets a session mark an update as needed or failed in one database, run the needed updates of a
 * database, and read update IDs, update infos and update-pool assembly and type data. Every data
 * call first checks the session ID with the session manager. Both right checks ask the same
 * question: whether the session belongs to the system mandant. Writes go to the update manager or
 * its DataManager and report nothing back; false results, and exceptions in PerformNeededUpdates,
 * only reach DebugLog. When the check fails, reads return empty arrays, or null for GetUpdateInfo.
 */
using System;
using System.Collections;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Update;
using CALNETEC.Update.Data;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Update.Shared;
using CALNETEC.Environment.Session;

namespace CALNETEC.AdminClient.Server
{
	public class UpdatePerformingManagementService : MarshalByRefObjectEverlasting, IUpdatePerformingManagementService, IRemoteManager
	{
		#region Attributes
		/// <summary>
		/// Both fields are set once by the constructor and never replaced, so every call shares the
		/// same managers.
		/// </summary>
		private UpdateManager _updateManager;
		private ClientSessionManager _sessionManager;
		#endregion

		#region Constructor
		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public UpdatePerformingManagementService(UpdateManager yUpdateManager, ClientSessionManager ySessionManager)
		{
			this._updateManager = yUpdateManager;
			this._sessionManager = ySessionManager;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Setzt in einer einzelnen Datenbank den Status des ausgewaehlten Update auf Necessary
		/// </summary>
		/// <param name="yUpdateId">ID des auszuführenden Update</param>
		/// <param name="yDBUniqueName">Datenbank</param>
		public void SetUpdateStatusNeeded(Guid yUpdateId, string yDBUniqueName, Guid ySessionId)
		{
			// A session without rights makes the call return silently, with no log entry and no
			// exception.
			if(this.CheckSessionRightsPerformUpdate(ySessionId))
			{
				// This step goes through DataManager, while the error status below is set on the
				// update manager itself.
				if(!this._updateManager.DataManager.SetUpdateAsInDBNeeded(yUpdateId, yDBUniqueName))
					DebugLog.WriteLine(String.Format("UpdatePerformingManagmentService: Fehler beim Setzen des UpdateSuccessStaus auf Necessary für Update {0} in der DB {1}", yUpdateId.ToString(), yDBUniqueName));
			}
		}
		/// <summary>
		/// Setzt in einer einzelnen Datenbank den Status des ausgewaehlten Update auf Error
		/// </summary>
		/// <param name="yUpdateId">ID des auszuführenden Update</param>
		/// <param name="yDBUniqueName">zu aktualisierende Datenbank</param>
		public void SetUpdateAsErrorInDB(Guid yUpdateId, string yDBUniqueName, Guid ySessionId)
		{
			if(this.CheckSessionRightsPerformUpdate(ySessionId))
			{
				if( !this._updateManager.SetUpdateAsErrorInDB(yUpdateId, yDBUniqueName) )
					DebugLog.WriteLine(String.Format("UpdatePerformingManagmentService: Fehler beim setzen des UpdateSuccessStaus auf Necessary für update {0} in der DB {1}", yUpdateId.ToString(),yDBUniqueName));
			}
		}
		/// <summary>
		/// Führt alle im Updatejob als notwendigen Update in yDBUniqueName durch
		/// </summary>
		/// <param name="yDBUniqueName">zu aktualisierende Datenbank</param>
		public void PerformNeededUpdates(string yDBUniqueName, Guid ySessionId)
		{
			if(this.CheckSessionRightsPerformUpdate(ySessionId))
			{
				try
				{
					// The whole run is wrapped so that any exception ends in the log, never at the
					// remote caller.
					UpdateJobPerformResult vResult = this._updateManager.PerformUpdateForDB(yDBUniqueName);
					// NotPerformedBecauseAlreadyRunning is only logged, so a skipped run is not
					// told apart from a finished one in what the caller sees.
					DebugLog.WriteLine("UpdatePerformingManagmentService: {0}, NotPerformedBecauseAlreadyRunning={1}", yDBUniqueName, vResult.NotPerformedBecauseAlreadyRunning );
					// Any status other than OK counts as failure. Both branches only log the
					// collected Messages.
					if(vResult.ResultingStatus != UpdateSuccessStatus.OK)
					{
						DebugLog.WriteLine("UpdatePerformingManagmentService: Fehler beim durchführen der Updates in der DB {0}!\r\nFehlermeldung: \"{1}\"", yDBUniqueName, vResult.Messages);
						//Fehler
					}
					else
					{
						DebugLog.WriteLine("UpdatePerformingManagmentService: Durchführung OK in DB {0}\r\n{1}", yDBUniqueName, vResult.Messages);
						//OK
					}
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine("UpdatePerformingManagmentService: Fehler beim Durchführen der Updates in der DB {0}:\r\n{1}", yDBUniqueName, new ExceptionInfo(ex));
				}
			}
		}

		public Guid[] GetKnownUpdateIDs(Guid ySessionId)
		{
			// The empty array is the fallback, so callers never receive null from this method.
			Guid[] vUpdateIDArray = new Guid[] {};
			if(this.CheckSessionRightsReadUpdateInfos(ySessionId))
			{
				vUpdateIDArray = this._updateManager.DataManager.GetUpdateIDs();
			}
			return vUpdateIDArray;
		}

		/// <summary>
		/// This method has no right check of its own. It relies on GetNeededUpdateInfosInDB, which
		/// yields nothing for a session without rights.
		/// </summary>
		public Guid[] GetNeededUpdateIDsInDB(string yDBUniqueName, Guid ySessionId)
		{
			Guid[] vUpdateIDArray = new Guid[] {};
			ArrayList vUpdateIDList = new ArrayList();


			foreach(UpdateInfo vCurrentUpdateInfo in this.GetNeededUpdateInfosInDB(yDBUniqueName, ySessionId))
			{
				// Removes repeated IDs while keeping the order of first appearance. For example,
				// infos with IDs A, B, A give the result [A, B]. Contains scans the whole list
				// each time.
				if(!vUpdateIDList.Contains(vCurrentUpdateInfo.UpdateId))
					vUpdateIDList.Add(vCurrentUpdateInfo.UpdateId);				
			}

			//Ausgabeformat generieren
			if(vUpdateIDList.Count>0)
			{
				vUpdateIDArray = new Guid[vUpdateIDList.Count];
				vUpdateIDList.CopyTo(vUpdateIDArray);
			}
			return vUpdateIDArray;
		}

		public UpdateInfo GetUpdateInfo(Guid yUpdateId, Guid ySessionId)
		{
			UpdateInfo vReturnUpdateInfo = null;
			// Unlike the array methods, this returns null both for missing rights and for whatever
			// DataManager returns for an unknown ID.
			if(this.CheckSessionRightsReadUpdateInfos(ySessionId))
			{
				vReturnUpdateInfo = this._updateManager.DataManager.GetUpdateInfo(yUpdateId);
			}			
			return vReturnUpdateInfo;

		}

		public UpdateInfo[] GetKnownUpdateInfos(Guid ySessionId)
		{
			UpdateInfo[] vKnownUpdateInfos = new UpdateInfo[] {};
			ArrayList vReturnUpdateInfoList = new ArrayList();
			if(this.CheckSessionRightsReadUpdateInfos(ySessionId))
			{
				// Copies every UpdateInfo that DataManager enumerates. The array is only allocated
				// when at least one entry exists.
				foreach(UpdateInfo vCurrentUpdateInfo in this._updateManager.DataManager)
				{
					vReturnUpdateInfoList.Add(vCurrentUpdateInfo);
				}

				if(vReturnUpdateInfoList.Count>0)
				{
					vKnownUpdateInfos = new UpdateInfo[vReturnUpdateInfoList.Count];
					vReturnUpdateInfoList.CopyTo(vKnownUpdateInfos);
				}
			}
			return vKnownUpdateInfos;
		}

		public UpdateInfo[] GetNeededUpdateInfosInDB(string yDBUniqueName, Guid ySessionId)
		{
			UpdateInfo[] vNeededUpdateInfos = new UpdateInfo[] {};
			ArrayList vReturnUpdateInfoList = new ArrayList();
			if(this.CheckSessionRightsReadUpdateInfos(ySessionId))
			{				
				//foreach Info die Adresse der DB entsprechend mit der in der UpdateInfo gespeicherten vergleichen
				foreach(UpdateInfo vCurrentUpdateInfo in this._updateManager.DataManager)
				{	
					// An update is included when StringHelpers.IndexOf returns a non-negative
					// index for the database name within the update's Success data. A negative
					// result skips it.
					if (StringHelpers.IndexOf(yDBUniqueName,vCurrentUpdateInfo.Success,true,"DbUniqueName")>=0)
						// Update ist notwendig
						vReturnUpdateInfoList.Add(vCurrentUpdateInfo);						
					
				}
			}

			//Ausgabeformat generieren
			if(vReturnUpdateInfoList.Count>0)
			{
				vNeededUpdateInfos = new UpdateInfo[vReturnUpdateInfoList.Count];
				vReturnUpdateInfoList.CopyTo(vNeededUpdateInfos);
			}
			return vNeededUpdateInfos;
		}

		/// <summary>
		/// Performing updates and reading update infos are granted to the same sessions, because
		/// both checks call IsSessionOfSystemMandant.
		/// </summary>
		public bool CheckSessionRightsPerformUpdate(Guid ySessionId)
		{
			return this._sessionManager.IsSessionOfSystemMandant(ySessionId);
		}

		public bool CheckSessionRightsReadUpdateInfos(Guid ySessionId)
		{
			return this._sessionManager.IsSessionOfSystemMandant(ySessionId);
		}

		public string[] GetShortAssemblyNamesInUpdatePool(Guid ySessionID)
		{
			if(CheckSessionRightsReadUpdateInfos(ySessionID))
			{
				// The pool is reached through PxyUpdatePoolManager; without rights the caller gets
				// an empty array instead of an error.
				return this._updateManager.PxyUpdatePoolManager.GetAssemblyNamesInPool();
			}
			return new string[] {};
		}

		public Type[] GetSuitableTypes(Guid ySessionID, Type ySearchedType, params string[] yAssemblyNames)
		{
			if(CheckSessionRightsReadUpdateInfos(ySessionID))
			{
				// yAssemblyNames is forwarded unchanged, and both boolean options are passed as
				// false.
				return this._updateManager.PxyUpdatePoolManager.GetSuitableTypesInAssembly(ySearchedType, false, false, yAssemblyNames);
			}
			return new Type[] {};
		}

		/// <summary>
		/// Returns true without a session check, so a caller learns only that the call itself went
		/// through.
		/// </summary>
		public bool CheckConnection()
		{
			return true;
		}
		#endregion 
	}
}
