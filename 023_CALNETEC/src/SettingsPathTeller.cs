namespace CALNETEC {
namespace Infos {

#region using

using System;
using System.Data;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.SQL;
using CALNETEC.Infos.Store.Remoting;

#endregion using

/// <summary>
/// Infos Settings Pathteller class
/// </summary>
[Serializable()]
public class SettingsPathTeller : PathTeller {

	#region static fields

	/// <summary>
	/// Settings identifier
	/// </summary>
	private static InfoNodePath _settingsAbsolute = new InfoNodePath(@"\\Settings");

	/// <summary>
	/// relative path for users
	/// </summary>
	private static InfoNodePath _usersRelative = new InfoNodePath(@"\Users");

	/// <summary>
	/// relative path for workstations
	/// </summary>
	private static InfoNodePath _workstationsRelative = new InfoNodePath(@"\Workstations");

	/// <summary>
	/// relative path for defaults
	/// </summary>
	private static InfoNodePath _defaultRelative = new InfoNodePath(@"\Default");

	/// <summary>
	/// relative path for common
	/// </summary>
	private static InfoNodePath _commonRelative = new InfoNodePath(@"\Common");

	/// <summary>
	/// Debug log channel
	/// </summary>
	private static DebugLog.LogChannel _pathTellerChannel = DebugLog.LogChannel.GetLogChannel("PathTeller");

	#endregion static fields

	#region fields

	/// <summary>
	/// Hashtable (Guid --> string) for Workstation directory
	/// </summary>
	private System.Collections.Hashtable _htWorkstationDirectoryNameByID = new System.Collections.Hashtable();

	/// <summary>
	/// Hashtable (Guid --> string) for user directory
	/// </summary>
	private System.Collections.Hashtable _htUserDirectoryNameByID = new System.Collections.Hashtable();

	#endregion fields

	#region constructors

	/// <summary>
	/// internal constructor.
	/// sets the default paths.
	/// </summary>
	internal SettingsPathTeller() {
		//scope init
		PathPrefix = _settingsAbsolute + _commonRelative;
		// The common scope has no enumeration root.
		PathEnumerationPrefix = new InfoNodePath(string.Empty);
		DefaultPathPrefix = _settingsAbsolute + _commonRelative;
	}


	/// <summary>
	/// Spezieller Konstruktor. Legt die Infopfade fest.
	/// Neuen Benutzernamen falls dieser noch nicht vorhanden ist.
	/// </summary>
	/// <param name="yInfos">Infoverwaltung</param>
	/// <param name="ySessionId">InfosServer Sitzung / Mandant</param>
	/// <param name="yUser">UserData</param>
	internal SettingsPathTeller(IInfoStore yInfos, Guid ySessionId, UserData yUser) : this() {
		// This is set before the lookup so the level-1 name is the user ID even if resolution
		// throws below.
		_pathTellerLevel1Name = yUser.ID.ToString();
		string lUserName = GetUserDirectoryName(ySessionId, yUser, yInfos);
		// An empty name means every retry failed. The constructor throws rather than leave
		// PathPrefix pointing at the common scope.
		if (lUserName == string.Empty) {
			throw new CouldNotExamineUserSpecificNamespaceException(yUser);
		}
		PathPrefix = _settingsAbsolute + _usersRelative + new InfoNodePath(lUserName) + _commonRelative;
		PathEnumerationPrefix = _settingsAbsolute + _usersRelative;
		DefaultPathPrefix = _settingsAbsolute + _usersRelative + _defaultRelative + _commonRelative;
	}


	/// <summary>
	/// Spezieller Konstruktor. Legt die Infopfade fest.
	/// Neuen Benutzernamen falls dieser noch nicht vorhanden ist.
	/// Neuen Workstationname falls dieser noch nicht vorhanden ist.
	/// </summary>
	/// <param name="yInfos">Infoverwaltung</param>
	/// <param name="ySessionId">InfosServer Sitzung / Mandant</param>
	/// <param name="yUser">UserData</param>
	/// <param name="yWorkstation">Workstationdata</param>
	internal SettingsPathTeller(IInfoStore yInfos, Guid ySessionId, UserData yUser, WorkstationInfo yWorkstation) : this() {
		_pathTellerLevel1Name = yUser.ID.ToString();
		_pathTellerLevel2Name = yWorkstation.ID.ToString();
		string lUserName = GetUserDirectoryName(ySessionId, yUser, yInfos);
		if (lUserName == string.Empty) {
			throw new CouldNotExamineUserSpecificNamespaceException(yUser);
		}
		// The workstation index lives under the resolved user folder, so the user name must be
		// resolved first.
		string lWSName = GetWorkstationDirectoryName(ySessionId, _settingsAbsolute + _usersRelative + new InfoNodePath(lUserName) +
			_workstationsRelative, yWorkstation, yInfos);
		if (lWSName == string.Empty) {
			throw new CouldNotExamineWorkstationSpecificNamespaceException(yWorkstation);
		}
		PathPrefix = _settingsAbsolute + _usersRelative + new InfoNodePath(lUserName) + _workstationsRelative + new InfoNodePath(lWSName);
		PathEnumerationPrefix = _settingsAbsolute + _usersRelative + new InfoNodePath(lUserName) + _workstationsRelative;
		// The default for a workstation scope is the default user's default workstation.
		DefaultPathPrefix = _settingsAbsolute + _usersRelative + _defaultRelative + _workstationsRelative + _defaultRelative;
	}

	#endregion constructors

	#region properties

	/// <summary>
	/// Gets the type of this path teller
	/// </summary>
	public override string PathTellerType {
		get {
			return "Settings";
		}
	}

	#endregion properties

	#region methods

	#region GetUserDirectoryName methods

	/// <summary>
	/// getting "user directory name" form the database
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yUser">userdata needed for user directory name detection</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>user directory name</returns>
	private string GetUserDirectoryName(Guid ySessionId, UserData yUser, IInfoStore yInfoStore) {
		string lUserDirectoryName = string.Empty;
		//try a few times
		for (int i = 0; i <= 3; ++i) {
			ExceptionListener lListener = new ExceptionListener("GetUserDirectoryName" + i.ToString());
			//get the user directory name with a hashtable in front
			lUserDirectoryName = InternGetUserDirectoryName(ySessionId, yUser, lListener, yInfoStore);
			//if no exception and no error, exit
			if (lListener.LastExceptionInfo == null && lUserDirectoryName != string.Empty) {
				break;
			}
			//set back...
			lUserDirectoryName = string.Empty;
			//...and wait a little bit
			System.Threading.Thread.Sleep(100);
		}
		return lUserDirectoryName;
	}

	/// <summary>
	/// get the user directory name
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yUser">userdata needed for user directory name detection</param>
	/// <param name="yListener">exception listener</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>user directory name or empty string if operation fails</returns>
	private string InternGetUserDirectoryName(Guid ySessionId, UserData yUser, ExceptionListener yListener, IInfoStore yInfoStore) {
		//get user directory name from hash table if contained already...
		string lUserDirectoryName = _htUserDirectoryNameByID[yUser.ID] as string;
		// Only successful non-empty names are cached, so a failed attempt is looked up again on
		// the next try instead of being cached as empty.
		if (lUserDirectoryName == null || lUserDirectoryName == string.Empty) {
			ExceptionListener lListener = yListener.NewSubListener("InternGetUserDirectoryName");
			//...if not, look it up
			lUserDirectoryName = LookForUserDirectoryName(yUser, lListener, yInfoStore);
			//if error, return empty string to signal problem.
			if (lListener.LastExceptionInfo != null) {
				lUserDirectoryName = string.Empty;
			} else if (lUserDirectoryName == string.Empty) {
				//nothing found, create new user directory name
				lUserDirectoryName = CreateNewUserDirectoryName(ySessionId, yUser, lListener, yInfoStore);
				//if error, return empty string to signal problem.
				if (lListener.LastExceptionInfo != null) {
					lUserDirectoryName = string.Empty;
				}
			}
			//if result ok, store it in hashtable
			if (lUserDirectoryName != string.Empty) {
				_htUserDirectoryNameByID[yUser.ID] = lUserDirectoryName;
			}
		}
		return lUserDirectoryName;
	}

	/// <summary>
	/// load user index
	/// </summary>
	/// <param name="yListener">exception listener</param>
	/// <param name="yTransactionProvider">transaction context</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>settings collection with users</returns>
	private InfoSettingsCollection LoadUserIndex(ExceptionListener yListener, TransactionProvider yTransactionProvider, IInfoStore yInfoStore) {
		ExceptionListener lListener = yListener.NewSubListener("LoadUserIndex");
		//preare "empty" object
		InfoSettingsCollection lEmptyObject = new InfoSettingsCollection();
		//prepare return value
		InfoSettingsCollection lUserIndex = yInfoStore.GetInfo(_settingsAbsolute + _usersRelative, lEmptyObject, lListener, yTransactionProvider);
		//if error, return empty object
		if (lListener.LastExceptionInfo != null) {
			// When the read fails, the empty collection is returned instead of null, so callers
			// can always index into the result. Callers still tell failure apart by the listener.
			lUserIndex = lEmptyObject;
		}
		return lUserIndex;
	}

	/// <summary>
	/// check if there is a user directory name stored.
	/// The database will be searched for a properly name.
	/// Call this method in a safe context, because it does search for the user name and _htUserDirectoryNameByID must be updated
	/// all time. Locking will be provided by SQL transaction level "readcommitted". (TransactionProvider.TransactionIsolationLevel = TransactionIsolationLevel.ReadCommitted)
	/// </summary>
	/// <param name="yUser">User data</param>
	/// <param name="yListener">exception listener</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>Directory name of user or empty string if none found</returns>
	private string LookForUserDirectoryName(UserData yUser, ExceptionListener yListener, IInfoStore yInfoStore) {
		SqlWorkerLookForUserDirectoryName lWorker = new SqlWorkerLookForUserDirectoryName(yUser, yInfoStore, yInfoStore.TransactionManager, this);
		if (lWorker.DoWork(yListener)) {
			return lWorker.WorkerReturnWert;
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// check if there is a user directory name stored.
	/// The database will be searched for a properly name.
	/// </summary>
	/// <param name="yUser">User data</param>
	/// <param name="yTransactionProvider">transaction context</param>
	/// <param name="yListener">exception listener</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>Directory name of user or empty string if none found</returns>
	private string LookForUserDirectoryName(UserData yUser, TransactionProvider yTransactionProvider, ExceptionListener yListener, IInfoStore yInfoStore) {
		string lDirName = string.Empty;
		ExceptionListener lListener = yListener.NewSubListener("LookForUserDirectoryName");
		ExceptionListener lInternListener = new ExceptionListener("InternLookForUserDirectoryName");
		//look for the user dir name
		try {
			InfoSettingsCollection lUserIndex = LoadUserIndex(lInternListener, yTransactionProvider, yInfoStore);
			if (lInternListener.LastExceptionInfo == null) {
				//get the dir name for the user
				string lUserID = yUser.ID.ToString();
				// The lookup key is the ID's string form, matching the key that
				// CreateNewUserDirectoryName adds. Any value that is not a string counts as not
				// found.
				object lUserIndexObject = lUserIndex[lUserID, null];
				//if contained, translate it into a string
				if (lUserIndexObject is string) {
					lDirName = (string)lUserIndexObject;
				} else {
					//nothing found...
					lDirName = string.Empty;
				}
			} else {
				//"normal" exceptions can be ignored...
				if (!lInternListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName) &&
					!lInternListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) {
					lListener.AddExceptionInfo(lInternListener.LastExceptionInfo);
				}
				//anyway: return string.empty to signal nothing found
				lDirName = string.Empty;
			}
		} catch (Exception exc) {
			lListener.AddExceptionInfo(new ExceptionInfo(exc));
		}
		return lDirName;
	}

	/// <summary>
	/// create a new user directory name
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yUser">Userdata for user directory name creation</param>
	/// <param name="yListener">exception listener</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>new user directory name</returns>
	private string CreateNewUserDirectoryName(Guid ySessionId, UserData yUser, ExceptionListener yListener, IInfoStore yInfoStore) {
		SqlWorkerCreateNewUserDirectoryName lWorker = new SqlWorkerCreateNewUserDirectoryName(ySessionId, yUser, yInfoStore, yInfoStore.TransactionManager, this);
		if (lWorker.DoWork(yListener)) {
			return lWorker.WorkerReturnWert;
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// create a new user directory name
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yUser">Userdata for user directory name creation</param>
	/// <param name="yTransactionProvider">transaction context</param>
	/// <param name="yListener">exception listener</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>new user directory name</returns>
	private string CreateNewUserDirectoryName(Guid ySessionId, UserData yUser, TransactionProvider yTransactionProvider, ExceptionListener yListener, IInfoStore yInfoStore) {
		string lNewUserName = string.Empty;
		ExceptionListener lInternListener = new ExceptionListener("LoadUserIndex");
		try {
			//get index
			InfoSettingsCollection lUserIndex = LoadUserIndex(lInternListener, yTransactionProvider, yInfoStore);
			//if everything went well or we have exceptions of known type -> no problem (should not happen: really no valid index)
			if ((lInternListener.LastExceptionInfo == null) || (lInternListener.ContainsExceptionInfosForExceptionTypes(new Type[] { typeof(InfoNodeNoContentException), typeof(InfoNodeNotFoundException) }))) {
				bool lFituAllOK = false;
				bool lNewUser = false;
				bool lUserIsTheSame = false;
				string lSearchUser = yUser.Name.Trim();
				while (!lFituAllOK) {
					bool lFound = false;
					//search the hashtable for the user name...
					foreach (System.Collections.DictionaryEntry lKVPair in lUserIndex.Table) {
						//get the current value as string...
						if ((lKVPair.Value is string) && (((string)lKVPair.Value).ToUpper().Equals(lSearchUser.ToUpper()))) {
							lFound = true;
							//...if the guid is the same as wanted -> ok, take this user
							if ((lKVPair.Key is Guid) && ((Guid)(lKVPair.Key)).Equals(yUser.ID)) {
								lNewUserName = (string)lKVPair.Value;
								lUserIsTheSame = true;
								break;
							} else {
								DebugLog.WriteLine(_pathTellerChannel, "SettingsPathTeller: CreateNewUser: User " + lSearchUser + " gefunden, jedoch falsche ID.");
								//...if not, propose another user name...
								lSearchUser += ".1";
								break;
							}
						}
					}
					if (!lFound) {
						//ok, user is not in the list -> create a new one
						lNewUser = true;
						lFituAllOK = true;
					}
					if (lUserIsTheSame) {
						lFituAllOK = true;
					}
					if (!lFituAllOK) {
						DebugLog.WriteLine(_pathTellerChannel, "SettingsPathTeller: CreateNewUser: Probiere User " + lSearchUser + "...");
					}
				}
				// Only a name not yet present is added and written back. If the loop stopped on a
				// matching entry, the result stays empty and no write is made.
				if (lNewUser) {
					//insert new key->value
					lUserIndex.Add(yUser.ID.ToString(), lSearchUser);
					lNewUserName = lSearchUser;
					//store in info storage
					yInfoStore.SetInfo(_settingsAbsolute + _usersRelative, lUserIndex, ySessionId, yListener, yTransactionProvider);
				} else {
					lNewUserName = string.Empty;
				}
			} else {
				yListener.AddExceptionInfo(lInternListener.LastExceptionInfo);
			}
		} catch (Exception exc) {
			yListener.AddExceptionInfo(new ExceptionInfo(exc));
		}
		return lNewUserName;
	}

	#endregion GetUserDirectoryName methods

	#region GetWorkstationDirectoryName methods

	/// <summary>
	/// getting "Workstation directory name" form the database
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yWorkstationsPath">root path of current user for workstation directory name detection</param>
	/// <param name="yWorkstation">Workstationdata needed for Workstation directory name detection</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>Workstation directory name</returns>
	private string GetWorkstationDirectoryName(Guid ySessionId, InfoNodePath yWorkstationsPath, WorkstationInfo yWorkstation, IInfoStore yInfoStore) {
		string lWorkstationDirectoryName = string.Empty;
		//try a few times
		for (int i = 0; i <= 3; ++i) {
			ExceptionListener lListener = new ExceptionListener("GetWorkstationDirectoryName" + i.ToString());
			//get the Workstation directory name with a hashtable in front
			lWorkstationDirectoryName = InternGetWorkstationDirectoryName(ySessionId, yWorkstationsPath, yWorkstation, lListener, yInfoStore);
			//if no exception and no error, exit
			if (lListener.LastExceptionInfo == null && lWorkstationDirectoryName != string.Empty) {
				break;
			}
			//set back...
			lWorkstationDirectoryName = string.Empty;
			//...and wait a little bit
			System.Threading.Thread.Sleep(100);
		}
		return lWorkstationDirectoryName;
	}

	/// <summary>
	/// get the Workstation directory name
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yWorkstationsPath">root path of current user for workstation directory name detection</param>
	/// <param name="yWorkstation">Workstationdata needed for Workstation directory name detection</param>
	/// <param name="yListener">exception listener</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>Workstation directory name or empty string if operation fails</returns>
	private string InternGetWorkstationDirectoryName(Guid ySessionId, InfoNodePath yWorkstationsPath, WorkstationInfo yWorkstation, ExceptionListener yListener, IInfoStore yInfoStore) {
		//get Workstation directory name from hash table if contained already...
		string lWorkstationDirectoryName = _htWorkstationDirectoryNameByID[yWorkstation.ID] as string;
		// Only successful non-empty names are cached, so a failed attempt is looked up again on
		// the next try.
		if (lWorkstationDirectoryName == null || lWorkstationDirectoryName == string.Empty) {
			ExceptionListener lListener = yListener.NewSubListener("InternGetWorkstationDirectoryName");
			//...if not, look it up
			lWorkstationDirectoryName = LookForWorkstationDirectoryName(yWorkstationsPath, yWorkstation, lListener, yInfoStore);
			//if error, return empty string to signal problem.
			if (lListener.LastExceptionInfo != null) {
				lWorkstationDirectoryName = string.Empty;
			} else if (lWorkstationDirectoryName == string.Empty) {
				//nothing found, create new Workstation directory name
				lWorkstationDirectoryName = CreateNewWorkstationDirectoryName(ySessionId, yWorkstationsPath, yWorkstation, lListener, yInfoStore);
				//if error, return empty string to signal problem.
				if (lListener.LastExceptionInfo != null) {
					lWorkstationDirectoryName = string.Empty;
				}
			}
			//if result ok, store it in hashtable
			if (lWorkstationDirectoryName != string.Empty) {
				// The cache is keyed by workstation ID alone, not by user. A later request for the
				// same workstation under another user's path in this instance reuses the name
				// cached here.
				_htWorkstationDirectoryNameByID[yWorkstation.ID] = lWorkstationDirectoryName;
			}
		}
		return lWorkstationDirectoryName;
	}

	/// <summary>
	/// load Workstation index
	/// </summary>
	/// <param name="yWorkStationsPath">path to workstation infos</param>
	/// <param name="yListener">exception listener</param>
	/// <param name="yTransactionProvider">transaction context</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>settings collection with workstations</returns>
	private InfoSettingsCollection LoadWorkstationIndex(InfoNodePath yWorkStationsPath, ExceptionListener yListener, TransactionProvider yTransactionProvider, IInfoStore yInfoStore) {
		ExceptionListener lListener = yListener.NewSubListener("LoadWorkstationIndex");
		//preare "empty" object
		InfoSettingsCollection lEmptyObject = new InfoSettingsCollection();
		//prepare return value
		InfoSettingsCollection lWorkstationIndex = yInfoStore.GetInfo(yWorkStationsPath, lEmptyObject, lListener, yTransactionProvider);
		//if error, return empty object
		if (lListener.LastExceptionInfo != null) {
			// When the read fails, the empty collection is returned instead of null, so callers
			// can always index into the result.
			lWorkstationIndex = lEmptyObject;
		}
		return lWorkstationIndex;
	}

	/// <summary>
	/// check if there is a workstation directory name stored.
	/// The database will be searched for a properly name.
	/// Call this method in a safe context, because it does search for the user name and _htWorkstationDirectoryNameByID must be updated
	/// all time. Locking will be provided by SQL transaction level "readcommitted". (TransactionProvider.TransactionIsolationLevel = TransactionIsolationLevel.ReadCommitted)
	/// </summary>
	/// <param name="yWorkstationsPath">path to Workstation infos</param>
	/// <param name="yWorkstation">Workstation data</param>
	/// <param name="yListener">exception listener</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>Directory name of Workstation or empty string if none found</returns>
	private string LookForWorkstationDirectoryName(InfoNodePath yWorkstationsPath, WorkstationInfo yWorkstation, ExceptionListener yListener, IInfoStore yInfoStore) {
		SqlWorkerLookForWorkstationDirectoryName lWorker = new SqlWorkerLookForWorkstationDirectoryName(yWorkstationsPath, yWorkstation, yInfoStore, yInfoStore.TransactionManager, this);
		if (lWorker.DoWork(yListener)) {
			return lWorker.WorkerReturnWert;
		} else {
			return "";
		}
	}

	/// <summary>
	/// check if there is a workstation directory name stored.
	/// The database will be searched for a properly name.
	/// </summary>
	/// <param name="yWorkstationsPath">path to Workstation infos</param>
	/// <param name="yWorkstation">Workstation data</param>
	/// <param name="yTransactionProvider">transaction context</param>
	/// <param name="yListener">exception listener</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>Directory name of Workstation or empty string if none found</returns>
	private string LookForWorkstationDirectoryName(InfoNodePath yWorkstationsPath, WorkstationInfo yWorkstation, TransactionProvider yTransactionProvider, ExceptionListener yListener, IInfoStore yInfoStore) {
		string lDirName = string.Empty;
		ExceptionListener lListener = yListener.NewSubListener("LookForWorkstationDirectoryName");
		ExceptionListener lInternListener = new ExceptionListener("InternLookForWorkstationDirectoryName");
		//look for the Workstation dir name
		try {
			InfoSettingsCollection lWorkstationIndex = LoadWorkstationIndex(yWorkstationsPath, lInternListener, yTransactionProvider, yInfoStore);
			if (lInternListener.LastExceptionInfo == null) {
				//get the dir name for the Workstation
				string lWorkstationID = yWorkstation.ID.ToString();
				object lWorkstationIndexObject = lWorkstationIndex[lWorkstationID, null];
				//if contained, translate it into a string
				if (lWorkstationIndexObject is string) {
					lDirName = (string)lWorkstationIndexObject;
				} else {
					//nothing found...
					lDirName = string.Empty;
				}
			} else {
				//"normal" exceptions can be ignored...
				if (!lInternListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName) &&
					!lInternListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) {
					lListener.AddExceptionInfo(lInternListener.LastExceptionInfo);
				}
				//anyway: return string.empty to signal nothing found
				lDirName = string.Empty;
			}
		} catch (Exception exc) {
			yListener.NewSubListener("LookForWorkstationDirectoryName").AddExceptionInfo(new ExceptionInfo(exc));
		}
		return lDirName;
	}

	/// <summary>
	/// create a new Workstation directory name
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yWorkstationsPath">Path to Workstation index</param>
	/// <param name="yWorkstation">Workstationdata for Workstation directory name creation</param>
	/// <param name="yListener">exception listener</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>new Workstation directory name</returns>
	private string CreateNewWorkstationDirectoryName(Guid ySessionId, InfoNodePath yWorkstationsPath, WorkstationInfo yWorkstation, ExceptionListener yListener, IInfoStore yInfoStore) {
		SqlWorkerCreateNewWorkstationDirectoryName lWorker = new SqlWorkerCreateNewWorkstationDirectoryName(ySessionId, yWorkstationsPath, yWorkstation, yInfoStore, yInfoStore.TransactionManager, this);
		if (lWorker.DoWork(yListener)) {
			return lWorker.WorkerReturnWert;
		} else {
			return "";
		}
	}

	/// <summary>
	/// create a new Workstation directory name
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yWorkstationsPath">Path to Workstation index</param>
	/// <param name="yWorkstation">Workstationdata for Workstation directory name creation</param>
	/// <param name="yTransactionProvider">transaction context</param>
	/// <param name="yListener">exception listener</param>
	/// <param name="yInfoStore">Remoting object for info1 server</param>
	/// <returns>new Workstation directory name</returns>
	private string CreateNewWorkstationDirectoryName(Guid ySessionId, InfoNodePath yWorkstationsPath, WorkstationInfo yWorkstation, TransactionProvider yTransactionProvider, ExceptionListener yListener, IInfoStore yInfoStore) {
		string lNewWorkstationName = string.Empty;
		ExceptionListener lInternListener = new ExceptionListener("LoadWorkstationIndex");
		try {
			//get index
			InfoSettingsCollection lWorkstationIndex = LoadWorkstationIndex(yWorkstationsPath, lInternListener, yTransactionProvider, yInfoStore);
			//if everything went well or we have exceptions of known type -> no problem (should not happen: really no valid index)
			if ((lInternListener.LastExceptionInfo == null) || (lInternListener.ContainsExceptionInfosForExceptionTypes(new Type[] { typeof(InfoNodeNoContentException), typeof(InfoNodeNotFoundException) }))) {
				bool lRunning = false;
				int lCount = 0;
				string lSearchWorkstation = string.Empty;
				while (!lRunning) {
					string lCountString = lCount.ToString();
					if (lCount == 0) {
						lCountString = string.Empty;
					}
					// The first try uses the trimmed workstation name with no number. Later tries
					// append 1, 2, 3 and so on. For example, if "PC" and "PC1" are taken, the
					// result is "PC2".
					lSearchWorkstation = yWorkstation.Name.Trim() + lCountString;
					object lWorkstationObject = null;
					//search the hashtable for the Workstation name...
					foreach (System.Collections.DictionaryEntry lKVPair in lWorkstationIndex.Table) {
						//get the current value as string...
						if ((lKVPair.Value is string) && (((string)lKVPair.Value).ToUpper().Equals(lSearchWorkstation.ToUpper()))) {
							lWorkstationObject = lKVPair.Value;
							break;
						}
					}
					if (lWorkstationObject != null) {
						//name already in use -> propose another Workstation name...
						lCount++;
					} else {
						//...otherwise take this one
						lRunning = true;
					}
					if (!lRunning) {
						DebugLog.WriteLine(_pathTellerChannel, "SettingsPathTeller: CreateNewWorkstationDirectoryName: Probiere WSDirName " + lSearchWorkstation + "...");
					}
				}
				//insert new key->value
				lWorkstationIndex.Add(yWorkstation.ID.ToString(), lSearchWorkstation);
				lNewWorkstationName = lSearchWorkstation;
				//store in info storage
				yInfoStore.SetInfo(yWorkstationsPath, lWorkstationIndex, ySessionId, yListener, yTransactionProvider);
			} else {
				yListener.AddExceptionInfo(lInternListener.LastExceptionInfo);
			}
		} catch (Exception exc) {
			yListener.NewSubListener("CreateNewWorkstationDirectoryName").AddExceptionInfo(new ExceptionInfo(exc));
		}
		return lNewWorkstationName;
	}

	#endregion GetWorkstationDirectoryName methods

	#endregion methods

	#region worker static class implementations

	#region SqlWorkerCreateNewWorkstationDirectoryName

	/// <summary>
	/// SqlWorker implementation for SqlWorkerCreateNewWorkstationDirectoryName
	/// </summary>
	private class SqlWorkerCreateNewWorkstationDirectoryName : SqlWorkerBase {

		#region fields

		/// <summary>
		/// Session Id
		/// </summary>
		private Guid _ySessionId;

		/// <summary>
		/// Path to Workstations
		/// </summary>
		private InfoNodePath _yWorkstationsPath;

		/// <summary>
		/// Workstationdata for Workstation directory name creation
		/// </summary>
		private WorkstationInfo _yWorkstation;

		/// <summary>
		/// InfoStore object
		/// </summary>
		private IInfoStore _yInfoStore;

		/// <summary>
		/// worker return value
		/// </summary>
		private string _workerReturnWert;

		/// <summary>
		/// parent SettingsPathTeller
		/// </summary>
		private SettingsPathTeller _parentManager;
		#endregion fields

		#region constructor

		/// <summary>
		/// SqlWorkerCreateNewWorkstationDirectoryName constructor
		/// </summary>
		/// <param name="yySessionId">current database session</param>
		/// <param name="yyWorkstationsPath">Path to infos</param>
		/// <param name="yyWorkstation">workstation object for name detection</param>
		/// <param name="yyInfoStore">InfoStore object</param>
		/// <param name="yTMan">TransactionManager</param>
		/// <param name="yParentManager">parent SettingsPathTeller</param>
		public SqlWorkerCreateNewWorkstationDirectoryName(Guid yySessionId, InfoNodePath yyWorkstationsPath, WorkstationInfo yyWorkstation, IInfoStore yyInfoStore, TransactionManager yTMan, SettingsPathTeller yParentManager) : base (yTMan) {
			_ySessionId = yySessionId;
			_yWorkstationsPath = yyWorkstationsPath;
			_yWorkstation = yyWorkstation;
			_yInfoStore = yyInfoStore;
			_parentManager = yParentManager;
		}

		#endregion constructor

		#region properties

		/// <summary>
		/// overrides SqlWorkerBase.IsoationLevelToTake (needed for transaction service)
		/// </summary>
		public override System.Data.IsolationLevel IsolationLevelToTake {
			get {
				// Serializable isolation covers the read of the index and its write-back in one
				// transaction. Two sessions then cannot both pick the same free name and overwrite
				// each other's index entry.
				return IsolationLevel.Serializable;
			}
		}

		/// <summary>
		/// public accessor for worker return value
		/// </summary>
		public string WorkerReturnWert {
			get {
				return _workerReturnWert;
			}
		}

		#endregion properties

		#region methods

		/// <summary>
		/// overrides SqlWorkerBase.DoWork (needed for transaction service)
		/// </summary>
		/// <param name="yTProvider">transaction context</param>
		/// <param name="yListener">exception listener</param>
		/// <returns>true if successful</returns>
		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener) {
			ExceptionListener lListener = yListener.NewSubListener("SqlWorkerCreateNewWorkstationDirectoryName");
			_workerReturnWert = _parentManager.CreateNewWorkstationDirectoryName(_ySessionId, _yWorkstationsPath, _yWorkstation, yTProvider, lListener, _yInfoStore);
			// Success means no exception was recorded on this worker's sub-listener, whatever name
			// was returned.
			return !lListener.HasCatchedExceptions;
		}

		#endregion methods
	}

	#endregion SqlWorkerCreateNewWorkstationDirectoryName

	#region SqlWorkerLookForWorkstationDirectoryName

	/// <summary>
	/// SqlWorker implementation for SqlWorkerLookForWorkstationDirectoryName
	/// </summary>
	private class SqlWorkerLookForWorkstationDirectoryName : SqlWorkerBase {

		#region fields

		/// <summary>
		/// Path to Workstations
		/// </summary>
		private InfoNodePath _yWorkstationsPath;

		/// <summary>
		/// Workstationdata for Workstation directory name creation
		/// </summary>
		private WorkstationInfo _yWorkstation;

		/// <summary>
		/// InfoStore object
		/// </summary>
		private IInfoStore _yInfoStore;

		/// <summary>
		/// worker return value
		/// </summary>
		private string _workerReturnWert;

		/// <summary>
		/// parent SettingsPathTeller
		/// </summary>
		private SettingsPathTeller _parentManager;
		#endregion fields

		#region constructor

		/// <summary>
		/// SqlWorkerLookForWorkstationDirectoryName constructor
		/// </summary>
		/// <param name="yyWorkstationsPath">Path to infos</param>
		/// <param name="yyWorkstation">workstation object for name detection</param>
		/// <param name="yyInfoStore">InfoStore object</param>
		/// <param name="yTMan">TransactionManager</param>
		/// <param name="yParentManager">parent SettingsPathTeller</param>
		public SqlWorkerLookForWorkstationDirectoryName(InfoNodePath yyWorkstationsPath, WorkstationInfo yyWorkstation, IInfoStore yyInfoStore, TransactionManager yTMan, SettingsPathTeller yParentManager) : base (yTMan) {
			_yWorkstationsPath = yyWorkstationsPath;
			_yWorkstation = yyWorkstation;
			_yInfoStore = yyInfoStore;
			_parentManager = yParentManager;
		}

		#endregion constructor

		#region properties

		/// <summary>
		/// overrides SqlWorkerBase.IsoationLevelToTake (needed for transaction service)
		/// </summary>
		public override System.Data.IsolationLevel IsolationLevelToTake {
			get {
				// A plain lookup only reads the index, so read-committed isolation is enough here.
				return IsolationLevel.ReadCommitted;
			}
		}

		/// <summary>
		/// public accessor for worker return value
		/// </summary>
		public string WorkerReturnWert
		{
			get {
				return _workerReturnWert;
			}
		}

		#endregion properties

		#region methods

		/// <summary>
		/// overrides SqlWorkerBase.DoWork (needed for transaction service)
		/// </summary>
		/// <param name="yTProvider">transaction context</param>
		/// <param name="yListener">exception listener</param>
		/// <returns>true if successful</returns>
		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener) {
			ExceptionListener lListener = yListener.NewSubListener("SqlWorkerLookForWorkstationDirectoryName");
			_workerReturnWert = _parentManager.LookForWorkstationDirectoryName(_yWorkstationsPath, _yWorkstation, yTProvider, lListener, _yInfoStore);
			return !lListener.HasCatchedExceptions;
		}

		#endregion methods
	}

	#endregion SqlWorkerLookForWorkstationDirectoryName

	#region SqlWorkerCreateNewUserDirectoryName

	/// <summary>
	/// SqlWorker implementation for SqlWorkerCreateNewUserDirectoryName
	/// </summary>
	private class SqlWorkerCreateNewUserDirectoryName : SqlWorkerBase {
		#region fields

		/// <summary>
		/// Session Id
		/// </summary>
		private Guid _ySessionId;

		/// <summary>
		/// User for user directory name creation
		/// </summary>
		private UserData _yUser;

		/// <summary>
		/// InfoStore object
		/// </summary>
		private IInfoStore _yInfoStore;

		/// <summary>
		/// worker return value
		/// </summary>
		private string _workerReturnWert;

		/// <summary>
		/// parent SettingsPathTeller
		/// </summary>
		private SettingsPathTeller _parentManager;
		#endregion fields

		#region constructor

		/// <summary>
		/// SqlWorkerCreateNewUserDirectoryName constructor
		/// </summary>
		/// <param name="yySessionId">current database session</param>
		/// <param name="yyUser">user object for name detection</param>
		/// <param name="yyInfoStore">InfoStore object</param>
		/// <param name="yTMan">TransactionManager</param>
		/// <param name="yParentManager">parent SettingsPathTeller</param>
		public SqlWorkerCreateNewUserDirectoryName(Guid yySessionId, UserData yyUser, IInfoStore yyInfoStore, TransactionManager yTMan, SettingsPathTeller yParentManager) : base (yTMan) {
			_ySessionId = yySessionId;
			_yUser = yyUser;
			_yInfoStore = yyInfoStore;
			_parentManager = yParentManager;
		}

		#endregion constructor

		#region properties

		/// <summary>
		/// overrides SqlWorkerBase.IsoationLevelToTake (needed for transaction service)
		/// </summary>
		public override System.Data.IsolationLevel IsolationLevelToTake {
			get {
				// Serializable isolation covers the user index read and write-back in one
				// transaction, so concurrent creations cannot pick the same name.
				return IsolationLevel.Serializable;
			}
		}

		/// <summary>
		/// public accessor for worker return value
		/// </summary>
		public string WorkerReturnWert {
			get {
				return _workerReturnWert;
			}
		}

		#endregion properties

		#region methods

		/// <summary>
		/// overrides SqlWorkerBase.DoWork (needed for transaction service)
		/// </summary>
		/// <param name="yTProvider">transaction context</param>
		/// <param name="yListener">exception listener</param>
		/// <returns>true if successful</returns>
		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener) {
			ExceptionListener lListener = yListener.NewSubListener("SqlWorkerCreateNewUserDirectoryName");
			_workerReturnWert = _parentManager.CreateNewUserDirectoryName(_ySessionId, _yUser, yTProvider, lListener, _yInfoStore);
			return !lListener.HasCatchedExceptions;
		}

		#endregion methods
	}

	#endregion SqlWorkerCreateNewUserDirectoryName

	#region SqlWorkerLookForUserDirectoryName

	/// <summary>
	/// SqlWorker implementation for SqlWorkerLookForUserDirectoryName
	/// </summary>
	private class SqlWorkerLookForUserDirectoryName : SqlWorkerBase {

		#region fields

		/// <summary>
		/// User for user directory name creation
		/// </summary>
		private UserData _yUser;

		/// <summary>
		/// InfoStore object
		/// </summary>
		private IInfoStore _yInfoStore;

		/// <summary>
		/// worker return value
		/// </summary>
		private string _workerReturnWert;

		/// <summary>
		/// parent SettingsPathTeller
		/// </summary>
		private SettingsPathTeller _parentManager;
		#endregion fields

		#region constructor

		/// <summary>
		/// SqlWorkerLookForUserDirectoryName constructor
		/// </summary>
		/// <param name="yyUser">user object for name detection</param>
		/// <param name="yyInfoStore">InfoStore object</param>
		/// <param name="yTMan">TransactionManager</param>
		/// <param name="yParentManager">parent SettingsPathTeller</param>
		public SqlWorkerLookForUserDirectoryName(UserData yyUser, IInfoStore yyInfoStore, TransactionManager yTMan, SettingsPathTeller yParentManager) : base (yTMan) {
			_yUser = yyUser;
			_yInfoStore = yyInfoStore;
			_parentManager = yParentManager;
		}

		#endregion constructor

		#region properties

		/// <summary>
		/// override SqlWorkerBase.IsoationLevelToTake (needed for transaction service)
		/// </summary>
		public override System.Data.IsolationLevel IsolationLevelToTake {
			get {
				// A plain lookup only reads the index, so read-committed isolation is enough here.
				return IsolationLevel.ReadCommitted;
			}
		}

		/// <summary>
		/// public accessor for worker return value
		/// </summary>
		public string WorkerReturnWert {
			get {
				return _workerReturnWert;
			}
		}

		#endregion properties

		#region methods

		/// <summary>
		/// overrides SqlWorkerBase.DoWork (needed for transaction service)
		/// </summary>
		/// <param name="yTProvider">transaction context</param>
		/// <param name="yListener">exception listener</param>
		/// <returns>true if successful</returns>
		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener) {
			ExceptionListener lListener = yListener.NewSubListener("SqlWorkerLookForUserDirectoryName");
			_workerReturnWert = _parentManager.LookForUserDirectoryName(_yUser, yTProvider, lListener, _yInfoStore);
			return !lListener.HasCatchedExceptions;
		}

		#endregion methods
	}

	#endregion SqlWorkerLookForUserDirectoryName
	#endregion worker static class implementations
}
}
}
