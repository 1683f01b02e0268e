using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.SQL.FileSpace
{
	/// <summary>
	/// Zusammenfassung für DirectoryManager.
	/// </summary>
	internal class SqlFSDirectoryManager : MarshalByRefWithLifetimeManagement
	{
		/// <summary>
		/// Owning file space; it supplies the TransactionManager for the worker classes, the
		/// FileManager used by HasFiles, the alias checked in GetRootDirectory and the file
		/// deletion used by DeleteDirectoryStructureIntern. It is set to null in Dispose.
		/// </summary>
		private SqlFileSpace _fileSpace;
		/// <summary>
		/// Cached root row, set by InitializeAndCorrectRoot, CreateRoot and a refresh in
		/// GetRootDirectory. Together with _rootDirectoryLoaded it decides whether GetRootDirectory
		/// may answer from memory.
		/// </summary>
		private SqlFSDirectory _rootDirectory;

		/// <summary>
		/// Cache lifetime of the root. Example: root loaded at 10:00; a call at 10:19 uses the
		/// cached object, while a call at 10:21 finds 10:20 earlier than now and reloads.
		/// </summary>
		private TimeSpan _maximumRootDirectoryAge = TimeSpan.FromMinutes(20);
		/// <summary>
		/// Guards only the refresh block inside GetRootDirectory; InitializeAndCorrectRoot,
		/// CreateRoot and the commit handler assign the root fields without taking it.
		/// </summary>
		private object _lockObjectRootDir = new object();
		/// <summary>
		/// DateTime.MinValue makes any age check count the cache as expired;
		/// MyOwnTStateHandlerRootDirectoryDirty writes MinValue back after a commit to force the
		/// next cached read to reload.
		/// </summary>
		private DateTime _rootDirectoryLoaded = DateTime.MinValue;
		/// <summary>
		/// Directory object with no database row, built in InitializeAndCorrectRoot with the root
		/// as parent. Orphan queries attach their results to it, and create, delete, move-target
		/// and repository methods check its ID first and refuse to act on it.
		/// </summary>
		internal SqlFSDirectory _fakedDirectoryVerwaisteDirectories;
		/// <summary>
		/// Fixed ID of the row-less directory; every check for it is a plain Guid comparison made
		/// before any SQL runs.
		/// </summary>
		internal Guid _fakedDirectoryIDVerwaisteDirectories = new Guid("{9EDFBE8A-3349-4274-B0E5-836E7D694EE4}");
		/// <summary>
		/// Timeout in seconds given to SqlCommand.CommandTimeout for most commands built here; it
		/// can be changed through SqlCommandTimeOut and only affects commands created afterwards.
		/// </summary>
		int _sqlCommandTimeOut = 120;

		internal SqlFSDirectoryManager(SqlFileSpace ySqlFileSpace)
		{
			_fileSpace = ySqlFileSpace;
		}

		/// <summary>
		/// Runs the base disposal first, then drops the file space and the cached root so the
		/// manager no longer holds them.
		/// </summary>
		protected override void Dispose(bool yInDispose)
		{
			base.Dispose (yInDispose);
			_fileSpace = null;
			_rootDirectory = null;
		}

		/// <summary>
		/// Entry point that must run before callers rely on the root or on the row-less directory.
		/// The private overload runs inside SqlWorkerInitializeAndCorrectRoot, and errors it
		/// collects are not thrown here; only a root that is still missing afterwards raises an
		/// exception.
		/// </summary>
		internal void InitializeAndCorrectRoot()
		{
			// Listener named after this class's type; it is handed to the worker as the parent of
			// its sub-listener.
			ExceptionListener exL = new ExceptionListener(this.GetType().Name);
			new SqlWorkerInitializeAndCorrectRoot(_fileSpace.TransactionManager, this).DoWork(exL);
			// The private overload sets _rootDirectory to null before it starts, so null here
			// means that both loading and creating the root failed.
			if (this._rootDirectory == null)
			{
				throw new Exception ("SqlFileSpace: Root konnte nicht geladen werden!");
			}
			// Rebuilt on every call, so it always hangs under the root loaded just now, with the
			// root path as its path, DateTime.MinValue as creation date, no write protection and
			// Guid.Empty as default repository.
			this._fakedDirectoryVerwaisteDirectories = new SqlFSDirectory(this._fakedDirectoryIDVerwaisteDirectories, this._rootDirectory, "Lost and Found", SQLFSPath.RootDirectoryPath, DateTime.MinValue, false, Guid.Empty);
		}

		/// <summary>
		/// Worker that runs the private InitializeAndCorrectRoot with the TransactionProvider it
		/// receives and declares Serializable as its isolation level.
		/// </summary>
		private class SqlWorkerInitializeAndCorrectRoot : SqlWorkerBase
		{
			private SqlFSDirectoryManager _parentManager;
			public SqlWorkerInitializeAndCorrectRoot(TransactionManager yTMan, SqlFSDirectoryManager yParentManager) : base(yTMan)
			{
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get
				{
					return IsolationLevel.Serializable;
				}
			}
			/// <summary>
			/// Returns true only when the sub-listener caught nothing; the outcome itself lands in
			/// the manager's root fields, not in the worker.
			/// </summary>
			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener(this.GetType().Name);
				_parentManager.InitializeAndCorrectRoot (yTProvider, exListener);
				return !exListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// Loads every row with a NULL ParentID and keeps the first one the query returns (the
		/// SELECT has no ORDER BY) as root. Each further root hands its children and files over to
		/// the kept root and is then deleted. With no such row, CreateRoot inserts one. Example:
		/// rows A, B and C come back; A becomes root, the children and files of B and then of C are
		/// re-pointed to A, and B and C are deleted. Errors go to a local listener that is passed
		/// to yListener in the finally block.
		/// </summary>
		private void InitializeAndCorrectRoot(TransactionProvider yProvider, ExceptionListener yListener)
		{
			// Reset first, so a run that fails leaves null behind and the public overload throws.
			_rootDirectory = null;
			ExceptionListener exListener = new ExceptionListener("InitializeAndCorrectRoot");
			try
			{
				SqlFSDirectory[] rootDirs = this.InternLoadRootDirectories (yProvider, exListener);
				// Turns load errors into an exception, so neither merging nor creation runs on an
				// incomplete list.
				exListener.ThrowIfHasCatchedExceptions ();
				if (rootDirs.Length > 0)
				{
					this._rootDirectory = rootDirs[0];
					// Starts the twenty-minute cache window for GetRootDirectory.
					this._rootDirectoryLoaded = DateTime.Now;
					//Doppelte, überzählige Root-Dirs umhängen
					for (int i = 1; i < rootDirs.Length; i++)
					{
						SqlFSDirectory doppelRootDir = rootDirs[i];
						// yOnlySubItems is true, so the extra root keeps its own ID; only the
						// ParentID of its children and the DirectoryID of its files move to the
						// kept root.
						TransformDirectoryIDs(doppelRootDir, doppelRootDir.ID, this._rootDirectory.ID, true, yProvider, exListener);
						// Stops before the delete if re-pointing failed, so an extra root is only
						// deleted once nothing refers to it any more.
						exListener.ThrowIfHasCatchedExceptions ();
						// DeleteDirectory compares against GetRootDirectoryID, which now yields
						// the kept root, and it deletes only rows without children or files, which
						// the transform above has ensured.
						DeleteDirectory(doppelRootDir.ID, yProvider, exListener);
					}
				}
				else
				{
					// Runs when no root row exists at all; a false result becomes the exception
					// below and ends up in the listener.
					bool createDone = this.CreateRoot(yProvider, exListener);
					if (!createDone)
					{
						throw new Exception("SqlFileSpace: Root konnte nicht initialisiert werden!");
					}
				}
			}	
			catch(Exception ex)
			{
				exListener.AddExceptionInfo (new ExceptionInfo(ex));
			}
			finally
			{
				exListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			exListener.DebugLogIfCatchedExceptions ();
		}

		/// <summary>
		/// Returns the first row that InternLoadRootDirectories finds, or null when there is none
		/// or loading failed. This overload takes no provider, so the query runs in a transaction
		/// of its own through SqlWorkerInternLoadRootDirectories.
		/// </summary>
		private SqlFSDirectory LoadRootDirectory(ExceptionListener yListener)
		{
			SqlFSDirectory[] rootDirs = this.InternLoadRootDirectories(yListener);
			if (rootDirs.Length > 0)
				return rootDirs[0];
			return null;
		}

		/// <summary>
		/// Same as the overload above, but the query runs inside the caller's transaction.
		/// </summary>
		private SqlFSDirectory LoadRootDirectory(TransactionProvider yProvider, ExceptionListener yListener)
		{
			SqlFSDirectory[] rootDirs = this.InternLoadRootDirectories(yProvider, yListener);
			if (rootDirs.Length > 0)
				return rootDirs[0];
			return null;
		}

		/// <summary>
		/// Runs the root query in its own worker transaction; if the worker reports errors, an
		/// empty array is returned, which callers cannot tell apart from "no root row".
		/// </summary>
		private SqlFSDirectory[] InternLoadRootDirectories(ExceptionListener yListener)
		{
			// The sub-listener carries the name "InitializeRoot" although it wraps the root
			// lookup.
			ExceptionListener exListener = yListener.NewSubListener("InitializeRoot");

			SqlWorkerInternLoadRootDirectories worker = new SqlWorkerInternLoadRootDirectories(_fileSpace.TransactionManager, this);
			if (worker.DoWork(exListener))
			{
				return worker.WorkerReturnWert;
			}
			else
			{
				return new SqlFSDirectory[0];
			}
		
		}

		/// <summary>
		/// Worker that runs the provider overload of InternLoadRootDirectories, declares
		/// Serializable isolation and keeps the array for the caller in WorkerReturnWert.
		/// </summary>
		private class SqlWorkerInternLoadRootDirectories : SqlWorkerBase
		{
			private SqlFSDirectory[] _workerReturnWert;
			private SqlFSDirectoryManager _parentManager;
			public SqlWorkerInternLoadRootDirectories(TransactionManager yTMan, SqlFSDirectoryManager yParentManager) : base(yTMan)
			{
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get
				{
					return IsolationLevel.Serializable;
				}
			}
			public SqlFSDirectory[] WorkerReturnWert
			{
				get
				{
					return _workerReturnWert;
				}
			}
			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener(this.GetType().Name);
				_workerReturnWert = _parentManager.InternLoadRootDirectories (yTProvider, exListener);
				return !exListener.HasCatchedExceptions;
			}
		}
		/// <summary>
		/// Reads every row with a NULL ParentID into directory objects without a parent and with an
		/// empty path. Errors while executing and while reading are caught separately, so rows read
		/// before a failure are still returned; the array is never null, and errors reach
		/// yExListener.
		/// </summary>
		private SqlFSDirectory[] InternLoadRootDirectories(TransactionProvider yProvider, ExceptionListener yExListener)
		{
			//Suchquery starten
			List <SqlFSDirectory> rootDirs = new List<SqlFSDirectory>();
			ExceptionListener exListener = new ExceptionListener("InternLoadRootDirectories");
			try
			{
				SqlCommand selectCommand = new SqlCommand("SELECT ID, Name, CreateDate, WriteProtected, DefaultRepositoryID FROM SqlFSDirectory WHERE ParentID IS NULL");
				yProvider.ApplyToSQLCommand(selectCommand);  //<=Einschalten trotz Transaction-Context !
				selectCommand.CommandTimeout = this._sqlCommandTimeOut;
				SqlDataReader rdr = selectCommand.ExecuteReader();
				try
				{
					try
					{
						//Alle gefundenen, ohne Parent angehängten Directories holen
						while( rdr.Read() ) 
						{
							// Column order follows the SELECT: 0 ID, 1 Name, 2 CreateDate, 3
							// WriteProtected, 4 DefaultRepositoryID. A NULL DefaultRepositoryID
							// makes GetGuid throw, which is caught and recorded.
							SqlFSDirectory newDirectory = new SqlFSDirectory(rdr.GetGuid(0), null, rdr.GetString(1), "", rdr.GetDateTime(2), rdr.GetBoolean(3), rdr.GetGuid(4));
							rootDirs.Add(newDirectory);
						}
					}
					catch(Exception ex)
					{
						exListener.AddExceptionInfo(new ExceptionInfo(ex));
					}
				}
				finally
				{
					// Closes the reader even when reading throws, so the connection from the
					// provider is free for the next command.
					rdr.Close();
				}
			}
			catch(Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				exListener.WriteToRemoteSubListenerIfHasExceptions(yExListener, true);
			}
			return rootDirs.ToArray();
		}

		
			
		/// <summary>
		/// Inserts a new root row with a NULL ParentID, SQLFSPath.RootPrefix as name, the server's
		/// GETDATE() and WriteProtected 1, then reloads it within the same transaction so that the
		/// cached object matches the stored row. Returns true only when a row was inserted, the
		/// reload found a root and yListener holds no errors, including errors that were already in
		/// it before the call.
		/// </summary>
		private bool CreateRoot(TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool erg = false;
			try
			{
					//root anlegen
				Guid rootId = Guid.NewGuid();
				SqlCommand insDir = new SqlCommand("INSERT INTO SqlFSDirectory (ID, ParentID, Name, CreateDate, WriteProtected) VALUES (@ID, NULL, @RootPrefix, GETDATE(), 1)");
				yProvider.ApplyToSQLCommand(insDir);
				insDir.CommandTimeout = this._sqlCommandTimeOut;
				SqlHelpers.AddSqlParameterWithValue(insDir.Parameters, "@ID", rootId);
				SqlHelpers.AddSqlParameterWithValue(insDir.Parameters, "@RootPrefix", SQLFSPath.RootPrefix);
				// Zero affected rows leaves erg false without adding an error.
				if (insDir.ExecuteNonQuery() > 0)
				{
					this._rootDirectory = this.LoadRootDirectory(yProvider, yListener);
					this._rootDirectoryLoaded = DateTime.Now;
					erg = (this._rootDirectory != null);
				}
			}
			catch(Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			// Checks the whole listener, so errors from the reload also force false; they are
			// written to the debug log first.
			if (yListener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(yListener);
				erg = false;
			}
			return erg;
		}

		public Guid GetRootDirectoryID()
		{
			return GetRootDirectoryID(null);
		}

		public Guid GetRootDirectoryID(ExceptionListener yListenerOptional)
		{
            return GetRootDirectoryID(null, yListenerOptional);
		}

        /// <summary>
        /// End of the cached overload chain: the parameterless and listener-only overloads pass
        /// null for the provider and land here. Returns Guid.Empty when no root can be found.
        /// </summary>
        public Guid GetRootDirectoryID(TransactionProvider yTProvider, ExceptionListener yListenerOptional)
        {
            SqlFSDirectory rootDirectory = GetRootDirectory(yTProvider, yListenerOptional);
            if (rootDirectory != null)
            {
                return rootDirectory.ID;
            }
            return Guid.Empty;
        }

        public Guid GetNonCachedRootDirectoryID()
        {
            return GetNonCachedRootDirectoryID(null);
        }

        public Guid GetNonCachedRootDirectoryID(ExceptionListener yListenerOptional)
        {
            return GetNonCachedRootDirectoryID(null, yListenerOptional);
        }

        /// <summary>
        /// Passes yDoPreventCache true, so the root is always read from the database and the cache
        /// is neither used nor updated.
        /// </summary>
        public Guid GetNonCachedRootDirectoryID(TransactionProvider yTProvider, ExceptionListener yListenerOptional)
        {
            SqlFSDirectory rootDirectory = GetRootDirectory(true, yTProvider, yListenerOptional);
            if (rootDirectory != null)
            {
                return rootDirectory.ID;
            }
            return Guid.Empty;
        }

        public SqlFSDirectory GetRootDirectory()
        {
            return GetRootDirectory(null);
        }

        public SqlFSDirectory GetRootDirectory(ExceptionListener yListenerOptional)
        {
            return GetRootDirectory(null, yListenerOptional);
        }

        public SqlFSDirectory GetRootDirectory(TransactionProvider yTProviderOptional, ExceptionListener yListenerOptional)
        {
            return GetRootDirectory(false, yTProviderOptional, yListenerOptional);
        }

        /// <summary>
        /// Chooses between a direct load and the cache. A refresh is due when no root is cached or
        /// the cached one is older than _maximumRootDirectoryAge. A provider of another alias
        /// forces a direct load. The cache path checks again under the lock so that concurrent
        /// callers do not all reload. A failed reload returns null but leaves the previous cached
        /// root in place.
        /// </summary>
        public SqlFSDirectory GetRootDirectory(bool yDoPreventCache, TransactionProvider yTProviderOptional, ExceptionListener yListenerOptional)
        {
            bool doPreventCache = yDoPreventCache;
            bool doRefreshCache = false;
            if (_rootDirectory != null && _rootDirectoryLoaded.Add(_maximumRootDirectoryAge) < DateTime.Now)
            {
                doRefreshCache = true;
            }
            else
                if (_rootDirectory == null)
            {
                doRefreshCache = true;
            }
            // The alias test only runs when a provider is given; without one the root is loaded in
            // its own worker transaction, so there is no alias to compare.
            if (yTProviderOptional != null)
            {
                // The alias is compared whether or not the cache is due for a reload. A provider
                // for another file space must neither receive nor fill this file space's cached root.
                if (!StringHelpers.EqualsCI(this._fileSpace.Alias, yTProviderOptional.Alias))
                {
                    doPreventCache = true;
                    DebugLogE.WriteLine("ACHTUNG!!! Falscher Alias (SQLFS:{0} TP:{1})!!!\r\n{2}", this._fileSpace.Alias, yTProviderOptional.Alias, ExceptionInfo.GetStackTrace());
                }
            }
            if (doPreventCache)
            {
                // Without a listener from the caller, a local one is used and only written to the
                // debug log, so the caller sees null but no error.
                ExceptionListener exL = yListenerOptional;
                if (yListenerOptional == null)
                {
                    exL = new ExceptionListener("GetRootDirectory");
                }
                try
                {
                    // Without a provider the load runs through a worker in its own transaction;
                    // with one it runs inside the caller's transaction.
                    if (yTProviderOptional == null)
                    {
                        return LoadRootDirectory(exL);
                    }
                    else
                    {
                        return LoadRootDirectory(yTProviderOptional, exL);
                    }
                }
                finally
                {
                    if (yListenerOptional == null)
                    {
                        exL.DebugLogIfCatchedExceptions();
                    }
                }
            }
            else
            {
                // The value captured before any lock; it is returned unchanged whenever this call
                // does not reload.
                SqlFSDirectory result = _rootDirectory;
                if (doRefreshCache)
                {
                    lock (_lockObjectRootDir)
                    {
                        // Checked again under the lock, because another thread may have refreshed
                        // the cache while this one waited.
                        doRefreshCache = false;
                        if (_rootDirectory != null && _rootDirectoryLoaded.Add(_maximumRootDirectoryAge) < DateTime.Now)
                        {
                            doRefreshCache = true;
                        }
                        else
                            if (_rootDirectory == null)
                        {
                            doRefreshCache = true;
                        }
                        if (doRefreshCache)
                        {
                            ExceptionListener exL = yListenerOptional;
                            if (yListenerOptional == null)
                            {
                                exL = new ExceptionListener("GetRootDirectory");
                            }
                            if (yTProviderOptional == null)
                            {
                                result = LoadRootDirectory(exL);
                            }
                            else
                            {
                                result = LoadRootDirectory(yTProviderOptional, exL);
                            }
                            // doPreventCache is always false in this branch; only a non-null
                            // result replaces the cache and restarts its age.
                            if (result != null && doPreventCache == false)
                            {
                                this._rootDirectory = result;
                                this._rootDirectoryLoaded = DateTime.Now;
                            }
                            if (yListenerOptional == null)
                            {
                                exL.DebugLogIfCatchedExceptions();
                            }
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Counts the direct children of yDirectoryID with the given lock hint. Returns 0 for
        /// Guid.Empty and -1 after an error. Example: a directory with three child rows yields 3; a
        /// self-parented row also counts, because the WHERE only tests ParentID.
        /// </summary>
        public long CountDirectories(Guid yDirectoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener)
        {
            long result = 0;
            if (yDirectoryID == Guid.Empty) 
                return result;
            try
            {
                // The hint text is placed between the table name and the WHERE clause.
                string lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
                SqlCommand selectCommand = new SqlCommand("SELECT COUNT(*) FROM SqlFSDirectory " + lockHintText + " WHERE ParentID=@DirID");
                yProvider.ApplyToSQLCommand(selectCommand);  //<=Einschalten trotz Transaction-Context !
                selectCommand.CommandTimeout = this._sqlCommandTimeOut;
                SqlHelpers.AddSqlParameterWithValue(selectCommand.Parameters, "@DirID", yDirectoryID);
                object obj = selectCommand.ExecuteScalar();
                // COUNT(*) always returns one row; the null branch only covers a missing result.
                if (obj != null)
                {
                    result = Convert.ToInt64(obj);
                }
                else
                {
                    result = 0;
                }
            }
            catch(Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Counts every row of SqlFSDirectory, root included; the row-less directory is not
        /// counted. Returns -1 after an error.
        /// </summary>
        public long CountSqlFSDirectories(SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener)
        {
            long result = 0;
            try
            {
                string lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
                SqlCommand selectCommand = new SqlCommand("SELECT COUNT(*) FROM SqlFSDirectory " + lockHintText);
                yProvider.ApplyToSQLCommand(selectCommand);  //<=Einschalten trotz Transaction-Context !
                selectCommand.CommandTimeout = this._sqlCommandTimeOut;
                object obj = selectCommand.ExecuteScalar();
                if (obj != null)
                {
                    result = Convert.ToInt64(obj);
                }
                else
                {
                    result = 0;
                }
            }
            catch(Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                result = -1;
            }
            return result;
        }

		/// <summary>
		/// Creates the directory under a new ID; because yReturnExistentDir is true, an existing
		/// child of the same name is returned instead of creating a second one.
		/// </summary>
		public SqlFSDirectory CreateDirectory(Guid yParentID, string yDirectoryName, Guid yDefaultRepositoryID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			return InternCreateDirectoryWithID(Guid.NewGuid(), yParentID, yDirectoryName, yDefaultRepositoryID, true, yProvider, yListener);
        }

		/// <summary>
		/// Creates the directory under the caller's ID; an existing child of the same name is
		/// returned only when it already carries yID, otherwise the result is null.
		/// </summary>
		public SqlFSDirectory CreateDirectoryWithID(Guid yID, Guid yParentID, string yDirectoryName, Guid yDefaultRepositoryID, TransactionProvider yProvider, ExceptionListener yExListener)
		{
			return InternCreateDirectoryWithID(yID, yParentID, yDirectoryName, yDefaultRepositoryID, false, yProvider, yExListener);
		}

		/// <summary>
		/// Returns null for the row-less parent, Guid.Empty or an empty name. Loads the parent
		/// without locks and records a DirectoryNotFoundException if it is missing. Checks for
		/// same-named children with the EnsureXLock hint, then inserts the row and builds the
		/// result with the parent's FullName as its path. If the insert or the path lookup yields
		/// nothing, the result stays null without an error.
		/// </summary>
		public SqlFSDirectory InternCreateDirectoryWithID(Guid yID, Guid yParentID, string yDirectoryName, Guid yDefaultRepositoryID, bool yReturnExistentDir, TransactionProvider yProvider, ExceptionListener yExListener)
		{
			if (yParentID == this._fakedDirectoryIDVerwaisteDirectories)
			{
				return null;
			}
			SqlFSDirectory result = null;
			if (yParentID == Guid.Empty || yDirectoryName == string.Empty)
				return result;
			ExceptionListener exListener = new ExceptionListener("CreateDirectory");
			try
			{
				//Wir muessen erst pruefen ob es unseren Parent-DIR gibt
				if (yParentID != Guid.Empty)
				{
					// Local cache shared by both GetDirectory calls below, so ancestors loaded for
					// the parent are reused when an existing child is loaded.
					HashtableEx<Guid, SqlFSDirectory> HasCachedDirs = new HashtableEx<Guid, SqlFSDirectory>();
					SqlFSDirectory parentDir = this.GetDirectory(yParentID, SqlFSLockHint.UseNoLock, yProvider, exListener, HasCachedDirs);
					exListener.ThrowIfHasCatchedExceptions();
					if (parentDir != null)
					{
						Guid[] exID;
						bool exists = this.InternDirectoryExists(yParentID, yDirectoryName, SqlFSLockHint.EnsureXLock, out exID, yProvider, exListener);
						exListener.ThrowIfHasCatchedExceptions();
						if (!exists)
						{
							DateTime createDate = DateTime.Now;
							// The insert writes WriteProtected 0 and the given default repository;
							// the object built afterwards uses DateTime.Now, not createDate, as
							// its creation time.
							SqlCommand insDir = new SqlCommand("INSERT INTO SqlFSDirectory (ID, ParentID, Name, CreateDate, WriteProtected, DefaultRepositoryID) VALUES (@ID, @ParentID, @Name, @Datum, 0, @InsDefaultRepositoryID)");
							yProvider.ApplyToSQLCommand(insDir);  //<=Einschalten trotz Transaction-Context !
							insDir.CommandTimeout = this._sqlCommandTimeOut;
							SqlHelpers.AddSqlParameterWithValue(insDir.Parameters, "@ID", yID);
							SqlHelpers.AddSqlParameterWithValue(insDir.Parameters, "@ParentID", yParentID);
							SqlHelpers.AddSqlParameterWithValue(insDir.Parameters, "@Name", yDirectoryName);
							SqlHelpers.AddSqlParameterWithValue(insDir.Parameters, "@Datum", createDate);
							SqlHelpers.AddSqlParameterWithValue(insDir.Parameters, "@InsDefaultRepositoryID", yDefaultRepositoryID);
							if (insDir.ExecuteNonQuery() > 0)
							{
								// Path info of the parent: its FullName becomes the path of the
								// new child.
								SqlFSDirectoryPath path = this.GetDirectoryPathInfo(yParentID, SqlFSLockHint.UseNoLock, yProvider, exListener);
								exListener.ThrowIfHasCatchedExceptions();
								if (path != null)
								{
									result = new SqlFSDirectory(yID, parentDir, yDirectoryName, path.FullName, DateTime.Now, false, yDefaultRepositoryID);
								}
							}
						}
						else if (exID.Length > 0)
						{
							//Wir haben als yID ein Directory gefunden, welches wir zurückgeben sollen!
							Guid foundID = Guid.Empty;
							// Example: children with IDs A and B already carry the name; for yID
							// B, B is loaded; for another yID, A is loaded when yReturnExistentDir
							// is true, and null is returned when it is false.
							if (Array.IndexOf(exID, yID) >= 0)
							{
								foundID = yID;
							}
							else if (yReturnExistentDir)
							{
								foundID = exID[0];
							}
							if (foundID != Guid.Empty)
							{
								result = this.GetDirectory(foundID, SqlFSLockHint.NoHint, yProvider, exListener, HasCachedDirs);
								exListener.ThrowIfHasCatchedExceptions();
							}
						}

					}
					else
					{
						throw new DirectoryNotFoundException( String.Format("Das Parent-SQLFS-Directory {0} konnte nicht gefunden werden!", yParentID));
					}
				}
			}
			catch(Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				exListener.WriteToRemoteSubListenerIfHasExceptions(yExListener, true);
			}
			return result;
		}

		/// <summary>
		/// Ermittelt, ob das SQLFS-Directory mit der GUID yDirectoryID  eines oder mehrere sub-SQLFS-Directories hat.
		/// </summary>
		/// <param name="yDirectoryID">GUID des SQLFS-Directories</param>
		/// <param name="yProvider">TransactionProvider dieser Operation</param>
		/// <param name="yListener">ExceptionListener für auftretende Exceptions</param>
		/// <returns></returns>
		public bool HasSubDirectories(Guid yDirectoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener)
		{
			// Looks for any row whose ParentID is yDirectoryID, leaving out a row that is its own
			// parent, and answers true at the first row. Guid.Empty and errors give false; errors
			// are passed to yListener.
			if (yDirectoryID == Guid.Empty)
				return false;
			ExceptionListener exListener = new ExceptionListener("HasSubDirectories");
			try
			{
				string sqlStmtString = "SELECT ID FROM SqlFSDirectory " + SqlFSLockHintHelper.GetLockHintText(yLockHint) + " WHERE ParentID=@DirID AND ID!=@DirID";
				// NewSqlCommand on the provider gives a command already bound to the provider, so
				// no ApplyToSQLCommand call follows.
				SqlCommand dbCommand = yProvider.NewSqlCommand(sqlStmtString);  //<=Einschalten trotz Transaction-Context !
				dbCommand.CommandTimeout = this._sqlCommandTimeOut;
				dbCommand.Parameters.AddWithValue("@DirID", yDirectoryID);
				using(SqlDataReader rdr = dbCommand.ExecuteReader())
				{
					while (rdr.Read())
					{
						// Returning from inside the using and try still runs the finally block, so
						// collected errors still reach yListener.
						return true;
					}
				}
			}
			catch(Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				exListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return false;
		}
				
		/// <summary>
		/// Ermittelt, ob im SQLFS-Directory yDirectoryID Dateien vorhanden sind.
		/// </summary>
		/// <param name="yDirectoryID">ID des SQLFS-Directories</param>
		/// <param name="yProvider">TransactionProvider dieser Operation</param>
		/// <param name="yListener">ExceptionListener</param>
		/// <returns></returns>
        public bool HasFiles(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener)
        {
            // Delegates to the file manager without locks; true only when the array is non-null,
            // non-empty and the sub-listener caught nothing, so a failed lookup counts as "no
            // files".
            ExceptionListener exListener = yListener.NewSubListener("HasFiles");
            SqlFSFile[] resultFiles = this._fileSpace.FileManager.GetFiles(yDirectoryID, SqlFSLockHint.UseNoLock, yProvider, exListener);
            return resultFiles != null && exListener.HasCatchedExceptions == false && resultFiles.Length > 0;
        }

		/// <summary>
		/// Deletes one empty directory row. Refuses the row-less directory, Guid.Empty and the
		/// current root. A directory that still has children or files is left alone and false is
		/// returned without an error. A directory that no longer exists counts as success. Any
		/// error gives false.
		/// </summary>
		public bool DeleteDirectory(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			if (yDirectoryID == _fakedDirectoryIDVerwaisteDirectories)
			{
				return false;
			}
			bool erg = false;
			if (yDirectoryID == Guid.Empty || yDirectoryID == this.GetRootDirectoryID(yProvider, yListener))
				return erg;
			ExceptionListener exListener = yListener.NewSubListener("DeleteDirectory");
			try
			{
				if (this.DirectoryExists(yDirectoryID, SqlFSLockHint.EnsureXLock, yProvider, exListener))
				{
					// Short-circuit: HasFiles is only asked when there are no subdirectories.
					if (!(this.HasSubDirectories(yDirectoryID, SqlFSLockHint.EnsureXLock, yProvider, exListener) || this.HasFiles(yDirectoryID, yProvider, exListener)))
					{
						// Errors from the existence and content checks stop the delete here,
						// before the DELETE runs.
						exListener.ThrowIfHasCatchedExceptions ();
						SqlCommand delADir = new SqlCommand("DELETE FROM SqlFSDirectory WHERE ID=@DirID");
						yProvider.ApplyToSQLCommand(delADir);  //<=Einschalten trotz Transaction-Context !
						delADir.CommandTimeout = this._sqlCommandTimeOut;
						SqlHelpers.AddSqlParameterWithValue(delADir.Parameters, "@DirID", yDirectoryID);
						erg = delADir.ExecuteNonQuery() > 0;
					}
				}
				else
				{
					// A directory that is already gone is reported as deleted unless the check
					// itself failed.
					if (!exListener.HasCatchedExceptions)
						erg = true;
				}
			}
			catch(Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex));
				erg = false;
			}
			if (exListener.HasCatchedExceptions)
			{
				erg = false;
			}
			return erg;
		}

		/// <summary>
		/// Public entry for deleting a whole subtree with its files; the row-less directory,
		/// Guid.Empty and the root are refused before any recursion.
		/// </summary>
		public bool DeleteDirectoryStructure(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			if (yDirectoryID == _fakedDirectoryIDVerwaisteDirectories || yDirectoryID == Guid.Empty || yDirectoryID == this.GetRootDirectoryID(yProvider, yListener))
			{
				return false;
			}
			return this.DeleteDirectoryStructureIntern(yDirectoryID, true, yProvider, yListener);
		}

		/// <summary>
		/// Depth-first removal: deletes the files of this directory if requested, recurses into
		/// each child, then deletes this row unless it is the root. Returns true only if file
		/// deletion, every child and this row succeeded. Example: children X and Y where X fails;
		/// erg turns false, the &amp;&amp; skips Y entirely, and DeleteDirectory then finds X still
		/// present, so this row stays too.
		/// </summary>
		private bool DeleteDirectoryStructureIntern(Guid yDirectoryID, bool yDeleteFiles, TransactionProvider yProvider, ExceptionListener yListener)
		{
			if (yDirectoryID == this._fakedDirectoryIDVerwaisteDirectories)
			{
				return false;
			}
			bool erg = true;
			bool erg2 = true;

			if (yDeleteFiles)
			{
				erg2 = this._fileSpace.DeleteAllFilesInDirectory(yDirectoryID, yProvider, yListener);
			}
			bool erg3 = false;
			// Fresh cache on every level of the recursion, so each GetSubDirectories call resolves
			// parents anew.
			HashtableEx<Guid, SqlFSDirectory> exC = new HashtableEx<Guid, SqlFSDirectory>();
			SqlFSDirectory[] subDirs = this.GetSubDirectories(yDirectoryID, yProvider, yListener, exC);
			if (subDirs != null)
			{
				foreach (SqlFSDirectory subDir in subDirs)
				{
					erg = erg && this.DeleteDirectoryStructureIntern(subDir.ID, yDeleteFiles, yProvider, yListener);
				}
			}
			// The root itself is never deleted; its part counts as success so that only its
			// content decides the result.
			if (yDirectoryID != this.GetRootDirectoryID(yProvider, yListener))
			{
				erg3 = this.DeleteDirectory(yDirectoryID, yProvider, yListener);
			}
			else
			{
				erg3 = true;
			}
			return	erg2 && erg3 && erg;
		}
		



		/// <summary>
		/// Ermittelt, ob selbst direkt unter dem parent-SQLFS-Directory yParentID ein  Directory-Dateiname yDirectoryName mit yDirectoryName und nicht der yParentID vorhanden ist
		/// </summary>
		/// <param name="yParentID"></param>
		/// <param name="yDirectoryName"></param>
		/// <param name="yProvider"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public bool DirectoryExists(Guid yParentID, string yDirectoryName, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener)
		{
			// Wrapper that drops the matching IDs and keeps only the yes/no answer.
			Guid[] rows;
			return this.InternDirectoryExists(yParentID, yDirectoryName, yLockHint, out rows, yProvider, yListener);
		}

		/// <summary>
		/// Lists the IDs of the children of yParentID with the given name. For the row-less parent,
		/// it searches the orphans instead, and an empty name then means no name filter, so every
		/// orphan counts. Guid.Empty or an empty name under any other parent gives false. After an
		/// error, the IDs read so far are still returned and still decide the result. The out array
		/// is never null.
		/// </summary>
		public bool InternDirectoryExists(Guid yParentID, string yDirectoryName, SqlFSLockHint yLockHint, out Guid[] yExistentDirIDs, TransactionProvider yProvider, ExceptionListener yListener)
		{
			List <Guid> rows = new List<Guid>();
			if (yParentID == this._fakedDirectoryIDVerwaisteDirectories)
			{
				SqlFSDirectory[] subDirs = this.InternGetVerwaisteDirectories (yDirectoryName, yLockHint, yProvider, yListener);
				foreach(SqlFSDirectory subDir in subDirs)
				{
					rows.Add(subDir.ID);
				}
				yExistentDirIDs = rows.ToArray();
				return rows.Count > 0;
			}
			if (yParentID == Guid.Empty || yDirectoryName == string.Empty)
			{
				yExistentDirIDs = rows.ToArray();
				return false;
			}
			try
			{
				string lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
				SqlCommand selectCommand = new SqlCommand("SELECT ID FROM SqlFSDirectory " + lockHintText + " WHERE ParentID=@ParentID AND Name=@DirName");
				yProvider.ApplyToSQLCommand(selectCommand);  //<=Einschalten trotz Transaction-Context !
				selectCommand.CommandTimeout = this._sqlCommandTimeOut;
				SqlHelpers.AddSqlParameterWithValue(selectCommand.Parameters, "@ParentID", yParentID);
				SqlHelpers.AddSqlParameterWithValue(selectCommand.Parameters, "@DirName", yDirectoryName);
				// All matches are kept, so duplicate names under one parent show up as several
				// IDs, which EnsureDirectoryExistsWithID and the duplicate repair rely on.
				using(SqlDataReader rdr = selectCommand.ExecuteReader())
				{
					while (rdr.Read())
					{
						rows.Add(rdr.GetGuid(0));
					}
				}
			}
			catch(Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			yExistentDirIDs = rows.ToArray();
			return rows.Count > 0;
		}

		/// <summary>
		/// Ermittelt, ob ein  Directory-Datensatz mit der ID yID vorhanden ist.
		/// </summary>
		/// <param name="yID"></param>
		/// <param name="yProvider"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public bool DirectoryExists(Guid yID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener)
		{
			// The row-less directory always exists, although no row holds it.
			if (yID == this._fakedDirectoryIDVerwaisteDirectories)
			{
				return true;
			}
			bool erg = false;
			if (yID == Guid.Empty)
				return erg;
			try
			{
				string lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
				SqlCommand selectCommand = new SqlCommand("SELECT ID FROM SqlFSDirectory " + lockHintText + " WHERE ID=@ID");
				yProvider.ApplyToSQLCommand(selectCommand);  //<=Einschalten trotz Transaction-Context !
				selectCommand.CommandTimeout = this._sqlCommandTimeOut;
				SqlHelpers.AddSqlParameterWithValue(selectCommand.Parameters, "@ID", yID);
				SqlDataReader rdr = selectCommand.ExecuteReader();
				try
				{
					// One row is enough; the ID is not read.
					if (rdr.Read())
					{
						erg = true;
					}
				}
				finally
				{
					rdr.Close();
				}
			}
			catch(Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return erg;
		}


		/// <summary>
		/// Resolves a full path, creating each missing level under the root. Only the last level
		/// gets yDefaultRepositoryID; levels created on the way get Guid.Empty. Returns null if
		/// yListener holds any error at the end or a level could not be created.
		/// </summary>
		public SqlFSDirectory EnsureDirectoryExists(string yDirectoryFullPath, Guid yDefaultRepositoryID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			SqlFSDirectory result = null;
			HashtableEx<Guid, SqlFSDirectory> exC = new HashtableEx<Guid, SqlFSDirectory>();
			Guid defRepID;
			// A cheap lookup without locks comes first; only when it finds nothing is the lookup
			// repeated with the EnsureXLock hint before anything is created.
			Guid ensuredDirID = this.GetDirectoryID(yDirectoryFullPath, out defRepID, SqlFSLockHint.UseNoLock, yProvider, yListener);
			if (ensuredDirID == Guid.Empty)
			{
				ensuredDirID = this.GetDirectoryID(yDirectoryFullPath, out defRepID, SqlFSLockHint.EnsureXLock, yProvider, yListener);
			}
			if (ensuredDirID == Guid.Empty)
			{
				// Removes the root prefix and leading and trailing separators, so the remaining
				// names are the levels below the root.
				yDirectoryFullPath = SQLFSPath.StripRootPrefix (yDirectoryFullPath).Trim(SQLFSPath.PathSeparatorChar);
				string[] allDirNames = yDirectoryFullPath.Split(SQLFSPath.PathSeparatorChar);
				if (allDirNames != null && allDirNames.Length > 0)
				{
					Guid rootDirID = this.GetRootDirectoryID(yProvider, yListener);
					SqlFSDirectory lastDir = null;
					Guid lastDefRepID = Guid.Empty;
					// Full path of the current level with a trailing separator; it grows by one
					// name per level and is used to fetch the ID of levels that already exist.
					string dirFullName = SQLFSPath.RootPrefix + SQLFSPath.PathSeparatorChar + allDirNames[0] + SQLFSPath.PathSeparatorChar;
					// Each level is checked without locks first and then with EnsureXLock, the
					// same pattern as for the whole path.
					bool exist = this.DirectoryExists(rootDirID, allDirNames[0], SqlFSLockHint.UseNoLock, yProvider, yListener);
					if (!exist)
					{
						exist = this.DirectoryExists(rootDirID, allDirNames[0], SqlFSLockHint.EnsureXLock, yProvider, yListener);
					}
					if (!exist)
					{
						// Example: for the names a, b and c, a is created under the root with
						// Guid.Empty as repository; only c, the last level, gets
						// yDefaultRepositoryID.
						lastDir = this.CreateDirectory(rootDirID, allDirNames[0], lastDefRepID, yProvider, yListener);	
						if (lastDir == null)
						{
							return null;
						}
						// Caches the new level so later GetDirectory calls can reuse it as a
						// parent.
						exC[lastDir.ID] = lastDir;
					}
					else
					{
						Guid defaultRepositoryID;
						// DirectoryExists only answers yes or no, so the ID of the existing level
						// is fetched by its full path.
						Guid existedRootDirID = this.GetDirectoryID(dirFullName, out defaultRepositoryID, SqlFSLockHint.UseNoLock, yProvider, yListener);
						lastDir = this.GetDirectory(existedRootDirID, SqlFSLockHint.UseNoLock, yProvider, yListener, exC);
					}

					for (int i = 1; i < allDirNames.Length; i++)
					{
						dirFullName += allDirNames[i] + SQLFSPath.PathSeparatorChar;
						Guid actDefaultRepositoryID = Guid.Empty;
						// True only for the last index; example: with three names, i is 2 on the
						// last pass.
						if (i >= (allDirNames.Length - 1))
						{
							actDefaultRepositoryID = yDefaultRepositoryID;
						}
						exist = this.DirectoryExists(lastDir.ID, allDirNames[i], SqlFSLockHint.UseNoLock, yProvider, yListener);
						if (!exist)
						{
							exist = this.DirectoryExists(lastDir.ID, allDirNames[i], SqlFSLockHint.EnsureXLock, yProvider, yListener);
						}
						if (!exist)
						{
							// CreateDirectory returns an existing same-named child, so a row
							// inserted concurrently is reused rather than duplicated.
							lastDir = this.CreateDirectory(lastDir.ID, allDirNames[i], actDefaultRepositoryID, yProvider, yListener);	
							if (lastDir == null)
							{
								// Leaving the loop with lastDir null makes the result null below.
								break;
							}
							exC[lastDir.ID] = lastDir;
						}
						else
						{
							Guid defaultRepositoryID;
							Guid existedParentDirID = this.GetDirectoryID(dirFullName, out defaultRepositoryID, SqlFSLockHint.UseNoLock, yProvider, yListener);
							lastDir = this.GetDirectory(existedParentDirID, SqlFSLockHint.UseNoLock, yProvider, yListener, exC);
						}
					}
					// LastExceptionInfo covers the whole listener, so an error recorded anywhere
					// during this call turns the result into null.
					if (yListener.LastExceptionInfo == null && lastDir != null)
					{
						result = lastDir;
					}
					else
					{
						result = null;
					}
				}
			}
			else
			{
				// A path that already exists is only loaded; yDefaultRepositoryID is not applied
				// to it.
				result = this._fileSpace.DirectoryManager.GetDirectory(ensuredDirID, SqlFSLockHint.UseNoLock, yProvider, yListener, exC);
			}
			return result;
		}

		/// <summary>
		/// Ensures that the directory at yDirectoryFullPath carries yDirectoryID. If the path is
		/// absent, its levels are created, and the last level reuses the row with that ID by moving
		/// and renaming it or is created with that ID. If the path exists, the row with the ID is
		/// kept or moved there, and every other row at that path hands over its children and files
		/// and is deleted; if no row with the ID exists, the first other row takes over the ID.
		/// </summary>
		public SqlFSDirectory EnsureDirectoryExistsWithID(Guid yDirectoryID, string yDirectoryFullPath, Guid yDefaultRepositoryID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			if (yDirectoryID == _fakedDirectoryIDVerwaisteDirectories)
			{
				return _fakedDirectoryVerwaisteDirectories;
			}
			SqlFSDirectory result = null;
			HashtableEx<Guid, SqlFSDirectory> exC = new HashtableEx<Guid, SqlFSDirectory>();
			Guid defRepID;
			// Full path lookup without locks first, then with EnsureXLock; all IDs at the path are
			// kept, not just the first.
			Guid[] ensuredDirIDs = this.InternGetDirectoryIDs(yDirectoryFullPath, out defRepID, SqlFSLockHint.UseNoLock, yProvider, yListener);
			if (ensuredDirIDs.Length == 0)
			{
				ensuredDirIDs = this.InternGetDirectoryIDs(yDirectoryFullPath, out defRepID, SqlFSLockHint.EnsureXLock, yProvider, yListener);
			}
			if (ensuredDirIDs.Length == 0)
			{
				// Replace removes every occurrence of the root prefix, not only a leading one,
				// before the path is split.
				yDirectoryFullPath = yDirectoryFullPath.Replace(SQLFSPath.RootPrefix, "").Trim(SQLFSPath.PathSeparatorChar);
				string[] allDirNames = yDirectoryFullPath.Split(SQLFSPath.PathSeparatorChar);
				if (allDirNames != null && allDirNames.Length > 0)
				{
					// Reads the root from the database rather than the cache, so the levels are
					// attached to the root row as it is now.
					Guid rootDirID = this.GetNonCachedRootDirectoryID(yProvider, yListener);
					SqlFSDirectory lastDir = null;
					Guid lastDefRepID = Guid.Empty;
					string dirFullName = SQLFSPath.RootPrefix + SQLFSPath.PathSeparatorChar + allDirNames[0] + SQLFSPath.PathSeparatorChar;
					bool exist = this.DirectoryExists(rootDirID, allDirNames[0], SqlFSLockHint.UseNoLock, yProvider, yListener);
					if (!exist)
					{
						exist = this.DirectoryExists(rootDirID, allDirNames[0], SqlFSLockHint.EnsureXLock, yProvider, yListener);
					}
					if (!exist)
					{
						// With a single name the first level is also the last, so it receives the
						// yDirectoryID handling; here the created row gets Guid.Empty, not
						// yDefaultRepositoryID, as its repository.
						if (allDirNames.Length == 1)
						{
							//yDirectoryID gibt es schon und hat ein anderes Parent
							
							//Jetzt hängen wir von woanders kommende Dirs schnell noch hier rein um
							bool create = true;
							SqlFSDirectory bMoved = this.GetDirectory(yDirectoryID, SqlFSLockHint.EnsureXLock, yProvider, yListener, exC);
							// Moves the folder when its parent differs and renames it when its
							// name differs. Only if the ID is unknown does create stay true.
							if (bMoved != null)
							{
								create = false;
								if (bMoved.ParentID != rootDirID)
								{
									this.MoveDirectory(bMoved.ID, rootDirID, yProvider, yListener);
								}
								if (StringHelpers.EqualsCI(bMoved.Name, allDirNames[0]) == false)
								{
									this.RenameDirectory(bMoved.ID, allDirNames[0], yProvider, yListener);
								}
								// Reloaded so that lastDir reflects the new parent and name.
								bMoved = this.GetDirectory(yDirectoryID, SqlFSLockHint.EnsureXLock, yProvider, yListener, exC);
								lastDir = bMoved;
							}
							//oder wir legen neu an
							if (create)
							{
								// Runs only when no row with yDirectoryID exists anywhere.
								lastDir = this.CreateDirectoryWithID(yDirectoryID, rootDirID, allDirNames[0], Guid.Empty, yProvider, yListener);
							}
						}
						else
						{
							lastDir = this.CreateDirectory(rootDirID, allDirNames[0], Guid.Empty, yProvider, yListener);	
						}
					// A missing first level ends the whole call with null.
					if (lastDir == null)
					{
						return null;
					}
					exC[lastDir.ID] = lastDir;
					}
					else
					{
						Guid defaultRepositoryID;
						Guid existedRootDirID = this.GetDirectoryID(dirFullName, out defaultRepositoryID, SqlFSLockHint.UseNoLock, yProvider, yListener);
						lastDir = this.GetDirectory(existedRootDirID, SqlFSLockHint.UseNoLock, yProvider, yListener, exC);
					}

					for (int i = 1; i < allDirNames.Length; i++)
					{
						dirFullName += allDirNames[i] + SQLFSPath.PathSeparatorChar;

						exist = this.DirectoryExists(lastDir.ID, allDirNames[i], SqlFSLockHint.UseNoLock, yProvider, yListener);
						if (!exist)
						{
							exist = this.DirectoryExists(lastDir.ID, allDirNames[i], SqlFSLockHint.EnsureXLock, yProvider, yListener);
						}
						if (!exist)
						{
							// Only the last level is matched to yDirectoryID; intermediate levels
							// get new IDs.
							if (i >= (allDirNames.Length - 1))
							{
								//yDirectoryID gibt es schon und hat ein anderes Parent
								
								//Jetzt hängen wir von woanders kommende Dirs schnell noch hier rein um
								bool create = true;
								// Loaded with EnsureXLock, so the row stays locked in the caller's
								// transaction while it is moved or renamed.
								SqlFSDirectory bMoved = this.GetDirectory(yDirectoryID, SqlFSLockHint.EnsureXLock, yProvider, yListener, exC);
								if (bMoved != null)
								{
									create = false;
									if (bMoved.ParentID != lastDir.ID)
									{
										this.MoveDirectory(bMoved.ID, lastDir.ID, yProvider, yListener);
									}
									if (StringHelpers.EqualsCI(bMoved.Name, allDirNames[i]) == false)
									{
										this.RenameDirectory(bMoved.ID, allDirNames[i], yProvider, yListener);
									}
									bMoved = this.GetDirectory(yDirectoryID, SqlFSLockHint.EnsureXLock, yProvider, yListener, exC);
									lastDir = bMoved;
								}
								//oder wir legen neu an
								if (create)
								{
									// A new last level gets the caller's ID and
									// yDefaultRepositoryID.
									lastDir = this.CreateDirectoryWithID(yDirectoryID, lastDir.ID, allDirNames[i], yDefaultRepositoryID, yProvider, yListener);
								}
							}
							else
							{
								lastDir = this.CreateDirectory(lastDir.ID, allDirNames[i], Guid.Empty, yProvider, yListener);	
							}
							if (lastDir == null)
							{
								break;
							}
							exC[lastDir.ID] = lastDir;
						}
						else
						{
							Guid defaultRepositoryID;
							Guid existedParentDirID = this.GetDirectoryID(dirFullName, out defaultRepositoryID, SqlFSLockHint.UseNoLock, yProvider, yListener);
							lastDir = this.GetDirectory(existedParentDirID, SqlFSLockHint.UseNoLock, yProvider, yListener, exC);
						}
					}

					if (yListener.LastExceptionInfo == null && lastDir != null)
					{
						result = lastDir;
					}
					else
					{
						result = null;
					}
				}
			}
			else
			{
				// The path already exists one or more times; deleteDirIDs collects the entries
				// that do not carry yDirectoryID.
				List <Guid> deleteDirIDs = new List<Guid>();
				bool found = false;
				foreach(Guid existedDirID in ensuredDirIDs)
				{
					if (existedDirID == yDirectoryID)
					{
						// If the requested ID is among the matches, it is the directory to keep.
						result = this._fileSpace.DirectoryManager.GetDirectory(existedDirID, SqlFSLockHint.EnsureXLock, yProvider, yListener, exC);
						found = true;
					}
					else
					{
						deleteDirIDs.Add(existedDirID);
					}
				}
				if (found == false)
				{
					// The requested ID exists elsewhere; example: yDirectoryID sits at another
					// parent under the same name, so it is moved under the parent of the requested
					// path and keeps its name.
					SqlFSDirectory existedDirectory  = this.GetDirectory(yDirectoryID, SqlFSLockHint.EnsureXLock, yProvider, yListener, exC);
					if (existedDirectory != null)
					{
						// Splits the requested path into its parent path and its last name.
						string dirToMove = SQLFSPath.GetDirectoryName (yDirectoryFullPath);
						string dirToTrunc = SQLFSPath.GetFileName (yDirectoryFullPath);
						Guid rep;
						// Moves only when the parent path resolves and differs from the current
						// parent.
						Guid neuerParentID = this.GetDirectoryID(dirToMove, out rep, SqlFSLockHint.EnsureXLock, yProvider, yListener);
						if (neuerParentID != Guid.Empty && neuerParentID != existedDirectory.ParentID)
						{
							this.MoveDirectory(yDirectoryID, neuerParentID, yProvider, yListener);
							existedDirectory = this.GetDirectory(yDirectoryID, SqlFSLockHint.EnsureXLock, yProvider, yListener, exC);
						}
						if (StringHelpers.EqualsCI(existedDirectory.Name, dirToTrunc) == false)
						{
							this.RenameDirectory(yDirectoryID, dirToTrunc, yProvider, yListener);
							existedDirectory = this.GetDirectory(yDirectoryID, SqlFSLockHint.EnsureXLock, yProvider, yListener, exC);
						}
						// Counts as found only when the full name now equals the requested path,
						// compared case-insensitively.
						if (StringHelpers.EqualsCI(existedDirectory.FullName, yDirectoryFullPath) && existedDirectory.ID == yDirectoryID)
						{
							result = existedDirectory;
							found = true;
						}
					}
				}
				// Loaded without locks because the merge below only needs the row's ID to match.
				foreach(Guid deleteDirID in deleteDirIDs)
				{
					SqlFSDirectory deleteDir = this.GetDirectory(deleteDirID, SqlFSLockHint.UseNoLock, yProvider, yListener, exC);
					if (found)
					{
						// The duplicate's children and files move to yDirectoryID; the duplicate
						// is then empty, so DeleteDirectory can remove it.
						this.TransformDirectoryIDs(deleteDir, deleteDirID, yDirectoryID, true, yProvider, yListener);
						this.DeleteDirectory(deleteDirID, yProvider, yListener);
					}
					else
					{
						// No row with yDirectoryID exists: the first duplicate has its own row ID
						// changed to yDirectoryID and becomes the result; every later duplicate is
						// merged into it.
						result = this.TransformDirectoryIDs(deleteDir, deleteDirID, yDirectoryID, false, yProvider, yListener);
						found = true;
					}
				}
			}
			return result;
		}		

		/// <summary>
		/// Re-points references from yFromID to yToID: optionally the row's own ID, then the
		/// ParentID of its children, then the DirectoryID of its files. Acts only when yOriginal is
		/// non-null and carries yFromID. Returns yOriginal, with its ID updated when the row itself
		/// changed, or null on mismatch or error. Example: merging B into A with yOnlySubItems true
		/// moves B's children and files to A and leaves the now empty row B for the caller to
		/// delete.
		/// </summary>
		private SqlFSDirectory TransformDirectoryIDs(SqlFSDirectory yOriginal, Guid yFromID, Guid yToID, bool yOnlySubItems, TransactionProvider yProvider, ExceptionListener yListener)
		{
			SqlFSDirectory result = null;
			if( yOriginal != null && yOriginal.ID == yFromID)
			{
				try
				{
					bool ok = true;
					int ret;
					if (!yOnlySubItems)
					{
						SqlCommand updLevel1 = yProvider.NewSqlCommand("UPDATE SqlFSDirectory SET ID=@NewDirID WHERE ID=@OldDirID");
						updLevel1.CommandTimeout = this._sqlCommandTimeOut;
						SqlHelpers.AddSqlParameterWithValue(updLevel1.Parameters, "@NewDirID", yToID);
						SqlHelpers.AddSqlParameterWithValue(updLevel1.Parameters, "@OldDirID", yFromID);
						ret = updLevel1.ExecuteNonQuery();
						// ExecuteNonQuery returns the number of affected rows, so zero rows still
						// counts as success; only a negative value fails.
						ok = ok && !(ret < 0);
					}

					SqlCommand updLevel2 = yProvider.NewSqlCommand("UPDATE SqlFSDirectory SET ParentID=@NewParentDirID WHERE ParentID=@OldParentDirID");
					SqlHelpers.AddSqlParameterWithValue(updLevel2.Parameters, "@NewParentDirID", yToID);
					SqlHelpers.AddSqlParameterWithValue(updLevel2.Parameters, "@OldParentDirID", yFromID);
					ret = updLevel2.ExecuteNonQuery();
					ok = ok && !(ret < 0);

					SqlCommand updLevel3 = yProvider.NewSqlCommand("UPDATE SqlFSFile SET DirectoryID=@NewDirID WHERE DirectoryID=@OldDirID");
					SqlHelpers.AddSqlParameterWithValue(updLevel3.Parameters, "@NewDirID", yToID);
					SqlHelpers.AddSqlParameterWithValue(updLevel3.Parameters, "@OldDirID", yFromID);
					ret = updLevel3.ExecuteNonQuery();
					ok = ok && !(ret < 0);

					if (ok)
					{
						result = yOriginal;
						if (!yOnlySubItems)
						{
							// Keeps the in-memory object in step with the changed row ID.
							result.SetID(yToID);
						}
					}
					else
					{
						result = null;
					}
				}
				catch(Exception ex)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(ex));
					result = null;
				}
				
			}
			
			return result;
		}


		/// <summary>
		/// Loads a directory with a self-parented row treated as an orphan, attached to the
		/// row-less directory.
		/// </summary>
		internal SqlFSDirectory GetDirectory(Guid yDirectoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener, HashtableEx<Guid, SqlFSDirectory> yHTEXCachedDirectories)
		{
			return this.InternGetDirectory(yDirectoryID, yLockHint, false, yProvider, yListener, yHTEXCachedDirectories);
		}

		/// <summary>
		/// Returns null for Guid.Empty and the row-less object for its ID. The path is fetched
		/// first; when the stored procedure yields no name, null is returned without reading the
		/// row. After reading the row, CompleteParentDirectory loads the parent, which in turn
		/// loads its own parent, so loading one directory loads its ancestors up to the root,
		/// reusing entries in yHTEXCachedDirectories. Any error gives null.
		/// </summary>
		internal SqlFSDirectory InternGetDirectory(Guid yDirectoryID, SqlFSLockHint yLockHint, bool yAllowCyclicParent, TransactionProvider yProvider, ExceptionListener yListener, HashtableEx<Guid, SqlFSDirectory> yHTEXCachedDirectories)
		{
			SqlFSDirectory result = null;
			if (yDirectoryID == Guid.Empty)
				return result;
			if (yDirectoryID == this._fakedDirectoryIDVerwaisteDirectories)
			{
				return this._fakedDirectoryVerwaisteDirectories;
			}
			try
			{
				if (yDirectoryID != Guid.Empty)
				{
					SqlFSDirectoryPath childDirPath = this.GetDirectoryPathInfo(yDirectoryID, yLockHint, yProvider, yListener);
						if (childDirPath != null)
						{
							string lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
							SqlCommand selectCommand = new SqlCommand("SELECT ID, ParentID, Name, CreateDate, WriteProtected, DefaultRepositoryID FROM SqlFSDirectory " + lockHintText + "WHERE ID=@ID");
							yProvider.ApplyToSQLCommand(selectCommand);  //<=Einschalten trotz Transaction-Context !
							selectCommand.CommandTimeout = this._sqlCommandTimeOut;
							SqlHelpers.AddSqlParameterWithValue(selectCommand.Parameters, "@ID", yDirectoryID);
							Guid parentDirID = Guid.Empty;
							using(SqlDataReader rdr = selectCommand.ExecuteReader())
							{
								if( rdr.Read() ) 
								{
									// A NULL ParentID stays Guid.Empty, so CompleteParentDirectory
									// sets no parent.
									if (! rdr.IsDBNull(1))
									{
										parentDirID = rdr.GetGuid(1);
									}
									result = new SqlFSDirectory(rdr.GetGuid(0), null, rdr.GetString(2), childDirPath.Path, rdr.GetDateTime(3), rdr.GetBoolean(4), rdr.GetGuid(5));
								}
							}
							// Also called when no row was read; CompleteParentDirectory then does
							// nothing because result is null.
							this.CompleteParentDirectory(result, parentDirID, yLockHint, yAllowCyclicParent, yProvider, yListener, yHTEXCachedDirectories);
						}
				}
			}
			catch(Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				result = null;
			}
			return result;
		}
		/// <summary>
		/// Lists all orphans in a worker transaction of their own; if the worker fails, the array
		/// is empty.
		/// </summary>
		private SqlFSDirectory[] GetVerwaisteDirectories(SqlFSLockHint yLockHint, ExceptionListener yExListener)
		{
			SqlWorkerGetVerwaisteDirectories worker = new SqlWorkerGetVerwaisteDirectories(yLockHint, _fileSpace.TransactionManager, this);
			if (worker.DoWork(yExListener))
			{
				return worker.WorkerReturnWert;
			}
			else
			{
				return new SqlFSDirectory[0];
			}
		
		}

		/// <summary>
		/// Worker for the orphan listing; it declares Serializable isolation and keeps the array in
		/// WorkerReturnWert.
		/// </summary>
		private class SqlWorkerGetVerwaisteDirectories : SqlWorkerBase
		{
			private SqlFSLockHint _yLockHint;
			private SqlFSDirectory[] _workerReturnWert;
			private SqlFSDirectoryManager _parentManager;
			public SqlWorkerGetVerwaisteDirectories(SqlFSLockHint yyLockHint, TransactionManager yTMan, SqlFSDirectoryManager yParentManager) : base(yTMan)
			{
				_yLockHint = yyLockHint;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get
				{
					return IsolationLevel.Serializable;
				}
			}
			public SqlFSDirectory[] WorkerReturnWert
			{
				get
				{
					return _workerReturnWert;
				}
			}
			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener(this.GetType().Name);
				_workerReturnWert = _parentManager.GetVerwaisteDirectories (_yLockHint, yTProvider, exListener);
				return !exListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// Orphan listing inside the caller's transaction, without a name filter.
		/// </summary>
		private SqlFSDirectory[] GetVerwaisteDirectories(SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yExListener)
		{
			return this.InternGetVerwaisteDirectories(null, yLockHint, yProvider, yExListener);
		}



		/// <summary>
		/// Runs the orphan query described in its inline comment and attaches every result to the
		/// row-less directory, with that directory's FullName as path. Example: a row whose
		/// ParentID points to no row, a second NULL-parent row other than the root, and a row that
		/// is its own parent are all returned. An optional name narrows the list. Errors leave the
		/// rows read so far and are passed to yExListener.
		/// </summary>
		private SqlFSDirectory[] InternGetVerwaisteDirectories(string yDirectoryNameOptional, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yExListener)
		{
			List <SqlFSDirectory> subDirs = new List<SqlFSDirectory>();
			ExceptionListener exListener = new ExceptionListener("GetVerwaisteDirectories");
			SqlCommand selectSubDirCommand = null;
			try
			{
				// The root is read from the database, so the query excludes the root row as it is
				// now, not a cached one.
				Guid rootDirID = this.GetNonCachedRootDirectoryID(yProvider, exListener);
				exListener.ThrowIfHasCatchedExceptions();
				selectSubDirCommand = yProvider.NewSqlCommand();
				selectSubDirCommand.CommandTimeout = this._sqlCommandTimeOut;
				string lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
				//Jeder Eintrag, welcher 
				//-einen nicht-0-Parent und kein vorhandenen Parent hat
				//-keinen Parent und nicht das root-directory ist
				//-dessen ParentID gleich ID ist
				selectSubDirCommand.CommandText = "SELECT SqlFSDirectory.ID, SqlFSDirectory.ParentID, SqlFSDirectory.Name, SqlFSDirectory.CreateDate, SqlFSDirectory.WriteProtected, SqlFSDirectory.DefaultRepositoryID " +
					" FROM SqlFSDirectory " + lockHintText + 
					" LEFT JOIN SqlFSDirectory parentDirectory " + lockHintText + 
					" ON SqlFSDirectory.ParentID=parentDirectory.ID " +
					" WHERE ((SqlFSDirectory.ParentID!='00000000-0000-0000-0000-000000000000' AND SqlFSDirectory.ParentID IS NOT NULL AND parentDirectory.ID is NULL) " + 
					" OR ((SqlFSDirectory.ParentID='00000000-0000-0000-0000-000000000000' OR SqlFSDirectory.ParentID IS NULL) AND SqlFSDirectory.ID!=@RootDirectoryID) " + 
					" OR SqlFSDirectory.ParentID=SqlFSDirectory.ID) ";
				selectSubDirCommand.Parameters.Add("@RootDirectoryID", SqlDbType.UniqueIdentifier).Value = rootDirID;
				if (StringHelpers.IsNullOrEmptyTrimmed(yDirectoryNameOptional) == false)
				{
					// Appended after the parenthesized conditions, so the name filter applies to
					// all three orphan cases.
					selectSubDirCommand.CommandText += " AND SqlFSDirectory.Name=@SuchName ";
					selectSubDirCommand.Parameters.AddWithValue("@SuchName", yDirectoryNameOptional);
				}
				using(SqlDataReader rdr = selectSubDirCommand.ExecuteReader())
				{
					while (rdr.Read())
					{
						Guid parentID = Guid.Empty;
						if (! rdr.IsDBNull(1))
						{
							parentID = rdr.GetGuid(1);
						}
						string dirName = rdr.GetString(2);
						SqlFSDirectory sqlFSChildDir = new SqlFSDirectory(rdr.GetGuid(0), this._fakedDirectoryVerwaisteDirectories, dirName, this._fakedDirectoryVerwaisteDirectories.FullName, rdr.GetDateTime(3), rdr.GetBoolean(4), rdr.GetGuid(5));
						subDirs.Add(sqlFSChildDir);
					}
				}
			}
			catch(Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex, selectSubDirCommand));
			}
			finally
			{
				exListener.WriteToRemoteSubListenerIfHasExceptions(yExListener, true);
			}
			return subDirs.ToArray();
		}

		/// <summary>
		/// Worker that runs GetDirectory with the given lock hint and cache and declares
		/// ReadCommitted isolation.
		/// </summary>
		private class SqlWorkerGetDirectory : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private SqlFSLockHint _yLockHint;
			private HashtableEx<Guid, SqlFSDirectory> _yHTEXCachedDirectories;
			private SqlFSDirectory _workerReturnWert;
			private SqlFSDirectoryManager _parentManager;
			public SqlWorkerGetDirectory(Guid yyDirectoryID, SqlFSLockHint yyLockHint, HashtableEx<Guid, SqlFSDirectory> yyHTEXCachedDirectories, TransactionManager yTMan, SqlFSDirectoryManager yParentManager) : base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_yLockHint = yyLockHint;
				_yHTEXCachedDirectories = yyHTEXCachedDirectories;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get
				{
					return IsolationLevel.ReadCommitted;
				}
			}
			public SqlFSDirectory WorkerReturnWert
			{
				get
				{
					return _workerReturnWert;
				}
			}
			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener(this.GetType().Name);
				_workerReturnWert = _parentManager.GetDirectory(_yDirectoryID, _yLockHint, yTProvider, exListener, _yHTEXCachedDirectories);
				return !exListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// Worker for the duplicate search; it declares Serializable isolation and keeps the
		/// holders in WorkerReturnWert.
		/// </summary>
		private class SqlWorkerInternGetDuplicateDirectoryEntries : SqlWorkerBase
		{
			private SqlFSLockHint _yLockHint;
			private NameParentIDHolder[] _workerReturnWert;
			private SqlFSDirectoryManager _parentManager;
			public SqlWorkerInternGetDuplicateDirectoryEntries(SqlFSLockHint yyLockHint, TransactionManager yTMan, SqlFSDirectoryManager yParentManager) : base(yTMan)
			{
				_yLockHint = yyLockHint;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get
				{
					return IsolationLevel.Serializable;
				}
			}
			public NameParentIDHolder[] WorkerReturnWert
			{
				get
				{
					return _workerReturnWert;
				}
			}
			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener(this.GetType().Name);
				_workerReturnWert = _parentManager.InternGetDuplicateDirectoryEntries (_yLockHint, yTProvider, exListener);
				return !exListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// Runs the duplicate search in its own worker transaction; a failed worker gives an empty
		/// array.
		/// </summary>
		private NameParentIDHolder[] InternGetDuplicateDirectoryEntries(SqlFSLockHint yLockHint, ExceptionListener yExListener)
		{
			SqlWorkerInternGetDuplicateDirectoryEntries worker = new SqlWorkerInternGetDuplicateDirectoryEntries (yLockHint, _fileSpace.TransactionManager, this);
			if (worker.DoWork(yExListener))
			{
				return worker.WorkerReturnWert;
			}
			else
			{
				return new NameParentIDHolder[0];
			}
		}

		/// <summary>
		/// Returns one holder per ParentID and Name pair that occurs more than once, ordered by
		/// ParentID; rows with a NULL name or parent are left out. Example: under one parent two
		/// rows named docs and three named img give two holders. Errors are passed to yExListener.
		/// </summary>
		private NameParentIDHolder[] InternGetDuplicateDirectoryEntries(SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yExListener)
		{
			List <NameParentIDHolder> holders = new List<NameParentIDHolder>();
			ExceptionListener exListener = new ExceptionListener("GetVerwaisteDirectories");
			SqlCommand bulkCommand = null;
			try
			{
				Guid rootDirID = this.GetNonCachedRootDirectoryID(yProvider, exListener);
				exListener.ThrowIfHasCatchedExceptions();
				bulkCommand = yProvider.NewSqlCommand();
				bulkCommand.CommandTimeout = this._sqlCommandTimeOut;
				string lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
				//Jeder Eintrag, welcher 
				//-Name in mehrfacher Ausprägung hat und gruppiert werden muß
				bulkCommand.CommandText = "SELECT ParentID, [Name] FROM (SELECT ParentID,[Name],Count(*) as Anzahl FROM SqlFSDirectory WHERE [Name] IS NOT NULL AND ParentID IS NOT NULL GROUP BY ParentID,[Name] ) as Gruppiert WHERE Anzahl>1 ORDER BY ParentID ";
				using(SqlDataReader rdr = bulkCommand.ExecuteReader())
				{
					while (rdr.Read())
					{
						Guid parentID = rdr.GetGuid(0);
						string name = rdr.GetString(1);
						holders.Add(new NameParentIDHolder(parentID, name));
					}
				}
			}
			catch(Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex, bulkCommand));
			}
			finally
			{
				exListener.WriteToRemoteSubListenerIfHasExceptions(yExListener, true);
			}
			return holders.ToArray();
		}

		
		

		/// <summary>
		/// Counts the same orphans that InternGetVerwaisteDirectories lists, without a name filter.
		/// Returns -1 after an error or when no count comes back.
		/// </summary>
		private int CountVerwaisteDirectories(SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yExListener, HashtableEx<Guid, SqlFSDirectory> yHTEXCachedDirectories)
		{
			int result = -1;
			ExceptionListener exListener = new ExceptionListener("GetVerwaisteDirectories");
			SqlCommand selectCommand = null;
			try
			{
				Guid rootDirID = this.GetNonCachedRootDirectoryID(yProvider, exListener);
				exListener.ThrowIfHasCatchedExceptions();
				string lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
				//Jeder Eintrag, welcher 
				//-einen nicht-0-Parent und kein vorhandenen Parent hat
				//-keinen Parent und nicht das root-directory ist
				//-dessen ParentID gleich ID ist
				string sqlText = "SELECT COUNT(*) " + 
					" FROM SqlFSDirectory " + lockHintText + 
					" LEFT JOIN SqlFSDirectory parentDirectory " + lockHintText + 
					" ON SqlFSDirectory.ParentID=parentDirectory.ID " +
					" WHERE ((SqlFSDirectory.ParentID!='00000000-0000-0000-0000-000000000000' AND SqlFSDirectory.ParentID IS NOT NULL AND parentDirectory.ID is NULL) " + 
					" OR ((SqlFSDirectory.ParentID='00000000-0000-0000-0000-000000000000' OR SqlFSDirectory.ParentID IS NULL) AND SqlFSDirectory.ID!=@RootDirectoryID) " + 
					" OR SqlFSDirectory.ParentID=SqlFSDirectory.ID) ";
				selectCommand = yProvider.NewSqlCommand(sqlText);
				selectCommand.CommandTimeout = this._sqlCommandTimeOut;
				selectCommand.Parameters.Add("@RootDirectoryID", SqlDbType.UniqueIdentifier).Value = rootDirID;
				object count = selectCommand.ExecuteScalar();
				if (count != null)
				{
					result = Convert.ToInt32(count);
				}
			}
			catch(Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex, selectCommand));
			}
			finally
			{
				exListener.WriteToRemoteSubListenerIfHasExceptions(yExListener, true);
			}
			return result;
		}


		/// <summary>
		/// Links yDirectory to its parent object: Guid.Empty leaves it without parent; the row-less
		/// ID and a self-parent without yAllowCyclicParent give the row-less directory; a
		/// self-parent with it gives the directory itself; the root ID gives the object from
		/// GetRootDirectory; any other ID comes from the cache or is loaded, recursing up the tree.
		/// Finally the directory itself is stored in the cache. Errors go to yListener.
		/// </summary>
		private void CompleteParentDirectory(SqlFSDirectory yDirectory, Guid yParentDirectoryID, SqlFSLockHint yLockHint, bool yAllowCyclicParent, TransactionProvider yTProvider, ExceptionListener yListener, HashtableEx<Guid, SqlFSDirectory> yHTEXCachedDirectories)
		{
			ExceptionListener exListener = new ExceptionListener("CompleteParentDirectory");
			try
			{
				if (yDirectory != null)
				{
					if (yParentDirectoryID != Guid.Empty)
					{
						if (yParentDirectoryID == this._fakedDirectoryIDVerwaisteDirectories)
						{
							yDirectory.SetParentDirectory(this._fakedDirectoryVerwaisteDirectories);
						}
						else
						if (yParentDirectoryID == yDirectory.ID)
						{
							if (yAllowCyclicParent)
							{
								yDirectory.SetParentDirectory(yDirectory);
							}
							else
							{
								yDirectory.SetParentDirectory(this._fakedDirectoryVerwaisteDirectories);
							}
						}
						else
						if (yParentDirectoryID == this.GetRootDirectoryID(yTProvider, exListener))
						{
							// Directories directly under the root are linked to the root object
							// from GetRootDirectory rather than to a freshly loaded copy.
							yDirectory.SetParentDirectory(this.GetRootDirectory(yTProvider, exListener));
						}						
						else
						{
							// A missing key reads as null here, which sends the lookup to the
							// database.
							SqlFSDirectory withParent = yHTEXCachedDirectories[yParentDirectoryID];
							if (withParent == null)
							{
								withParent = this.GetDirectory(yParentDirectoryID, yLockHint, yTProvider, exListener, yHTEXCachedDirectories);
							}
							yDirectory.SetParentDirectory(withParent);
						}
					}
					//Merken, damit nicht praktisch zirkulär statt nicht endend

					yHTEXCachedDirectories[yDirectory.ID] = yDirectory;
				}
			}
			catch(Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				exListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
		}

		/// <summary>
		/// Liefert gegebenenfalls ein SQLFS.Directory-Objekt, welches den SQLFS-File-Datensatz yFileID in der Datenbank enthält.
		/// </summary>
		/// <param name="yFileID"></param>
		/// <param name="yProvider"></param>
		/// <param name="yListener"></param>
		/// <param name="yHTEXCachedDirectories">Übergeordnete Directories, die bereits vorab ermittelt wurden.</param>
		/// <returns></returns>
		public SqlFSDirectory GetDirectoryOfFile(Guid yFileID, TransactionProvider yProvider, ExceptionListener yListener, HashtableEx<Guid, SqlFSDirectory> yHTEXCachedDirectories)
		{
			if (yFileID == Guid.Empty)
				return null;
			SqlFSDirectory result = null;
			try
			{
				if (yFileID != Guid.Empty)
				{
					SqlCommand selectCommand = new SqlCommand("SELECT d.ID, d.ParentID, d.Name, d.CreateDate, d.WriteProtected, d.DefaultRepositoryID FROM SqlFSFile f WITH (NOLOCK) INNER JOIN SqlFSDirectory d WITH (NOLOCK) ON f.DirectoryID=d.ID WHERE f.ID=@FileID;\r\n ");
					yProvider.ApplyToSQLCommand(selectCommand);  //<=Einschalten trotz Transaction-Context !
					selectCommand.CommandTimeout = this._sqlCommandTimeOut;
					SqlHelpers.AddSqlParameterWithValue(selectCommand.Parameters, "@FileID", yFileID);
					SqlFSDirectory erg = null;
					Guid parentDirID = Guid.Empty;
					using(SqlDataReader rdr = selectCommand.ExecuteReader())
					{
						if( rdr.Read() ) 
						{
							if (! rdr.IsDBNull(1))
							{
								parentDirID = rdr.GetGuid(1);
							}
							// Built with an empty path; the real path is set below once the path
							// info is known.
							erg = new SqlFSDirectory(rdr.GetGuid(0), null, rdr.GetString(2), "", rdr.GetDateTime(3), rdr.GetBoolean(4), rdr.GetGuid(5));
						}
					}
					if (erg != null)
					{
						this.CompleteParentDirectory(erg, parentDirID, SqlFSLockHint.NoHint, false, yProvider, yListener, yHTEXCachedDirectories);
						SqlFSDirectoryPath path = this.GetDirectoryPathInfo(erg.ID, SqlFSLockHint.UseNoLock, yProvider, yListener);
						if (path != null)
						{
							result = erg;
							result.SetPath(path.Path, true);
						}
					}		
				}
			}
			catch(Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Ermittelt die GUID des SQLFS-Directories, welches den angegebenen FullNamen hat.
		/// </summary>
		/// <param name="yDirectoryFullName"></param>
		/// <param name="yProvider"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public Guid GetDirectoryID(string yDirectoryFullName, out Guid yDirectoryDefaultRepositoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener)
		{
			Guid[] found = this.InternGetDirectoryIDs (yDirectoryFullName, out yDirectoryDefaultRepositoryID, yLockHint, yProvider, yListener);
			if (found != null && found.Length > 0)
			{
				return found[0];
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Resolves a full path to all matching IDs. An empty string gives none, the row-less
		/// directory's full name gives its ID, and a lone separator gives the root ID. Any other
		/// path goes to the stored procedure SqlFSGetDirectoryIDFromFullName, which starts at the
		/// root. The out value comes from the first result row, or stays Guid.Empty. After an error
		/// the list is cleared, so the caller sees "not found".
		/// </summary>
		public Guid[] InternGetDirectoryIDs(string yDirectoryFullName, out Guid yDirectoryDefaultRepositoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener)
		{
			List <Guid> result = new List<Guid>();
			yDirectoryDefaultRepositoryID = Guid.Empty;
			if (yDirectoryFullName == string.Empty)
				return result.ToArray();
			if (StringHelpers.EqualsCI(yDirectoryFullName, this._fakedDirectoryVerwaisteDirectories.FullName))
			{
				return new Guid[]{this._fakedDirectoryIDVerwaisteDirectories};
			}
			// The root prefix is removed so that prefixed and unprefixed paths lead to the same
			// lookup.
			if (yDirectoryFullName.ToUpper().StartsWith(SQLFSPath.RootPrefix))
			{
				yDirectoryFullName = StringHelpers.Substring(yDirectoryFullName, SQLFSPath.RootPrefix.Length);
			}
			if (yDirectoryFullName.Equals(SQLFSPath.PathSeparatorChar.ToString()))
			{
				// Uses the parameterless overload, so the root comes from the cache or its own
				// worker transaction, not from yProvider.
				Guid erg = this.GetRootDirectoryID();
				return new Guid[]{erg};
			}
			else 
			{
				try
				{
					Guid rootDirID = this.GetRootDirectoryID(yProvider, yListener);
					SqlCommand cmd = yProvider.NewSqlCommand("SqlFSGetDirectoryIDFromFullName");
					cmd.CommandType = CommandType.StoredProcedure;
					cmd.CommandTimeout = this._sqlCommandTimeOut;
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@FullName", SQLFSPath.EnsureSeparator(yDirectoryFullName));
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@SeparatorChar", SQLFSPath.PathSeparator);
					SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@StartID", rootDirID);
					SqlParameter pNoLock = cmd.Parameters.Add("@UseNoLock", SqlDbType.Bit);
					SqlParameter pXLock = cmd.Parameters.Add("@UseXLock", SqlDbType.Bit);
					// The two bit parameters map the hint: EnsureXLock sends 0 and 1, UseNoLock
					// sends 1 and 0, and every other hint sends 0 and 0.
					switch(yLockHint)
					{
						case SqlFSLockHint.EnsureXLock:
							pNoLock.Value = 0;
							pXLock.Value = 1;
							break;
						case SqlFSLockHint.UseNoLock:
							pNoLock.Value = 1;
							pXLock.Value = 0;
							break;
						default:
							pNoLock.Value = 0;
							pXLock.Value = 0;
							break;
					}
					bool first = true;
					using(SqlDataReader rdr = cmd.ExecuteReader())
					{
						bool readerDone = true;
						// Walks every result set the procedure returns, so matches from all sets
						// are collected.
						while(readerDone)
						{
							while( rdr.Read() ) 
							{
								Guid ret = Guid.Empty;
								if (! rdr.IsDBNull(0))
								{
									ret = rdr.GetGuid(0);
								}
								// Empty or NULL IDs in column 0 are skipped, while their rows can
								// still set the default repository.
								if (ret != Guid.Empty)
								{
									result.Add(ret);
								}
								string name = "";
								if (! rdr.IsDBNull(1))
								{
									name = rdr.GetString(1);
								}
								Guid rep = Guid.Empty;
								if (! rdr.IsDBNull(2))
								{
									rep = rdr.GetGuid(2);
								}
								// Only the first row read sets the default repository.
								if (first)
								{
									yDirectoryDefaultRepositoryID = rep;
									first = false;
								}
							}
							readerDone = rdr.NextResult();
						}
					}
				}
				catch(Exception ex)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(ex));
					result.Clear();
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Ermittelt den FullNamen des SQLFS-Directories, welches die angegebene DirectoryID hat.
		/// </summary>
		/// <param name="yDirectoryID"></param>
		/// <param name="yProvider"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		internal SqlFSDirectoryPath GetDirectoryPathInfo(Guid yDirectoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener)
		{
			SqlFSDirectoryPath result = null;

			if (yDirectoryID == Guid.Empty)
				return result;

			if (yDirectoryID == this._fakedDirectoryIDVerwaisteDirectories)
			{
				result = new SqlFSDirectoryPath(this._fakedDirectoryVerwaisteDirectories.Name, this._fakedDirectoryVerwaisteDirectories.Path, this._fakedDirectoryVerwaisteDirectories.FullName);
			}
			else if (yDirectoryID == this.GetRootDirectoryID(yProvider, yListener))
			{
				result = new SqlFSDirectoryPath(SQLFSPath.RootDirectoryPath, "", SQLFSPath.RootDirectoryPath);
			}
			else
			{
				// Output parameters need a size; each holds up to 4000 characters.
				SqlParameter parFullPath = new SqlParameter("@FullPath", SqlDbType.NVarChar, 4000);
				parFullPath.Direction = ParameterDirection.Output;
				SqlParameter parName = new SqlParameter("@Name", SqlDbType.NVarChar, 4000);
				parName.Direction = ParameterDirection.Output;
				SqlParameter parPath = new SqlParameter("@Path", SqlDbType.NVarChar, 4000);
				parPath.Direction = ParameterDirection.Output;
				try
				{
					SqlCommand selProc = new SqlCommand("SqlFSGetDirectoryFullName");
					yProvider.ApplyToSQLCommand(selProc);  //<=Einschalten trotz Transaction-Context !
					selProc.CommandTimeout = this._sqlCommandTimeOut;
					selProc.CommandType = CommandType.StoredProcedure;
					SqlHelpers.AddSqlParameterWithValue(selProc.Parameters, "@ID", yDirectoryID);
					SqlHelpers.AddSqlParameterWithValue(selProc.Parameters, "@SeparatorChar", SQLFSPath.PathSeparator);
					selProc.Parameters.Add(parPath);
					selProc.Parameters.Add(parName);
					selProc.Parameters.Add(parFullPath);
					SqlParameter pNoLock = selProc.Parameters.Add("@UseNoLock", SqlDbType.Bit);
					SqlParameter pXLock = selProc.Parameters.Add("@UseXLock", SqlDbType.Bit);
					switch(yLockHint)
					{
						case SqlFSLockHint.EnsureXLock:
							pNoLock.Value = 0;
							pXLock.Value = 1;
							break;
						case SqlFSLockHint.UseNoLock:
							pNoLock.Value = 1;
							pXLock.Value = 0;
							break;
						default:
							pNoLock.Value = 0;
							pXLock.Value = 0;
							break;
					}
					selProc.ExecuteNonQuery();
					string fullName = SQLFSPath.EnsureNoSeparator(Convert.ToString(selProc.Parameters["@FullPath"].Value));
					string path = SQLFSPath.EnsureNoSeparator(Convert.ToString(selProc.Parameters["@Path"].Value));
					string name = SQLFSPath.EnsureNoSeparator(Convert.ToString(selProc.Parameters["@Name"].Value));
					if (name != string.Empty)
					{
						result = new SqlFSDirectoryPath(name, path, fullName);
					}
				}
				catch(Exception ex)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(ex));
					result = null;
				}
			}
			return result;
		}

		/// <summary>
		/// Liefert alle Subdirectories auf DIrectory yDirectoryID.
		/// </summary>
		/// <param name="yDirectoryID"></param>
		/// <param name="yProvider"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public SqlFSDirectory[] GetSubDirectories(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener, HashtableEx<Guid, SqlFSDirectory> yHTEXCachedDirectories)
		{
			if (yDirectoryID == this._fakedDirectoryIDVerwaisteDirectories)
			{
				return this.GetVerwaisteDirectories(SqlFSLockHint.NoHint, yProvider, yListener);
			}
			return GetSubDirectoriesInLevel(yDirectoryID, 0, true, SqlFSLockHint.NoHint, yProvider, yListener, yHTEXCachedDirectories);
		}

		/// <summary>
		/// Returns the directories yLevel+1 steps below yDirectoryID by joining yLevel ancestor
		/// copies of the table. Rows equal to yDirectoryID are left out, parents are linked through
		/// the cache, the row-less directory is added to the root's direct children, and paths are
		/// set from yDirectoryID when yCreatePaths is true. Returns null for Guid.Empty and an
		/// empty array after an error.
		/// </summary>
		public SqlFSDirectory[] GetSubDirectoriesInLevel(Guid yDirectoryID, int yLevel, bool yCreatePaths, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener, HashtableEx<Guid, SqlFSDirectory> yHTEXCachedDirectories)
		{
			//Daten holen
			SqlFSDirectory[] result = null;
			if (yDirectoryID == Guid.Empty)
				return result;			
			ArrayList subDirs = new ArrayList();
			try
			{
				string lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
				string sqlStmtString = "SELECT d0.ID, d0.ParentID, d0.Name, d0.CreateDate, d0.WriteProtected, d0.DefaultRepositoryID " +
					"FROM SqlFSDirectory d0 " + lockHintText;
				string parentName = "d0";
				// Example: level 1 adds d1 joined on d0.ParentID=d1.ID and filters on d1.ParentID,
				// so d0 are the grandchildren of yDirectoryID.
				for (int i = 1; i <= yLevel; i++)
				{
					string directoryName = string.Format("d{0}", i);
					sqlStmtString += string.Format("INNER JOIN SQLFSDirectory {0} " + lockHintText + "ON {1}.ParentID={0}.ID ", directoryName, parentName);
					parentName = directoryName;
				}
				sqlStmtString += string.Format("WHERE {0}.ParentID=@DirID ORDER BY d0.Name", parentName);
				SqlCommand selectCommand = new SqlCommand(sqlStmtString);
				yProvider.ApplyToSQLCommand(selectCommand);  //<=Einschalten trotz Transaction-Context !
				selectCommand.CommandTimeout = this._sqlCommandTimeOut;
				SqlHelpers.AddSqlParameterWithValue(selectCommand.Parameters, "@DirID", yDirectoryID);
				Guid parentID = Guid.Empty;
				Dictionary<Guid, Guid> parentIDs = new Dictionary<Guid, Guid>();
				using(SqlDataReader rdr = selectCommand.ExecuteReader())
				{
					while (rdr.Read())
					{
						parentID = Guid.Empty;
						if (! rdr.IsDBNull(1))
						{
							parentID = rdr.GetGuid(1);
						}
						SqlFSDirectory sqlFSChildDir = new SqlFSDirectory(rdr.GetGuid(0), null, rdr.GetString(2), string.Empty, rdr.GetDateTime(3), rdr.GetBoolean(4), rdr.GetGuid(5));
						// Leaves out a self-parented yDirectoryID, which would otherwise appear as
						// its own child.
						if (sqlFSChildDir.ID != yDirectoryID)
						{
							parentIDs[sqlFSChildDir.ID] = parentID;
							subDirs.Add(sqlFSChildDir);
						}
					}
				}
				//Merken, damit nicht praktisch zirkulär statt nicht endend
				foreach(SqlFSDirectory sqlFSChilddir in subDirs)
				{
					// Existing cache entries win, so objects from earlier levels of a tree walk
					// stay the ones other directories point to.
					if (!yHTEXCachedDirectories.ContainsKey(sqlFSChilddir.ID))
					{
						yHTEXCachedDirectories[sqlFSChilddir.ID] = sqlFSChilddir;
					}
				}
				//Eltern/Vater suchen
				foreach(SqlFSDirectory dir in subDirs)
				{
					// With all siblings already cached, parent lookups for deeper levels mostly
					// come from the cache instead of the database.
					this.CompleteParentDirectory(dir, parentIDs[dir.ID], SqlFSLockHint.NoHint, false, yProvider, yListener, yHTEXCachedDirectories);
				}
				// "Lost and Found" is added only to the root's direct children (level 0), and only
				// after the parent resolution, because it has no row.
				if (yLevel == 0 && yDirectoryID == this.GetRootDirectoryID(yProvider, yListener))
				{
					subDirs.Add(this._fakedDirectoryVerwaisteDirectories);
				}
				//Paths basteln
				if (yCreatePaths)
				{
					SqlFSDirectoryPath parentPath = this.GetDirectoryPathInfo(yDirectoryID, SqlFSLockHint.UseNoLock, yProvider, yListener);
					// Iterates over a copy because unnamed entries are removed from subDirs inside
					// the loop.
					foreach(SqlFSDirectory dir in subDirs.ToArray())
					{
						if (dir.Name != "")
						{
							// The parent path comes from yDirectoryID, which matches only the
							// direct children that level 0 returns.
							dir.SetPath(parentPath.FullName, false);
						}
						else
						{
							subDirs.Remove(dir);
						}
					}
				}
			}
			catch(Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				subDirs.Clear();
			}

			if (subDirs.Count > 0)
			{
				result = new SqlFSDirectory[subDirs.Count];
				subDirs.CopyTo(result);
				subDirs.Clear();
			}
			else
			{
				result = new SqlFSDirectory[0];
			}
			return result;
		}
	
		
		/// <summary>
		/// Liefert alle Subdirectories auf DIrectory yDirectoryID, wobei bei vorhandenen Loops Schluss gemacht wird.
		/// Die FullNames sind relativ zum angefangenen Verzeichnis.
		/// </summary>
		/// <param name="yDirectoryID"></param>
		/// <param name="yProvider"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public SqlFSDirectory[] GetVeryAllSubDirectories(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			ArrayList subDirs = new ArrayList();
			ExceptionListener exListener = yListener.NewSubListener("GetSubDirectoryTree");
			try
			{
				HashtableEx<Guid, SqlFSDirectory> exC = new HashtableEx<Guid, SqlFSDirectory>();

				int level = 0;
				bool oldEmpty = false;
				while (oldEmpty == false)
				{
					SqlFSDirectory[] dirs = this.GetSubDirectoriesInLevel(yDirectoryID, level, (level <= 0), SqlFSLockHint.UseNoLock, yProvider, exListener, exC);
					exListener.ThrowIfHasCatchedExceptions();
					foreach(SqlFSDirectory dir in dirs)
					{
						subDirs.Add(dir);
						exC[dir.ID] = dir;
						if (level > 0)
						{
							// The parent was cached on the previous level; if it is missing, the
							// path stays unset.
							SqlFSDirectory parentDir = exC[dir.ParentID];
							if (parentDir != null)
							{
								dir.SetPath(parentDir.FullName, false);
							}
						}
					}
					if (dirs.Length == 0)
					{
						oldEmpty = true;
					}
					level++;
				}
				subDirs.Sort();
			}
			catch(Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return subDirs.ToArray(typeof(SqlFSDirectory)) as SqlFSDirectory[];
		}

		/// <summary>
		/// Liefert alle Subdirectories auf DIrectory yDirectoryID.
		/// </summary>
		/// <param name="yDirectoryiD"></param>
		/// <param name="yProvider"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public SqlFSDirectoryTree[] GetSubDirectoriesTree(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			ArrayList subTrees = new ArrayList();
			ExceptionListener exListener = yListener.NewSubListener("GetSubDirectoryTree");
			try
			{
				HashtableEx<Guid, SqlFSDirectoryTree> subTreesDicitonary = new HashtableEx<Guid, SqlFSDirectoryTree>();
				HashtableEx<Guid, SqlFSDirectory> exC = new HashtableEx<Guid, SqlFSDirectory>();

				int level = 0;
				bool oldEmpty = false;
				while (oldEmpty == false)
				{
					SqlFSDirectory[] dirs = this.GetSubDirectoriesInLevel(yDirectoryID, level, (level <= 0), SqlFSLockHint.UseNoLock, yProvider, exListener, exC);
					exListener.ThrowIfHasCatchedExceptions();
					foreach(SqlFSDirectory dir in dirs)
					{
						SqlFSDirectoryTree childDirTree = new SqlFSDirectoryTree(dir);
						subTreesDicitonary[childDirTree.ID] = childDirTree;
						if (level == 0)
						{
							subTrees.Add(childDirTree);
						}
						// Level-0 directories have yDirectoryID as parent, which has no node, so
						// they are not attached anywhere.
						SqlFSDirectoryTree errorsParentTree = subTreesDicitonary[dir.ParentID];
						if (errorsParentTree != null)
						{
							errorsParentTree.AddSubTree(childDirTree);
						}
					}
					if (dirs.Length == 0)
					{
						oldEmpty = true;
					}
					level++;
				}
				//Die notwendigen Pfadangaben nachtragen
				foreach(SqlFSDirectoryTree dirTree in subTrees)
				{
					this.CalcPath(dirTree);
				}
			}
			catch(Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return subTrees.ToArray(typeof(SqlFSDirectoryTree)) as SqlFSDirectoryTree[];
		}

		/// <summary>
		/// Depth-first: each child takes its parent's FullName before its own children are handled.
		/// </summary>
		private void CalcPath(SqlFSDirectoryTree yTree)
		{
			foreach(SqlFSDirectoryTree dirTree in yTree.SubDirectories)
			{
				dirTree.SetPath(yTree.FullName, false);
				this.CalcPath(dirTree);
			}
		}

		/// <summary>
		/// Sets the ParentID of one row; returns true when a row changed. Guid.Empty on either side
		/// gives false, errors give false. Descendants move with it because they point to the row
		/// by ID.
		/// </summary>
		public bool MoveDirectory(Guid yDirectoryID, Guid yToDirectoryID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool erg = false;
			if (yDirectoryID == Guid.Empty || yToDirectoryID == Guid.Empty)
				return erg;
			try
			{
				SqlCommand moveDirCommand = new SqlCommand("UPDATE SqlFSDirectory SET ParentID=@NewParentDirID WHERE ID=@DirID");
				yProvider.ApplyToSQLCommand(moveDirCommand);  //<=Einschalten trotz Transaction-Context !
				moveDirCommand.CommandTimeout = this._sqlCommandTimeOut;
				SqlHelpers.AddSqlParameterWithValue(moveDirCommand.Parameters, "@NewParentDirID", yToDirectoryID);
				SqlHelpers.AddSqlParameterWithValue(moveDirCommand.Parameters, "@DirID", yDirectoryID);
				erg = moveDirCommand.ExecuteNonQuery() > 0;
			}
			catch(Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				erg = false;
			}
			return erg;
		}

		/// <summary>
		/// Sets the Name of one row; returns true when a row changed. Guid.Empty or an empty name
		/// gives false.
		/// </summary>
		public bool RenameDirectory(Guid yDirectoryID, string yNewDirectoryName, TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool erg = false;
			if (yDirectoryID == Guid.Empty || yNewDirectoryName == string.Empty)
				return erg;
			try
			{
				SqlCommand moveDirCommand = new SqlCommand("UPDATE SqlFSDirectory SET Name=@NewName WHERE ID=@DirID");
				yProvider.ApplyToSQLCommand(moveDirCommand);  //<=Einschalten trotz Transaction-Context !
				moveDirCommand.CommandTimeout = this._sqlCommandTimeOut;
				SqlHelpers.AddSqlParameterWithValue(moveDirCommand.Parameters, "@NewName", yNewDirectoryName);
				SqlHelpers.AddSqlParameterWithValue(moveDirCommand.Parameters, "@DirID", yDirectoryID);
				erg = moveDirCommand.ExecuteNonQuery() > 0;
			}
			catch(Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				erg = false;
			}
			return erg;
		}

		/// <summary>
		/// Updates the default repository of one row. On success a handler is registered with the
		/// provider so that, after commit, the cached root is marked stale and the next cached read
		/// reloads it. The row-less directory and Guid.Empty give false.
		/// </summary>
		public bool ChangeDirectoryDefaultRepositoryID(Guid yDirectoryID, Guid yDefaultRepositoryID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			if (yDirectoryID == this._fakedDirectoryIDVerwaisteDirectories)
			{
				return false;
			}
			bool erg = false;
			if (yDirectoryID == Guid.Empty)
				return erg;
			try
			{
				SqlCommand updateCommand = new SqlCommand("UPDATE SqlFSDirectory SET DefaultRepositoryID=@NewDefaultRepositoryID WHERE ID=@DirID");
				yProvider.ApplyToSQLCommand(updateCommand);  //<=Einschalten trotz Transaction-Context !
				updateCommand.CommandTimeout = this._sqlCommandTimeOut;
				SqlHelpers.AddSqlParameterWithValue(updateCommand.Parameters, "@NewDefaultRepositoryID", yDefaultRepositoryID);
				SqlHelpers.AddSqlParameterWithValue(updateCommand.Parameters, "@DirID", yDirectoryID);
				erg = updateCommand.ExecuteNonQuery() > 0;
				if (erg)
				{
					yProvider.RegisterStateHandler(new MyOwnTStateHandlerRootDirectoryDirty(this));
				}
			}
			catch(Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				erg = false;
			}
			return erg;
		}

		/// <summary>
		/// Transaction callback for ChangeDirectoryDefaultRepositoryID: on commit it sets
		/// _rootDirectoryLoaded to DateTime.MinValue; committing and rollback leave the cache
		/// unchanged. Dispose and the finalizer drop the manager reference, after which a commit
		/// only sets IsCommitted.
		/// </summary>
		private class MyOwnTStateHandlerRootDirectoryDirty : IDisposable, ITransactionStateHandler
		{
			private SqlFSDirectoryManager _dirManager;			
			private bool _isCommitted;
			public MyOwnTStateHandlerRootDirectoryDirty(SqlFSDirectoryManager yDirManager)
			{
				this._dirManager = yDirManager;
			}
			~MyOwnTStateHandlerRootDirectoryDirty()
			{
				this._dirManager = null;
			}
			#region IDisposable-Member
			public void Dispose()
			{
				this._dirManager = null;
			}
			#endregion
			#region ITransactionStateHandler-Member
			//dirty cachen
			public void HandleCommitted()
			{
				if (this._dirManager != null)
				{
					this._dirManager._rootDirectoryLoaded = DateTime.MinValue;		
				}
				this._isCommitted = true;
			}
			public void HandleCommitting(TransactionProvider yTProvider)
			{
			}
			public void HandleRollback()
			{
			}
			public bool IsCommitted
			{
				get
				{
					return this._isCommitted;
				}
			}
			#endregion
		}

		/// <summary>
		/// Timeout in seconds for commands created after the change.
		/// </summary>
		public int SqlCommandTimeOut
		{
			get
			{
				return _sqlCommandTimeOut;
			}
			set
			{
				_sqlCommandTimeOut = value;
			}
		}
		#region private Helpers
		/// <summary>
		/// Stores the status text in yProgress and reports it through TellProgress.
		/// </summary>
		private void TellStatus(IProgressSink ySink, Progress yProgress, string yStatus)
		{
			yProgress.Status = yStatus;
			TellProgress(ySink, yProgress);
		}

		/// <summary>
		/// Exceptions from the sink are swallowed, so progress reporting cannot interrupt a repair.
		/// </summary>
		private void TellProgress(IProgressSink ySink, Progress yProgress)
		{
			try
			{
				ySink.SetProgress(yProgress);
			}
			catch 
			{
			}
		}
		#endregion

		/// <summary>
		/// Repairs the tree in two phases. Each orphan is handled in its own worker transaction,
		/// then duplicate names are merged per parent, each parent in its own transaction. The
		/// duplicate phase repeats while a pass merged anything, because merging children into a
		/// kept directory can create new duplicates one level deeper. Example: parent P has two a,
		/// each holding a b; the first pass merges the a rows, the second merges the two b rows
		/// under the kept a, and a third finds nothing and stops. Any error returns false and is
		/// reported through the sink.
		/// </summary>
		public bool SpecialCorrectDirectoryStructure(IProgressSink ySink, Progress yProgress, ExceptionListener yListener)
		{
			bool erg = true;
			TellStatus(ySink, yProgress, "Suche nach Fehlern in der Verzeichnisstruktur...");
			ExceptionListener exL = new ExceptionListener("SpecialCorrectDirectoryStructure");
			try
			{
				TellStatus (ySink, yProgress, "Suche nach verwaisten Ordnern...");
				// Lists the orphans in a worker transaction with the EnsureXLock hint.
				SqlFSDirectory[] verwaisteDirectories = this.GetVerwaisteDirectories (SqlFSLockHint.EnsureXLock, exL);
				exL.ThrowIfHasCatchedExceptions();
				TellStatus (ySink, yProgress, string.Format("{0} verwaiste Ordner gefunden.", verwaisteDirectories.Length));
				foreach(SqlFSDirectory verwaistesDirectory in verwaisteDirectories)
				{
					TellStatus (ySink, yProgress, string.Format("Versuche Ordner {0} zu korrigieren...", verwaistesDirectory.Name));
					bool didIt = this.SpecialCorrectVerwaistesDirectory(verwaistesDirectory, exL);
					// The first error aborts the whole repair through the catch below.
					exL.ThrowIfHasCatchedExceptions();
					if (didIt)
					{
						TellStatus(ySink, yProgress, string.Format("Ordner {0} wurde korrigiert.", verwaistesDirectory.Name));
					}
					else
					{
						TellStatus(ySink, yProgress, string.Format("Ordner {0} konnte nicht korrigiert werden!", verwaistesDirectory.Name));
					}
				}
				bool doContinue = true;
				while (doContinue)
				{
					doContinue = false;
					TellStatus (ySink, yProgress, "Suche nach Duplikaten...");
					NameParentIDHolder[] forHolder = this.InternGetDuplicateDirectoryEntries(SqlFSLockHint.EnsureXLock, exL);
					exL.ThrowIfHasCatchedExceptions();
					TellStatus (ySink, yProgress, string.Format("{0} Duplikat-Gruppen gefunden.", forHolder.Length));
					// Groups the holders by parent so each parent is cleaned once per pass.
					HashtableEx <Guid, List<NameParentIDHolder>> groups = new HashtableEx<Guid, List<NameParentIDHolder>>();
					foreach(NameParentIDHolder holder in forHolder)
					{
						List <NameParentIDHolder> existedGroup = groups[holder.ParentId];
						if (existedGroup == null)
						{
							existedGroup = new List<NameParentIDHolder>();
							groups[holder.ParentId] = existedGroup;
						}
						existedGroup.Add(holder);
					}
				
					bool changesHappened = false;
					foreach(Guid parentID in groups.Keys)
					{
						List <NameParentIDHolder> perHolder = groups[parentID];
						if (perHolder != null)
						{
							bool done = this.CorrectDuplicateDirsInDirectory(parentID, perHolder.ToArray(), ySink, yProgress, exL);
							exL.ThrowIfHasCatchedExceptions();
							if (done)
							{
								changesHappened = true;
							}
						}
					}
					// A pass without any merge ends the loop, including when every remaining group
					// fails to merge.
					if (changesHappened)
					{
						TellStatus (ySink, yProgress, "Es wurden Duplikate bereinigt, suche nun erneut nach Folge-Duplikaten...");
						doContinue = true;
					}
 				}
			}
			catch(Exception ex)
			{
				exL.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				exL.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			if (exL.HasCatchedExceptions)
			{
				erg = false;
			}
			if (! erg)
			{
				TellStatus (ySink, yProgress, string.Format("Bearbeitung mit Fehlern beendet!\r\n{0}", exL.GetMessagesLinesOfCatchedExceptions(true)));
			}
			else
			{
				TellStatus (ySink, yProgress, "Bearbeitung beendet.");
			}
			return erg;
		}
		/// <summary>
		/// One duplicated pair of parent ID and name, as returned by the duplicate query.
		/// </summary>
		private class NameParentIDHolder
		{
			private Guid _parentId;
			private string _name;
			public NameParentIDHolder(Guid yParentID, string yName)
			{
				_parentId = yParentID;
				_name = yName;
			}
			public Guid ParentId
			{
				get
				{
					return this._parentId;
				}
			}
			public string Name
			{
				get
				{
					return _name;
				}
			}
		}

		/// <summary>
		/// Worker that runs the duplicate merge for one parent and declares Serializable isolation.
		/// </summary>
		private class SqlWorkerCorrectDuplicateDirsInDirectory : SqlWorkerBase
		{
			private Guid _yParentID;
			private NameParentIDHolder[] _yHolders;
			private IProgressSink _ySink;
			private Progress _yProgress;
			private bool _workerReturnWert;
			private SqlFSDirectoryManager _parentManager;
			public SqlWorkerCorrectDuplicateDirsInDirectory(Guid yyParentID, NameParentIDHolder[] yyHolders, IProgressSink yySink, Progress yyProgress, TransactionManager yTMan, SqlFSDirectoryManager yParentManager) : base(yTMan)
			{
				_yParentID = yyParentID;
				_yHolders = yyHolders;
				_ySink = yySink;
				_yProgress = yyProgress;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get
				{
					return IsolationLevel.Serializable;
				}
			}
			public bool WorkerReturnWert
			{
				get
				{
					return _workerReturnWert;
				}
			}
			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener(this.GetType().Name);
				_workerReturnWert = _parentManager.CorrectDuplicateDirsInDirectory(_yParentID, _yHolders, _ySink, _yProgress, yTProvider, exListener);
				return !exListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// Runs the merge in its own worker transaction; a failed worker gives false.
		/// </summary>
		private bool CorrectDuplicateDirsInDirectory(Guid yParentID, NameParentIDHolder[] yHolders, IProgressSink ySink, Progress yProgress, ExceptionListener yListener)
		{
			SqlWorkerCorrectDuplicateDirsInDirectory worker = new SqlWorkerCorrectDuplicateDirsInDirectory (yParentID, yHolders, ySink, yProgress, _fileSpace.TransactionManager, this);
			if (!worker.DoWork(yListener))
			{
				return false;
			}
			else
			{
				return worker.WorkerReturnWert;
			}
		}

		/// <summary>
		/// For each duplicated name under yParentID, keeps the first child met in name order. All
		/// other children with that name, compared case-insensitively, hand over their children and
		/// files to it and are then deleted. Returns true if at least one duplicate was merged and
		/// no error occurred.
		/// </summary>
		private bool CorrectDuplicateDirsInDirectory(Guid yParentID, NameParentIDHolder[] yHolders, IProgressSink ySink, Progress yProgress, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			// erg marks an error-free run, merged marks that at least one duplicate was removed;
			// both are needed for a true result.
			bool erg = false;
			bool merged = false;
			string parentDir = string.Format("<Dir{0}>", yParentID);
			ExceptionListener exL = new ExceptionListener("CorrectDuplicateDirsInDirectory");
			try
			{
				HashtableEx <Guid, SqlFSDirectory> cachedDirs = new HashtableEx<Guid, SqlFSDirectory>();
				// Loaded with EnsureXLock, so the parent row stays locked in this transaction
				// during the merge.
				SqlFSDirectory makesSenseDir = this.GetDirectory (yParentID, SqlFSLockHint.EnsureXLock, yTProvider, exL, cachedDirs);
				exL.ThrowIfHasCatchedExceptions();
				if (makesSenseDir != null)
				{
					erg = true;
					parentDir = makesSenseDir.FullName;
					TellStatus(ySink, yProgress, string.Format("bereinige Duplikate im Verzeichnis {0}...", parentDir));
					//Diese blöden duplizierten Dirs bereinigen (die echten Namen sind direkt irgendwo unter ähnlichem Pfad schon vorhanden)
					//wir ersetzen diese Dirs hier jetzt
					HashtableEx<string, Guid> duplicatedDirNames = new HashtableEx<string, Guid>();
					foreach(NameParentIDHolder holder in yHolders)
					{
						// Names are lower-cased and start with Guid.Empty, meaning no directory
						// has been chosen to keep yet.
						duplicatedDirNames[holder.Name.ToLowerInvariant()] = Guid.Empty;
					}
					// Children arrive ordered by name, which decides which of the same-named
					// children is kept.
					SqlFSDirectory[] childs = this.GetSubDirectories(yParentID, yTProvider, exL, cachedDirs);
					exL.ThrowIfHasCatchedExceptions();
					foreach(SqlFSDirectory child in childs)
					{
						string lowerCaseName = child.Name.ToLowerInvariant ();
						if (duplicatedDirNames.ContainsKey(lowerCaseName))
						{
							Guid duplicatedKeeprID = duplicatedDirNames[lowerCaseName];
							if (duplicatedKeeprID == Guid.Empty)
							{
								// Example: children named Docs and docs both map to docs; the
								// first one met becomes the kept directory, and the next is merged
								// into it.
								duplicatedKeeprID = child.ID;
								duplicatedDirNames[lowerCaseName] = duplicatedKeeprID;
							}
							if (duplicatedKeeprID != child.ID)
							{
								TellStatus(ySink, yProgress, string.Format("bereinige Duplikat \"{0}\"({1})...", child.FullName, child.ID));
								SqlFSDirectory transformed = this.TransformDirectoryIDs (child, child.ID, duplicatedKeeprID, true, yTProvider, exL); 
								exL.ThrowIfHasCatchedExceptions();
								if (transformed != null)
								{
									// After the transform the duplicate has no children or files,
									// so DeleteDirectory can remove its row.
									this.DeleteDirectory(child.ID, yTProvider, exL);
									exL.ThrowIfHasCatchedExceptions();
									TellStatus(ySink, yProgress, string.Format("Duplikat \"{0}\"({1}) bereinigt und entfernt.", child.FullName, child.ID));
									merged = true;
								}
								else
								{
									TellStatus(ySink, yProgress, string.Format("Duplikat \"{0}\"({1}) konnte nicht bereinigt werden!", child.FullName, child.ID));
								}
							}
						}
					}
				}
				else
				{
					TellStatus (ySink, yProgress, string.Format("zu bereinigendes Verzeichnis {0} konnte nicht geladen werden!", parentDir));
				}
			}
			catch(Exception ex)
			{
				exL.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				exL.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			if (exL.HasCatchedExceptions)
			{
				erg = false;
			}
			if (erg)
			{
				TellStatus (ySink, yProgress, string.Format("Duplikate im Verzeichnis {0} bereinigt.", parentDir));
			}
			else
			{
				TellStatus (ySink, yProgress, string.Format("Duplikate im Verzeichnis {0} nicht bereinigt, es sind Fehler aufgetreten!\r\n{1}", parentDir, exL.GetMessagesLinesOfCatchedExceptions(true)));
			}
			// True only when no error occurred and something was merged, so the caller's loop
			// stops once a pass changes nothing.
			return erg && merged;
		}

		/// <summary>
		/// Runs the orphan repair for one directory in its own worker transaction; a failed worker
		/// gives false.
		/// </summary>
		private bool SpecialCorrectVerwaistesDirectory(SqlFSDirectory yDirectory, ExceptionListener yListener)
		{
			SqlWorkerSpecialCorrectVerwaistesDirectory worker = new SqlWorkerSpecialCorrectVerwaistesDirectory (yDirectory, _fileSpace.TransactionManager, this);
			if (!worker.DoWork(yListener))
			{
				return false;
			}
			else
			{
				return worker.WorkerReturnWert;
			}
		}

		/// <summary>
		/// Worker for repairing one orphan; it declares Serializable isolation and keeps the result
		/// in WorkerReturnWert.
		/// </summary>
		private class SqlWorkerSpecialCorrectVerwaistesDirectory : SqlWorkerBase
		{
			private SqlFSDirectory _yDirectory;
			private bool _workerReturnWert;
			private SqlFSDirectoryManager _parentManager;
			public SqlWorkerSpecialCorrectVerwaistesDirectory(SqlFSDirectory yyDirectory, TransactionManager yTMan, SqlFSDirectoryManager yParentManager) : base(yTMan)
			{
				_yDirectory = yyDirectory;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get
				{
					return IsolationLevel.Serializable;
				}
			}
			public bool WorkerReturnWert
			{
				get
				{
					return _workerReturnWert;
				}
			}
			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener("SqlWorkerSpecialCorrectSingleDirectory");
				_workerReturnWert = _parentManager.SpecialCorrectVerwaistesDirectory (_yDirectory, yTProvider, exListener);
				return !exListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// Reloads the orphan with self-parents allowed. A row that is its own parent, or whose
		/// parent row is missing, is removed together with its subtree, but only when no file sits
		/// anywhere below it. A row whose parent exists again needs nothing. Example: a
		/// self-parented row with an empty subtree is deleted and true is returned; one with a file
		/// two levels down stays and false is returned. A row that can no longer be loaded also
		/// gives false.
		/// </summary>
		private bool SpecialCorrectVerwaistesDirectory(SqlFSDirectory yVerwaistesDirectory, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			bool erg = false;
			bool isFound = false;
			ExceptionListener exL = new ExceptionListener("SpecialCorrectSingleDirectory");
			try
			{
				HashtableEx <Guid, SqlFSDirectory> cachedDirs = new HashtableEx<Guid, SqlFSDirectory>();
				// yAllowCyclicParent true keeps a self-parent as the directory itself, so the
				// ParentID==ID test below can see the cycle.
				SqlFSDirectory makesSenseDir = this.InternGetDirectory (yVerwaistesDirectory.ID, SqlFSLockHint.EnsureXLock, true, yTProvider, exL, cachedDirs);
				exL.ThrowIfHasCatchedExceptions();
				isFound = makesSenseDir != null;
				if (isFound)
				{
					//Das sind wir, wenn wir uns selber als parent haben (Zykel, wird beim Suchen unterbrochen & komplett)
					//Oder wenn unser parent nichtmehr existiert
					//Wenn wir einen parent haben, der existiert, dann ist alles ok, und wir brauchen nichts machen
					bool needsAction = false;
					Guid correctedParent = Guid.Empty;
					if (makesSenseDir.ParentID == makesSenseDir.ID)
					{
						needsAction = true;
					}
					else
					{
						correctedParent = makesSenseDir.ParentID;
						// Checked with EnsureXLock, so the parent row cannot appear or vanish
						// within this transaction while the decision is made.
						bool found = this.DirectoryExists (makesSenseDir.ParentID, SqlFSLockHint.EnsureXLock, yTProvider, exL);
						exL.ThrowIfHasCatchedExceptions();
						if (!found)
						{
							needsAction = true;
						}
					}
					if (needsAction)
					{
						//wir haben zwar wirklich einen parent, 
						//aber stehen trotzdem wegen Zykel verwaist im System - 
						//-deshalb wird hier einfra der Verzeichnisbaum der zuvor verwaisten Directories Gelöscht
						//(nur bei Zykel besteht die Gefahr, daß Dateien am Wegesrand drin stehen und sie wieder in system eingeblendet werden - Absicht!
						bool hasFile = this.HasFilesRekursiv(makesSenseDir, yTProvider, exL, cachedDirs);
						exL.ThrowIfHasCatchedExceptions();
						if (! hasFile)
						{
							// yDeleteFiles false: files are not deleted, which is only reached
							// after the check found none in the whole subtree.
							erg = this.DeleteDirectoryStructureIntern(makesSenseDir.ID, false, yTProvider, exL);
						}
					}
					else
					{
						erg = true;
					}
				}
			}
			catch(Exception ex)
			{
				exL.AddExceptionInfo (new ExceptionInfo(ex));
			}
			finally
			{
				exL.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return isFound && erg && !exL.HasCatchedExceptions;
		}

		/// <summary>
		/// ermittelt ob ein Verzeichnis oder einer seiner untergeordneten Verzeichnisse eine Datei hat
		/// 
		/// </summary>
		/// <param name="yDirectory"></param>
		/// <param name="yTProvider"></param>
		/// <param name="yListener"></param>
		/// <param name="yHTEX"></param>
		/// <returns></returns>
		private bool HasFilesRekursiv(SqlFSDirectory yDirectory, TransactionProvider yTProvider, ExceptionListener yListener, HashtableEx<Guid, SqlFSDirectory> yHTEX)
		{
			bool erg = false;
			ExceptionListener exL = new ExceptionListener("HasFilesRekursiv");
			try
			{
				erg = HasFiles (yDirectory.ID, yTProvider, exL);
				exL.ThrowIfHasCatchedExceptions();
				if (! erg)
				{
					//keinen parent, aber vielleicht sub-dirs
					SqlFSDirectory[] subDirs = this.GetSubDirectories (yDirectory.ID, yTProvider, exL, yHTEX);
					exL.ThrowIfHasCatchedExceptions();
					foreach(SqlFSDirectory subDir in subDirs)
					{
						if (subDir.ID != yDirectory.ID)
						{
							bool subDirsHasFiles = this.HasFilesRekursiv (subDir, yTProvider, exL, yHTEX);
							exL.ThrowIfHasCatchedExceptions();
							if (subDirsHasFiles)
							{
								erg = true;
								break;
							}
						}
					}
				}

			}
			catch(Exception ex)
			{
				exL.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				exL.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return erg;
		}
	}
}
