/*
 * Exposes a directory-and-file tree kept in the database tables SqlFSDirectory and SqlFSFile. File
 * content is stored either in the database through SqlFSStream or in an external repository chosen
 * by each file's RepositoryID. Connect, or the two-argument constructor, must run first: it checks
 * that both tables exist and only then creates the directory and file managers that nearly every
 * operation forwards to. Most operations come in two overloads: one taking only an
 * ExceptionListener, which wraps the call in a nested SqlWorkerBase subclass that names its
 * isolation level and calls back into the other, and one taking a TransactionProvider that works
 * inside the caller's transaction. Failures are collected in sub-listeners and mostly turned into
 * null, false, -1 or an empty array instead of being thrown. Compressed files are held as a single
 * zip entry, packed by UploadFileFromStream and unpacked by GetFileDownloadStream, and
 * RepositionFile moves content between the database and repositories.
 */
using System;
using System.IO;
using System.Collections;
using System.Data.SqlClient;
using System.Data;
using CALNETEC.Common;
using CALNETEC.Common.SQL;
using ICSharpCode.SharpZipLib.Zip;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Repositories;


namespace CALNETEC.Common.SQL.FileSpace
{
	/// <summary>
	/// Facade whose own state is the two providers, the two managers, the enabled flag and Alias;
	/// Dispose clears all of it except Alias. Each nested worker class carries the arguments of one
	/// call and is created fresh for that call, so no worker object is kept between calls.
	/// </summary>
	public class SqlFileSpace : MarshalByRefWithLifetimeManagement, ISqlFileSpace
	{
		#region private members
		/// <summary>
		/// Supplies the TransactionManager handed to each worker and to every repository FileOpen
		/// and FileDelete call. It is set by Connect and nulled by Dispose, after which
		/// TransactionManager and the listener-only overloads dereference a null field.
		/// </summary>
		private ITransactionManagerProvider _tManProvider;
		/// <summary>
		/// Created only when Connect finds both tables; while FileSpaceEnabled is false it stays
		/// null, so directory operations require an enabled file space.
		/// </summary>
		private SqlFSDirectoryManager _dirManager;
		/// <summary>
		/// Created together with _dirManager under the same condition; file counts, creation,
		/// deletion, moves and metadata changes all go through it.
		/// </summary>
		private SqlFSFileManager _fileManager;
		/// <summary>
		/// Source of the repository manager that resolves RepositoryID values; it may be null.
		/// DeleteFile and DeleteAllFilesInDirectory read it directly instead of going through the
		/// RepositoryManager property.
		/// </summary>
		private IRepositoryManagerProvider _repositoryManagerProvider;
		/// <summary>
		/// Result of the table check made by Connect. It is not refreshed later, so tables added or
		/// dropped afterwards go unnoticed until Connect runs again.
		/// </summary>
		private bool _filespaceEnabled;

		/// <summary>
		/// Registriert alle nötigen RepositoryManipulationProvider, die für das eigene Assebly
		/// und/oder die verwendeten referenzierten Assemblies gebraucht werden.
		/// </summary>
		public static void RegisterAllPossibleManipulationProviders()
		{
			// ** Important ** 
			// Repository Manipulation Provider specially for this assembly (via marshaling by ref and remoting)
			Repository.RegisterManipulationProvider(new SqlFileSpaceRepositoryManipulationProvider());
		}
		#endregion
		/// <summary>
		/// Leaves the instance unconnected: providers and managers stay null until Connect is
		/// called. The manipulation provider is registered on each construction.
		/// </summary>
		public SqlFileSpace()
		{
			RegisterAllPossibleManipulationProviders();
		}
		/// <summary>
		/// Chaining to this() registers the manipulation provider before Connect runs the table
		/// check and builds the managers.
		/// </summary>
		public SqlFileSpace(ITransactionManagerProvider yProvider, IRepositoryManagerProvider yRMP) : this()
		{
			Connect(yProvider, yRMP);
		}


		#region ISqlFileSpace Members

		/// <summary>
		/// The providers are stored first because DatabaseHasFileSpaceEnabled reaches the
		/// transaction manager through the TransactionManager property, which reads _tManProvider.
		/// If the check fails or either table is missing, the managers are not created and the
		/// instance stays disabled. When enabled, both managers receive this instance, and the root
		/// directory is initialized only after both fields are assigned.
		/// </summary>
		public void Connect(ITransactionManagerProvider yProvider, IRepositoryManagerProvider yRMP)
		{
			_tManProvider = yProvider;
			_repositoryManagerProvider = yRMP;
			// Standalone listener: exceptions from the table check are only written to the debug
			// log and reach no caller. A failed check counts as disabled.
			ExceptionListener el = new ExceptionListener("CheckFileSpace");
			_filespaceEnabled = DatabaseHasFileSpaceEnabled(el);
			el.DebugLogIfCatchedExceptions();
			if (_filespaceEnabled)
			{
				_dirManager = new SqlFSDirectoryManager(this);
				_fileManager = new SqlFSFileManager(this);
				// Called last, after both manager fields have been assigned.
				_dirManager.InitializeAndCorrectRoot();
			}
		}

		/// <summary>
		/// The base dispose runs first. Then the flag is cleared and each manager is disposed if
		/// present. The fields are nulled afterwards, so a repeated Dispose skips the manager
		/// calls.
		/// </summary>
		protected override void Dispose(bool yInDispose)
		{
			base.Dispose (yInDispose);
			_filespaceEnabled = false;
			if(_dirManager != null)
				_dirManager.Dispose();
			_dirManager = null;
			if(_fileManager != null)
				_fileManager.Dispose();
			_fileManager = null;
			_tManProvider = null;
			_repositoryManagerProvider = null;
		}


		/// <summary>
		/// Worker for the table check, run at ReadUncommitted. Like every nested worker here, it is
		/// built with the transaction manager and the owning instance and holds the arguments of
		/// one call. Its DoWork override forwards to the provider-taking overload of the owner and
		/// keeps the result in WorkerReturnWert, which the caller reads after DoWork returns.
		/// </summary>
		private class SqlWorkerDatabaseHasFileSpaceEnabled : SqlWorkerBase
		{
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerDatabaseHasFileSpaceEnabled(TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_parentManager = yParentManager;
			}
			/// <summary>
			/// Dirty reads: the query reads only INFORMATION_SCHEMA metadata, not rows of the
			/// file-space tables.
			/// </summary>
			public override IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadUncommitted; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}


			/// <summary>
			/// Returns false whenever the sub-listener caught anything, whatever the boolean
			/// result. Callers combine both, so an exception and a missing table each end up as
			/// false.
			/// </summary>
			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerDatabaseHasFileSpaceEnabled");

				_workerReturnWert = _parentManager.DatabaseHasFileSpaceEnabled(yTProvider, subListener);

				return !subListener.HasCatchedExceptions;

			}

		}



		/// <summary>
		/// Listener-only entry point used by Connect. The &amp;&amp; reads WorkerReturnWert only
		/// after DoWork succeeded, so a failed worker yields false even if the field was already
		/// set.
		/// </summary>
		public bool DatabaseHasFileSpaceEnabled(CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerDatabaseHasFileSpaceEnabled sWork = new SqlWorkerDatabaseHasFileSpaceEnabled(this.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}

		/// <summary>
		/// Runs the check inside the given provider's transaction. The result starts at false; only
		/// a positive first column sets it to true, and any recorded exception resets it to false.
		/// </summary>
		public bool DatabaseHasFileSpaceEnabled(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			bool tmp = false;
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("DatabaseHasFileSpaceEnabled");
			SqlCommand sCom = null;
			try
			{
				// Single batch that returns one row: 1 when tables named SqlFSDirectory and
				// SqlFSFile both appear in INFORMATION_SCHEMA.Tables, otherwise 0. LIKE without
				// wildcards matches the exact name, subject to the collation's case rules.
				sCom = yTProvider.NewSqlCommand("IF (EXISTS(SELECT TABLE_NAME FROM INFORMATION_SCHEMA.Tables WHERE TABLE_NAME like 'SqlFSDirectory') AND EXISTS(SELECT TABLE_NAME FROM INFORMATION_SCHEMA.Tables WHERE TABLE_NAME like 'SqlFSFile'))\r\nSELECT 1\r\nelse\r\nSELECT 0");
				SqlDataReader sdr = sCom.ExecuteReader();
				try
				{
					// The IF/ELSE batch yields one row. The loop also copes with no rows, in which
					// case tmp stays false.
					while(sdr.Read())
					{
						if(sdr.GetInt32(0) > 0)
						{
							tmp = true;
						}
					}
				}
				finally
				{
					// Closing the reader in finally releases the provider's connection for later
					// commands, even when GetInt32 throws.
					sdr.Close();
				}
			}
			catch(Exception ex)
			{
				// The failing command is recorded together with the exception, and the exception
				// is not rethrown, so Connect carries on with the feature disabled.
				subListener.AddExceptionInfo(new ExceptionInfo(ex, sCom));
			}
			// A recorded exception overrides a row that was already read, so a partly failed check
			// never reports the file space as present.
			if(subListener.HasCatchedExceptions)
			{
				tmp = false;

			}
			return tmp;
		}

		/// <summary>
		/// Snapshot taken by Connect: false before Connect, false when the tables are missing, and
		/// false after Dispose.
		/// </summary>
		public bool FileSpaceEnabled
		{
			get{ return _filespaceEnabled; }
		}

		/// <summary>
		/// Greift auf den internen SqlFSDirectoryManager zu.
		/// </summary>
		/// <remarks>Zu Debugging-Zwecken!</remarks>
		internal SqlFSDirectoryManager DirectoryManager
		{
			get { return _dirManager; }
		}
		/// <summary>
		/// Greift auf den internen SqlFSFileManager zu.
		/// </summary>
		/// <remarks>Zu Debugging-Zwecken!</remarks>
		internal SqlFSFileManager FileManager
		{
			get { return _fileManager; }
		}
		/// <summary>
		/// Asks the directory manager on every access, with no caching here. It requires an enabled
		/// file space, because _dirManager is null otherwise.
		/// </summary>
		public SqlFSDirectory RootDirectory
		{
			get { return _dirManager.GetRootDirectory(); }
		}

		/// <summary>
		/// Read through the provider on every access, so this class always uses the provider's
		/// current manager.
		/// </summary>
		public TransactionManager TransactionManager
		{
			get
			{
				return _tManProvider.TransactionManager;
			}
		}

		/// <summary>
		/// Null when Connect received no repository manager provider. The stream, reposition and
		/// repository-usage methods call through this property whenever a file has a non-empty
		/// RepositoryID, so such files need a provider to be set.
		/// </summary>
		internal IRepositoryManager RepositoryManager
		{
			get
			{
				if(_repositoryManagerProvider != null)
					return _repositoryManagerProvider.RepositoryManager;
				return null;
			}
		}

		/// <summary>
		/// Worker for the file-space statistics, run at ReadUncommitted, which matches the
		/// UseNoLock hints the provider overload passes to its three queries.
		/// </summary>
		private class SqlWorkerGetSqlFSInfo : SqlWorkerBase
		{
			private SqlFSInfo _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerGetSqlFSInfo(TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadUncommitted; }
			}

			public SqlFSInfo WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}


			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetSqlFSInfo");

				_workerReturnWert = _parentManager.GetSqlFSInfo(yTProvider, subListener);

				return !subListener.HasCatchedExceptions;

			}

		}


		/// <summary>
		/// Returns null when the worker fails. It uses _tManProvider.TransactionManager directly,
		/// which is the same value the TransactionManager property returns.
		/// </summary>
		public SqlFSInfo GetSqlFSInfo(CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerGetSqlFSInfo sWork = new SqlWorkerGetSqlFSInfo(_tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return null;
		}
		/// <summary>
		/// All three queries run with UseNoLock against one shared sub-listener, and each one runs
		/// even if an earlier one recorded an error. The result is built only when nothing was
		/// recorded. For example, 1048576 bytes, 3 directories and 12 files give SqlFSInfo(1048576,
		/// 3, 12), in the order size, directory count, file count.
		/// </summary>
		public SqlFSInfo GetSqlFSInfo(TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlFSInfo tmp = null;
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("GetSqlFSInfo");
			long size = _fileManager.GetSqlFSSize(SqlFSLockHint.UseNoLock, yProvider, subListener);
			long dircount = _dirManager.CountSqlFSDirectories(SqlFSLockHint.UseNoLock, yProvider, subListener);
			long filecount = _fileManager.CountSqlFSFiles(SqlFSLockHint.UseNoLock, yProvider, subListener);
			if(!subListener.HasCatchedExceptions)
				tmp = new SqlFSInfo(size, dircount, filecount);
			// On any recorded error, the last one is written to the debug log and null is
			// returned.
			if(subListener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				tmp = null;
			}
			return tmp;
		}


		/// <summary>
		/// Registered by RegisterAllPossibleManipulationProviders. It maps the FileSystem and
		/// SQLFileSpace repository types to their manipulation classes, each built from the given
		/// settings; any other type yields null.
		/// </summary>
		private class SqlFileSpaceRepositoryManipulationProvider : IRepositoryManipulationProvider
		{
			#region IRepositoryManipulationProvider Members

			RepositoryManipulationBase IRepositoryManipulationProvider.GetManipulation(RepositoryType yRepoType, RepositorySettings ySettings)
			{
				if (yRepoType == RepositoryType.FileSystem)
					return new FileSpace.Repositories.RepositoryFileSystemManipulation(ySettings);
				else if (yRepoType == RepositoryType.SQLFileSpace)
					return new FileSpace.Repositories.RepositorySQLFSManipulation(ySettings);
				return null;
			}

			#endregion
		}


		/// <summary>
		/// Worker for the repository usage check, run at ReadUncommitted; it carries the repository
		/// ID to the provider overload.
		/// </summary>
		private class SqlWorkerDetermineRepositoryUsage : SqlWorkerBase
		{
			private Guid _yRepositoryID;
			private RepositoryUsage _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerDetermineRepositoryUsage(Guid yyRepositoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yRepositoryID = yyRepositoryID;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadUncommitted; }
			}

			public RepositoryUsage WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}


			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerDetermineRepositoryUsage");

				_workerReturnWert = _parentManager.DetermineRepositoryUsage(_yRepositoryID, yTProvider, subListener);

				return !subListener.HasCatchedExceptions;

			}

		}


		/// <summary>
		/// Undefined means the worker failed, which keeps it apart from NotUsed and from any value
		/// the repository manager reports.
		/// </summary>
		public RepositoryUsage DetermineRepositoryUsage(Guid yRepositoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerDetermineRepositoryUsage sWork = new SqlWorkerDetermineRepositoryUsage(yRepositoryID, this.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return RepositoryUsage.Undefined;
		}
		/// <summary>
		/// Starts at NotUsed, then takes whatever XCheckDetermineRepositoryUsage returns. A null
		/// RepositoryManager or any thrown exception is caught and recorded. Any recorded
		/// exception, including one the manager adds to woEx itself, forces Undefined.
		/// </summary>
		public RepositoryUsage DetermineRepositoryUsage(Guid yRepositoryID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			RepositoryUsage ret = RepositoryUsage.NotUsed;
			CALNETEC.Common.Exceptions.ExceptionListener woEx = yListener.NewSubListener("DetermineRepositoryUsage");
			try
			{
				ret = RepositoryManager.XCheckDetermineRepositoryUsage(yRepositoryID, yProvider, woEx);
			}
			catch(Exception ex)
			{
				woEx.AddExceptionInfo(new ExceptionInfo(ex));
			}
			if(woEx.HasCatchedExceptions)
			{
				ret = RepositoryUsage.Undefined;
			}
			return ret;
		}


		/// <summary>
		/// Worker for counting the subdirectories of one directory ID, run at ReadUncommitted.
		/// </summary>
		private class SqlWorkerCountDirectories : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private long _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerCountDirectories(Guid yyDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadUncommitted; }
			}

			public long WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}


			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerCountDirectories");

				_workerReturnWert = _parentManager.CountDirectories(_yDirectoryID, yTProvider, subListener);

				return !subListener.HasCatchedExceptions;

			}

		}



		/// <summary>
		/// Returns -1 when the worker fails, so 0 still means a directory without subdirectories.
		/// </summary>
		public long CountDirectories(Guid yDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerCountDirectories sWork = new SqlWorkerCountDirectories(yDirectoryID, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}

			return -1;
		}
		/// <summary>
		/// Defaults to NoHint; callers that want unlocked reads pass UseNoLock to the four-argument
		/// overload.
		/// </summary>
		public long CountDirectories(Guid yDirectoryID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return CountDirectories(yDirectoryID, SqlFSLockHint.NoHint, yProvider, yListener);
		}
		/// <summary>
		/// Forwards to the directory manager. Any recorded exception info is written to the debug
		/// log and turns the count into -1, whatever the manager returned.
		/// </summary>
		public long CountDirectories(Guid yDirectoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("CountDirectories");
			long count = _dirManager.CountDirectories(yDirectoryID, yLockHint, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				count = -1;
			}
			return count;
		}


		/// <summary>
		/// Worker for creating a directory below the root. It runs at Serializable, like every
		/// worker here that changes directories or files except the two rename workers. It calls
		/// the name-and-repository overload, which looks up the root ID inside the same
		/// transaction.
		/// </summary>
		private class SqlWorkerCreateDirectoryInRoot : SqlWorkerBase
		{
			private string _yDirectoryName;
			private SqlFSDirectory _workerReturnWert;
			private SqlFileSpace _parentManager;
			private Guid _yRepositoryID = Guid.Empty;

			public SqlWorkerCreateDirectoryInRoot(string yyDirectoryName, Guid yyRepositoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryName = yyDirectoryName;
				_yRepositoryID = yyRepositoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public SqlFSDirectory WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerCreateDirectoryInRoot");
				_workerReturnWert = _parentManager.CreateDirectory(_yDirectoryName, _yRepositoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Worker for creating a directory under an explicit parent ID with a default repository
		/// ID, run at Serializable.
		/// </summary>
		private class SqlWorkerCreateDirectory : SqlWorkerBase
		{
			private Guid _yParentID;
			private string _yDirectoryName;
			private SqlFSDirectory _workerReturnWert;
			private SqlFileSpace _parentManager;
			private Guid _yDefaultRepositoryID = Guid.Empty;

			public SqlWorkerCreateDirectory(Guid yyParentID, string yyDirectoryName, Guid yyDefaultRepositoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yParentID = yyParentID;
				_yDirectoryName = yyDirectoryName;
				_yDefaultRepositoryID = yyDefaultRepositoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public SqlFSDirectory WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerCreateDirectory");
				_workerReturnWert = _parentManager.CreateDirectory(_yParentID, _yDirectoryName, _yDefaultRepositoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}

		/// <summary>
		/// Creates the directory directly below the root, with Guid.Empty as the default repository
		/// ID.
		/// </summary>
		public SqlFSDirectory CreateDirectory(string yDirectoryName, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return CreateDirectory(yDirectoryName, Guid.Empty, yListener);
		}
		/// <summary>
		/// Listener-only root variant. It returns null when the worker fails or the directory
		/// manager recorded an error.
		/// </summary>
		public SqlFSDirectory CreateDirectory(string yDirectoryName, Guid yDefaultRepositoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerCreateDirectoryInRoot sWork = new SqlWorkerCreateDirectoryInRoot(yDirectoryName, yDefaultRepositoryID, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}

			return null;
		}
		/// <summary>
		/// The root ID is fetched through the same provider, so the lookup and the insert share the
		/// caller's transaction. The root lookup reports to yListener itself, not to a
		/// sub-listener, and its result is used even if that lookup recorded an error.
		/// </summary>
		public SqlFSDirectory CreateDirectory(string yDirectoryName,
											  TransactionProvider yProvider,
											  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return CreateDirectory(_dirManager.GetRootDirectoryID(yProvider, yListener), yDirectoryName, yProvider, yListener);
		}

		/// <summary>
		/// Same as the three-argument form, but passes the chosen default repository ID down to the
		/// directory manager.
		/// </summary>
		public SqlFSDirectory CreateDirectory(string yDirectoryName,
											  Guid yDefaultRepositoryID,
											  TransactionProvider yProvider,
											  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return CreateDirectory(_dirManager.GetRootDirectoryID(yProvider, yListener), yDirectoryName, yDefaultRepositoryID, yProvider, yListener);
		}

		/// <summary>
		/// Uses Guid.Empty as the default repository and runs in a Serializable worker.
		/// </summary>
		public SqlFSDirectory CreateDirectory(Guid yParentID, string yDirectoryName, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return CreateDirectory(yParentID, yDirectoryName, Guid.Empty, yListener);
		}
		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSDirectory CreateDirectory(Guid yParentID, string yDirectoryName, Guid yDefaultRepositoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerCreateDirectory sWork = new SqlWorkerCreateDirectory(yParentID, yDirectoryName, yDefaultRepositoryID, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}

			return null;
		}

		/// <summary>
		/// Passes Guid.Empty as the default repository ID to the full overload.
		/// </summary>
		public SqlFSDirectory CreateDirectory(Guid yParentID, string yDirectoryName,
													TransactionProvider yProvider,
													CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return CreateDirectory(yParentID, yDirectoryName, Guid.Empty, yProvider, yListener);
		}

		/// <summary>
		/// Core of all CreateDirectory overloads. The directory manager does the insert. Any
		/// exception info it leaves in the sub-listener is logged and the result discarded, so
		/// callers see either a directory object or null.
		/// </summary>
		public SqlFSDirectory CreateDirectory(Guid yParentID, string yDirectoryName,
													Guid yDefaultRepositoryID,
													TransactionProvider yProvider,
													CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("CreateDirectory");
			SqlFSDirectory dir = _dirManager.CreateDirectory(yParentID, yDirectoryName, yDefaultRepositoryID, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				dir = null;
			}
			return dir;
		}

		/// <summary>
		/// Worker for deleting one directory, run at Serializable.
		/// </summary>
		private class SqlWorkerDeleteDirectory : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerDeleteDirectory(Guid yyDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerDeleteDirectory");
				_workerReturnWert = _parentManager.DeleteDirectory(_yDirectoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// True only when the worker ran without exceptions and the directory manager reported
		/// success.
		/// </summary>
		public bool DeleteDirectory(Guid yDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerDeleteDirectory sWork = new SqlWorkerDeleteDirectory(yDirectoryID, _tManProvider.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Forwards to the directory manager inside the caller's transaction. This method makes no
		/// repository calls of its own; it only turns recorded exception info into a logged false.
		/// </summary>
		public bool DeleteDirectory(Guid yDirectoryID,
									TransactionProvider yProvider,
									CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("DeleteDirectory");
			bool ret = _dirManager.DeleteDirectory(yDirectoryID, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Worker for DeleteDirectoryStructure, run at Serializable; it carries only the directory
		/// ID.
		/// </summary>
		private class SqlWorkerDeleteDirectoryStructure : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerDeleteDirectoryStructure(Guid yyDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerDeleteDirectoryStructure");
				_workerReturnWert = _parentManager.DeleteDirectoryStructure(_yDirectoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// True only when the worker succeeded and the manager reported the structure deleted.
		/// </summary>
		public bool DeleteDirectoryStructure(Guid yDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerDeleteDirectoryStructure sWork = new SqlWorkerDeleteDirectoryStructure(yDirectoryID, _tManProvider.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Same error handling as DeleteDirectory: recorded exception info is logged and turns the
		/// result into false.
		/// </summary>
		public bool DeleteDirectoryStructure(Guid yDirectoryID,
												TransactionProvider yProvider,
												CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("DeleteDirectoryStructure");
			bool ret = _dirManager.DeleteDirectoryStructure(yDirectoryID, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				ret = false;
			}
			return ret;
		}


		/// <summary>
		/// Worker for the existence check by parent ID and name, run at ReadCommitted, so
		/// directories still being created in uncommitted transactions are not counted.
		/// </summary>
		private class SqlWorkerDirectoryExists : SqlWorkerBase
		{
			private Guid _yParentID;
			private string _yDirectoryName;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerDirectoryExists(Guid yyParentID, string yyDirectoryName, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yParentID = yyParentID;
				_yDirectoryName = yyDirectoryName;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerDirectoryExists");
				_workerReturnWert = _parentManager.DirectoryExists(_yParentID, _yDirectoryName, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// False both when the directory is missing and when the check failed; only the listener
		/// tells the two cases apart.
		/// </summary>
		public bool DirectoryExists(Guid yParentID, string yDirectoryName, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerDirectoryExists sWork = new SqlWorkerDirectoryExists(yParentID, yDirectoryName, _tManProvider.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		public bool DirectoryExists(Guid yParentID, string yDirectoryName,
									TransactionProvider yProvider,
									CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// NoHint is the default lock hint for the transaction-bound check.
			return DirectoryExists(yParentID, yDirectoryName, SqlFSLockHint.NoHint, yProvider, yListener);
		}
		/// <summary>
		/// Forwards with the caller's lock hint. Recorded exception info is logged and forces
		/// false.
		/// </summary>
		public bool DirectoryExists(Guid yParentID, string yDirectoryName,
									SqlFSLockHint yLockHint,
									TransactionProvider yProvider,
									CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("DirectoryExists");
			bool ret = _dirManager.DirectoryExists(yParentID, yDirectoryName, yLockHint, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				ret = false;
			}
			return ret;
		}


		/// <summary>
		/// Worker for EnsureDirectoryExists by full path, run at Serializable. It carries the
		/// default repository ID on to the directory manager.
		/// </summary>
		private class SqlWorkerEnsureDirectoryExists : SqlWorkerBase
		{
			private string _yDirectoryFullPath;
			private SqlFSDirectory _workerReturnWert;
			private SqlFileSpace _parentManager;
			private Guid _yDefaultRepositoryID = Guid.Empty;
			public SqlWorkerEnsureDirectoryExists(string yyDirectoryFullPath, Guid yyDefaultRepositoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryFullPath = yyDirectoryFullPath;
				_yDefaultRepositoryID = yyDefaultRepositoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public SqlFSDirectory WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerEnsureDirectoryExists");
				_workerReturnWert = _parentManager.EnsureDirectoryExists(_yDirectoryFullPath, _yDefaultRepositoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}

		/// <summary>
		/// Uses Guid.Empty as the default repository ID.
		/// </summary>
		public SqlFSDirectory EnsureDirectoryExists(string yDirectoryFullPath, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return EnsureDirectoryExists(yDirectoryFullPath, Guid.Empty, yListener); 
		}
		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSDirectory EnsureDirectoryExists(string yDirectoryFullPath, Guid yDefaultRepositoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerEnsureDirectoryExists sWork = new SqlWorkerEnsureDirectoryExists(yDirectoryFullPath, yDefaultRepositoryID, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}

			return null;
		}
		/// <summary>
		/// Uses an empty default repository ID inside the caller's transaction.
		/// </summary>
		public SqlFSDirectory EnsureDirectoryExists(string yDirectoryFullPath,
													TransactionProvider yProvider,
													CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return EnsureDirectoryExists(yDirectoryFullPath, Guid.Empty, yProvider, yListener);
		}

		/// <summary>
		/// Resolving the path and creating any missing part are left to the directory manager. A
		/// recorded exception discards the result and is written to the debug log.
		/// </summary>
		public SqlFSDirectory EnsureDirectoryExists(string yDirectoryFullPath,
											  Guid yDefaultRepositoryID,
											  TransactionProvider yProvider,
											  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("EnsureDirectoryExists");
			SqlFSDirectory dir = _dirManager.EnsureDirectoryExists(yDirectoryFullPath, yDefaultRepositoryID, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				dir = null;
			}
			return dir;
		}


		/// <summary>
		/// Worker for EnsureDirectoryExistsWithID, run at Serializable. Besides the path, it
		/// carries the directory ID to ensure; EnsureFileExists uses this to restore a file's
		/// directory under the file's stored DirectoryID.
		/// </summary>
		private class SqlWorkerEnsureDirectoryExistsWithID : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private string _yDirectoryFullPath;
			private Guid _yDefaultRepositoryID;
			private SqlFSDirectory _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerEnsureDirectoryExistsWithID(Guid yyDirectoryID, string yyDirectoryFullPath, Guid yyDefaultRepositoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_yDirectoryFullPath = yyDirectoryFullPath;
				_yDefaultRepositoryID = yyDefaultRepositoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public SqlFSDirectory WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerEnsureDirectoryExistsWithID");
				_workerReturnWert = _parentManager.EnsureDirectoryExistsWithID(_yDirectoryID, _yDirectoryFullPath, _yDefaultRepositoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Uses Guid.Empty as the default repository ID.
		/// </summary>
		public SqlFSDirectory EnsureDirectoryExistsWithID(Guid yDirectoryID, string yDirectoryFullPath, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return EnsureDirectoryExistsWithID(yDirectoryID, yDirectoryFullPath, Guid.Empty, yListener);
		}
		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSDirectory EnsureDirectoryExistsWithID(Guid yDirectoryID, string yDirectoryFullPath, Guid yDefaultRepositoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerEnsureDirectoryExistsWithID sWork = new SqlWorkerEnsureDirectoryExistsWithID(yDirectoryID, yDirectoryFullPath, yDefaultRepositoryID, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}

			return null;
		}
		public SqlFSDirectory EnsureDirectoryExistsWithID(Guid yDirectoryID, string yDirectoryFullPath,
													TransactionProvider yProvider,
													CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Uses an empty default repository ID inside the caller's transaction.
			return EnsureDirectoryExistsWithID(yDirectoryID, yDirectoryFullPath, Guid.Empty, yProvider, yListener);
		}

		/// <summary>
		/// Forwards ID, path and default repository to the directory manager. Recorded exception
		/// info is logged and the result discarded.
		/// </summary>
		public SqlFSDirectory EnsureDirectoryExistsWithID(Guid yDirectoryID, string yDirectoryFullPath,
											  Guid yDefaultRepositoryID,
											  TransactionProvider yProvider,
											  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("EnsureDirectoryExistsWithID");
			SqlFSDirectory dir = _dirManager.EnsureDirectoryExistsWithID(yDirectoryID, yDirectoryFullPath, yDefaultRepositoryID, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				dir = null;
			}
			return dir;
		}


		/// <summary>
		/// Worker for the lookup by path, run at ReadCommitted.
		/// </summary>
		private class SqlWorkerGetDirectoryByPath : SqlWorkerBase
		{
			private string _yDirectoryPath;
			private SqlFSDirectory _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerGetDirectoryByPath(string yyDirectoryPath, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryPath = yyDirectoryPath;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public SqlFSDirectory WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}


			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetDirectoryByPath");

				_workerReturnWert = _parentManager.GetDirectory(_yDirectoryPath, yTProvider, subListener);

				return !subListener.HasCatchedExceptions;

			}

		}


		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSDirectory GetDirectory(string yDirectoryPath, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerGetDirectoryByPath sWork = new SqlWorkerGetDirectoryByPath(yDirectoryPath, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return null;
		}
		/// <summary>
		/// NoHint is the default lock hint.
		/// </summary>
		public SqlFSDirectory GetDirectory(string yDirectoryPath, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return GetDirectory(yDirectoryPath, SqlFSLockHint.NoHint, yProvider, yListener);
		}
		/// <summary>
		/// Works in two steps inside the caller's transaction. The path is turned into an ID with
		/// the given lock hint, then the directory is loaded by that ID with NoHint, so the hint
		/// covers only the path lookup. The out parent value is discarded, and the second step runs
		/// whatever the first one recorded in yListener.
		/// </summary>
		public SqlFSDirectory GetDirectory(string yDirectoryPath, SqlFSLockHint yLockHint, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			Guid parent = Guid.Empty;
			Guid dirid = _dirManager.GetDirectoryID(yDirectoryPath, out parent, yLockHint, yProvider, yListener);
			return GetDirectory(dirid, yProvider, yListener);
		}



		/// <summary>
		/// Worker for the lookup by directory ID, run at ReadCommitted.
		/// </summary>
		private class SqlWorkerGetDirectory : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private SqlFSDirectory _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerGetDirectory(Guid yyDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public SqlFSDirectory WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}


			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetDirectory");

				_workerReturnWert = _parentManager.GetDirectory(_yDirectoryID, yTProvider, subListener);

				return !subListener.HasCatchedExceptions;

			}

		}


		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSDirectory GetDirectory(Guid yDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerGetDirectory sWork = new SqlWorkerGetDirectory(yDirectoryID, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return null;
		}
		/// <summary>
		/// NoHint is the default lock hint.
		/// </summary>
		public SqlFSDirectory GetDirectory(Guid yDirectoryID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return GetDirectory(yDirectoryID, SqlFSLockHint.NoHint, yProvider, yListener);
		}
		/// <summary>
		/// Uses a standalone listener and copies its errors to yListener in the finally block. A
		/// new HashtableEx cache per call means directory objects are not reused between calls. If
		/// the manager throws, dir stays null; if it only records errors, its return value is
		/// passed back as is.
		/// </summary>
		public SqlFSDirectory GetDirectory(Guid yDirectoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = new ExceptionListener("GetDirectory");

			SqlFSDirectory dir = null;

			try
			{
				dir = _dirManager.GetDirectory(yDirectoryID, yLockHint, yProvider, subListener, new HashtableEx<Guid, SqlFSDirectory>());
			}
			catch(Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				subListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

			subListener.DebugLogIfCatchedExceptions();
			return dir;
		}

		/// <summary>
		/// Worker for finding the directory that holds a file, run at ReadCommitted.
		/// </summary>
		private class SqlWorkerGetDirectoryOfFile : SqlWorkerBase
		{
			private Guid _yFileID;
			private SqlFSDirectory _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerGetDirectoryOfFile(Guid yyFileID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public SqlFSDirectory WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}


			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetDirectoryOfFile");

				_workerReturnWert = _parentManager.GetDirectoryOfFile(_yFileID, yTProvider, subListener);

				return !subListener.HasCatchedExceptions;

			}

		}


		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSDirectory GetDirectoryOfFile(Guid yFileID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerGetDirectoryOfFile sWork = new SqlWorkerGetDirectoryOfFile(yFileID, this.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return null;

		}

		/// <summary>
		/// Looks up the directory with a fresh cache. Any caught exception nulls the result; this
		/// overload writes no debug log entry.
		/// </summary>
		public SqlFSDirectory GetDirectoryOfFile(Guid yFileID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("GetDirectory");


			SqlFSDirectory dir = _dirManager.GetDirectoryOfFile(yFileID, yProvider, subListener, new HashtableEx<Guid, SqlFSDirectory>());

			if(subListener.HasCatchedExceptions)
			{
				dir = null;
			}
		
			return dir;
		}

		/// <summary>
		/// Worker for listing subdirectories by path, run at ReadCommitted.
		/// </summary>
		private class SqlWorkerGetSubDirectoriesByPath : SqlWorkerBase
		{
			private string _yDirectoryPath;
			private SqlFSDirectory[] _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerGetSubDirectoriesByPath(string yyDirectoryPath, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryPath = yyDirectoryPath;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public SqlFSDirectory[] WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}


			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetSubDirectoriesByPath");

				_workerReturnWert = _parentManager.GetSubDirectories(_yDirectoryPath, yTProvider, subListener);

				return !subListener.HasCatchedExceptions;

			}

		}


		/// <summary>
		/// Falls back to an empty array instead of null, so callers can iterate the result without
		/// a null check.
		/// </summary>
		public SqlFSDirectory[] GetSubDirectories(string yDirectoryPath, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerGetSubDirectoriesByPath sWork = new SqlWorkerGetSubDirectoriesByPath(yDirectoryPath, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return new SqlFSDirectory[]{};
		}
		/// <summary>
		/// The path lookup always uses UseNoLock, then the listing runs by ID. Errors from the
		/// lookup go straight to yListener and do not stop the listing.
		/// </summary>
		public SqlFSDirectory[] GetSubDirectories(string yDirectoryPath, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			Guid parent = Guid.Empty;
			Guid dirid = _dirManager.GetDirectoryID(yDirectoryPath, out parent, SqlFSLockHint.UseNoLock, yProvider, yListener);
			return GetSubDirectories(dirid, yProvider, yListener);
		}




		/// <summary>
		/// Worker for listing the direct subdirectories of a directory ID, run at ReadCommitted.
		/// </summary>
		private class SqlWorkerGetSubDirectories : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private SqlFSDirectory[] _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerGetSubDirectories(Guid yyDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public SqlFSDirectory[] WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}


			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetSubDirectories");

				_workerReturnWert = _parentManager.GetSubDirectories(_yDirectoryID, yTProvider, subListener);

				return !subListener.HasCatchedExceptions;

			}

		}


		/// <summary>
		/// Returns an empty array when the worker fails.
		/// </summary>
		public SqlFSDirectory[] GetSubDirectories(Guid yDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerGetSubDirectories sWork = new SqlWorkerGetSubDirectories(yDirectoryID, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return new SqlFSDirectory[]{};
		}
		/// <summary>
		/// Lists through the directory manager with a fresh cache. On recorded exception info, the
		/// list is replaced by an empty array after logging.
		/// </summary>
		public SqlFSDirectory[] GetSubDirectories(Guid yDirectoryID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("GetSubDirectories");
			SqlFSDirectory[] subDirs = _dirManager.GetSubDirectories(yDirectoryID, yProvider, subListener, new HashtableEx<Guid, SqlFSDirectory>());
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				subDirs = new SqlFSDirectory[]{};
			}
			return subDirs;
		}


		/// <summary>
		/// Worker for GetVeryAllSubDirectories, run at ReadCommitted.
		/// </summary>
		private class SqlWorkerGetVeryAllSubDirectories : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private SqlFSDirectory[] _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerGetVeryAllSubDirectories(Guid yyDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public SqlFSDirectory[] WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}


			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetVeryAllSubDirectories");

				_workerReturnWert = _parentManager.GetVeryAllSubDirectories(_yDirectoryID, yTProvider, subListener);

				return !subListener.HasCatchedExceptions;

			}

		}


		/// <summary>
		/// Returns an empty array when the worker fails.
		/// </summary>
		public SqlFSDirectory[] GetVeryAllSubDirectories(Guid yDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerGetVeryAllSubDirectories sWork = new SqlWorkerGetVeryAllSubDirectories(yDirectoryID, this.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return new SqlFSDirectory[]{};
		}
		/// <summary>
		/// Passes yListener and the result straight through, with no sub-listener and no fallback,
		/// so failure handling is whatever the directory manager does.
		/// </summary>
		public SqlFSDirectory[] GetVeryAllSubDirectories(Guid yDirectoryID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return _dirManager.GetVeryAllSubDirectories(yDirectoryID, yProvider, yListener);
		}

		/// <summary>
		/// Worker for the subdirectory tree, run at ReadCommitted.
		/// </summary>
		private class SqlWorkerGetSubDirectoriesTree : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private SqlFSDirectoryTree[] _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerGetSubDirectoriesTree(Guid yyDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public SqlFSDirectoryTree[] WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}


			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetSubDirectoriesTree");

				_workerReturnWert = _parentManager.GetSubDirectoriesTree(_yDirectoryID, yTProvider, subListener);

				return !subListener.HasCatchedExceptions;

			}

		}


		/// <summary>
		/// Returns an empty array when the worker fails.
		/// </summary>
		public SqlFSDirectoryTree[] GetSubDirectoriesTree(Guid yDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerGetSubDirectoriesTree sWork = new SqlWorkerGetSubDirectoriesTree(yDirectoryID, this.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return new SqlFSDirectoryTree[]{};
		}
		/// <summary>
		/// Direct pass-through, like GetVeryAllSubDirectories: no sub-listener and no fallback
		/// value.
		/// </summary>
		public SqlFSDirectoryTree[] GetSubDirectoriesTree(Guid yDirectoryID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return _dirManager.GetSubDirectoriesTree(yDirectoryID, yProvider, yListener);
		}


		/// <summary>
		/// Worker for moving a directory under another directory, run at Serializable.
		/// </summary>
		private class SqlWorkerMoveDirectory : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private Guid _yToDirectoryID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerMoveDirectory(Guid yyDirectoryID, Guid yyToDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_yToDirectoryID = yyToDirectoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerMoveDirectory");
				_workerReturnWert = _parentManager.MoveDirectory(_yDirectoryID, _yToDirectoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}



		/// <summary>
		/// True only when the worker succeeded and the manager reported the move as done.
		/// </summary>
		public bool MoveDirectory(Guid yDirectoryID, Guid yToDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerMoveDirectory sWork = new SqlWorkerMoveDirectory(yDirectoryID, yToDirectoryID, _tManProvider.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Forwards to the directory manager. Recorded exception info is logged and forces false.
		/// </summary>
		public bool MoveDirectory(Guid yDirectoryID,
						   Guid yToDirectoryID,
						   TransactionProvider yProvider,
						   CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("MoveDirectory");
			bool ret = _dirManager.MoveDirectory(yDirectoryID, yToDirectoryID, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				ret = false;
			}
			return ret;
		}


		/// <summary>
		/// Worker for renaming a directory, run at RepeatableRead rather than Serializable: rows it
		/// reads stay locked until the end, but new rows can still appear in the ranges it read.
		/// </summary>
		private class SqlWorkerRenameDirectory : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private string _yNewDirectoryName;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerRenameDirectory(Guid yyDirectoryID, string yyNewDirectoryName, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_yNewDirectoryName = yyNewDirectoryName;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.RepeatableRead; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerRenameDirectory");
				_workerReturnWert = _parentManager.RenameDirectory(_yDirectoryID, _yNewDirectoryName, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Runs in the RepeatableRead worker; true only when both the worker and the rename
		/// succeeded.
		/// </summary>
		public bool RenameDirectory(Guid yDirectoryID,
									string yNewDirectoryName,
									CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerRenameDirectory sWork = new SqlWorkerRenameDirectory(yDirectoryID, yNewDirectoryName, _tManProvider.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Forwards to the directory manager with logging; any recorded exception gives false.
		/// </summary>
		public bool RenameDirectory(Guid yDirectoryID,
									string yNewDirectoryName,
									TransactionProvider yProvider,
									CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("RenameDirectory");
			bool ret = _dirManager.RenameDirectory(yDirectoryID, yNewDirectoryName, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				ret = false;
			}
			return ret;
		}


		/// <summary>
		/// Worker for uploading a whole source tree, run at Serializable. The recursive calls reuse
		/// the same provider, so the entire upload runs in that one transaction.
		/// </summary>
		private class SqlWorkerUploadDirectory : SqlWorkerBase
		{
			private IDirectorySource _ySourceDirectory;
			private Guid _yDestinationDirectoryID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerUploadDirectory(IDirectorySource yySourceDirectory, Guid yyDestinationDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_ySourceDirectory = yySourceDirectory;
				_yDestinationDirectoryID = yyDestinationDirectoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerUploadDirectory");
				_workerReturnWert = _parentManager.UploadDirectory(_ySourceDirectory, _yDestinationDirectoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// True only when the worker ran cleanly and every part of the upload succeeded.
		/// </summary>
		public bool UploadDirectory(IDirectorySource ySourceDirectory, Guid yDestinationDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerUploadDirectory sWork = new SqlWorkerUploadDirectory(ySourceDirectory, yDestinationDirectoryID, this.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Recursive copy from an IDirectorySource into the directory with the given ID.
		/// Subdirectories come first: each is mapped to a path under the destination, ensured with
		/// the destination's default repository, and uploaded recursively. Files are uploaded only
		/// when all subdirectories succeeded. For a source holding B, C and f.txt copied into /X,
		/// the order is /X/B with its contents, /X/C, then /X/f.txt. ThrowIfHasCatchedExceptions
		/// after each step turns a recorded error into an exception, which the catch turns into
		/// false.
		/// </summary>
		public bool UploadDirectory(IDirectorySource ySourceDirectory, Guid yDestinationDirectoryID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("UploadDirectory");

			bool ret = true;
			try
			{
				// A missing destination gives null; destDir.FullName then throws into the catch,
				// and the method returns false.
				SqlFSDirectory destDir = GetDirectory(yDestinationDirectoryID, yProvider, subListener);
				subListener.ThrowIfHasCatchedExceptions();

				IDirectorySource[] sourceDirs = ySourceDirectory.GetSubDirectories();
				foreach(IDirectorySource sourceDir in sourceDirs)
				{
					string subDestFullName = SQLFSPath.Combine(destDir.FullName, sourceDir.Name);
					// New subdirectories get the destination's default repository ID.
					SqlFSDirectory subDestDir = EnsureDirectoryExists(subDestFullName, destDir.DefaultRepositoryID, yProvider, subListener);
					subListener.ThrowIfHasCatchedExceptions();

					if(subDestDir != null)
					{
						// Once ret is false, the && skips further recursion, though later
						// subdirectories are still ensured.
						ret = ret && this.UploadDirectory(sourceDir, subDestDir.ID, yProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();
					}
					else
					{
						// No directory came back, but no error was recorded either; this level's
						// files are then skipped because ret is false.
						ret = false;
					}
				}
				if(ret)
				{
					foreach(IFileSource sourceFile in ySourceDirectory.GetFiles())
					{
						// Reuses an existing file of that name, or creates one in the
						// destination's default repository, and then writes the source content
						// into it.
						SqlFSFile destFile = EnsureFileExists(destDir.ID, sourceFile.Name, destDir.DefaultRepositoryID, yProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();

						// The source stream is closed in finally, even when the upload throws.
						Stream strReader = sourceFile.OpenRead();
						try
						{
							// Goes through UploadFileFromStream, so a compressed target file
							// receives its content as a single zip entry.
							ret = ret && this.UploadFileFromStream(destFile.ID, strReader, yProvider, subListener);
							subListener.ThrowIfHasCatchedExceptions();
						}
						finally
						{
							strReader.Close();
						}
					}
				}
			}
			catch(Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Worker for downloading a tree into an IDirectorySink, run at ReadCommitted.
		/// </summary>
		private class SqlWorkerDownloadDirectory : SqlWorkerBase
		{
			private IDirectorySink _yDestinationDirectory;
			private Guid _ySourceDirectoryID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerDownloadDirectory(IDirectorySink yyDestinationDirectory, Guid yySourceDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDestinationDirectory = yyDestinationDirectory;
				_ySourceDirectoryID = yySourceDirectoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerDownloadDirectory");
				_workerReturnWert = _parentManager.DownloadDirectory(_yDestinationDirectory, _ySourceDirectoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// True only when the worker ran cleanly and every part of the download succeeded.
		/// </summary>
		public bool DownloadDirectory(IDirectorySink yDestinationDirectory, Guid ySourceDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerDownloadDirectory sWork = new SqlWorkerDownloadDirectory(yDestinationDirectory, ySourceDirectoryID, this.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Mirrors UploadDirectory in reverse. Subdirectories come first, each created in the sink
		/// through EnsureSubDirectoryExists and filled recursively; then, if all succeeded, the
		/// files of this level. Content comes from GetDownloadStream, which returns the stored
		/// bytes without unzipping, so a compressed file arrives in the sink as its zip container.
		/// </summary>
		public bool DownloadDirectory(IDirectorySink yDestinationDirectory, Guid ySourceDirectoryID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			bool ret = true;
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("DownloadDirectory");
			try
			{
				SqlFSDirectory[] subSourceDirs = GetSubDirectories(ySourceDirectoryID, yProvider, subListener);
				subListener.ThrowIfHasCatchedExceptions();
				foreach(SqlFSDirectory subSourceDir in subSourceDirs)
				{
					IDirectorySink subDestDir = yDestinationDirectory.EnsureSubDirectoryExists(subSourceDir.Name);
					ret = ret && this.DownloadDirectory(subDestDir, subSourceDir.ID, yProvider, subListener);
					subListener.ThrowIfHasCatchedExceptions();
				}
				if(ret)
				{
					SqlFSFile[] sourceFiles = GetFiles(ySourceDirectoryID, yProvider, subListener);
					subListener.ThrowIfHasCatchedExceptions();
					foreach(SqlFSFile sourceFile in sourceFiles)
					{
						// The sink's write stream is opened before the read stream, and each is
						// closed in its own finally block, reader first.
						Stream strmWriter = yDestinationDirectory.CreateFileAndOpenWrite(sourceFile.Name);
						try
						{
							Stream strmReader = this.GetDownloadStream(sourceFile.ID, yProvider, subListener);
							subListener.ThrowIfHasCatchedExceptions();
							try
							{
								StreamHelper.WriteStreamToStream(strmReader, strmWriter);
							}
							finally
							{
								strmReader.Close();
							}
						}
						finally
						{
							strmWriter.Close();
						}
					}
				}
			}
			catch(Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
				ret = false;
			}
			return ret;
		}




		/// <summary>
		/// Worker for changing a directory's default repository ID, run at Serializable.
		/// </summary>
		private class SqlWorkerChangeDirectoryDefaultRepository : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private Guid _yNewDefaultRepositoryID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;

			public SqlWorkerChangeDirectoryDefaultRepository(Guid yyDirectoryID, Guid yyNewDefaultRepositoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_yNewDefaultRepositoryID = yyNewDefaultRepositoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerChangeDirectoryDefaultRepository");
				_workerReturnWert = _parentManager.ChangeDirectoryDefaultRepository(_yDirectoryID, _yNewDefaultRepositoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// True only when the worker succeeded and the manager reported the change.
		/// </summary>
		public bool ChangeDirectoryDefaultRepository(Guid yDirectoryID, Guid yNewDefaultRepositoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerChangeDirectoryDefaultRepository sWork = new SqlWorkerChangeDirectoryDefaultRepository(yDirectoryID, yNewDefaultRepositoryID, this.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		public bool ChangeDirectoryDefaultRepository(Guid yDirectoryID, Guid yNewDefaultRepositoryID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Forwards straight to the directory manager with the caller's listener; no file
			// handling happens in this method.
			return DirectoryManager.ChangeDirectoryDefaultRepositoryID(yDirectoryID, yNewDefaultRepositoryID, yProvider, yListener);
		}



		public bool SpecialCorrectDirectoryStructure(CALNETEC.Common.IProgressSink ySink, CALNETEC.Common.Progress yProgress, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Runs without a worker or a TransactionProvider, so transaction handling is left
			// entirely to the directory manager. Progress is reported to ySink.
			return DirectoryManager.SpecialCorrectDirectoryStructure(ySink, yProgress, yListener);
		}


		/// <summary>
		/// Worker for counting the files in a directory, run at ReadUncommitted.
		/// </summary>
		private class SqlWorkerCountFiles : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private long _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerCountFiles(Guid yyDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_parentManager = yParentManager;
			}
			public override IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadUncommitted; }
			}

			public long WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}


			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerCountFiles");

				_workerReturnWert = _parentManager.CountFiles(_yDirectoryID, yTProvider, subListener);

				return !subListener.HasCatchedExceptions;

			}

		}


		/// <summary>
		/// Returns -1 when the worker fails, which keeps 0 for an empty directory.
		/// </summary>
		public long CountFiles(Guid yDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerCountFiles sWork = new SqlWorkerCountFiles(yDirectoryID, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return -1;
		}
		public long CountFiles(Guid yDirectoryID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// NoHint is the default lock hint.
			return CountFiles(yDirectoryID, SqlFSLockHint.NoHint, yProvider, yListener);
		}
		/// <summary>
		/// Counts through the file manager. Recorded exception info is logged and yields -1.
		/// </summary>
		public long CountFiles(Guid yDirectoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("CountFiles");
			long count = _fileManager.CountFiles(yDirectoryID, yLockHint, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				count = -1;
			}
			return count;
		}



		/// <summary>
		/// Worker for CreateFile by directory ID, run at Serializable; it passes the yEnsuredNew
		/// flag and the repository ID through unchanged.
		/// </summary>
		private class SqlWorkerCreateFile : SqlWorkerBase
		{
			private bool _yEnsuredNew;
			private Guid _yDirectoryID;
			private Guid _yRepositoryID;
			private string _yFileName;
			private SqlFSFile _workerReturnWert;
			private SqlFileSpace _parentManager;

			public SqlWorkerCreateFile(Guid yyDirectoryID, string yyFileName, bool yyEnsuredNew, Guid yyRepositoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_yFileName = yyFileName;
				_yEnsuredNew = yyEnsuredNew;
				_yRepositoryID = yyRepositoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public SqlFSFile WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerCreateFile");
				_workerReturnWert = _parentManager.CreateFile(_yDirectoryID, _yFileName, _yEnsuredNew, _yRepositoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSFile CreateFile(Guid yDirectoryID, string yFileName, bool yEnsuredNew, Guid yRepositoryID,
										  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerCreateFile sWork = new SqlWorkerCreateFile(yDirectoryID, yFileName, yEnsuredNew, yRepositoryID, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}

			return null;
		}

		public SqlFSFile CreateFile(Guid yDirectoryID, string yFileName, bool yEnsuredNew, Guid yRepositoryID,
										  TransactionProvider yProvider,
										  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// A new file ID is generated here, so callers of this overload cannot choose it.
			// CreateFileWithGivenID and EnsureFileExists supply their own.
			return CreateFile(Guid.NewGuid(), yDirectoryID, yFileName, yEnsuredNew, yRepositoryID, yProvider, yListener);
		}

		private SqlFSFile CreateFile(Guid yNewFileID, Guid yDirectoryID, string yFileName, bool yEnsuredNew, Guid yRepositoryID,
										  TransactionProvider yProvider,
										  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Creates the file uncompressed.
			return CreateFile(yNewFileID, yDirectoryID, yFileName, yEnsuredNew, false, yRepositoryID, yProvider, yListener);
		}


		/// <summary>
		/// Core create used by the ID-based overloads. It passes all values to the file manager and
		/// discards the result when any exception info was recorded.
		/// </summary>
		private SqlFSFile CreateFile(Guid yNewFileID, Guid yDirectoryID, string yFileName, bool yEnsuredNew, bool yCompressed, Guid yRepositoryID,
										  TransactionProvider yProvider,
										  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("CreateFile");
			SqlFSFile file = _fileManager.CreateFile(yNewFileID, yDirectoryID, yFileName, yEnsuredNew, yCompressed, yRepositoryID, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				file = null;
			}
			return file;
		}


		/// <summary>
		/// Worker for CreateFile by directory path, run at Serializable.
		/// </summary>
		private class SqlWorkerCreateFileByPath : SqlWorkerBase
		{
			private bool _yEnsuredNew;
			private string _yDirectoryPath;
			private string _yFileName;
			private SqlFSFile _workerReturnWert;
			private SqlFileSpace _parentManager;

			public SqlWorkerCreateFileByPath(string yyDirectoryPath, string yyFileName, bool yyEnsuredNew, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryPath = yyDirectoryPath;
				_yFileName = yyFileName;
				_parentManager = yParentManager;
				_yEnsuredNew = yyEnsuredNew;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public SqlFSFile WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerCreateFileByPath");
				_workerReturnWert = _parentManager.CreateFile(_yDirectoryPath, _yFileName, _yEnsuredNew, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSFile CreateFile(string yDirectoryPath, string yFileName, bool yEnsuredNew,
										  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerCreateFileByPath sWork = new SqlWorkerCreateFileByPath(yDirectoryPath, yFileName, yEnsuredNew, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}

			return null;
		}

		/// <summary>
		/// The directory is resolved without read locks. The out parameter is that directory's
		/// default repository, and the file is created in it.
		/// </summary>
		public SqlFSFile CreateFile(string yDirectoryPath, string yFileName, bool yEnsuredNew,
										  TransactionProvider yProvider,
										  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{

			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("CreateFile");
			Guid parent = Guid.Empty;
			Guid dir = this._dirManager.GetDirectoryID(yDirectoryPath, out parent, SqlFSLockHint.UseNoLock, yProvider, subListener);

			// Runs even if the path lookup recorded an error; the shared sub-listener then still
			// makes the method return null.
			SqlFSFile file = _fileManager.CreateFile(dir, yFileName, yEnsuredNew, false, parent, yProvider, subListener);

			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				file = null;
			}
			return file;
		}



		/// <summary>
		/// Public form of the core create for callers that supply the file ID and the compressed
		/// flag inside their own transaction; there is no worker counterpart.
		/// </summary>
		public SqlFSFile CreateFileWithGivenID(Guid yNewFileID, Guid yDirectoryID, string yFileName, bool yEnsuredNew, bool yCompressed, Guid yRepositoryID,
			TransactionProvider yProvider,
			CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("CreateFile");
			SqlFSFile file = _fileManager.CreateFile(yNewFileID, yDirectoryID, yFileName, yEnsuredNew, yCompressed, yRepositoryID, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				file = null;
			}
			return file;
		}


		/// <summary>
		/// Worker for CreateCompressedFile by directory ID, run at Serializable.
		/// </summary>
		private class SqlWorkerCreateCompressedFile : SqlWorkerBase
		{
			private bool _yEnsuredNew;
			private Guid _yDirectoryID;
			private Guid _yRepositoryID;
			private string _yFileName;
			private SqlFSFile _workerReturnWert;
			private SqlFileSpace _parentManager;

			public SqlWorkerCreateCompressedFile(Guid yyDirectoryID, string yyFileName, bool yEnsuredNew, Guid yyRepositoryID, 
				TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_yRepositoryID = yyRepositoryID;
				_yFileName = yyFileName;
				_parentManager = yParentManager;
				_yEnsuredNew = yEnsuredNew;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public SqlFSFile WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerCreateCompressedFile");
				_workerReturnWert = _parentManager.CreateCompressedFile(_yDirectoryID, _yFileName, _yEnsuredNew, 
					_yRepositoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}

		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSFile CreateCompressedFile(Guid yDirectoryID, string yFileName, bool yEnsuredNew, Guid yRepositoryID, 
			CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerCreateCompressedFile sWork = new SqlWorkerCreateCompressedFile(yDirectoryID, yFileName, yEnsuredNew, yRepositoryID, 
				_tManProvider.TransactionManager, this);
			if (sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}

			return null;
		}

		/// <summary>
		/// Creates the record with the compressed flag set. No data is written here; the zip
		/// wrapping happens when content is uploaded through UploadFileFromStream.
		/// </summary>
		public SqlFSFile CreateCompressedFile(Guid yDirectoryID, string yFileName, bool yEnsuredNew, Guid yRepositoryID, 
			TransactionProvider yProvider,
			CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{

			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("CreateCompressedFile");

			SqlFSFile file = _fileManager.CreateFile(yDirectoryID, yFileName, yEnsuredNew, true, yRepositoryID, yProvider, subListener);

			if (subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				file = null;
			}
			return file;
		}


		/// <summary>
		/// Worker for CreateCompressedFile by directory path, run at Serializable.
		/// </summary>
		private class SqlWorkerCreateCompressedFileByPath : SqlWorkerBase
		{
			private bool _yEnsuredNew;
			private string _yDirectoryPath;
			private string _yFileName;
			private SqlFSFile _workerReturnWert;
			private SqlFileSpace _parentManager;

			public SqlWorkerCreateCompressedFileByPath(string yyDirectoryPath, string yyFileName, bool yyEnsuredNew, TransactionManager yTMan,
				SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryPath = yyDirectoryPath;
				_yFileName = yyFileName;
				_parentManager = yParentManager;
				_yEnsuredNew = yyEnsuredNew;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public SqlFSFile WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerCreateCompressedFileByPath");
				_workerReturnWert = _parentManager.CreateCompressedFile(_yDirectoryPath, _yFileName, _yEnsuredNew, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}

		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSFile CreateCompressedFile(string yDirectoryPath, string yFileName, bool yEnsuredNew, 
			CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerCreateCompressedFileByPath sWork = new SqlWorkerCreateCompressedFileByPath(yDirectoryPath, yFileName, yEnsuredNew, 
				_tManProvider.TransactionManager, this);
			if (sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}

			return null;
		}

		/// <summary>
		/// Same steps as the path-based CreateFile, but with the compressed flag set. The
		/// repository ID returned through the out parameter of the path lookup becomes the file's
		/// repository.
		/// </summary>
		public SqlFSFile CreateCompressedFile(string yDirectoryPath, string yFileName, bool yEnsuredNew, TransactionProvider yProvider,
			CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{

			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("CreateCompressedFile");
			Guid parent = Guid.Empty;
			Guid dir = this._dirManager.GetDirectoryID(yDirectoryPath, out parent, SqlFSLockHint.UseNoLock, yProvider, subListener);

			SqlFSFile file = _fileManager.CreateFile(dir, yFileName, yEnsuredNew, true, parent, yProvider, subListener);

			if (subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				file = null;
			}
			return file;
		}



		/// <summary>
		/// Worker for deleting a file by full path, run at Serializable.
		/// </summary>
		private class SqlWorkerDeleteFileByPath : SqlWorkerBase
		{
			private string _yFileFullName;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerDeleteFileByPath(string yyFileFullName, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileFullName = yyFileFullName;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerDeleteFileByPath");
				_workerReturnWert = _parentManager.DeleteFile(_yFileFullName, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}



		/// <summary>
		/// True only when the worker ran cleanly and the deletion succeeded.
		/// </summary>
		public bool DeleteFile(string yFileFullName, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerDeleteFileByPath sWork = new SqlWorkerDeleteFileByPath(yFileFullName, _tManProvider.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// The ID is resolved and the file is deleted inside the caller's transaction. A path
		/// that is not found resolves to Guid.Empty.
		/// </summary>
		public bool DeleteFile(string yFileFullName,
						TransactionProvider yProvider,
						CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			Guid yFileID = _fileManager.GetFileID(yFileFullName, SqlFSLockHint.NoHint, yProvider, yListener);
			return DeleteFile(yFileID, yProvider, yListener);
		}


		/// <summary>
		/// Worker for deleting a file by ID, run at Serializable.
		/// </summary>
		private class SqlWorkerDeleteFile : SqlWorkerBase
		{
			private Guid _yFileID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerDeleteFile(Guid yyFileID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerDeleteFile");
				_workerReturnWert = _parentManager.DeleteFile(_yFileID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// True only when the worker ran cleanly and the deletion succeeded.
		/// </summary>
		public bool DeleteFile(Guid yFileID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerDeleteFile sWork = new SqlWorkerDeleteFile(yFileID, _tManProvider.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Deletes repository content before the database row. If the repository lookup records an
		/// error, the throw stops before the row is touched; if the lookup returns null, only the
		/// row is deleted. GetRepositoryCached is called even for a RepositoryID of Guid.Empty, and
		/// its result then decides whether FileDelete runs. A missing file skips the repository
		/// step and still calls the file manager.
		/// </summary>
		public bool DeleteFile(Guid yFileID,
										   TransactionProvider yProvider,
										   CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			ExceptionListener subListener = yListener.NewSubListener("DeleteFile");
			bool ret = false;
			try
			{
				SqlFSFile file = _fileManager.GetFile(yFileID, SqlFSLockHint.NoHint, yProvider, subListener);
				if (file != null)
				{
					Repository repo = _repositoryManagerProvider.RepositoryManager.GetRepositoryCached(file.RepositoryID, yProvider, subListener);
					subListener.ThrowIfHasCatchedExceptions();
					if (repo != null)
					{
						// The repository path is derived from create date, ID and name. The stream
						// methods derive it from the same three values, so deletion targets the
						// same item they open.
						string fileIDinRepo = repo.GetRelativeItemPathByName(file.CreateDate, file.ID, file.Name);
						repo.Manipulation.FileDelete(fileIDinRepo, yProvider, this.TransactionManager);
					}
				}

				ret = _fileManager.DeleteFile(yFileID, yProvider, subListener);
			}
			catch (Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			subListener.DebugLogIfCatchedExceptions();
			if (subListener.HasCatchedExceptions)
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Worker for deleting all files of a directory, run at Serializable.
		/// </summary>
		private class SqlWorkerDeleteAllFilesInDirectory : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerDeleteAllFilesInDirectory(Guid yyDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerDeleteAllFilesInDirectory");
				_workerReturnWert = _parentManager.DeleteAllFilesInDirectory(_yDirectoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// True only when the worker ran cleanly and DeleteFiles succeeded.
		/// </summary>
		public bool DeleteAllFilesInDirectory(Guid yDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerDeleteAllFilesInDirectory sWork = new SqlWorkerDeleteAllFilesInDirectory(yDirectoryID, _tManProvider.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Deletes repository content for each file first, then all rows in one DeleteFiles call.
		/// htRepos caches one repository lookup per RepositoryID, so five files spread over two
		/// repositories cost two lookups. A lookup that returns null stores null, which the next
		/// file with that ID reads as a miss and looks up again. Lookup errors land in woEx without
		/// stopping the loop; DeleteFiles still runs, and the final check turns the result into
		/// false.
		/// </summary>
		public bool DeleteAllFilesInDirectory(Guid yDirectoryID,
										   TransactionProvider yProvider,
										   CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			bool ret = false;
			ExceptionListener woEx = yListener.NewSubListener("DeleteAllFilesInDirectory");

			try
			{
				SqlFSFile[] files = GetFiles(yDirectoryID, yProvider, woEx);
				woEx.ThrowIfHasCatchedExceptions();

				Hashtable htRepos = new Hashtable();
				foreach (SqlFSFile file in files)
				{
					if(file.RepositoryID != Guid.Empty)
					{
						Repository repos = htRepos[file.RepositoryID] as Repository;
						if(repos == null)
						{
							repos = _repositoryManagerProvider.RepositoryManager.GetRepositoryCached(file.RepositoryID, yProvider, woEx);
							htRepos[file.RepositoryID] = repos;
						}
						// CachedRepository is set on every file, to null for files held in the
						// database, before the files are passed to DeleteFiles.
						file.CachedRepository = repos;
						if(repos != null)
						{
							string fileIDinRepo = repos.GetRelativeItemPathByName(file.CreateDate, file.ID, file.Name);
							repos.Manipulation.FileDelete(fileIDinRepo, yProvider, this.TransactionManager);
						}
					}
					else
					{
						file.CachedRepository = null;
					}
				}

				ret = _fileManager.DeleteFiles(files, yProvider, woEx);
			}
			catch(Exception ex)
			{
				woEx.AddExceptionInfo(new ExceptionInfo(ex));
			}
			if(woEx.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(woEx.LastExceptionInfo);
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Worker for duplicating a file under a new name, run at Serializable.
		/// </summary>
		private class SqlWorkerDuplicateFile : SqlWorkerBase
		{
			private Guid _yFileID;
			private string _yDuplicateFileName;
			private SqlFSFile _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerDuplicateFile(Guid yyFileID, string yyDuplicateFileName, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_yDuplicateFileName = yyDuplicateFileName;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public SqlFSFile WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerDuplicateFile");
				_workerReturnWert = _parentManager.DuplicateFile(_yFileID, _yDuplicateFileName, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSFile DuplicateFile(Guid yFileID, string yDuplicateFileName, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerDuplicateFile sWork = new SqlWorkerDuplicateFile(yFileID, yDuplicateFileName, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return null;
		}
		/// <summary>
		/// The file manager returns the new file's ID, with Guid.Empty meaning nothing was created;
		/// only then is the duplicate loaded through GetFile in the same transaction. Any recorded
		/// exception, from either step, nulls the result.
		/// </summary>
		public SqlFSFile DuplicateFile(Guid yFileID, string yDuplicateFileName,
										   TransactionProvider yProvider,
										   CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("DuplicateFile");
			SqlFSFile file = null;
			Guid id = _fileManager.DuplicateFile(yFileID, yDuplicateFileName, yProvider, subListener);
			if(id != Guid.Empty && subListener.LastExceptionInfo == null)
				file = GetFile(id, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				file = null;
			}
			return file;
		}

		/// <summary>
		/// Worker for EnsureFileExists by directory ID and name, run at Serializable.
		/// </summary>
		private class SqlWorkerEnsureFileExistsByName : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private string _yFileName;
			private Guid _yRepositoryID;
			private SqlFSFile _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerEnsureFileExistsByName(Guid yyDirectoryID, string yyFileName, Guid yyRepositoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_yFileName = yyFileName;
				_yRepositoryID = yyRepositoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public SqlFSFile WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerEnsureFileExistsByName");
				_workerReturnWert = _parentManager.EnsureFileExists(_yDirectoryID, _yFileName, _yRepositoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSFile EnsureFileExists(Guid yDirectoryID, string yFileName, Guid yRepositoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerEnsureFileExistsByName sWork = new SqlWorkerEnsureFileExistsByName(yDirectoryID, yFileName, yRepositoryID,
				_tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return null;
		}
		/// <summary>
		/// Looks the name up in the directory and creates the file only when it is missing, with
		/// yEnsuredNew set to true and a fresh ID. An existing file is returned unchanged, even if
		/// its repository differs from yRepositoryID.
		/// </summary>
		public SqlFSFile EnsureFileExists(Guid yDirectoryID, string yFileName, Guid yRepositoryID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlFSFile file = null;
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("EnsureFileExists");
			try
			{
				file = GetFile(yDirectoryID, yFileName, yProvider, subListener);
				subListener.ThrowIfHasCatchedExceptions();
				if(file == null)
				{
					file = CreateFile(yDirectoryID, yFileName, true, yRepositoryID, yProvider, subListener);
					subListener.ThrowIfHasCatchedExceptions();
				}
			}
			catch(Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			if(subListener.HasCatchedExceptions)
			{
				file = null;
			}
			return file;
		}

		/// <summary>
		/// Prüft ob die angegebene Datei noch existiert, und wenn nicht erstellt sie eine neue Datei genau nach den 
		/// Angaben der übergeben Datei.
		/// </summary>
		/// <param name="ySqlFSFile">Die zu erstellende Datei</param>
		/// <param name="yPreventRepository">Mit diesem Flag wird verhindert, dass die Datei in ein externes
		/// Repository ausgelagert wird. Die Datei wird in diesem Fall immer in der Datenbank gespeichert.
		/// </param>
		/// <param name="yProvider">Der Transaction-Provider</param>
		/// <param name="yListener">Der ExceptionListener</param>
		public bool EnsureFileExists(SqlFSFile ySqlFSFile, bool yPreventRepository,
											  TransactionProvider yProvider,
											  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Defaults: the directory is checked and restored if needed, and no fallback default
			// repository is given.
			return this.EnsureFileExists(ySqlFSFile, yPreventRepository, true, Guid.Empty, yProvider, yListener);
		}

		/// <summary>
		/// Prüft ob die angegebene Datei noch existiert, und wenn nicht erstellt sie eine neue Datei genau nach den 
		/// Angaben der übergeben Datei.
		/// </summary>
		/// <param name="ySqlFSFile">Die zu erstellende Datei</param>
		/// <param name="yPreventRepository">Mit diesem Flag wird verhindert, dass die Datei in ein externes
		/// Repository ausgelagert wird. Die Datei wird in diesem Fall immer in der Datenbank gespeichert.
		/// </param>
		/// <param name="yCheckDirectory">Mit diesem Flag wird geprüft ob das Directory der Datei stimmt.</param>
		/// <param name="yProvider">Der Transaction-Provider</param>
		/// <param name="yListener">Der ExceptionListener</param>
		public bool EnsureFileExists(SqlFSFile ySqlFSFile, bool yPreventRepository, bool yCheckDirectory, Guid yDirDefaultRepoID,
											  TransactionProvider yProvider,
											  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// The branch depends on a lookup by ID. If the file is missing, it is recreated under
			// its own ID, name and compressed flag. If it exists, its directory, repository ID,
			// compressed flag and name are brought in line with ySqlFSFile. Returns true only when
			// the branch finished and nothing was recorded.
			bool ret = false;
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("EnsureFileExists");
			try
			{
				// Noch nicht vorhanden?
				// In diesem Fall Datei neu erstellen und sie in das Default-Repository des angegebenen Directorys
				// einzufügen.
				SqlFSFile file = GetFile(ySqlFSFile.ID, yProvider, subListener);
				subListener.ThrowIfHasCatchedExceptions();

				if(file == null)
				{
					// With yCheckDirectory false, yDirDefaultRepoID is used as given, and
					// yPreventRepository has no effect in this branch.
					Guid defaultRepoID = yDirDefaultRepoID;
					if(yCheckDirectory)
					{
						string directoryFullName = SQLFSPath.GetDirectoryName(ySqlFSFile.FullName);
						// Restores or confirms the directory under the file's DirectoryID, with
						// the directory part of the file's full name as its path.
						SqlFSDirectory dir = EnsureDirectoryExistsWithID(ySqlFSFile.DirectoryID, directoryFullName, yProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();
						if(!yPreventRepository)
						{
							if(dir != null)
								defaultRepoID = dir.DefaultRepositoryID;
						}
					}
					// Creates the file with its original ID and the yEnsuredNew flag set, keeping
					// the compressed flag of the given file.
					file = CreateFile(ySqlFSFile.ID, ySqlFSFile.DirectoryID, ySqlFSFile.Name, true, ySqlFSFile.Compressed, defaultRepoID, yProvider, subListener);
					subListener.ThrowIfHasCatchedExceptions();
					ret = file != null;
				}
				else
				{
					// Existing file: each differing property is corrected by its own file manager
					// call, and each call is followed by a throw check.
					Guid newDefaultRepoID = yDirDefaultRepoID;
					if(yCheckDirectory)
					{
						string directoryFullName = SQLFSPath.GetDirectoryName(ySqlFSFile.FullName);
						SqlFSDirectory dir = EnsureDirectoryExistsWithID(ySqlFSFile.DirectoryID, directoryFullName, yProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();
						if(ySqlFSFile.DirectoryID != file.DirectoryID)
						{
							// The row is moved when its stored directory differs from the
							// directory of the given file.
							this._fileManager.MoveFile(ySqlFSFile.ID, ySqlFSFile.DirectoryID, yProvider, subListener);
							subListener.ThrowIfHasCatchedExceptions();
						}
						newDefaultRepoID = dir.DefaultRepositoryID;
					}

					// A change happens only for a file that currently has an empty RepositoryID,
					// and only when the target ID is non-empty; a file already in a repository
					// keeps it. yPreventRepository is not consulted in this branch.
					if(file.RepositoryID == Guid.Empty && newDefaultRepoID != Guid.Empty)
					{
						this._fileManager.ChangeFileRepositoryID(ySqlFSFile.ID, newDefaultRepoID, yProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();
					}
					// Only the flag is changed to match; this method neither zips nor unzips the
					// stored bytes.
					if(ySqlFSFile.Compressed != file.Compressed)
					{
						this._fileManager.SetFileCompressed(ySqlFSFile.ID, ySqlFSFile.Compressed, yProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();
					}

					// Renames the file when its stored name differs from the given one.
					if(ySqlFSFile.Name != file.Name)
					{
						this._fileManager.RenameFile(ySqlFSFile.ID, ySqlFSFile.Name, yProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();
					}

					ret = true;
				}
			}
			catch(Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			// The sub-listener check catches errors recorded without a throw, so true needs both a
			// finished branch and a clean listener.
			return ret && !subListener.HasCatchedExceptions;
		}


		/// <summary>
		/// Worker for EnsureFileExists with a full SqlFSFile description, run at Serializable.
		/// </summary>
		private class SqlWorkerEnsureFileExistsBySQLFSFile : SqlWorkerBase
		{
			private SqlFSFile _ySqlFSFile;
			private bool _yPreventRepository;
			private bool _yCheckDirectory;
			private Guid _yDirDefaultRepoID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerEnsureFileExistsBySQLFSFile(SqlFSFile yySqlFSFile, bool yyPreventRepository, bool yyCheckDirectory, Guid yyDirDefaultRepoID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_ySqlFSFile = yySqlFSFile;
				_yPreventRepository = yyPreventRepository;
				_yCheckDirectory = yyCheckDirectory;
				_yDirDefaultRepoID = yyDirDefaultRepoID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerEnsureFileExistsBySQLFSFile");
				_workerReturnWert = _parentManager.EnsureFileExists(_ySqlFSFile, _yPreventRepository, _yCheckDirectory, _yDirDefaultRepoID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Listener-only form with the directory check switched on and no fallback default
		/// repository.
		/// </summary>
		public bool EnsureFileExists(SqlFSFile ySqlFSFile, bool yPreventRepository,
									 CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return this.EnsureFileExists(ySqlFSFile, yPreventRepository, true, Guid.Empty, yListener);
		}
		/// <summary>
		/// True only when the worker ran cleanly and the file was ensured.
		/// </summary>
		public bool EnsureFileExists(SqlFSFile ySqlFSFile, bool yPreventRepository, bool yCheckDirectory, Guid yDirDefaultRepoID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerEnsureFileExistsBySQLFSFile sWork = new SqlWorkerEnsureFileExistsBySQLFSFile(ySqlFSFile, yPreventRepository, yCheckDirectory, yDirDefaultRepoID, this.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}

		/// <summary>
		/// Worker for the existence check by directory ID and name, run at ReadCommitted.
		/// </summary>
		private class SqlWorkerFileExists : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private string _yFileName;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerFileExists(Guid yyDirectoryID, string yyFileName, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_yFileName = yyFileName;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerFileExists");
				_workerReturnWert = _parentManager.FileExists(_yDirectoryID, _yFileName, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// False both when the file is missing and when the check failed; only the listener tells
		/// the two apart.
		/// </summary>
		public bool FileExists(Guid yDirectoryID, string yFileName, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerFileExists sWork = new SqlWorkerFileExists(yDirectoryID, yFileName, _tManProvider.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		public bool FileExists(Guid yDirectoryID, string yFileName,
										 TransactionProvider yProvider,
										 CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// NoHint is the default lock hint.
			return FileExists(yDirectoryID, yFileName, SqlFSLockHint.NoHint, yProvider, yListener);
		}
		/// <summary>
		/// Forwards with the caller's lock hint. Recorded exception info is logged and forces
		/// false.
		/// </summary>
		public bool FileExists(Guid yDirectoryID, string yFileName,
													SqlFSLockHint yLockHint,
													TransactionProvider yProvider,
													CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("FileExists");
			bool ret = _fileManager.FileExists(yDirectoryID, yFileName, yLockHint, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Worker for the existence check by file ID, run at ReadCommitted.
		/// </summary>
		private class SqlWorkerFileExistsByFileID : SqlWorkerBase
		{
			private Guid _yFileID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerFileExistsByFileID(Guid yyFileID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerFileExistsByFileID");
				_workerReturnWert = _parentManager.FileExists(_yFileID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// False both when the file is missing and when the worker failed.
		/// </summary>
		public bool FileExists(Guid yFileID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerFileExistsByFileID sWork = new SqlWorkerFileExistsByFileID(yFileID, this.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		public bool FileExists(Guid yFileID,
						TransactionProvider yProvider,
						CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// NoHint is the default lock hint.
			return FileExists(yFileID, SqlFSLockHint.NoHint, yProvider, yListener);
		}
		/// <summary>
		/// Forwards with the caller's lock hint. Recorded exception info is logged and forces
		/// false.
		/// </summary>
		public bool FileExists(Guid yFileID, 
											SqlFSLockHint yLockHint,
											TransactionProvider yProvider,
											CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("FileExists");
			bool ret = _fileManager.FileExists(yFileID, yLockHint, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Worker for the directory size, run at ReadUncommitted to match the UseNoLock size query.
		/// </summary>
		private class SqlWorkerGetDirectorySize : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private bool _yRecursive;
			private long _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerGetDirectorySize(Guid yyDirectoryID, bool yyRecursive, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_yRecursive = yyRecursive;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadUncommitted; }
			}

			public long WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetDirectorySize");
				_workerReturnWert = _parentManager.GetDirectorySize(_yDirectoryID, _yRecursive, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}

		/// <summary>
		/// Returns -1 when the worker fails.
		/// </summary>
		public long GetDirectorySize(Guid yDirectoryID, bool yRecursive, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerGetDirectorySize sWork = new SqlWorkerGetDirectorySize(yDirectoryID, yRecursive, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return -1;
		}
		public long GetDirectorySize(Guid yDirectoryID, bool yRecursive, 
											  TransactionProvider yProvider,
											  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Starts the recursion with an empty directory cache.
			return GetDirectorySize(yDirectoryID, yRecursive, yProvider, yListener, new HashtableEx<Guid, SqlFSDirectory>());
		}

		/// <summary>
		/// Adds the sizes of files directly in the directory, read with UseNoLock. When yRecursive
		/// is set, it also adds each subdirectory's size by recursion, passing the same cache down.
		/// Negative partial results are ignored. For a directory with 100 bytes whose
		/// subdirectories are B with 50 and C with 0 but holding D with 25, the result is 175. The
		/// loop stops on an error, and any recorded exception info makes the result -1.
		/// </summary>
		public long GetDirectorySize(Guid yDirectoryID, bool yRecursive, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener, HashtableEx<Guid, SqlFSDirectory> yHTEXCachedDirectories)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("GetDirectorySize");
			long size = 0;
			long sSize = _fileManager.GetDirectorySize(yDirectoryID, SqlFSLockHint.UseNoLock, yProvider, subListener);
			if(sSize > 0)
				size += sSize;
			if(yRecursive)
			{
				SqlFSDirectory[] subDirs = _dirManager.GetSubDirectories(yDirectoryID, yProvider, subListener, yHTEXCachedDirectories);
				if(subDirs != null && subDirs.Length > 0)
				{
					foreach(SqlFSDirectory subDir in subDirs)
					{
						sSize = GetDirectorySize(subDir.ID, yRecursive, yProvider, subListener, yHTEXCachedDirectories);
						if(sSize > 0)
							size += sSize;
						if(subListener.HasCatchedExceptions)
							break;
					}
				}
			}
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				size = -1;
			}
			return size;
		}


		/// <summary>
		/// Worker for the lookup by directory ID and file name, run at ReadCommitted.
		/// </summary>
		private class SqlWorkerGetFileByName : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private string _yFileName;
			private SqlFSFile _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerGetFileByName(Guid yyDirectoryID, string yyFileName, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_yFileName = yyFileName;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public SqlFSFile WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetFileByName");
				_workerReturnWert = _parentManager.GetFile(_yDirectoryID, _yFileName, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSFile GetFile(Guid yDirectoryID, string yFileName, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerGetFileByName sWork = new SqlWorkerGetFileByName(yDirectoryID, yFileName, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return null;
		}
		public SqlFSFile GetFile(Guid yDirectoryID, string yFileName,
													TransactionProvider yProvider,
													CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// NoHint is the default lock hint.
			return GetFile(yDirectoryID, yFileName, SqlFSLockHint.NoHint, yProvider, yListener);
		}
		/// <summary>
		/// Forwards to the file manager. Recorded exception info is logged and nulls the result.
		/// </summary>
		public SqlFSFile GetFile(Guid yDirectoryID, string yFileName,
							   SqlFSLockHint yLockHint,
							   TransactionProvider yProvider,
							   CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("GetFile");
			SqlFSFile sqlFSFileInfo = _fileManager.GetFile(yDirectoryID, yFileName, yLockHint, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				sqlFSFileInfo = null;
			}
			return sqlFSFileInfo;
		}

		/// <summary>
		/// Worker for the lookup by file ID, run at ReadCommitted.
		/// </summary>
		private class SqlWorkerGetFile : SqlWorkerBase
		{
			private Guid _yFileID;
			private SqlFSFile _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerGetFile(Guid yyFileID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public SqlFSFile WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetFile");
				_workerReturnWert = _parentManager.GetFile(_yFileID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Returns null when the worker fails.
		/// </summary>
		public SqlFSFile GetFile(Guid yFileID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerGetFile sWork = new SqlWorkerGetFile(yFileID, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return null;
		}
		public SqlFSFile GetFile(Guid yFileID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// NoHint is the default lock hint.
			return GetFile(yFileID, SqlFSLockHint.NoHint, yProvider, yListener);
		}
		/// <summary>
		/// Forwards to the file manager. Recorded exception info is logged and nulls the result.
		/// </summary>
		public SqlFSFile GetFile(Guid yFileID, SqlFSLockHint yLockHint, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("GetFile");
			SqlFSFile sqlFile = _fileManager.GetFile(yFileID, yLockHint, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				sqlFile = null;
			}
			return sqlFile;
		}


		/// <summary>
		/// Worker for listing the files of a directory, run at ReadCommitted.
		/// </summary>
		private class SqlWorkerGetFiles : SqlWorkerBase
		{
			private Guid _yDirectoryID;
			private SqlFSFile[] _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerGetFiles(Guid yyDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yDirectoryID = yyDirectoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public SqlFSFile[] WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerGetFiles");
				_workerReturnWert = _parentManager.GetFiles(_yDirectoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Returns an empty array when the worker fails.
		/// </summary>
		public SqlFSFile[] GetFiles(Guid yDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerGetFiles sWork = new SqlWorkerGetFiles(yDirectoryID, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return new SqlFSFile[]{};
		}
		public SqlFSFile[] GetFiles(Guid yDirectoryID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// NoHint is the default lock hint.
			return GetFiles(yDirectoryID, SqlFSLockHint.NoHint, yProvider, yListener);
		}
		/// <summary>
		/// Unlike the listener-only overload, this returns null instead of an empty array after a
		/// recorded exception, so callers inside a transaction check the listener before iterating.
		/// </summary>
		public SqlFSFile[] GetFiles(Guid yDirectoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("GetFiles");
			SqlFSFile[] sqlFiles = _fileManager.GetFiles(yDirectoryID, yLockHint, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				sqlFiles = null;
			}
			return sqlFiles;
		}

		/// <summary>
		/// Worker for reading a file's size, run at ReadUncommitted.
		/// </summary>
		private class SqlWorkerPeekFileSize : SqlWorkerBase
		{
			private Guid _yFileID;
			private long _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerPeekFileSize(Guid yyFileID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadUncommitted; }
			}

			public long WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerPeekFileSize");
				_workerReturnWert = _parentManager.PeekFileSize(_yFileID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Returns -1 when the worker fails.
		/// </summary>
		public long PeekFileSize(Guid yFileID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerPeekFileSize sWork = new SqlWorkerPeekFileSize(yFileID, _tManProvider.TransactionManager, this);
			if(sWork.DoWork(yListener))
			{
				return sWork.WorkerReturnWert;
			}
			return -1;
		}
		public long PeekFileSize(Guid yFileID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Defaults to UseNoLock, unlike the other provider overloads here, which default to
			// NoHint.
			return PeekFileSize(yFileID, SqlFSLockHint.UseNoLock, yProvider, yListener);
		}
		/// <summary>
		/// Forwards to the file manager. Recorded exception info is logged and yields -1.
		/// </summary>
		public long PeekFileSize(Guid yFileID, SqlFSLockHint yLockHint, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("PeekFileSize");
			long size = _fileManager.PeekFileSize(yFileID, yLockHint, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				size = -1;
			}
			return size;
		}


		/// <summary>
		/// Worker for moving a file to another directory, run at Serializable.
		/// </summary>
		private class SqlWorkerMoveFile : SqlWorkerBase
		{
			private Guid _yFileID;
			private Guid _yToDirectoryID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerMoveFile(Guid yyFileID, Guid yyToDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_yToDirectoryID = yyToDirectoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerMoveFile");
				_workerReturnWert = _parentManager.MoveFile(_yFileID, _yToDirectoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// True only when the worker succeeded and the manager reported the move.
		/// </summary>
		public bool MoveFile(Guid yFileID, Guid yToDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerMoveFile sWork = new SqlWorkerMoveFile(yFileID, yToDirectoryID, _tManProvider.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Forwards to the file manager without looking at repositories; MoveAndRepositionFile adds
		/// the repository step.
		/// </summary>
		public bool MoveFile(Guid yFileID, Guid yToDirectoryID,
									   TransactionProvider yProvider,
									   CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("MoveFile");
			bool ret = _fileManager.MoveFile(yFileID, yToDirectoryID, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				ret = false;
			}
			return ret;
		}


		/// <summary>
		/// Worker for MoveAndRepositionFile with a target directory ID, run at Serializable.
		/// </summary>
		private class SqlWorkerMoveAndRepositionFileByDirID : SqlWorkerBase
		{
			private Guid _yFileID;
			private Guid _yToDirectoryID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerMoveAndRepositionFileByDirID(Guid yyFileID, Guid yyToDirectoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_yToDirectoryID = yyToDirectoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerMoveAndRepositionFileByDirID");
				_workerReturnWert = _parentManager.MoveAndRepositionFile(_yFileID, _yToDirectoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// True only when the worker succeeded and the move and reposition both succeeded.
		/// </summary>
		public bool MoveAndRepositionFile(Guid yFileID, Guid yToDirectoryID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerMoveAndRepositionFileByDirID sWork = new SqlWorkerMoveAndRepositionFileByDirID(yFileID, yToDirectoryID, this.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Empty IDs return false without touching the listener. The target is loaded with a fresh
		/// cache; a missing target gives false without an error, and otherwise the work continues
		/// in the SqlFSDirectory overload.
		/// </summary>
		public bool MoveAndRepositionFile(Guid yFileID, Guid yToDirectoryID,
										  TransactionProvider yProvider,
										  CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			if(yFileID == Guid.Empty || yToDirectoryID == Guid.Empty)
				return false;

			bool ret = false;
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("MoveFile");
			try
			{
				SqlFSDirectory toDir = this._dirManager.GetDirectory(yToDirectoryID, SqlFSLockHint.NoHint, yProvider, subListener, new HashtableEx<Guid, SqlFSDirectory>());
				subListener.ThrowIfHasCatchedExceptions();
				if(toDir != null)
				{
					ret = MoveAndRepositionFile(yFileID, toDir, yProvider, subListener);
					subListener.ThrowIfHasCatchedExceptions();
				}
			}
			catch(Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
				ret = false;
			}
			return ret;
		}


		/// <summary>
		/// Worker for MoveAndRepositionFile with a loaded target directory, run at Serializable.
		/// </summary>
		private class SqlWorkerMoveAndRepositionFile : SqlWorkerBase
		{
			private Guid _yFileID;
			private SqlFSDirectory _yToDirectory;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerMoveAndRepositionFile(Guid yyFileID, SqlFSDirectory yyToDirectory, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_yToDirectory = yyToDirectory;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerMoveAndRepositionFile");
				_workerReturnWert = _parentManager.MoveAndRepositionFile(_yFileID, _yToDirectory, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// True only when the worker succeeded and the move and reposition both succeeded.
		/// </summary>
		public bool MoveAndRepositionFile(Guid yFileID, SqlFSDirectory yToDirectory, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerMoveAndRepositionFile sWork = new SqlWorkerMoveAndRepositionFile(yFileID, yToDirectory, this.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Moves the row, reloads the file, and when the target's default repository differs from
		/// the file's, repositions the content there with yUseDefault false, since the target
		/// repository is already known. For example, a file held in the database and moved into a
		/// directory whose default is repository R ends up stored in R. A file that cannot be
		/// reloaded after the move gives false.
		/// </summary>
		public bool MoveAndRepositionFile(Guid yFileID, SqlFSDirectory yToDirectory, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			if (yFileID == Guid.Empty || yToDirectory == null)
				return false;
			else
			{
				bool ret = false;
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("MoveFile");

				try
				{
					ret = _fileManager.MoveFile(yFileID, yToDirectory.ID, yProvider, subListener);
					subListener.ThrowIfHasCatchedExceptions();

					if (ret)
					{
						SqlFSFile file = _fileManager.GetFile(yFileID, SqlFSLockHint.NoHint, yProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();
						if(file != null)
						{
							if(yToDirectory.DefaultRepositoryID != file.RepositoryID)
							{
								ret = this.RepositionFile(file, yToDirectory.DefaultRepositoryID, false, yProvider, subListener);
							}
						}
						else
						{
							ret = false;
						}
					}
				}
				catch(Exception ex)
				{
					subListener.AddExceptionInfo(new ExceptionInfo(ex));
					ret = false;
				}
				return ret;
			}
		}


		/// <summary>
		/// Worker for renaming a file, run at RepeatableRead like the directory rename.
		/// </summary>
		private class SqlWorkerRenameFile : SqlWorkerBase
		{
			private Guid _yFileID;
			private string _yNewFileName;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerRenameFile(Guid yyFileID, string yyNewFileName, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_yNewFileName = yyNewFileName;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.RepeatableRead; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerRenameFile");
				_workerReturnWert = _parentManager.RenameFile(_yFileID, _yNewFileName, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// True only when the worker succeeded and the rename was reported done.
		/// </summary>
		public bool RenameFile(Guid yFileID, string yNewFileName, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerRenameFile sWork = new SqlWorkerRenameFile(yFileID, yNewFileName, _tManProvider.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Forwards to the file manager. Recorded exception info is logged and forces false.
		/// </summary>
		public bool RenameFile(Guid yFileID, string yNewFileName,
										 TransactionProvider yProvider,
										 CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("RenameFile");
			bool ret = _fileManager.RenameFile(yFileID, yNewFileName, yProvider, subListener);
			if(subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				ret = false;
			}
			return ret;
		}



		/// <summary>
		/// Worker for reading the compressed flag, run at RepeatableRead.
		/// </summary>
		private class SqlWorkerIsFileCompressed : SqlWorkerBase
		{
			private Guid _yFileID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerIsFileCompressed(Guid yyFileID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get { return IsolationLevel.RepeatableRead; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerIsFileCompressed");
				_workerReturnWert = _parentManager.IsFileCompressed(_yFileID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// False both when the file is not compressed and when the worker failed.
		/// </summary>
		public bool IsFileCompressed(Guid yFileID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerIsFileCompressed sWork = new SqlWorkerIsFileCompressed(yFileID, _tManProvider.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		public bool IsFileCompressed(Guid yFileID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// NoHint is the default lock hint.
			return IsFileCompressed(yFileID, SqlFSLockHint.NoHint, yProvider, yListener);
		}
		/// <summary>
		/// Forwards to the file manager. Recorded exception info is logged and forces false.
		/// </summary>
		public bool IsFileCompressed(Guid yFileID,
			SqlFSLockHint yLockHint,
			TransactionProvider yProvider,
			CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("IsFileCompressed");
			bool ret = _fileManager.IsFileCompressed(yFileID, yLockHint, yProvider, subListener);
			if (subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				ret = false;
			}
			return ret;
		}


		/// <summary>
		/// Worker for setting the compressed flag, run at Serializable.
		/// </summary>
		private class SqlWorkerSetFileCompressed : SqlWorkerBase
		{
			private Guid _yFileID;
			private bool _yCompressed;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerSetFileCompressed(Guid yyFileID, bool yyCompressed, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_yCompressed = yyCompressed;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get { return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerSetFileCompressed");
				_workerReturnWert = _parentManager.SetFileCompressed(_yFileID, _yCompressed, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// True only when the worker succeeded and the flag was set.
		/// </summary>
		public bool SetFileCompressed(Guid yFileID, bool yCompressed, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerSetFileCompressed sWork = new SqlWorkerSetFileCompressed(yFileID, yCompressed, this.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Changes only the flag through the file manager; this method neither zips nor unzips
		/// stored bytes.
		/// </summary>
		public bool SetFileCompressed(Guid yFileID, bool yCompressed,
			 TransactionProvider yProvider,
			 CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SetFileCompressed");
			bool ret = _fileManager.SetFileCompressed(yFileID, yCompressed, yProvider, subListener);
			if (subListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine(subListener.LastExceptionInfo);
				ret = false;
			}
			return ret;
		}


		/// <summary>
		/// Worker for DownloadFileToStream, run at ReadCommitted. Its DoWork also returns false
		/// when the download reported false, so a missing file makes DoWork itself fail.
		/// </summary>
		private class SqlWorkerDownloadFileToStream : SqlWorkerBase
		{
			private Guid _ySqlFSFileID;
			private Stream _yDestinationStream;
			private bool _yNoUnzip;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerDownloadFileToStream(Guid yySqlFSFileID, Stream yyDestinationStream, bool yyNoUnzip, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_ySqlFSFileID = yySqlFSFileID;
				_yDestinationStream = yyDestinationStream;
				_yNoUnzip = yyNoUnzip;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.ReadCommitted; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerDownloadFileToStream");
				_workerReturnWert = _parentManager.DownloadFileToStream(_ySqlFSFileID, _yDestinationStream, _yNoUnzip, yTProvider, subListener);
				return _workerReturnWert && !subListener.HasCatchedExceptions;

			}
		}


		public bool DownloadFileToStream(Guid ySqlFSFileID, Stream yDestinationStream, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Unzips compressed files by default.
			return this.DownloadFileToStream(ySqlFSFileID, yDestinationStream, false, yListener);
		}
		/// <summary>
		/// True only when the worker and the download both succeeded.
		/// </summary>
		public bool DownloadFileToStream(Guid ySqlFSFileID, Stream yDestinationStream, bool yNoUnzip, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerDownloadFileToStream sWork = new SqlWorkerDownloadFileToStream(ySqlFSFileID, yDestinationStream, yNoUnzip, this.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		public bool DownloadFileToStream(Guid ySqlFSFileID,
										 Stream yDestinationStream,
										 TransactionProvider yTProvider,
										 CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Unzips compressed files by default, inside the caller's transaction.
			return this.DownloadFileToStream(ySqlFSFileID, yDestinationStream, false, yTProvider, yListener);
		}
		/// <summary>
		/// An empty ID or a null destination returns false without recording an error. Otherwise
		/// the content, unzipped unless yNoUnzip is set, is copied into the destination, with
		/// StreamHelper.Rewind applied to the destination before and after the copy. A file that is
		/// not found yields a null reader and false.
		/// </summary>
		public bool DownloadFileToStream(Guid ySqlFSFileID,
										 Stream yDestinationStream,
										 bool yNoUnzip,
										 TransactionProvider yTProvider,
										 CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			bool ret = false;
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("DownloadFileToStream");
			try
			{
				if (ySqlFSFileID != Guid.Empty && yDestinationStream != null)
				{
					Stream strmReader = null;
					try
					{
						strmReader = this.GetFileDownloadStream(ySqlFSFileID, yNoUnzip, yTProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();

						if (strmReader != null)
						{
							StreamHelper.Rewind(yDestinationStream);
							StreamHelper.WriteStreamToStream(strmReader, yDestinationStream);
							StreamHelper.Rewind(yDestinationStream);
							ret = true;
						}
					}
					finally
					{
						if (strmReader != null)
						{
							strmReader.Close();
						}
					}
				}
			}
			catch (Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			if (subListener.HasCatchedExceptions)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", subListener.LastExceptionInfo);
				ret = false;
			}
			return ret;
		}


		/// <summary>
		/// Returns the stored bytes as they are, zip container included. A repository-held file
		/// opens its repository item for reading with FileShare.Read; when FileOpen returns null,
		/// or the file has no repository, a read SqlFSStream over the database content is used.
		/// Errors go to a standalone listener that is copied into yListener, and any error gives
		/// null. The caller must close the returned stream.
		/// </summary>
		public Stream GetDownloadStream(Guid yFileID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			Stream ret = null;
			ExceptionListener subListener = new ExceptionListener("GetDownloadStream");
			try
			{
				SqlFSFile file = GetFile(yFileID, yProvider, subListener);
				subListener.ThrowIfHasCatchedExceptions();
				if (file != null)
				{
					if(file.RepositoryID != Guid.Empty)
					{
						Repository rep = RepositoryManager.GetRepositoryCached(file.RepositoryID, yProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();
						if(rep == null)
							throw new SQLFSRepositoryNotFoundException(file.RepositoryID);
						string fileIDinRepo = rep.GetRelativeItemPathByName(file.CreateDate, file.ID, file.Name);
						ret = rep.Manipulation.FileOpen(fileIDinRepo, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read, yProvider, this.TransactionManager);
					}

					if(ret == null)
					{
						ret = new SqlFSStream(this, file, SqlFSFileAccess.Read, yProvider);
					}
				}
			}
			catch(Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				subListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

			if(subListener.HasCatchedExceptions)
			{
				subListener.DebugLogIfCatchedExceptions();
				ret = null;
			}
			return ret;
		}


		/// <summary>
		/// Builds a SqlFSDownloadWorker bound to this instance and the current transaction manager,
		/// for the named files of one directory.
		/// </summary>
		public SqlFSDownloadWorker GetDownloadWorkerThread(Guid yDirectoryID, string[] yFileNames, string yLocalDirectoryName)
		{
			return new SqlFSDownloadWorker(this, yDirectoryID, yFileNames, yLocalDirectoryName, this.TransactionManager);
		}


		/// <summary>
		/// Builds a SqlFSDownloadWorker for the whole structure below yDirectoryID, bound to the
		/// current transaction manager.
		/// </summary>
		public SqlFSDownloadWorker GetDownloadStructureWorkerThread(Guid yDirectoryID, string yLocalDirectoryName)
		{
			return new SqlFSDownloadWorker(this, yDirectoryID, yLocalDirectoryName, this.TransactionManager);
		}


		/// <summary>
		/// Write counterpart of GetDownloadStream. A repository item is opened with FileMode.Create
		/// and FileShare.None, replacing any earlier content; otherwise a write SqlFSStream is
		/// used. No zipping is applied, so the bytes are stored as written;
		/// InternDoRepositionFromRepositoryToSQLFS relies on this to copy a zip container
		/// unchanged.
		/// </summary>
		public Stream GetUploadStream(Guid yFileID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			Stream ret = null;
			ExceptionListener subListener = new ExceptionListener("GetUploadStream");
			try
			{
				SqlFSFile file = GetFile(yFileID, yProvider, subListener);
				subListener.ThrowIfHasCatchedExceptions();
				if (file != null)
				{
					if(file.RepositoryID != Guid.Empty)
					{
						Repository rep = RepositoryManager.GetRepositoryCached(file.RepositoryID, yProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();
						if(rep == null)
							throw new SQLFSRepositoryNotFoundException(file.RepositoryID);
						string fileIDinRepo = rep.GetRelativeItemPathByName(file.CreateDate, file.ID, file.Name);
						ret = rep.Manipulation.FileOpen(fileIDinRepo, FileMode.Create, FileAccess.ReadWrite, FileShare.None, yProvider, this.TransactionManager);
					}

					if(ret == null)
					{
						ret = new SqlFSStream(this, file, SqlFSFileAccess.Write, yProvider);
					}
				}
			}
			catch(Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				subListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

			if(subListener.HasCatchedExceptions)
			{
				subListener.DebugLogIfCatchedExceptions();
				ret = null;
			}
			return ret;
		}


		public SqlFSUploadWorker GetUploadWorkerThread(Guid yDirectoryID, Guid yRepositoryID, string[] yLocalFullNames)
		{
			// Builds a SqlFSUploadWorker for the given local files; unlike the download workers,
			// it is not passed the transaction manager.
			return new SqlFSUploadWorker(this, yDirectoryID, yRepositoryID, yLocalFullNames);
		}


		public SqlFSUploadWorker GetUploadStructureWorkerThread(Guid yDirectoryID, Guid yRepositoryID, string yLocalDirectoryName)
		{
			// Builds a SqlFSUploadWorker for a whole local directory, again without the
			// transaction manager.
			return new SqlFSUploadWorker(this, yDirectoryID, yRepositoryID, yLocalDirectoryName);
		}



		/// <summary>
		/// Worker for RepositionFile, run at Serializable; its DoWork also ANDs in the reposition
		/// result.
		/// </summary>
		private class SqlWorkerRepositionFile : SqlWorkerBase
		{
			private SqlFSFile _yFile;
			private Guid _yNewRepositoryID;
			private bool _yUseDefault;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerRepositionFile(SqlFSFile yyFile, Guid yyNewRepositoryID, bool yyUseDefault, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFile = yyFile;
				_yNewRepositoryID = yyNewRepositoryID;
				_yUseDefault = yyUseDefault;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerRepositionFile");
				_workerReturnWert = _parentManager.RepositionFile(_yFile, _yNewRepositoryID, _yUseDefault, yTProvider, subListener);
				return !subListener.HasCatchedExceptions && _workerReturnWert;

			}
		}


		/// <summary>
		/// True only when the worker and the reposition both succeeded.
		/// </summary>
		public bool RepositionFile(SqlFSFile yFile, Guid yNewRepositoryID, bool yUseDefault, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerRepositionFile sWork = new SqlWorkerRepositionFile(yFile, yNewRepositoryID, yUseDefault, this.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		/// <summary>
		/// Moves a file's content so it ends up in repository rid, which is yNewRepositoryID or,
		/// with yUseDefault, the directory's default. The same repository gives true without work.
		/// Database to repository copies and deletes a partial item on failure. Repository to
		/// database copies back and deletes the old item on success. Repository to repository
		/// copies streams, switches the stored ID, then deletes whichever copy is no longer
		/// referenced: moving from R1 to R2 deletes the R1 item, or the R2 item if the ID change
		/// fails.
		/// </summary>
		public bool RepositionFile(SqlFSFile yFile, Guid yNewRepositoryID, bool yUseDefault,
										   TransactionProvider yTProvider,
										   CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			bool ret = false;
			ExceptionListener subListener = new ExceptionListener("RepositionFile");
			try
			{
				Guid rid = yNewRepositoryID;
				if(yUseDefault)
				{
					// The directory lookup runs in the same transaction; a null directory throws
					// into the catch and gives false.
					SqlFSDirectory dir = GetDirectory(yFile.DirectoryID, yTProvider, subListener);
					subListener.ThrowIfHasCatchedExceptions();
					rid = dir.DefaultRepositoryID;
				}

				Repository newRepo = null;
				Repository oldRepo = null;
				// Repositories are loaded only for non-empty IDs, so newRepo or oldRepo stays null
				// on the database side.
				if(rid != yFile.RepositoryID)
				{
					if(rid != Guid.Empty)
					{
						newRepo = RepositoryManager.GetRepositoryCached(rid, yTProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();
					}
					if(yFile.RepositoryID != Guid.Empty)
					{
						oldRepo = RepositoryManager.GetRepositoryCached(yFile.RepositoryID, yTProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();
					}

					if(rid != Guid.Empty && yFile.RepositoryID == Guid.Empty)
					{
						ret = InternDoRepositionFromSQLFSToRepository(yFile, newRepo, yTProvider, subListener);
						// The partly written item is cleaned up before the recorded error is
						// rethrown.
						if(!ret || subListener.HasCatchedExceptions)
						{
							string relativePath = newRepo.GetRelativeItemPathByName(yFile.CreateDate, yFile.ID, yFile.Name);
							newRepo.Manipulation.FileDelete(relativePath, yTProvider, this.TransactionManager);
						}
						subListener.ThrowIfHasCatchedExceptions();
					}
					else if(rid == Guid.Empty && yFile.RepositoryID != Guid.Empty)
					{
						ret = InternDoRepositionFromRepositoryToSQLFS(yFile, oldRepo, yTProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();
						// The old item is deleted only after the content is back in the database
						// and the ID has been cleared.
						if(ret)
						{
							string relativePath = oldRepo.GetRelativeItemPathByName(yFile.CreateDate, yFile.ID, yFile.Name);
							oldRepo.Manipulation.FileDelete(relativePath, yTProvider, this.TransactionManager);
						}
					}
					else
					{
						// Both IDs are non-empty and differ here.
						string relativePathOld = oldRepo.GetRelativeItemPathByName(yFile.CreateDate, yFile.ID, yFile.Name);
						string relativePathNew = newRepo.GetRelativeItemPathByName(yFile.CreateDate, yFile.ID, yFile.Name);

						// The old item is opened with FileMode.Open, so a missing source item
						// makes the open fail instead of creating an empty item.
						Stream streamOldRepo = oldRepo.Manipulation.FileOpen(relativePathOld, FileMode.Open, FileAccess.Read, yTProvider, this.TransactionManager);
						Stream streamNewRepo = null;
						try
						{
							streamNewRepo = newRepo.Manipulation.FileOpen(relativePathNew, FileMode.OpenOrCreate, FileAccess.Write, yTProvider, this.TransactionManager);
							StreamHelper.WriteStreamToStream(streamOldRepo, streamNewRepo);
							ret = true;
						}
						finally
						{
							if(streamNewRepo != null)
							{
								streamNewRepo.Close();
								// If the copy threw, ret is still false here, and the partial new
								// item is deleted before the exception reaches the catch.
								if(!ret)
									newRepo.Manipulation.FileDelete(relativePathNew, yTProvider, this.TransactionManager);
							}
							streamOldRepo.Close();
						}
						if(ret)
						{
							// The ID change runs in the same provider. The old item is removed
							// only after the ID points at the new one.
							ret = InternChangeRepositoryID(yFile.ID, rid, yTProvider, subListener);
							if(!ret || subListener.HasCatchedExceptions)
							{
								newRepo.Manipulation.FileDelete(relativePathNew, yTProvider, this.TransactionManager);
							}
							else
							{
								oldRepo.Manipulation.FileDelete(relativePathOld, yTProvider, this.TransactionManager);
							}
						}
					}
				}
				else
				{
					ret = true;
				}
			}
			catch(Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				// Errors from the standalone listener are copied to yListener here, on both the
				// normal and the exception path.
				subListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			if(subListener.HasCatchedExceptions)
			{
				ret = false;
			}
			return ret;
		}


		/// <summary>
		/// Copies database content into the repository and then sets the file's RepositoryID.
		/// GetDownloadStream reads from the database here because the ID is still empty, and it
		/// returns raw bytes, so a compressed file keeps its zip container. The ID change sits in
		/// the finally block: it runs after the reader is closed and before the writer is closed,
		/// also when the copy threw.
		/// </summary>
		private bool InternDoRepositionFromSQLFSToRepository(SqlFSFile yFile, Repository yNewRepository, TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			bool ret = false;
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("InternDoRepositionFromSQLFSToRepository");
			try
			{
				Stream strmReader = this.GetDownloadStream(yFile.ID, yTProvider, subListener);
				subListener.ThrowIfHasCatchedExceptions();
				Stream strmWriter = null;
				string relativePath = yNewRepository.GetRelativeItemPathByName(yFile.CreateDate, yFile.ID, yFile.Name);
				try
				{
					strmWriter = yNewRepository.Manipulation.FileOpen(relativePath, FileMode.Create, FileAccess.Write, yTProvider, this.TransactionManager);
					StreamHelper.WriteStreamToStream(strmReader, strmWriter);
				}
				finally
				{
					strmReader.Close();
					try
					{
						ret = this._fileManager.ChangeFileRepositoryID(yFile.ID, yNewRepository.ID, yTProvider, subListener);
						subListener.ThrowIfHasCatchedExceptions();
					}
					finally
					{
						if(strmWriter != null)
							strmWriter.Close();
					}
				}
			}
			catch(Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return ret;
		}

		/// <summary>
		/// The reader is opened while RepositoryID still points at the repository. Then the ID is
		/// cleared, so GetUploadStream opens a database SqlFSStream. Swapping these steps would
		/// make the reader read the database side. The bytes are copied raw, keeping any zip
		/// container.
		/// </summary>
		private bool InternDoRepositionFromRepositoryToSQLFS(SqlFSFile yFile, Repository yOldRepository, TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			bool ret = false;
			CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("InternDoRepositionFromRepositoryToSQLFS");
			try
			{
				Stream strmReader = this.GetDownloadStream(yFile.ID, yTProvider, subListener);
				Stream strmWriter = null;
				try
				{
					ret = this._fileManager.ChangeFileRepositoryID(yFile.ID, Guid.Empty, yTProvider, subListener);
					subListener.ThrowIfHasCatchedExceptions();
					if(ret)
					{
						strmWriter = this.GetUploadStream(yFile.ID, yTProvider, subListener);
						StreamHelper.WriteStreamToStream(strmReader, strmWriter);
						ret = true;
					}
				}
				finally
				{
					strmReader.Close();
					if(strmWriter != null)
						strmWriter.Close();
				}
			}
			catch(Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			if(subListener.HasCatchedExceptions)
			{
				ret = false;
			}
			return ret;
		}


		/// <summary>
		/// Worker that runs InternChangeRepositoryID at Serializable.
		/// </summary>
		private class SqlWorkerInternChangeRepositoryID : SqlWorkerBase
		{
			private Guid _yFileID;
			private Guid _yNewRepositoryID;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerInternChangeRepositoryID(Guid yyFileID, Guid yyNewRepositoryID, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_yNewRepositoryID = yyNewRepositoryID;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerInternChangeRepositoryID");
				_workerReturnWert = _parentManager.InternChangeRepositoryID(_yFileID, _yNewRepositoryID, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Changes the stored repository ID through the file manager inside the given provider.
		/// </summary>
		private bool InternChangeRepositoryID(Guid yFileID, Guid yNewRepositoryID, TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return this._fileManager.ChangeFileRepositoryID(yFileID, yNewRepositoryID, yTProvider, yListener);
		}


		public Stream GetFileDownloadStream(Guid yFileID, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Unzips compressed files by default.
			return this.GetFileDownloadStream(yFileID, false, yProvider, yListener);
		}


		/// <summary>
		/// Opens the stored content the way GetDownloadStream does. For a compressed file, unless
		/// yNoUnzip is set, it returns a TransferStream filled from the archive and rewound, and
		/// the useZip flag makes the finally block dispose the base stream. Otherwise the base
		/// stream itself is returned, and the caller must close it. On any recorded error, the
		/// stream built so far is disposed and null is returned.
		/// </summary>
		public Stream GetFileDownloadStream(Guid yFileID, bool yNoUnzip, TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			Stream ret = null;
			ExceptionListener subListener = new ExceptionListener("GetFileDownloadStream");
			try
			{
				SqlFSFile file = GetFile(yFileID, yProvider, subListener);
				subListener.ThrowIfHasCatchedExceptions();
				if (file != null)
				{
					bool useZip = false;
					Stream strmBase = null;
					try
					{
						if (file.RepositoryID != Guid.Empty)
						{
							Repository rep = RepositoryManager.GetRepositoryCached(file.RepositoryID, yProvider, subListener);
							subListener.ThrowIfHasCatchedExceptions();
							if (rep == null)
								throw new SQLFSRepositoryNotFoundException(file.RepositoryID);
							string fileIDinRepo = rep.GetRelativeItemPathByName(file.CreateDate, file.ID, file.Name);
							strmBase = rep.Manipulation.FileOpen(fileIDinRepo, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read, yProvider, this.TransactionManager);
							ret = strmBase;
						}

						if (strmBase == null)
						{
							strmBase = new SqlFSStream(this, file, SqlFSFileAccess.Read, yProvider);
							ret = strmBase;
						}

						// Only the first zip entry is read. A compressed file whose archive has no
						// entry yields an empty stream.
						if (file.Compressed && !yNoUnzip)
						{
							useZip = true;
							using (ZipInputStream zis = new ZipInputStream(strmBase))
							{
								TransferStream tranStrm = TransferStream.CreateInstance();
								// ret switches to the TransferStream before the archive is read,
								// so an error during unzipping disposes the TransferStream, while
								// the finally block disposes the base stream.
								ret = tranStrm;
								ZipEntry zeInfo = zis.GetNextEntry();
								if (zeInfo != null)
								{
									StreamHelper.WriteStreamToStream(zis, tranStrm, null, null, true);
									tranStrm.Rewind();
								}
							}
						}
						else
						{
							ret = strmBase;
							useZip = false;
						}
					}
					finally
					{
						if (useZip && strmBase != null)
						{
							strmBase.Dispose();
						}
						strmBase = null;
					}
				}
			}
			catch (Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				subListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

			if (subListener.HasCatchedExceptions)
			{
				if (ret != null)
				{
					ret.Dispose();
				}
				ret = null;
			}
			return ret;
		}


		private class SqlWorkerUploadFileFromStream : SqlWorkerBase
		{
			private Guid _yFileID;
			private Stream _yStream;
			private bool _yNoZip;
			private bool _workerReturnWert;
			private SqlFileSpace _parentManager;
			public SqlWorkerUploadFileFromStream(Guid yyFileID, Stream yyStream, bool yyNoZip, TransactionManager yTMan, SqlFileSpace yParentManager)
				: base(yTMan)
			{
				_yFileID = yyFileID;
				_yStream = yyStream;
				_yNoZip = yyNoZip;
				_parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get	{ return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
				CALNETEC.Common.Exceptions.ExceptionListener subListener = yListener.NewSubListener("SqlWorkerUploadFileFromStream");
				_workerReturnWert = _parentManager.UploadFileFromStream(_yFileID, _yStream, _yNoZip, yTProvider, subListener);
				return !subListener.HasCatchedExceptions;

			}
		}


		/// <summary>
		/// Zips compressed files by default.
		/// </summary>
		public bool UploadFileFromStream(Guid yFileID, Stream yStream, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return this.UploadFileFromStream(yFileID, yStream, false, yListener);
		}
		/// <summary>
		/// True only when the worker and the upload both succeeded.
		/// </summary>
		public bool UploadFileFromStream(Guid yFileID, Stream yStream, bool yNoZip, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			SqlWorkerUploadFileFromStream sWork = new SqlWorkerUploadFileFromStream(yFileID, yStream, yNoZip, this.TransactionManager, this);
			return sWork.DoWork(yListener) && sWork.WorkerReturnWert;
		}
		public bool UploadFileFromStream(Guid yFileID,
											   Stream yStream,
											   TransactionProvider yProvider,
											   CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Zips compressed files by default, inside the caller's transaction.
			return this.UploadFileFromStream(yFileID, yStream, false, yProvider, yListener);
		}
		/// <summary>
		/// Writes yStream into the file's current storage: the repository if RepositoryID is set,
		/// otherwise the database. For a compressed file, unless yNoZip is set, the data is wrapped
		/// as a single zip entry named after the file. Returns false when the file does not exist
		/// or an exception occurs.
		/// </summary>
		public bool UploadFileFromStream(Guid yFileID,
										 Stream yStream,
										 bool yNoZip,
										 TransactionProvider yProvider,
										 CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			bool ret = false;
			ExceptionListener subListener = new ExceptionListener("UploadFileFromStream");
			try
			{
				SqlFSFile file = GetFile(yFileID, yProvider, subListener);
				subListener.ThrowIfHasCatchedExceptions();
				if (file != null)
				{
					Stream strmBase = null;
					try
					{
						if (file.RepositoryID != Guid.Empty)
						{
							Repository rep = RepositoryManager.GetRepositoryCached(file.RepositoryID, yProvider, subListener);
							subListener.ThrowIfHasCatchedExceptions();
							if (rep == null)
								throw new SQLFSRepositoryNotFoundException(file.RepositoryID);
							string fileIDinRepo = rep.GetRelativeItemPathByName(file.CreateDate, file.ID, file.Name);
							// FileMode.Create replaces any earlier repository item of the same
							// path.
							strmBase = rep.Manipulation.FileOpen(fileIDinRepo, FileMode.Create, FileAccess.Write, yProvider, this.TransactionManager);
						}

						if (strmBase == null)
						{
							strmBase = new SqlFSStream(this, file, SqlFSFileAccess.Write, yProvider);
						}

						if (file.Compressed && !yNoZip)
						{
							using (ZipOutputStream zos = new ZipOutputStream(strmBase))
							{
								// Level 9 is the strongest deflate setting. Size and CRC go into
								// the entry before writing, which needs yStream to report Length.
								// A 2048-byte input gives an entry named after the file with Size
								// 2048 and the value GetStreamCRC32 computed.
								zos.SetLevel(9);
								long crc = DataHelpers.GetStreamCRC32(yStream);
								ZipEntry zeInfo = new ZipEntry(file.Name);
								zeInfo.Size = yStream.Length;
								zeInfo.Crc = crc;
								zos.PutNextEntry(zeInfo);
								StreamHelper.WriteStreamToStream(yStream, zos);
								// Finish writes the archive's closing records before the using
								// block disposes the zip stream.
								zos.Finish();
								ret = true;
							}
						}
						else
						{
							StreamHelper.WriteStreamToStream(yStream, strmBase);
							ret = true;
						}
					}
					finally
					{
						// The base stream is closed in every case, including after an exception in
						// the copy.
						if (strmBase != null)
						{
							strmBase.Close();
						}
						strmBase = null;
					}
				}
			}
			catch (Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
				ret = false;
			}
			finally
			{
				// Errors from the standalone listener are copied to yListener here, on both the
				// normal and the exception path.
				subListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return ret;
		}


		/// <summary>
		/// Settable only inside the assembly; it starts as an empty string and is kept through
		/// Dispose.
		/// </summary>
		public string Alias
		{
			get { return _alias; }
			internal set { _alias = value; }
		}
		private string _alias = "";

		#endregion
	}

}
