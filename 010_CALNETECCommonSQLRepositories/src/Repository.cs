/*
 * Holds a named, ID-identified repository whose settings are kept both as an XML string and as a
 * lazily parsed RepositorySettings object, kept in step through a dirty flag. Path and file
 * operations go through a manipulation object that the settings pick from statically registered
 * providers. CheckPath checks the root directory either by existence alone or by creating and
 * removing a test directory and file. RepositoryCache keeps repositories per transaction-manager
 * ID under one lock, records when each ID was last used, and uses a timer to drop ID tables unused
 * for 30 minutes.
 */
using System;
using System.Data;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Repositories;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace CALNETEC.Common.SQL.Repositories
{
	#region Repository

	[Serializable]
	public class Repository : IIDTaintedObject
	{
		#region Members
		/// <summary>
		/// Set through SetXMLContentDirty; while true, the XML string is stale and the settings
		/// object is the authoritative copy.
		/// </summary>
		private bool _xmlDirty = false;
		private Guid _id = Guid.NewGuid();
		private string _name="";
		private string _xmlContent="";
		private RepositorySettings _settings = null;
		#endregion

		/// <summary>
		/// Registration is idempotent: List.Contains uses Equals, so a provider already present is
		/// not added twice and keeps its place in lookup order.
		/// </summary>
		public static void RegisterManipulationProvider(IRepositoryManipulationProvider yProvider)
		{
			if (!_registeredManipulationProviders.Contains(yProvider))
			{
				_registeredManipulationProviders.Add(yProvider);
			}
		}
		private static List<IRepositoryManipulationProvider> _registeredManipulationProviders = new List<IRepositoryManipulationProvider>();

		/// <summary>
		/// Providers are asked in registration order and the first non-null answer wins; if none
		/// answers, the result is null.
		/// </summary>
		public static RepositoryManipulationBase GetManipulation(RepositoryType yRepoType, RepositorySettings ySettings)
		{
			RepositoryManipulationBase repoManip = null;
			foreach (IRepositoryManipulationProvider provider in _registeredManipulationProviders)
			{
				repoManip = provider.GetManipulation(yRepoType, ySettings);
				if (repoManip != null) break;
			}
			return repoManip;
		}

		/// <summary>
		/// Reading Settings loads each repository's settings lazily, so building the list may parse
		/// XML; a null array throws in foreach.
		/// </summary>
		public static AnnotatedList GetRepositoryListTaggedByID(Repository[] yRepositories)
		{
			AnnotatedList list = new AnnotatedList();
			foreach (Repository repo in yRepositories)
			{
				list.Add(new AnnotatedListItem(repo.Name, repo.Settings.RootPath, repo.ID));
			}
			return list;
		}


		public static AnnotatedList GetRepositoryListTaggedByRepository(Repository[] yRepositories)
		{
			AnnotatedList list = new AnnotatedList();
			foreach (Repository repo in yRepositories)
			{
				list.Add(new AnnotatedListItem(repo.Name, repo.Settings.RootPath, repo));
			}
			return list;
		}



		#region Construction

		public Repository()
		{
			_id = Guid.NewGuid();
			_name = "Unbenannt";
			_xmlContent = "";
		}

		public Repository(Guid yID, string yName, string yXMLContent)
		{
			_id = yID;
			_name = yName;
			_xmlContent = yXMLContent;
			_xmlDirty = false;
			_settings = null;
		}
		#endregion


		#region Properties
		public Guid ID
		{
			get {return _id;}
		}
		
		public string Name
		{
			get {return this._name;}
			set {this._name = value;}
		}

		/// <summary>
		/// Never null after access: EnsureSettingsLoaded creates a default object when none exists
		/// yet.
		/// </summary>
		public RepositorySettings Settings
		{
			get 
			{
				this.EnsureSettingsLoaded();
				return _settings;
			}
		}
		
		/// <summary>
		/// Regenerates only when settings were loaded; for a repository built with the default
		/// constructor and never touched, this stays "".
		/// </summary>
		public string XmlContent 
		{
			get 
			{
				if (_xmlContent == "" || _xmlDirty)
				{
					SaveSettingsToContent();
				}
				return this._xmlContent;
			}
		}

		#endregion

		internal void SetXMLContentDirty()
		{
			this._xmlDirty = true;
		}

		/// <summary>
		/// When content is dirty or empty, the new settings stay at defaults instead of being
		/// filled from stale XML. A parse failure is only logged, leaving the settings object in
		/// place, possibly partly filled.
		/// </summary>
		internal void EnsureSettingsLoaded()
		{
			if (this._settings == null)
			{
				this._settings = new RepositorySettings(this);
				try
				{
					if (this._xmlContent != "" && !this._xmlDirty)
					{
						XmlHelper.FillFromStringAsXmlDocument(_settings,this._xmlContent);
					}
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine("Fehler beim Laden der RepositorySettings:\r\n{0}",new ExceptionInfo(ex));
				}
			}
		}

		/// <summary>
		/// Does nothing while no settings object exists; on a write failure the dirty flag stays
		/// set, so the next XmlContent read tries again.
		/// </summary>
		internal void SaveSettingsToContent()
		{
			try
			{
				if (this._settings !=  null)
				{
					this._xmlContent = XmlHelper.WriteToStringAsXmlDocument(_settings);
					_xmlDirty = false;
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler beim Speichern der RepositorySettings:\r\n{0}",new ExceptionInfo(ex));
			}
		}

		/// <summary>
		/// Only the extension of the item name is used; the name itself does not reach the path.
		/// </summary>
		public string GetRelativeItemPathByName(DateTime yRelevantesDatum, Guid yItemID, string yItemName)
		{
			string extension = Manipulation.PathGetExtension(yItemName);
			return this.GetRelativeItemPath(yRelevantesDatum,yItemID,extension);
		}


		public RepositoryManipulationBase Manipulation
		{
			get
			{
				return Settings.GetManipulation();
			}
		}

		public string GetRelativeItemPath(DateTime yRelevantesDatum, Guid yItemID, string yExtension)
		{
			return Settings.GetRelativeItemPath(yRelevantesDatum,yItemID,yExtension);
		}

		/// <summary>
		/// Runs the check through a worker with its own transaction; true needs both the worker to
		/// report no caught exceptions and the check itself to return true.
		/// </summary>
		public bool CheckPath(TransactionManager yTMan, RepositoryCheckPathMethod yMethod, ExceptionListener yListener)
		{
			SqlWorkerCheckPath worker = new SqlWorkerCheckPath(yMethod,yTMan,this);
			return worker.DoWork(yListener) && worker.WorkerReturnWert == true;
		}

		/// <summary>
		/// Any exception, including the non-rooted case, is recorded on a sub-listener and yields
		/// false rather than propagating.
		/// </summary>
		public bool CheckPath(TransactionManager yTMan, RepositoryCheckPathMethod yMethod, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			bool pathIsOk = false;
			ExceptionListener exListener = yListener.NewSubListener("CheckPath");
			try
			{
				if (!Manipulation.PathIsRooted(Settings.RootPath))
				{
					throw new System.IO.IOException(string.Format("Der Pfad \"{0}\" ist kein Absolutpfad.",Settings.RootPath));
				}

				if (yMethod == RepositoryCheckPathMethod.NurAufExistenz)
				{
					pathIsOk = Manipulation.DirectoryExistsAbsolute(Settings.RootPath,yTProvider, yTMan);
				}
				else if (yMethod == RepositoryCheckPathMethod.VollePruefung)
				{
					// The full check proves write access: ensure the root, create a uniquely named
					// directory and file, write text, delete the file, then remove the directory.
					Manipulation.DirectoryEnsureAbsolute(Settings.RootPath,yTProvider, yTMan);
					string testDirRelative = "Test" + Guid.NewGuid().ToString("D");
					Manipulation.DirectoryEnsure(testDirRelative,yTProvider, yTMan);
					try
					{
						// The GUID in each name keeps parallel checks from colliding with each
						// other or with existing entries.
						string testFileRelative = Manipulation.PathCombine(testDirRelative,"TestFile" + Guid.NewGuid().ToString("D") + Settings.PathExtensionSeparator + "TST");
						Stream stm = Manipulation.FileCreate(testFileRelative,yTProvider, yTMan);
						try
						{
							StreamWriter writer = new StreamWriter(stm);
							writer.Write(RandomName.GetEssay(17388));
							writer.Flush();
						}
						finally
						{
							stm.Close();
						}
						Manipulation.FileDelete(testFileRelative, yTProvider,yTMan);
					}
					finally
					{
						// Removal runs even if file creation or writing threw, so no test
						// directory is left behind; the original exception still reaches the
						// catch.
						Manipulation.DirectoryRemove(testDirRelative,yTProvider, yTMan);
					}
					// Reached only when every step above completed without throwing.
					pathIsOk = true;
				}
			}
			catch (Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			return pathIsOk;
		}

		#region Equals und HashCode überschreiben

		/// <summary>
		/// Identity is the ID alone, matching Equals, so two instances with the same ID collapse in
		/// hashed collections and in the provider-free lookups by Contains.
		/// </summary>
		public override int GetHashCode()
		{
			return this.ID.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			Repository other = obj as Repository;
			if (other == null) return false;
			if (other.ID == this.ID) return true;
			
			return false;
		}
		#endregion

		#region SqlWorker / Provider check Path

		private class SqlWorkerCheckPath : SqlWorkerBase
		{
			private RepositoryCheckPathMethod _yMethod;
			private bool _workerReturnWert;
			private Repository _parentManager;

		
			public SqlWorkerCheckPath(RepositoryCheckPathMethod yyMethod, TransactionManager yTMan, Repository yParentManager)
				:base(yTMan)
			{
				this._parentManager = yParentManager;
				_yMethod = yyMethod;
			}


			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get {return IsolationLevel.ReadCommitted;}
			}

			public bool WorkerReturnWert
			{
				get {return _workerReturnWert;}
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener("SqlWorkerCheckPath");
				// Calls back into the four-argument CheckPath with this worker's transaction
				// provider and stores its answer for the caller to read afterwards.
				this._workerReturnWert = _parentManager.CheckPath(TransactionManager,_yMethod, yTProvider,exListener);
				return !exListener.HasCatchedExceptions;
			}

		}
		#endregion
	}
	#endregion

	#region Repository Cache

	public class RepositoryCache : MarshalByRefObject
	{		   
		#region Members
		/// <summary>
		/// Outer key is the transaction-manager ID, inner key the repository ID; its SyncRoot is
		/// the single lock guarding both tables.
		/// </summary>
		private HashtableEx<Guid,HashtableEx<Guid,Repository>> _htexRepoHashtablesByTMIDs = new HashtableEx<Guid, HashtableEx<Guid, Repository>>();
		private ThreadedTimerEx _cleanupTimer;
		/// <summary>
		/// Last access time per transaction-manager ID, written by GetHashTableOfTM and read by the
		/// cleanup timer.
		/// </summary>
		private Hashtable _htLastUsedByTMIDs = new Hashtable();
		#endregion

		#region Construction
		public RepositoryCache()
		{
			this._cleanupTimer = new ThreadedTimerEx("RepositoryCacheCleanup",600000);
			_cleanupTimer.AutoReset = true;
			this._cleanupTimer.TimerElapsed += new ThreadedTimerElapsedEventHandler(this._cleanupTimer_TimerElapsed);
			this._cleanupTimer.Start();
		}
		#endregion

		#region Public API
		/// <summary>
		/// A lookup for an unknown transaction-manager ID creates an empty table for it and stamps
		/// its last-used time.
		/// </summary>
		public Repository GetCachedRepository(Guid yTransactionManagerID, Guid yRepositoryID)
		{
			lock (this._htexRepoHashtablesByTMIDs.SyncRoot)
			{
				return this.GetHashTableOfTM(yTransactionManagerID)[yRepositoryID];
			}
		}

		public void RemoveFromCache(Guid yTransactionManagerID, Guid yRepositoryID)
		{
			lock (this._htexRepoHashtablesByTMIDs.SyncRoot)
			{
				HashtableEx<Guid, Repository> hashTable = this.GetHashTableOfTM(yTransactionManagerID);
				if (hashTable.ContainsKey(yRepositoryID))
				{
					hashTable.Remove(yRepositoryID);
				}
				// Empty per-manager tables are dropped right away, so an unknown ID passed here
				// leaves no table behind.
				if (hashTable.Count == 0)
				{
					this._htexRepoHashtablesByTMIDs.Remove(yTransactionManagerID);
				}
			}
		}

		public void AddToCache(Guid yTransactionManagerID, Repository yRepo)
		{
			lock (this._htexRepoHashtablesByTMIDs.SyncRoot)
			{
				this.GetHashTableOfTM(yTransactionManagerID)[yRepo.ID] = yRepo;
			}
		}

		public void ClearCache()
		{
			// Like the other public methods, this clears under the SyncRoot lock.
			lock (this._htexRepoHashtablesByTMIDs.SyncRoot)
			{
				this._htLastUsedByTMIDs.Clear();
				foreach (HashtableEx<Guid, Repository> hashTable in this._htexRepoHashtablesByTMIDs.Values)
				{
					hashTable.Clear();
				}
				this._htexRepoHashtablesByTMIDs.Clear();
			}
		}
		#endregion

		#region getHashtableOfTm
		/// <summary>
		/// The nested lock is re-entrant, so callers already holding SyncRoot can call this. Every
		/// access counts as use: for example, a lookup at 10:00 keeps that ID's table past a
		/// cleanup run at 10:25.
		/// </summary>
		private HashtableEx<Guid,Repository> GetHashTableOfTM(Guid yTMID)
		{
			lock (this._htexRepoHashtablesByTMIDs.SyncRoot)
			{
				HashtableEx<Guid, Repository> hashTable = this._htexRepoHashtablesByTMIDs[yTMID];
				if (hashTable == null)
				{
					hashTable = new HashtableEx<Guid, Repository>();
					this._htexRepoHashtablesByTMIDs[yTMID] = hashTable;
				}
				this._htLastUsedByTMIDs[yTMID] = DateTime.Now;
				return hashTable;
			}
		}
		#endregion

		#region clear caches of outdated TM's
		/// <summary>
		/// Removes whole per-manager tables whose last use is older than 30 minutes; removing from
		/// the repository table while iterating the separate last-used table avoids changing the
		/// collection being enumerated.
		/// </summary>
		private void _cleanupTimer_TimerElapsed(object ySender, ThreadedTimerElapsedEventArgs yArgs)
		{
			lock (this._htexRepoHashtablesByTMIDs.SyncRoot)
			{
				DateTime outdatedSince = DateTime.Now.Subtract(TimeSpan.FromMinutes(30));
				foreach( DictionaryEntry entry in this._htLastUsedByTMIDs)
				{
					Guid tMId = (Guid)entry.Key;
					if ( ((DateTime)entry.Value) <  outdatedSince && this._htexRepoHashtablesByTMIDs.ContainsKey(tMId))
					{
						this._htexRepoHashtablesByTMIDs.Remove(tMId);
					}
				}
			}
		}
		#endregion
	}
	#endregion
}
