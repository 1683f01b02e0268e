/*
 * Keeps an in-memory cache of update definitions read from a main SQL Server database, together
 * with each update's success status in every work database, and answers lookups from it. Public
 * readers take the shared lock and read through UpdateBuffer, which reloads the whole cache when
 * the main-list flag is dirty. ReloadUpdateCache first loads the definitions in a read-committed
 * transaction, then reads the status list of each known work database and records a dirty flag per
 * database. Writers (SetUpdateDefinition, SetUpdateStatus) call Init first, write in a
 * serializable transaction, and patch the cache only after the SQL calls report success; status
 * changes are also logged to the main database in a separate transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Update.Shared;


namespace CALNETEC.Update.Data
{
    /// <summary>
    /// UpdateDataManager
    /// </summary>
    public class UpdateDataManager : MarshalByRefObject, IEnumerable, IUpdateInfoCollectionProvider
    {
        /// <summary>
        /// Static channel for the definition, status and reload messages of this class, shared by
        /// all instances.
        /// </summary>
        private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel ("UpdateDataManager");

        /// <summary>
        /// Connection to the main database, which holds the update definitions and receives the
        /// status log entries; work databases are reached through _dbcManager instead.
        /// </summary>
        private SqlServerConnectionData _mainDbConnectionData = null;

        /// <summary>
        /// Cached definitions in the order the loader returned them; ReloadUpdateCache replaces the
        /// list as a whole, and the two ...ToCache methods patch it in place. Every member except
        /// GetEnumerator reads it with the lock held.
        /// </summary>
        private List<UpdateInfo> _alUpdateBuffer = new List<UpdateInfo>();

        /// <summary>
        /// Gibt an, ob der Cache ungültig ist und neu geladen werden muß.
        /// </summary>
        private HashtableEx<string, bool> _htexCacheDirtyByDBUN = new HashtableEx<string, bool> ();



        /// <summary>
        /// Performs the SQL reads and writes; each call here receives a transaction, and its
        /// boolean result plus the listener state decide commit or rollback.
        /// </summary>
        private UpdateDataManagerSql myManagerSql = new UpdateDataManagerSql ();
        
        /// <summary>
        /// Maps a database unique name to its connection data and lists all names, which
        /// ReloadUpdateCache walks; a null connection result is treated here as an unknown
        /// database.
        /// </summary>
        private INamedDBConnectionManager _dbcManager = null;
        
        /// <summary>
        /// Wird für den threadsicheren Zugriff auf diesen UpdateDataManager verwendet
        /// </summary>
        private object lockObjectForThreadSafety = new object ();
        
        /// <summary>
        /// Only stores both references; no database is contacted until Init or a first read.
        /// </summary>
        public UpdateDataManager (SqlServerConnectionData yMainDbConnectionData, INamedDBConnectionManager yNDBCManager)
        {
            _mainDbConnectionData = yMainDbConnectionData;
            _dbcManager = yNDBCManager;
        }

        /// <summary>
        /// Checks the main database structure on every call, then reloads the entire cache, not
        /// just one database's statuses, when the flag for the given name is set or missing.
        /// Passing the empty string tests only the definition list.
        /// </summary>
        public void Init (string yDBUniqueName)
        {
            lock (lockObjectForThreadSafety)
            {
                UpdateManagerStructureChecker.CheckDatabaseStructureMainDB (_mainDbConnectionData);
                if (CacheDirty (yDBUniqueName))
                {
                    ReloadUpdateCache ();
                }
            }
        }

        /// <summary>
        /// A name that was never recorded counts as dirty, so right after construction or after a
        /// reload that skipped the work databases, any name reports true. Example: a reload read
        /// work DB "A" but failed on "B", so CacheDirty("A") is false and CacheDirty("B") is true.
        /// </summary>
        internal bool CacheDirty (string yDBUNiqueName)
        {
            if (_alUpdateBuffer == null) return true;
            if (!_htexCacheDirtyByDBUN.ContainsKey (yDBUNiqueName)) return true;
            
            return _htexCacheDirtyByDBUN [yDBUNiqueName];
        }

        /// <summary>
        /// Reload-on-read accessor; after a reload the "" flag is false, so repeated reads inside
        /// one loop do not reload again. It takes no lock itself, which is why callers read it
        /// inside the lock.
        /// </summary>
        private List<UpdateInfo> UpdateBuffer
        {
            get
            {
                if ((_alUpdateBuffer == null) || (CacheDirty ("")))
                {
                    ReloadUpdateCache ();
                }
                return _alUpdateBuffer;
            }
        }

        /// <summary>
        /// Returns an empty array, not null, when nothing is cached; otherwise the ids in cache
        /// order.
        /// </summary>
        public Guid[] GetUpdateIDs()
        {
            Guid[] aResult = new Guid[0];

            lock (lockObjectForThreadSafety)
            {
                if (UpdateBuffer.Count > 0)
                {
                    aResult = new Guid [UpdateBuffer.Count];
                    for (int i = 0; i < UpdateBuffer.Count; ++i)
                    {
                        UpdateInfo ui = this.UpdateBuffer [i];
                        aResult [i] = ui.UpdateId;
                    }
                }
            }

            return aResult;
        }

        /// <summary>
        /// Linear scan keeping the update with the highest FolgeNr for the module; on equal FolgeNr
        /// the first in cache order wins because the comparison is strict. Returns null when the
        /// module has no update.
        /// </summary>
        public UpdateInfo GetUpdateInfoOfLatestUpdateOfModul (Guid yModulId)
        {
            UpdateInfo resultUpdateInfo = null;

            lock (lockObjectForThreadSafety)
            {
                int iMaxFolgeNr = Int32.MinValue;

                foreach (UpdateInfo aUpdateInfo in UpdateBuffer)
                {
                    if ((aUpdateInfo.ModulId == yModulId) && (aUpdateInfo.FolgeNr > iMaxFolgeNr))
                    {
                        resultUpdateInfo = aUpdateInfo;
                        iMaxFolgeNr = aUpdateInfo.FolgeNr;
                    }
                }
            }

            return resultUpdateInfo;
        }

        /// <summary>
        /// Selects updates of one module for one alias, compared with StringHelpers.EqualsCI, whose
        /// FolgeNr is at most yMaxFolgeNr inclusive; with FolgeNr 1, 3 and 5 and yMaxFolgeNr 3 the
        /// result holds 1 and 3. An empty collection comes back when nothing matches.
        /// </summary>
        public UpdateInfoCollection GetUpdateInfosByModulIdOrderByFolgeNrAscending (Guid yModulId, int yMaxFolgeNr, string yAliasName)
        {
            UpdateInfoCollection updateCollection = new UpdateInfoCollection ();

            lock (lockObjectForThreadSafety)
            {
                ArrayList alResultUpdateInfos = new ArrayList ();

                foreach (UpdateInfo aUpdateInfo in UpdateBuffer)
                {
                    if ((aUpdateInfo.ModulId == yModulId) && (StringHelpers.EqualsCI (aUpdateInfo.Alias, yAliasName)) && (aUpdateInfo.FolgeNr <= yMaxFolgeNr))
                    {
                        alResultUpdateInfos.Add (aUpdateInfo);
                    }
                }

                if (alResultUpdateInfos.Count > 0)
                {
                    // The comparer is built from the filtered list itself; sorting is skipped when
                    // that list is empty.
                    alResultUpdateInfos.Sort (new UpdateInfoKeepModulIdOrderAndSortByFolgeNrComparer (alResultUpdateInfos));
                    updateCollection.AddRange (alResultUpdateInfos);
                }
            }
            
            return updateCollection;
        }

        /// <summary>
        /// Unlike the per-module query, alias matching here is by prefix, and an empty update alias
        /// matches any requested alias. Every decision is written to a StringWriter and logged once
        /// at the end.
        /// </summary>
        public UpdateInfoCollection GetUpdateInfosForAssemblies (string yAliasName, params string [] yAssemblyShortNames)
        {
			UpdateInfoCollection updateCollection = new UpdateInfoCollection ();
			Hashtable htAssembliesToUse = new Hashtable ();

			foreach (string aAssemblyShortName in yAssemblyShortNames)
			{
				// Upper-cased names are used only as hashtable keys, so duplicates and case
				// differences collapse; the update's assembly name is upper-cased the same way
				// before the lookup.
				htAssembliesToUse [aAssemblyShortName.ToUpper ()] = null;
			}

			using (StringWriter sw = new StringWriter ())
           {
				lock (lockObjectForThreadSafety)
				{
					sw.WriteLine ("Liste der Assemblies für die die Updates ermittelt werden:\r\n\"{0}\"", CommaSeparated.GetList (yAssemblyShortNames));

					ArrayList alResultUpdateInfos = new ArrayList ();
	
					foreach (UpdateInfo aUpdateInfo in UpdateBuffer)
					{
						// Example: update alias "PROD" matches the requested "prod_east" because
						// "PROD_EAST" starts with "PROD", but it does not match "test".
						if ((aUpdateInfo.Alias == "") || (yAliasName.ToUpper ().StartsWith (aUpdateInfo.Alias.ToUpper ())))
						{
							string sAssemblyName = aUpdateInfo.AssemblyName.ToUpper ();
							if (htAssembliesToUse.ContainsKey (sAssemblyName))
							{
								sw.WriteLine ("Update {0}[{1}] für Alias \"{2}\" passt auf Alias \"{3}\" aus Assembly \"{4}\": Gilt, da Update in der Liste der Assemblies vorkommt!", aUpdateInfo.Name, aUpdateInfo.UpdateId, aUpdateInfo.Alias, yAliasName, sAssemblyName);
								alResultUpdateInfos.Add (aUpdateInfo);
							}
							else
							{
								sw.WriteLine ("Update {0}[{1}] für Alias \"{2}\" passt auf zwar Alias \"{3}\" aus Assembly \"{4}\", diese Assembly kommt jedoch nicht in der Liset vor.", aUpdateInfo.Name, aUpdateInfo.UpdateId, aUpdateInfo.Alias, yAliasName, sAssemblyName);
							}
						}
						else
						{
							sw.WriteLine ("Update {0}[{1}]: Gilt nur für Alias \"{2}\", Alias \"{3}\" ist gefordert.", aUpdateInfo.Name, aUpdateInfo.UpdateId, aUpdateInfo.Alias, yAliasName);
						}
					}

					if (alResultUpdateInfos.Count > 0)
					{
						alResultUpdateInfos.Sort (new UpdateInfoKeepModulIdOrderAndSortByFolgeNrComparer (alResultUpdateInfos));
						updateCollection.AddRange (alResultUpdateInfos);
					}
				}

				// Written after the lock is released, so logging does not hold up other callers.
				DebugLog.WriteLine ("*****Meldungen beim Ermitteln der benötigten Updates:\r\n{0}", sw.ToString ());
			}

			return updateCollection;
        }

        /// <summary>
        /// First update with a matching id in cache order, or null; it reads UpdateBuffer and can
        /// therefore trigger a reload itself.
        /// </summary>
        public UpdateInfo GetUpdateInfo(Guid yUpdateId)
        {
            UpdateInfo result = null;

            lock (lockObjectForThreadSafety)
            {
				foreach (UpdateInfo aUpdateInfo in UpdateBuffer)
				{
					if (aUpdateInfo.UpdateId == yUpdateId)
					{
						result = aUpdateInfo;
						break;
					}
				}
            }

            return result;
        }

        /// <summary>
        /// Compares the given definition with the cached one, ignoring success data, and writes it
        /// to the main database only when it is new or differs; an unchanged definition returns
        /// true without touching the database. The lock is reentrant, so the nested Init and
        /// GetUpdateInfo calls, which lock again, do not block.
        /// </summary>
        public bool SetUpdateDefinition (UpdateInfo yUpdateInfo, ExceptionListener yListener)
        {
            bool success = false;

            lock (lockObjectForThreadSafety)
            {
                Init ("");

                UpdateInfo infoFromDB = GetUpdateInfo (yUpdateInfo.UpdateId);

                if ((infoFromDB == null) || (!infoFromDB.EqualsWithoutSuccess (yUpdateInfo)))
                {
                    DebugLog.WriteLine (_logChannel, @"Das Update {0}({1}) muß in der Datenbank aktualisiert werden, da inzwischen verändert.", yUpdateInfo.Name, yUpdateInfo.UpdateId);

                    // Errors of this write go to a sub-listener of the caller's listener; the
                    // boolean result, not an exception, tells the caller whether the write worked.
                    ExceptionListener myListener = yListener.NewSubListener ("SetUpdateDefinition");

                    try
                    {
                        SerializableTProvider transaction = new SerializableTProvider (_mainDbConnectionData, IsolationLevel.Serializable);

                        try
                        {
                            // The definition row and then its dependencies are written in the same
                            // serializable transaction, so a failure in either step rolls back
                            // both.
                            if ((myManagerSql.SetUpdateDefinition (yUpdateInfo.UpdateId, yUpdateInfo.ModulId, yUpdateInfo.FolgeNr, yUpdateInfo.Name, yUpdateInfo.AssemblyName, yUpdateInfo.ClassName, yUpdateInfo.Alias, transaction, myListener)) && (!myListener.HasCatchedExceptions))  // callByRef
                            {
                                // Flattens the dependency list into an id array in enumeration
                                // order; the index starts at -1 because it is incremented before
                                // each use.
                                Guid [] aNeededUpdateIds = new Guid [yUpdateInfo.Dependencies.Count];
                                int iNeededUpdateId = -1;
                                foreach (UpdateDependencyInfo aDependency in yUpdateInfo.Dependencies)
                                {
                                    ++iNeededUpdateId;
                                    aNeededUpdateIds [iNeededUpdateId] = aDependency.NeededUpdateId;
                                }

                                if ((myManagerSql.SetUpdateDependenciesOfUpdate (yUpdateInfo.UpdateId, aNeededUpdateIds, transaction, myListener)) && (!myListener.HasCatchedExceptions))                   // callByRef
                                {
                                    // The cache is patched only when both SQL steps succeeded and
                                    // the listener stayed clean; otherwise the cache keeps the old
                                    // definition.
                                    SetUpdateDefinitionAndDependenciesToCache (yUpdateInfo);
                                    success = true;
                                }
                            }
                        }
                        catch(Exception e)
                        {
                            myListener.AddExceptionInfo (new ExceptionInfo(e));
                            success = false;
                        }

                        if (success)
                        {
                            transaction.Commit();
                        }
                        else
                        {
                            transaction.Rollback();
                        }
                    }
                    catch (Exception aLocalException)
                    {
                        // Reached when creating the transaction, Commit or Rollback throws; the
                        // result is then false.
                        myListener.AddExceptionInfo (new ExceptionInfo (aLocalException));
                        success = false;
                    }

                    if (myListener.HasCatchedExceptions)
                    {
                        DebugLog.WriteLine (_logChannel, "Fehler:\r\n{0}", myListener);
                    }
                }
                else
                {
                    DebugLog.WriteLine (_logChannel, @"Das Update {0}({1}) war unverändert in der Datenbank vorhanden.", yUpdateInfo.Name, yUpdateInfo.UpdateId);
                    success = true;
                }
            }
    
            return success;
        }

        /// <summary>
        /// Shorthand for SetUpdateStatus with Necessary, so the transition rules there decide
        /// whether anything is written.
        /// </summary>
        public bool SetUpdateAsInDBNeeded (Guid yUpdateId, string yDBUniqueName)
        {
            return SetUpdateStatus (yUpdateId, yDBUniqueName, UpdateSuccessStatus.Necessary);
        }

        /// <summary>
        /// Writes one update's status into a work database, patches the cached status and then logs
        /// the change in the main database. Returns true only when the work-database write
        /// succeeded; it returns false when the rules below skip the write, when the name has no
        /// connection data, or when the SQL call fails.
        /// </summary>
        public bool SetUpdateStatus (Guid yUpdateId, string yDBUniqueName, UpdateSuccessStatus yStatus)
        {
            DebugLog.WriteLine (_logChannel, "UpdateDataManager: Setze Status von Update " + yUpdateId.ToString () + " in DB " + yDBUniqueName + " auf " + yStatus.ToString () + ".");

           bool success = false;

            lock (lockObjectForThreadSafety)
            {
                // Reloads the whole cache if this database's status list is dirty or was never
                // read, so the old status read below is current.
                Init (yDBUniqueName);

                bool willSet = false;
                UpdateInfo aUpdateInfo = GetUpdateInfo (yUpdateId);
                // An update missing from the cache is always written; its cache entry stays
                // untouched because SetUpdateStatusToCache finds nothing.
                if (aUpdateInfo == null)
                {
                    willSet = true;
                }
                else
                {
                    UpdateSuccessStatus yOldStatus = UpdateSuccessStatus.Unknown;
                    // A null entry, meaning no status recorded for this database, counts as
                    // Unknown.
                    UpdateSuccessInfo curInfo = aUpdateInfo.Success [yDBUniqueName];
                    if (curInfo != null)
                    {
                        yOldStatus = curInfo.Status;
                    }

                    // Transition rules: Unknown is never written, Error and OK always are, and
                    // Necessary only replaces an earlier Error. Example: old OK plus new Necessary
                    // writes nothing and returns false; old Error plus new Necessary writes
                    // Necessary.
                    switch (yStatus)
                    {
                        case UpdateSuccessStatus.Unknown:
                        willSet = false;
                        break;
                        
                        case UpdateSuccessStatus.Error:
                        willSet = true;
                        break;

                        case UpdateSuccessStatus.OK:
                        willSet = true;
                        break;

                        case UpdateSuccessStatus.Necessary:
                        if (yOldStatus == UpdateSuccessStatus.Error) 
                        {
                            willSet = true;
                        }
                        else
                        {
                            willSet = false;
                        }
                        break;

                        default:
                        willSet = true;
                        break;
                    }
                }

                SqlServerConnectionData aConnectionData = _dbcManager.GetDBConnectionData(yDBUniqueName);

                if ((aConnectionData != null) && (willSet))
                {
                    
                    SQLCErrorLevel qeel;
                    // Ensures the work database has the status structure before writing to it.
                    UpdateManagerStructureChecker.CheckDatabaseStructureWorkDB(yDBUniqueName, _dbcManager, out qeel);


                    ExceptionListener myListener = new ExceptionListener("SetUpdateStatus");
                    SerializableTProvider transaction = new SerializableTProvider (aConnectionData, IsolationLevel.Serializable);
                    
                    // The status write and the cache patch happen before Commit; the transaction
                    // is rolled back when the SQL call returns false or recorded an exception.
                    if ((myManagerSql.SetUpdateStatusDB (yUpdateId, yStatus, transaction, myListener) && !myListener.HasCatchedExceptions))  // callByRef
                    {
                        // Cache aktualisieren
                        SetUpdateStatusToCache (yUpdateId, yDBUniqueName, yStatus);
                        success = true;
                    }

                    if (success)
                    {
                        transaction.Commit();

                        // The log entry goes to the main database in its own transaction after the
                        // work database has committed; a logging failure is only written to the
                        // debug log and leaves the result true.
                        bool logSuccess = false;
                        SerializableTProvider transactionL = new SerializableTProvider (_mainDbConnectionData, IsolationLevel.Serializable);
                        try
                        {
                            myManagerSql.LogUpdateStatus (yUpdateId, yDBUniqueName, yStatus, transactionL);
                            logSuccess = true;
                        }
                        catch (Exception ex)
                        {
                            logSuccess = false;
                            DebugLog.WriteLine (_logChannel, "UpdateDataManager: Fehler beim Eintragen des Logs:\r\n{0}", new ExceptionInfo (ex));
                        }
                        
                        if (logSuccess)
                        {
                            transactionL.Commit();
                        }
                        else
                        {
                            transactionL.Rollback();
                        }
                    }
                    else
                    {
                        transaction.Rollback ();
                    }
                }
            }
    
            return success;
        }

        /// <summary>
        /// True when the main server lists at least one database name.
        /// </summary>
        public bool CheckServerConnection ()
        {
            string [] databaseNames = UpdateManagerStructureChecker.GetDatabaseNames (this._mainDbConnectionData);

            return (databaseNames.Length > 0);
        }

        /// <summary>
        /// The same test for a work database; an unknown name yields false without contacting a
        /// server.
        /// </summary>
        public bool CheckServerConnection (string yDBUniqueName)
        {
            SqlServerConnectionData aConnectionData = _dbcManager.GetDBConnectionData(yDBUniqueName);

            if (aConnectionData != null)
            {
                string [] aDBNames = UpdateManagerStructureChecker.GetDatabaseNames (aConnectionData);

                return (aDBNames.Length > 0);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Empties the buffer and removes every dirty flag; because missing flags count as dirty,
        /// the next read or Init reloads everything.
        /// </summary>
        private void ClearCache ()
        {
            _alUpdateBuffer = new List<UpdateInfo> ();
            _htexCacheDirtyByDBUN.Clear();
        }

        /// <summary>
        /// An update whose id is already present is replaced by the given object; otherwise the
        /// given object is added.
        /// </summary>
        private void SetUpdateDefinitionAndDependenciesToCache (UpdateInfo yInfo)
        {
            // Matches by UpdateId only; the cached object is replaced rather than merged, so its
            // success data become those of the given object.
            int iIndex = _alUpdateBuffer.FindIndex (delegate (UpdateInfo aInfo) { return aInfo.UpdateId == yInfo.UpdateId; });
            if (iIndex >= 0)
            {
                _alUpdateBuffer [iIndex] = yInfo;
            }
            else
            {
                _alUpdateBuffer.Add (yInfo);
            }
        }

        /// <summary>
        /// Stamps the status with the local time of the call; does nothing when the update is not
        /// cached.
        /// </summary>
        private void SetUpdateStatusToCache (Guid yUpdateId, string yDBUniqueName, UpdateSuccessStatus yStatus)
        {
            UpdateInfo info = GetUpdateInfo (yUpdateId);
            if (info != null)
            {
                info.Success.SetUpdateSuccessInDB (yDBUniqueName, DateTime.Now, yStatus);
            }
        }

        /// <summary>
        /// Rebuilds the cache in two phases: the definition list from the main database, then the
        /// success statuses of every known work database. Callers usually hold the lock already,
        /// and the nested lock is reentrant.
        /// </summary>
        private void ReloadUpdateCache ()
        {
            lock (lockObjectForThreadSafety)
            {
                DateTime dt = DateTime.Now;

                // Clearing the flags first means every work database counts as dirty until this
                // reload records it again.
                _htexCacheDirtyByDBUN.Clear ();

                UpdateManagerStructureChecker.CheckDatabaseStructureMainDB (_mainDbConnectionData);

                ExceptionListener myListener = new ExceptionListener ("ReloadUpdateCache");

                ReadCommittedTProvider transaction = null;
                
                bool commit = false;
                try
                {
                    transaction = new ReadCommittedTProvider(_mainDbConnectionData, IsolationLevel.ReadCommitted);
                    
                    // If loading throws, the buffer keeps its previous contents and the
                    // transaction is rolled back in finally.
                    _alUpdateBuffer = myManagerSql.LoadUpdateMainInfos (transaction, myListener);          // callByRef

                    if (!myListener.HasCatchedExceptions)
                    {
                        commit = true;
                    }
                }
                catch (Exception ex)
                {
                    myListener.AddExceptionInfo (new ExceptionInfo (ex));
                }
                finally
                {
                    if (transaction != null)
                    {
                        if (commit)
                        {
                            transaction.Commit ();
                        }
                        else
                        {
                            transaction.Rollback ();
                        }
                    }
                }

                // The definition list is marked clean even when loading failed, so UpdateBuffer
                // does not retry by itself; a later reload comes only from an Init whose database
                // flag is dirty or missing.
                _htexCacheDirtyByDBUN [""] = false;

                // Statuses are read only when definitions exist and were committed; otherwise no
                // work-database flag is set, so every name stays dirty and the next Init with it
                // reloads again.
                if (_alUpdateBuffer.Count > 0) // Updates müssen nur eingelesen werden, wenn es welche gibt
                {
                    if (commit) // nur wenn Updates-Liste gut eingelesen wurde!
                    {
                        // alle WorkDBs einlesen!

                        string [] aDBUniqueNames = _dbcManager.GetAllDBUniqueNames ();
                        commit = true; // Von vorne!
                        foreach (string aDBUNiqueName in aDBUniqueNames)
                        {
                            DateTime dtLocal = DateTime.Now;
                            
                            ExceptionListener aALocalExcL = myListener.NewSubListener ("LoadSuccessStatusInWorkDB" + aDBUNiqueName);
                            bool aLocalOK = false;
                            try
                            {
                                SQLCErrorLevel qeel;
                                // A database whose structure check reports DataBaseError is
                                // skipped and stays dirty.
                                UpdateManagerStructureChecker.CheckDatabaseStructureWorkDB (aDBUNiqueName, _dbcManager, out qeel);
                                if (qeel != SQLCErrorLevel.DataBaseError)
                                {
                                    SqlServerConnectionData aConnectionData = _dbcManager.GetDBConnectionData(aDBUNiqueName);
                                    ReadCommittedTProvider transaction2 = null;
                                    try
                                    {
                                        transaction2 = new ReadCommittedTProvider(aConnectionData, IsolationLevel.ReadCommitted);
                                    
                                        // The manager itself is handed to the loader; a true
                                        // result with a clean sub-listener commits the read
                                        // transaction, anything else rolls it back.
                                        if ((myManagerSql.LoadSuccessStatus (aDBUNiqueName, transaction2, this, aALocalExcL)) && (!aALocalExcL.HasCatchedExceptions))            // callByRef
                                        {
                                            // Transaction muß erfolgreich beendet sein, sonst werden die Änderungen verworfen!
                                            aLocalOK = true;
                                        }
                                    }
                                    finally
                                    {
                                        if (transaction2 != null)
                                        {
                                            if (aLocalOK)
                                            {
                                                transaction2.Commit ();
                                            }
                                            else
                                            {
                                                transaction2.Rollback ();
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                aALocalExcL.AddExceptionInfo (new ExceptionInfo (ex));
                            }
                            
                            // Each database gets its own flag, true when anything failed, so a
                            // later Init with that name triggers a full reload; with two databases
                            // where only the second fails, the flags end up false and true.
                            _htexCacheDirtyByDBUN [aDBUNiqueName] = !aLocalOK;

                            DebugLog.WriteLine (_logChannel, "UpdateDataManagerSql: Success-Liste der DB {0} in {1} s eingelesen. OK={2}", aDBUNiqueName, DateTime.Now.Subtract (dtLocal).TotalSeconds, aLocalOK);
                        }
                    }
                }

                if (myListener.HasCatchedExceptions)
                {
                    DebugLog.WriteLine (_logChannel, "Fehler beim Laden des UpdateDefinition-Caches:\r\n{0}", myListener);
                }

                DebugLog.WriteLine (_logChannel, "UpdateDataManagerSql: CacheReload nach " + DateTime.Now.Subtract (dt).TotalSeconds.ToString () + "s abgeschlossen.");
            }
        }

        /// <summary>
        /// Enumerates the current buffer directly, without the lock and without a reload, so it
        /// reflects whatever is cached at that moment and is empty before the first load; the List
        /// enumerator throws InvalidOperationException if the list is changed while enumerating.
        /// </summary>
        public IEnumerator GetEnumerator ()
        {
            return this._alUpdateBuffer.GetEnumerator();
        }
    }
}
