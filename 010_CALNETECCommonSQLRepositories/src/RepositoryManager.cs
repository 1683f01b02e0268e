/*
 * Stores and manages repository records in a SQL Server table named Repository. It can check
 * whether that table exists, list or read records, upsert, delete, rename, create records with
 * unique names, and check whether SQLFSFile and SQLFSDirectory rows refer to a repository. Most
 * operations come in pairs. The overload that takes only an ExceptionListener builds a private
 * SqlWorkerBase subclass with its own isolation level, and that worker's DoWork calls back into
 * the overload taking a TransactionProvider, where the SQL actually runs. Only the listener-only
 * overloads add entries to or remove entries from the static RepositoryCache, keyed by
 * TransactionManager.ID. Errors are mostly recorded in listeners rather than thrown, and a
 * five-minute cached table-existence check guards most entry points.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;

namespace CALNETEC.Common.SQL.Repositories
{
	/// <summary>
	/// An instance holds either its own TransactionManager or a provider it asks for one; each
	/// constructor sets exactly one of the two fields.
	/// </summary>
	[Serializable()]
	public class RepositoryManager : MarshalByRefWithLifetimeManagement, IRepositoryManager
	{
		/// <summary>
		/// Shared by every RepositoryManager in the process; entries are keyed by the
		/// TransactionManager ID together with the repository ID.
		/// </summary>
		static RepositoryCache _globalCache = null;
		/// <summary>
		/// Created lazily on first access, so the cache exists only once some manager reads or
		/// writes through it.
		/// </summary>
		internal static RepositoryCache GlobalCache
		{
			get
			{
				if (_globalCache == null)
				{
					_globalCache = new RepositoryCache();
				}
				return _globalCache;
			}
		}

		TransactionManager _transactionManager=null;
		ITransactionManagerProvider _transactionManagerProvider=null;
		/// <summary>
		/// MinValue makes the first call to DatabaseHasRepositoriesEnabledCached run a real check,
		/// because MinValue plus five minutes is always in the past.
		/// </summary>
		DateTime _lastCheck = DateTime.MinValue;
		/// <summary>
		/// Result of the last table-existence check, reused while _lastCheck is under five minutes
		/// old; it is per instance, not shared like the cache.
		/// </summary>
		bool _lastCheckResult = true;

		/// <summary>
		/// The TransactionManager created here is owned by this instance and closed in Dispose.
		/// </summary>
		public RepositoryManager(SqlServerConnectionData yConnectionData) 
		{
			_transactionManager = new TransactionManager(yConnectionData);
		}


		/// <summary>
		/// The provider is only referenced; Dispose drops the reference but closes nothing it
		/// supplies.
		/// </summary>
		public RepositoryManager(ITransactionManagerProvider yTManPro) 
		{
			_transactionManagerProvider = yTManPro;
		}

		/// <summary>
		/// After this runs, both fields are null, so the TransactionManager property returns null
		/// and later calls that read TransactionManager.ID fail.
		/// </summary>
		protected override void Dispose(bool yInDispose)
		{
			base.Dispose (yInDispose);
			if (_transactionManager!=null) _transactionManager.Close ();
			_transactionManager=null;
			_transactionManagerProvider=null;
		}

		#region IRepositoryManager
		#region Repository-Verwaltung

		/// <summary>
		/// An owned manager takes precedence; otherwise the provider is asked on every read, so two
		/// reads can return different managers; with neither set the result is null.
		/// </summary>
		public TransactionManager TransactionManager
		{
			get 
			{
				if (_transactionManager != null)
				{
					return _transactionManager;
				}
				if (_transactionManagerProvider!=null)
				{
					return _transactionManagerProvider.TransactionManager;
				}
				return null;
			}
		}


		/// <summary>
		/// Backs the listener-only DatabaseHasRepositoriesEnabled overload; it is the only worker
		/// here that sets ReuseCascadedTransactionProvider and the only one that uses
		/// ReadUncommitted.
		/// </summary>
		private class SqlWorkerDatabaseHasRepositoriesEnabled :	SqlWorkerBase
		{
			bool _workerReturnWert = false;
			RepositoryManager _parentManager;

			public SqlWorkerDatabaseHasRepositoriesEnabled(TransactionManager yTMan, RepositoryManager yParentManager) : base (yTMan)
			{
				_parentManager = yParentManager;
				this.ReuseCascadedTransactionProvider = true;
			}

			public override IsolationLevel IsolationLevelToTake
			{
				get { return IsolationLevel.ReadUncommitted; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			/// <summary>
			/// The answer is kept in _workerReturnWert, and success means no exception reached this
			/// worker's sub-listener.
			/// </summary>
			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener lListener = yListener.NewSubListener ("SqlWorkerDatabaseHasRepositoriesEnabled");

				_workerReturnWert = _parentManager.DatabaseHasRepositoriesEnabled (yTProvider, lListener);

				return !lListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// True only when the worker reports success and the query found the table; any failure
		/// yields false.
		/// </summary>
		public bool DatabaseHasRepositoriesEnabled(ExceptionListener yListener)
		{
			SqlWorkerDatabaseHasRepositoriesEnabled lWorker = new SqlWorkerDatabaseHasRepositoriesEnabled (this.TransactionManager, this);
			return lWorker.DoWork(yListener) && (lWorker.WorkerReturnWert);
		}

		/// <summary>
		/// Runs a single schema query on the given provider and returns false both when the table
		/// is absent and when anything throws.
		/// </summary>
		public bool DatabaseHasRepositoriesEnabled(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			// end point (mould and die), repository existence in the current TransactionProvider context is idempotend
			// no need for serializability

			bool lDatabaseHasRepositoriesEnabled = false;

			ExceptionListener lListener = yListener.NewSubListener ("DatabaseHasRepositoriesEnabled");
			SqlCommand lSC = null;
			try
			{
				// LIKE without wildcards behaves as a name match under the database collation; the
				// batch always yields exactly one row holding 1 or 0.
				lSC = yTProvider.NewSqlCommand ("IF (EXISTS(SELECT TABLE_NAME FROM INFORMATION_SCHEMA.Tables WHERE TABLE_NAME like 'Repository'))\r\nSELECT 1\r\nelse\r\nSELECT 0" );
				SqlDataReader lSR = lSC.ExecuteReader ();
				try
				{
					while (lSR.Read ())
					{
						if (lSR.GetInt32(0)>0)
						{
							lDatabaseHasRepositoriesEnabled = true;
						}
					}
				}
				finally
				{
					lSR.Close ();
				}
			
			}
			catch (Exception e)
			{
				lListener.AddExceptionInfo (new ExceptionInfo (e, lSC));
			}

			// Clears a true result already read if anything went wrong afterwards, such as an
			// error while closing the reader.
			if (lListener.HasCatchedExceptions)
			{
				lDatabaseHasRepositoriesEnabled = false;
			}

			return lDatabaseHasRepositoriesEnabled;
		}

		public bool DatabaseHasRepositoriesEnabledCached(ExceptionListener yListener)
		{
			return DatabaseHasRepositoriesEnabledCached (null, yListener);
		}

		/// <summary>
		/// With a null provider the check goes through its own worker transaction, otherwise
		/// through the caller's provider. The result, including a false caused by an error, is then
		/// reused for five minutes. Example: if a check runs at time t, calls until t+5min return
		/// _lastCheckResult without touching the database, and the first call after that runs the
		/// query again.
		/// </summary>
		public bool DatabaseHasRepositoriesEnabledCached(TransactionProvider yProvider, ExceptionListener yListener)
		{
			// Uses local DateTime.Now for both the comparison and the stamp, so the five-minute
			// window is measured on the local clock.
			if (_lastCheck.Add(new TimeSpan(0, 5, 0))<DateTime.Now)
			{
				if (yProvider==null)
				{
					_lastCheckResult = DatabaseHasRepositoriesEnabled (yListener);
				}
				else
				{
					_lastCheckResult = DatabaseHasRepositoriesEnabled (yProvider, yListener);
				}
				_lastCheck=DateTime.Now;
			}

			return _lastCheckResult;
		}


		private class SqlWorkerGetRepositories : SqlWorkerBase
		{
			Repository[] _workerReturnWert=null;
			RepositoryManager _parentManager;

			public SqlWorkerGetRepositories(TransactionManager yTMan, RepositoryManager yParentManager) : base (yTMan)
			{
				_parentManager = yParentManager;
			}

			public override IsolationLevel IsolationLevelToTake
			{
				get { return IsolationLevel.ReadCommitted; }
			}

			public Repository[] WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener lListener = yListener.NewSubListener ("SqlWorkerGetRepositories");

				_workerReturnWert = _parentManager.GetRepositories (yTProvider, lListener);

				return !lListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// Returns an empty array when the table is missing or the worker fails; on success every
		/// returned record is also put into GlobalCache.
		/// </summary>
		public Repository[] GetRepositories(ExceptionListener yListener)
		{
			if (!DatabaseHasRepositoriesEnabledCached (yListener))
			{
				return new Repository[0];
			}

			SqlWorkerGetRepositories lWorker = new SqlWorkerGetRepositories (this.TransactionManager, this);

			if (lWorker.DoWork (yListener))
			{
				foreach (Repository lRepo in lWorker.WorkerReturnWert)
				{
					// TransactionManager is re-read for every record; with a provider-backed
					// instance this uses whatever manager the provider currently returns.
					GlobalCache.AddToCache (TransactionManager.ID, lRepo);
				}
				return lWorker.WorkerReturnWert;
			}

			return new Repository[0];
		}

		/// <summary>
		/// Reads every row through the caller's provider without caching. Errors go into the
		/// sub-listener, and any rows read before a failure are still returned.
		/// </summary>
		public Repository[] GetRepositories(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			if (!DatabaseHasRepositoriesEnabledCached (yTProvider, yListener))
			{
				return new Repository[0];
			}

			// end point (mould and die), repository existence in the current TransactionProvider context is idempotend
			// no need for serializability
			ArrayList lList = new ArrayList();
			
			ExceptionListener lListener =yListener.NewSubListener("GetRepositories");
			SqlCommand lSC=null;
			try
			{
				lSC=yTProvider.NewSqlCommand ();

				lSC.CommandText = "SELECT [ID],[Name],[XmlContent] FROM [Repository]";
				SqlDataReader lSR = lSC.ExecuteReader ();

				try
				{
					while (lSR.Read())
					{
						// i restarts at 0 for each row so the three reads follow the SELECT column
						// order ID, Name, XmlContent; a NULL Name or XmlContent makes GetString
						// throw, which ends the loop and is recorded below.
						int i= 0;
						Repository lRep = new Repository (
							lSR.GetGuid(i++),		
							lSR.GetString(i++),
							lSR.GetString(i++)
							);
						lList.Add (lRep);
					}
				}
				finally
				{
					lSR.Close ();
				}

			}
			catch(Exception e)
			{
				lListener.AddExceptionInfo (new ExceptionInfo (e, lSC));
			}

			// Always returns a typed array, empty when no row was read.
			return lList.ToArray (typeof(Repository)) as Repository[];
		}
		#endregion


		#region Repository-Repository
		
		/// <summary>
		/// A cache hit for (TransactionManager.ID, yRepositoryID) skips the database; a miss falls
		/// through to GetRepositoryNotCached, which stores a found record in the cache.
		/// </summary>
		public Repository GetRepositoryCached(Guid yRepositoryID, ExceptionListener yListener)
		{
			if (!DatabaseHasRepositoriesEnabledCached (yListener))
			{
				return null;
			}

			Repository lResult = GlobalCache.GetCachedRepository (TransactionManager.ID, yRepositoryID);
			if (lResult != null)
			{
				return lResult;
			}

			return GetRepositoryNotCached (yRepositoryID, yListener);
		}
		
		/// <summary>
		/// On a miss the record is read through the caller's provider and, unlike the listener-only
		/// overload, is not added to the cache.
		/// </summary>
		public Repository GetRepositoryCached(Guid yRepositoryID, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			if (!DatabaseHasRepositoriesEnabledCached (yTProvider, yListener))
			{
				return null;
			}

			Repository lResult = GlobalCache.GetCachedRepository (TransactionManager.ID, yRepositoryID);
			if (lResult != null)
			{
				return lResult;
			}

			return GetRepositoryNotCached (yRepositoryID, yTProvider, yListener);
		}

		/// <summary>
		/// Backs the listener-only GetRepositoryNotCached; it always reads without the XLOCK hint.
		/// </summary>
		private class SqlWorkerGetRepositoryNotCached :	SqlWorkerBase
		{
			Guid _yRepositoryID;
			Repository _workerReturnWert=null;
			RepositoryManager _parentManager;

			public SqlWorkerGetRepositoryNotCached(Guid yyRepositoryID, TransactionManager yTMan, RepositoryManager yParentManager) : base (yTMan)
			{
				_yRepositoryID = yyRepositoryID;
				_parentManager = yParentManager;
			}

			public override IsolationLevel IsolationLevelToTake
			{
				get { return IsolationLevel.ReadCommitted; }
			}

			public Repository WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener lListener = yListener.NewSubListener ("SqlWorkerGetRepository");

				_workerReturnWert = _parentManager.GetRepositoryNotCached (_yRepositoryID, false, yTProvider, lListener);

				return !lListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// Returns null both when no row matches and when the worker fails; only non-null results
		/// are cached.
		/// </summary>
		public Repository GetRepositoryNotCached(Guid yRepositoryID, ExceptionListener yListener)
		{
			SqlWorkerGetRepositoryNotCached lWorker = new SqlWorkerGetRepositoryNotCached (yRepositoryID, this.TransactionManager, this);

			if (lWorker.DoWork (yListener))
			{
				if (lWorker.WorkerReturnWert!=null)
				{
					GlobalCache.AddToCache (TransactionManager.ID, lWorker.WorkerReturnWert);
				}
				return lWorker.WorkerReturnWert;
			}

			return null;
		}

		public Repository GetRepositoryNotCached(Guid yRepositoryID, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			return GetRepositoryNotCached (yRepositoryID, false, yTProvider, yListener);
		}

		/// <summary>
		/// Returns the first matching row or null. Errors are recorded in the sub-listener instead
		/// of being thrown.
		/// </summary>
		public Repository GetRepositoryNotCached(Guid yRepositoryID, bool yUseXLock, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			if (!DatabaseHasRepositoriesEnabledCached (yTProvider, yListener))
			{
				return null;
			}

			// end point (mould and die), repository existence in the current TransactionProvider context is idempotend
			// no need for serializability
			ArrayList lList = new ArrayList();
			
			ExceptionListener lListener =yListener.NewSubListener("GetRepositories");
			SqlCommand lSC=null;
			try
			{
				lSC=yTProvider.NewSqlCommand ();

				string lWith="";
				// XLOCK makes SQL Server hold exclusive locks on the rows read until the
				// surrounding transaction ends, so a following update in the same transaction sees
				// no concurrent change.
				if (yUseXLock)
				{
					lWith = " WITH (XLOCK)";
				}
				
				lSC.CommandText = "SELECT [ID],[Name],[XmlContent] FROM [Repository]" + lWith + " WHERE [ID]=@SuchID";
				SqlHelpers.AddSqlParameterWithValue (lSC.Parameters, "@SuchID", yRepositoryID);
				SqlDataReader lSR = lSC.ExecuteReader ();

				try
				{
					while (lSR.Read())
					{
						int i= 0;
						Repository lRep = new Repository (
							lSR.GetGuid(i++),		
							lSR.GetString(i++),
							lSR.GetString(i++)
							);
						lList.Add (lRep);
					}
				}
				finally
				{
					lSR.Close ();
				}

			}
			catch(Exception e)
			{
				lListener.AddExceptionInfo (new ExceptionInfo (e, lSC));
			}

			if (lList.Count>0)
			{
				return lList[0] as Repository;
			}
			return null;
		}

		/// <summary>
		/// Runs SetRepository under Serializable, the strictest isolation level used by any worker
		/// here.
		/// </summary>
		private class SqlWorkerSetRepository :	SqlWorkerBase
		{
			Repository _yRepository;
			bool _workerReturnWert=false;
			RepositoryManager _parentManager;

			public SqlWorkerSetRepository(Repository yyRepository, TransactionManager yTMan, RepositoryManager yParentManager) : base (yTMan)
			{
				_yRepository = yyRepository;
				_parentManager = yParentManager;
			}

			public override IsolationLevel IsolationLevelToTake
			{
				get { return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener lListener = yListener.NewSubListener ("SqlWorkerSetRepository");

				_workerReturnWert = _parentManager.SetRepository (_yRepository, yTProvider, lListener);

				return !lListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// On success the passed Repository object itself is placed in GlobalCache, so later cache
		/// hits return that same instance.
		/// </summary>
		public bool SetRepository(Repository yRepository, ExceptionListener yListener)
		{
			if (!DatabaseHasRepositoriesEnabledCached (yListener))
			{
				return false;
			}

			SqlWorkerSetRepository lWorker = new SqlWorkerSetRepository (yRepository, this.TransactionManager, this);

			if (lWorker.DoWork (yListener))
			{
				if (lWorker.WorkerReturnWert)
				{
					GlobalCache.AddToCache (TransactionManager.ID, yRepository);
				}
				return lWorker.WorkerReturnWert;
			}

			return false;
		}

		/// <summary>
		/// Checks name uniqueness first and then upserts by ID in one batch. Returns true only when
		/// the batch ran without throwing.
		/// </summary>
		public bool SetRepository(Repository yRepository, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			if (!DatabaseHasRepositoriesEnabledCached (yTProvider, yListener))
			{
				return false;
			}

			bool lResult = false;
			ExceptionListener lListener =yListener.NewSubListener("GetRepositories");
			SqlCommand lSC=null;
			try
			{
                // The lookup uses the trimmed name with XLOCK, but the record is written with its
                // name as given; a match on the record's own ID is allowed, so resaving an
                // unchanged record passes.
                Guid lOtherRepoId = this.GetRepositoryID(yRepository.Name.Trim(), true, yTProvider, lListener);
                // Stops before any write when the lookup recorded an error; the thrown exception
                // lands in the catch below.
                lListener.ThrowIfHasCatchedExceptions();

                if (lOtherRepoId != Guid.Empty && (lOtherRepoId != yRepository.ID))
                {
                    throw new SystemException(String.Format("Ein Repository \"{0}\" gibt es bereits!", yRepository.Name));
                }

				lSC=yTProvider.NewSqlCommand ();
				// The UPDATE runs first, and only when it touched no row does the INSERT run.
				// Example: a new ID matches nothing, @@ROWCOUNT is 0, and the row is inserted; an
				// existing ID is updated and the INSERT is skipped. Update and insert use separate
				// parameters carrying the same values.
				lSC.CommandText = 
					"UPDATE [Repository] SET [Name]=@UpdName,[XmlContent]=@UpdXmlContent WHERE [ID]=@SuchID\r\n" +
					"IF @@ROWCOUNT = 0\r\n" +
					"INSERT INTO [Repository] ([ID],[Name],[XmlContent]) VALUES (@InsID,@InsName,@InsXmlContent)";
				SqlHelpers.AddSqlParameterWithValue (lSC.Parameters, "@UpdName", yRepository.Name);
				SqlHelpers.AddSqlParameterWithValue (lSC.Parameters, "@UpdXmlContent", yRepository.XmlContent);
				SqlHelpers.AddSqlParameterWithValue (lSC.Parameters, "@SuchID", yRepository.ID);
				SqlHelpers.AddSqlParameterWithValue (lSC.Parameters, "@InsID", yRepository.ID);
				SqlHelpers.AddSqlParameterWithValue (lSC.Parameters, "@InsName", yRepository.Name);
				SqlHelpers.AddSqlParameterWithValue (lSC.Parameters, "@InsXmlContent", yRepository.XmlContent);
				lSC.ExecuteNonQuery ();

				lResult = true;

			}
			catch(Exception e)
			{
				lListener.AddExceptionInfo (new ExceptionInfo (e, lSC));
			}

			return lResult;
		}

		private class SqlWorkerRemoveRepository :	SqlWorkerBase
		{
			Guid _yRepositoryID;
			bool _workerReturnWert=false;
			RepositoryManager _parentManager;

			public SqlWorkerRemoveRepository(Guid yyRepositoryID, TransactionManager yTMan, RepositoryManager yParentManager) : base (yTMan)
			{
				_yRepositoryID = yyRepositoryID;
				_parentManager = yParentManager;
			}

			public override IsolationLevel IsolationLevelToTake
			{
				get { return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener lListener = yListener.NewSubListener ("SqlWorkerRemoveRepository");

				_workerReturnWert = _parentManager.RemoveRepository (_yRepositoryID, yTProvider, lListener);

				return !lListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// GlobalCache drops the ID only after the worker reports a successful delete.
		/// </summary>
		public bool RemoveRepository(Guid yRepositoryID, ExceptionListener yListener)
		{
			if (!DatabaseHasRepositoriesEnabledCached (yListener))
			{
				return false;
			}

			SqlWorkerRemoveRepository lWorker = new SqlWorkerRemoveRepository (yRepositoryID, this.TransactionManager, this);

			if (lWorker.DoWork (yListener))
			{
				if (lWorker.WorkerReturnWert)
				{
					GlobalCache.RemoveFromCache (TransactionManager.ID, yRepositoryID);
				}
				return lWorker.WorkerReturnWert;
			}

			return false;
		}
		
		/// <summary>
		/// Deletes only when XCheckDetermineRepositoryUsage returns NichtVerwendet; NurDefault,
		/// Verwendet or a failed check each stop the delete, and the usage value is put into the
		/// message.
		/// </summary>
		public bool RemoveRepository(Guid yRepositoryID, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			if (!DatabaseHasRepositoriesEnabledCached (yTProvider, yListener))
			{
				return false;
			}

			bool lResult = false;

			ExceptionListener lListener =yListener.NewSubListener("GetRepositories");
			SqlCommand lSC=null;
			try
			{
				RepositoryUsage lUsage = this.XCheckDetermineRepositoryUsage (yRepositoryID, yTProvider, lListener);
				lListener.ThrowIfHasCatchedExceptions ();
				if (lUsage!=RepositoryUsage.NichtVerwendet)
				{
					throw new SystemException (string.Format("Das Repository wird verwendet!{0}", lUsage));
				}

				lSC=yTProvider.NewSqlCommand ();
				lSC.CommandText = "DELETE FROM [Repository] WHERE ID=@SuchID";
				SqlHelpers.AddSqlParameterWithValue (lSC.Parameters, "@SuchID", yRepositoryID);
				// The affected row count isn't checked, so an ID with no row still returns true.
				lSC.ExecuteNonQuery ();

				lResult = true;

			}
			catch(Exception e)
			{
				lListener.AddExceptionInfo (new ExceptionInfo (e, lSC));
			}

			return lResult;
		}


        #endregion
        #region Repository - Repository zusätzliche Methoden

        /// <summary>
        /// Returns the ID stored for the trimmed name, or Guid.Empty when no row matches or the
        /// query fails. If several rows match, the last one read wins. With yUseXLock the matching
        /// rows stay locked for the caller's transaction.
        /// </summary>
        public Guid GetRepositoryID(string yName, bool yUseXLock, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            Guid lRepoId = Guid.Empty;
            ExceptionListener lListener = new ExceptionListener("RepositoryExists");
            SqlCommand lCommand = null;
            try
            {
                string lWith = "";
                if (yUseXLock)
                {
                    lWith = " WITH (XLOCK)";
                }

                lCommand = yTProvider.NewSqlCommand("SELECT [ID] FROM [Repository]" + lWith + " WHERE [Name]=@SuchName");
                lCommand.Parameters.AddWithValue("@SuchName", yName.Trim());
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lRepoId = lReader.GetGuid(0);
                    }
                }
            }
            catch (Exception e)
            {
                lListener.AddExceptionInfo(new ExceptionInfo(e, lCommand));
            }
            finally
            {
                // Runs on both success and failure and hands anything recorded on the private
                // listener on to yListener.
                lListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
            return lRepoId;
        }


		/// <summary>
		/// Backs the listener-only RenameRepository under Serializable.
		/// </summary>
		private class SqlWorkerRenameRepository :	SqlWorkerBase
		{
			Guid _yRepoID;
			string _yNewName;
			bool _workerReturnWert=false;
			RepositoryManager _parentManager;

			public SqlWorkerRenameRepository(Guid yyRepoID, string yyNewName, TransactionManager yTMan, RepositoryManager yParentManager) : base (yTMan)
			{
				_yRepoID = yyRepoID;
				_yNewName = yyNewName;
				_parentManager = yParentManager;
			}

			public override IsolationLevel IsolationLevelToTake
			{
				get { return IsolationLevel.Serializable; }
			}

			public bool WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener lListener = yListener.NewSubListener ("SqlWorkerRenameRepository");

				_workerReturnWert = _parentManager.RenameRepository (_yRepoID, _yNewName, yTProvider, lListener);

				return !lListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// Unlike Set and Remove, this overload neither checks the cached table-existence flag
		/// first nor touches GlobalCache.
		/// </summary>
		public bool RenameRepository(Guid yRepoID, string yNewName, ExceptionListener yListener)
		{
			SqlWorkerRenameRepository lWorker = new SqlWorkerRenameRepository (yRepoID, yNewName, this.TransactionManager, this);

			return (lWorker.DoWork (yListener) && (lWorker.WorkerReturnWert));
		}

		/// <summary>
		/// Steps run in order in one transaction: make sure no other ID holds the new name, load
		/// the current row with XLOCK, change its name, and upsert through SetRepository. If the ID
		/// has no row, lRepo is null, so the exception ends up in the listener and false is
		/// returned.
		/// </summary>
		public bool RenameRepository(Guid yRepoID, string yNewName, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			bool lResult = false;

			ExceptionListener lListener = new ExceptionListener("RenameRepository");
			try
			{
				Guid lOtherRepoID = this.GetRepositoryID (yNewName, true, yTProvider, lListener);
				lListener.ThrowIfHasCatchedExceptions ();

				if (lOtherRepoID != Guid.Empty && (lOtherRepoID!=yRepoID))
				{
					throw new SystemException (string.Format ("Das Repository mit dem Namen \"{0}\" existiert bereits!", yNewName));
				}

				Repository lRepo = this.GetRepositoryNotCached (yRepoID, true, yTProvider, lListener);
				lListener.ThrowIfHasCatchedExceptions ();
				lRepo.Name = yNewName;
				lResult = this.SetRepository (lRepo, yTProvider, lListener);
				lListener.ThrowIfHasCatchedExceptions ();
			}
			catch(Exception e)
			{
				lListener.AddExceptionInfo (new ExceptionInfo (e));
			}
			finally
			{
				lListener.WriteToRemoteSubListenerIfHasExceptions (yListener, true);
			}

			return lResult;
		}


		/// <summary>
		/// Backs the listener-only CreateNewRepository under ReadCommitted.
		/// </summary>
		private class SqlWorkerCreateNewRepository :	SqlWorkerBase
		{
			string _yNewNameHint;
			Guid _workerReturnWert=Guid.Empty;
			RepositoryManager _parentManager;

			public SqlWorkerCreateNewRepository(string yyNewNameHint, TransactionManager yTMan, RepositoryManager yParentManager) : base (yTMan)
			{
				_yNewNameHint = yyNewNameHint;
				_parentManager = yParentManager;
			}

			public override IsolationLevel IsolationLevelToTake
			{
				get { return IsolationLevel.ReadCommitted; }
			}

			public Guid WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener lListener = yListener.NewSubListener ("SqlWorkerCreateNewRepository");

				_workerReturnWert = _parentManager.CreateNewRepository (_yNewNameHint, yTProvider, lListener);

				return !lListener.HasCatchedExceptions;
			}
		}

		public Guid CreateNewRepository(string yNewNameHint, ExceptionListener yListener)
		{
			SqlWorkerCreateNewRepository lWorker = new SqlWorkerCreateNewRepository (yNewNameHint, this.TransactionManager, this);

			if (lWorker.DoWork (yListener))
			{
				return lWorker.WorkerReturnWert;
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Builds a free name from the hint by appending a counter, then saves a new Repository
		/// under it and returns its ID, or Guid.Empty on failure.
		/// </summary>
		public Guid CreateNewRepository(string yNewNameHint, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			Guid lResult=Guid.Empty;

			ExceptionListener lListener = new ExceptionListener("RenameRepository");
			try
			{
				Repository lRepo = new Repository ();
				string lName = yNewNameHint;
				int lPostfixCounter = -1;
				// Seeded with a new Guid, never Empty, so the loop body runs at least once.
				Guid lOtherRepoID = Guid.NewGuid();

				// The counter starts at -1, so the first try uses the bare hint and later tries
				// append 1, 2, and so on. Example: with "Docs" and "Docs1" taken, the loop tries
				// Docs, then Docs1, then Docs2, and stops there because the lookup returns
				// Guid.Empty.
				while (lOtherRepoID != Guid.Empty)
				{
					lPostfixCounter++;
					if (lPostfixCounter>0)
					{
						lName = string.Format("{0}{1}", yNewNameHint, lPostfixCounter);
					}
					else
					{
						lName = yNewNameHint;
					}

					lOtherRepoID = this.GetRepositoryID (lName, true, yTProvider, lListener);
					lListener.ThrowIfHasCatchedExceptions ();
				}

				// Holds whenever reached, because the loop only ends on Guid.Empty; an error
				// leaves through the catch instead.
				if (lOtherRepoID == Guid.Empty)
				{
					lRepo.Name = lName;
					bool lSucc = this.SetRepository (lRepo, yTProvider, lListener);
					lListener.ThrowIfHasCatchedExceptions ();

					if (lSucc)
					{
						// The returned ID is whatever the Repository constructor assigned, and
						// SetRepository stores the record under that ID.
						lResult = lRepo.ID;
					}
				}
			}
			catch(Exception e)
			{
				lListener.AddExceptionInfo (new ExceptionInfo (e));
			}
			finally
			{
				lListener.WriteToRemoteSubListenerIfHasExceptions (yListener, true);
			}

			return lResult;
		}

		/// <summary>
		/// Delegates to the record's own CheckPath using this manager's current TransactionManager.
		/// </summary>
		public bool CheckRepositoryPath(Repository yRepository, RepositoryCheckPathMethod yMethod, ExceptionListener yListener)
		{
            return yRepository.CheckPath (this.TransactionManager, yMethod, yListener);
        }

        #endregion
        #region Repository - XCheck

        /// <summary>
        /// The default Verwendet is what the worker reports if DoWork never assigns a value.
        /// </summary>
        private class SqlWorkerDetermineRepositoryUsage :	SqlWorkerBase
		{
			Guid _yRepositoryID;
			RepositoryUsage _workerReturnWert=RepositoryUsage.Verwendet;
			RepositoryManager _parentManager;

			public SqlWorkerDetermineRepositoryUsage(Guid yyRepositoryID, TransactionManager yTMan, RepositoryManager yParentManager) : base (yTMan)
			{
				_yRepositoryID = yyRepositoryID;
				_parentManager = yParentManager;
			}

			public override IsolationLevel IsolationLevelToTake
			{
				get { return IsolationLevel.ReadCommitted; }
			}

			public RepositoryUsage WorkerReturnWert
			{
				get { return _workerReturnWert; }
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener lListener = yListener.NewSubListener ("SqlWorkerDetermineRepositoryUsage");

				_workerReturnWert = _parentManager.XCheckDetermineRepositoryUsage (_yRepositoryID, yTProvider, lListener);

				return !lListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// Failure yields Verwendet, so RemoveRepository and other callers that require
		/// NichtVerwendet treat a failed check as in use.
		/// </summary>
		public RepositoryUsage XCheckDetermineRepositoryUsage(Guid yRepositoryID, ExceptionListener yListener)
		{
			SqlWorkerDetermineRepositoryUsage lWorker = new SqlWorkerDetermineRepositoryUsage(yRepositoryID, this.TransactionManager, this);

			if (lWorker.DoWork (yListener))
			{
				return lWorker.WorkerReturnWert;
			}

			return RepositoryUsage.Verwendet;
		}

		/// <summary>
		/// Files are checked first: any file referencing the ID gives Verwendet and ends the check.
		/// Otherwise the directory check decides between NurDefault and NichtVerwendet. Example: no
		/// files and one directory using the ID as its default gives NurDefault. An exception
		/// thrown here is recorded, and the last value assigned is returned.
		/// </summary>
		public RepositoryUsage XCheckDetermineRepositoryUsage(Guid yRepositoryID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			RepositoryUsage lUsage=RepositoryUsage.Verwendet;

			ExceptionListener lListener = new ExceptionListener("XChekDetermineRepositoryUsage");
			try
			{
				lUsage = XCheckDetermineRepositoryUsageInFiles (yRepositoryID, yProvider, lListener);
				lListener.ThrowIfHasCatchedExceptions();
				if (lUsage!=RepositoryUsage.Verwendet)
				{
					lUsage = XCheckDetermineRepositoryUsageInDirectories (yRepositoryID, yProvider, lListener);
					lListener.ThrowIfHasCatchedExceptions();
				}
			}
			catch(Exception e)
			{
				lListener.AddExceptionInfo (new ExceptionInfo (e));
			}
			finally
			{
				lListener.WriteToRemoteSubListenerIfHasExceptions (yListener, true);
			}

			return lUsage;
		}

		/// <summary>
		/// Returns NurDefault when any SQLFSDirectory row names the ID as DefaultRepositoryID,
		/// NichtVerwendet when none does, and Verwendet on any error.
		/// </summary>
		private RepositoryUsage XCheckDetermineRepositoryUsageInDirectories(Guid yRepositoryID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			RepositoryUsage lResult = RepositoryUsage.NichtVerwendet;

			ExceptionListener lListener =yListener.NewSubListener("DetermineRepositoryUsage");
			SqlCommand lSC=null;
			try
			{
				lSC=yProvider.NewSqlCommand (
					"IF (EXISTS(SELECT [Name] FROM [SQLFSDirectory] WHERE DefaultRepositoryID=@SuchRepoID))\r\n" +
					"SELECT 1\r\n" +
					"ELSE\r\n" +
					"SELECT 0");
				SqlHelpers.AddSqlParameterWithValue (lSC.Parameters, "@SuchRepoID", yRepositoryID);
				SqlDataReader lSR = lSC.ExecuteReader ();
				try
				{
					while (lSR.Read ())
					{
						if (lSR.GetInt32(0)>0)
						{
							lResult = RepositoryUsage.NurDefault;
						}
					}
				}
				finally
				{
					lSR.Close ();
				}
			
			}
			catch (Exception e)
			{
				lListener.AddExceptionInfo (new ExceptionInfo (e, lSC));
			}

			if (lListener.HasCatchedExceptions)
			{
				lResult = RepositoryUsage.Verwendet;
			}
			return lResult;
		}

		/// <summary>
		/// Returns Verwendet when any SQLFSFile row references the ID or the query fails, otherwise
		/// NichtVerwendet; it never yields NurDefault.
		/// </summary>
		private RepositoryUsage XCheckDetermineRepositoryUsageInFiles(Guid yRepositoryID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			RepositoryUsage lResult = RepositoryUsage.NichtVerwendet;

			ExceptionListener lListener =yListener.NewSubListener("DetermineRepositoryUsage");
			SqlCommand lSC=null;
			try
			{
				lSC=yProvider.NewSqlCommand (
					"IF (EXISTS(SELECT [Name] FROM [SQLFSFile]  WHERE RepositoryID=@SuchRepoID))\r\n" +
					"SELECT 1\r\n" +
					"ELSE\r\n" +
					"SELECT 0");
				SqlHelpers.AddSqlParameterWithValue (lSC.Parameters, "@SuchRepoID", yRepositoryID);
				SqlDataReader lSR = lSC.ExecuteReader ();
				try
				{
					while (lSR.Read ())
					{
						if (lSR.GetInt32(0)>0)
						{
							lResult = RepositoryUsage.Verwendet;
						}
					}
				}
				finally
				{
					lSR.Close ();
				}
			
			}
			catch (Exception e)
			{
				lListener.AddExceptionInfo (new ExceptionInfo (e, lSC));
			}

			if (lListener.HasCatchedExceptions)
			{
				lResult = RepositoryUsage.Verwendet;
			}
			return lResult;
		}

        #endregion

        #endregion
    }
}
