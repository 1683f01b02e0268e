/*
 * Hands out repository managers and SQL file spaces per database user name or alias, caching one
 * holder per name under a key that is upper-cased and trimmed. Both public getters share the table
 * under its SyncRoot lock, so for a given key they return parts of the same holder, each part
 * created on first request. Every holder access stamps a last-active time; a timer removes holders
 * idle for more than ten minutes and disposes them after the lock is released. Transaction
 * managers from holders are all built on one lazily created special-purpose manager whose
 * connection data has pooling switched off.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;

namespace CALNETEC.Common.SQL.FileSpace
{
	/// <summary>
	/// Provides repository managers and SQL-File-Space objects per database user name or alias.
	/// </summary>
	public class SQLFileSpaceFactory : MarshalByRefWithLifetimeManagement
	{
		
		#region private Member

		/// <summary>
		/// Source of connection data for the main database and for each name or alias; used only by
		/// the special-purpose transaction manager's callbacks.
		/// </summary>
		private ISQLFileSpaceFactorySqlConnectionDataProvider _sqlCdProvider;
		private TransactionManager _specialPurposeTransactionManager;
		private ThreadedTimerEx _timerCheckOldRepoFSMan;
		/// <summary>
		/// Holders keyed by the normalized name; every read and write of it happens inside a lock
		/// on its SyncRoot.
		/// </summary>
		private HashtableEx<string, MyOwnRepositoryAndFileSpaceManagerHolder> _htexRepoHoldersByDBUNOrAlias = new HashtableEx<string, MyOwnRepositoryAndFileSpaceManagerHolder>();
		/// <summary>
		/// Holders whose LastActive is older than now minus this span are evicted by the timer.
		/// </summary>
		private TimeSpan _maximumInactiveAgeRepoSqlFSMans = TimeSpan.FromMinutes(10d);

		#endregion

		#region Constructor

		public SQLFileSpaceFactory(ISQLFileSpaceFactorySqlConnectionDataProvider ySqlCDProvider)
		{
			_sqlCdProvider = ySqlCDProvider;
			// The interval is 30 seconds given in milliseconds, so the idle check runs about
			// twenty times within one ten-minute inactivity window.
			_timerCheckOldRepoFSMan = new ThreadedTimerEx("CheckOldRepoSQLFSManagers", TimeSpan.FromSeconds(30).TotalMilliseconds.E2XToInt());
			_timerCheckOldRepoFSMan.TimerElapsed += _timerCheckOldRepoFSMan_TimerElapsed;
			_timerCheckOldRepoFSMan.Start();
		}

		private void _timerCheckOldRepoFSMan_TimerElapsed(object ySender, ThreadedTimerElapsedEventArgs yArgs)
		{
			try
			{
				List<MyOwnRepositoryAndFileSpaceManagerHolder> loldRepoFSManHolders = new List<MyOwnRepositoryAndFileSpaceManagerHolder>();
				lock (_htexRepoHoldersByDBUNOrAlias.SyncRoot)
				{
					// Example: with the ten-minute limit, a holder last touched 11 minutes ago
					// lies before this threshold and is removed, while one touched 9 minutes ago
					// stays.
					DateTime ldtMinimumLastActive = DateTime.Now.Subtract(_maximumInactiveAgeRepoSqlFSMans);
					foreach (string lDBUNOrAlias in _htexRepoHoldersByDBUNOrAlias.KeysToArray())
					{
						MyOwnRepositoryAndFileSpaceManagerHolder lActHolder = _htexRepoHoldersByDBUNOrAlias[lDBUNOrAlias];
						if (lActHolder != null)
						{
							if (lActHolder.LastActive < ldtMinimumLastActive)
							{
								loldRepoFSManHolders.Add(lActHolder);
								_htexRepoHoldersByDBUNOrAlias.Remove(lDBUNOrAlias);
							}
						}
					}
				}

				// Disposal runs after the lock is released, so cleanup does not hold up callers
				// waiting on the table.
				foreach (MyOwnRepositoryAndFileSpaceManagerHolder loldRepoFSManHolder in loldRepoFSManHolders)
				{
					loldRepoFSManHolder.Dispose();
				}
			}
			catch (Exception ex)
			{
				// Any exception is logged and swallowed so it does not escape the timer callback.
				DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool yInDispose)
		{
			base.Dispose(yInDispose);
			// The timer and the shared transaction manager are released first, then every cached
			// holder is disposed and the table emptied under the lock.
			_timerCheckOldRepoFSMan?.Dispose();
			_timerCheckOldRepoFSMan = null;
			_specialPurposeTransactionManager?.Close();
			_specialPurposeTransactionManager = null;

			lock (_htexRepoHoldersByDBUNOrAlias.SyncRoot)
			{
				foreach (MyOwnRepositoryAndFileSpaceManagerHolder lActHolder in _htexRepoHoldersByDBUNOrAlias.ValuesToArray())
				{
					lActHolder.Dispose();
				}
				_htexRepoHoldersByDBUNOrAlias.Clear();
			}
		}

		#endregion

		#region Private Methoden

		private TransactionManager SpecialPurposeTransactionManager
		{
			get
			{
				if (_specialPurposeTransactionManager == null)
				{
					// Created on first use with no parent and with the two methods below as
					// callbacks; later calls reuse this instance until Dispose closes and clears
					// it.
					_specialPurposeTransactionManager = new TransactionManager(null, RefineCDForSpecialTM, ResolveCDForSpecialTM);
				}
				return _specialPurposeTransactionManager;
			}
		}

		private SqlServerConnectionData RefineCDForSpecialTM(SqlServerConnectionData yCD)
		{
			// Null input falls back to the main database connection data.
			if (yCD == null)
			{
				yCD = _sqlCdProvider.GetMainDBConnectionData();
			}
			// Pooling is turned off on the result of Clone, not on the passed-in object.
			SqlServerConnectionData lCD =(SqlServerConnectionData) yCD.Clone();
			lCD.Pooling = false;     
			return lCD;
		}

		private SqlServerConnectionData ResolveCDForSpecialTM(string yDbunOrAlias)
		{
			// Names for which IsNullOrEmptyTrimmed holds map to the main database; anything else
			// is looked up as a user name or alias.
			if (yDbunOrAlias.IsNullOrEmptyTrimmed())
			{
				return _sqlCdProvider.GetMainDBConnectionData();
			}
			else
			{
				return _sqlCdProvider.GetConnectionDataByDbunOrAlias(yDbunOrAlias);
			}
		}

		#endregion

		#region public Methoden

		public IRepositoryManager GetRepositoryManagerByDbunOrAlias(string yDBUN)
		{
			lock (_htexRepoHoldersByDBUNOrAlias.SyncRoot)
			{
				// Normalization makes " sales" and "SALES" share one holder; a null name throws a
				// NullReferenceException here.
				string lKey = yDBUN.ToUpperInvariant().Trim();
				MyOwnRepositoryAndFileSpaceManagerHolder lHolder = _htexRepoHoldersByDBUNOrAlias[lKey];
				if (lHolder == null)
				{
					// The holder stores the caller's original spelling, not the normalized key,
					// and later uses it as the file space alias.
					lHolder = new MyOwnRepositoryAndFileSpaceManagerHolder(this, yDBUN);
					_htexRepoHoldersByDBUNOrAlias[lKey] = lHolder;
				}
				return lHolder.RepositoryManager;
			}
		}

		public ISqlFileSpace GetSQLFileSpaceByDBUNOrAlias(string yDBUNOrAlias)
		{
			lock (_htexRepoHoldersByDBUNOrAlias.SyncRoot)
			{
				string lKey = yDBUNOrAlias.ToUpperInvariant().Trim();
				MyOwnRepositoryAndFileSpaceManagerHolder lHolder = _htexRepoHoldersByDBUNOrAlias[lKey];
				if (lHolder == null)
				{
					lHolder = new MyOwnRepositoryAndFileSpaceManagerHolder(this, yDBUNOrAlias);
					_htexRepoHoldersByDBUNOrAlias[lKey] = lHolder;
				}
				// The file space is created on first access and each access refreshes the holder's
				// last-active time.
				return lHolder.SQLFS;
			}
		}

		#endregion

		/// <summary>
		/// Provides a RepositoryMaanger and its related SQL-File-Space-Object.
		/// </summary>
		private class MyOwnRepositoryAndFileSpaceManagerHolder : MarshalByRefWithLifetimeManagement, ITransactionManagerProvider, IRepositoryManagerProvider
		{

			#region private Member

			private string _dbunOrAlias;
			private SQLFileSpaceFactory _parent;
			private RepositoryManager _repoManager;
			private SqlFileSpace _sqlFS;
			private DateTime _lastActive = DateTime.Now;

			#endregion

			#region Constructor

			public MyOwnRepositoryAndFileSpaceManagerHolder(SQLFileSpaceFactory yParent, string yDBUNOrAlias)
			{
				_parent = yParent;
				_dbunOrAlias = yDBUNOrAlias;
			}

			#endregion

			#region Dispose

			protected override void Dispose(bool yInDispose)
			{
				base.Dispose(yInDispose);
				// MinValue makes the holder look long inactive to anything that still reads
				// LastActive.
				_lastActive = DateTime.MinValue;
				(_repoManager as MarshalByRefWithLifetimeManagement)?.Dispose();
				_repoManager = null;
			}

			#endregion

			#region public Properties

			/// <summary>
			/// <see cref="_repoManager"/>
			/// </summary>
			public RepositoryManager RepositoryManager
			{
				get
				{
					if (_repoManager == null)
					{
						// The holder itself is the constructor argument; it implements both the
						// transaction-manager and repository-manager provider interfaces.
						_repoManager = new RepositoryManager(this);
					}
					_lastActive = DateTime.Now;
					return _repoManager;
				}
			}

			/// <summary>
			/// <see cref="_sqlFS"/>
			/// </summary>
			public SqlFileSpace SQLFS
			{
				get
				{
					if (_sqlFS == null)
					{
						// The holder is passed twice, and the alias is set to the name the holder
						// was created with.
						_sqlFS = new SqlFileSpace(this, this);
						_sqlFS.Alias = _dbunOrAlias;
					}
					_lastActive = DateTime.Now;
					return _sqlFS;
				}
			}

			/// <summary>
			/// <see cref="_parent"/>
			/// </summary>
			public TransactionManager TransactionManager
			{
				get
				{
					_lastActive = DateTime.Now;
					// Each call builds a new TransactionManager for this holder's name or alias on
					// top of the parent's shared special-purpose manager, and counts as activity.
					return new TransactionManager(this._parent.SpecialPurposeTransactionManager, _dbunOrAlias);
				}
			}

			/// <summary>
			/// <see cref="_lastActive"/>
			/// </summary>
			public DateTime LastActive => _lastActive;

			/// <summary>
			/// The explicit interface member forwards to the typed property, so interface callers
			/// also refresh LastActive.
			/// </summary>
			IRepositoryManager IRepositoryManagerProvider.RepositoryManager => RepositoryManager;

			#endregion
		}
	}
}
