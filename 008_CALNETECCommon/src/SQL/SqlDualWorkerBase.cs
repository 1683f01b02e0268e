/*
 * Runs one unit of work against two databases at once: it opens a transaction on a source alias
 * and one on a destination alias through the shared TransactionManager, and hands both to the
 * abstract DoWork overload that a subclass supplies. The public DoWork(ExceptionListener) drives a
 * retry loop. Each attempt gets its own exception listener, commits both transactions if the
 * subclass returned true and rolls both back otherwise, then asks ShouldRetry whether the caught
 * exceptions allow another attempt. Subclasses set the retry count, pause and mode through
 * protected properties, and give the isolation levels through two abstract properties.
 */
namespace CALNETEC.Common.SQL
{
	using System;
	using System.Data;

	public abstract class SqlDualWorkerBase : System.MarshalByRefObject
	{

		/// <summary>
		/// Default for new instances. The constructor copies it, so changing it affects only
		/// workers constructed afterwards.
		/// </summary>
		public static int DefaultMaximumRetryCount = 3;
		private int _maximumRetryCount = 3;
		private int _timeInMSBetweenRetries = 100;
		/// <summary>
		/// Retries only when SqlWorkerBase.IsExceptionForRetry finds a SQL exception that is not
		/// flagged as a server instance or network error.
		/// </summary>
		private SqlWorkerRetryMode _retryMode = SqlWorkerRetryMode.RetryOnlyWithSQLException;
        private TransactionManager _tman;
		private string _sourceDataBaseAlias = "";
		private string _destinationDataBaseAlias = "";
		private string _sourceDescription = "";
		private string _destinationDescription = "";

		protected static DebugLog.LogChannel _logChannel = CALNETEC.Common.DebugLog.LogChannel.GetLogChannel("SqlDualWorkerBase");

		public SqlDualWorkerBase(TransactionManager yTMan, string ySourceDBAlias, string yDestinationDBAlias)
		{
			// Replaces the field initializer's 3 with the current static default.
			_maximumRetryCount = DefaultMaximumRetryCount;

            _tman = yTMan;
			this._sourceDataBaseAlias = ySourceDBAlias;
			this._destinationDataBaseAlias = yDestinationDBAlias;
		}

		protected int MaximumRetryCount
		{
			get	
			{
				return _maximumRetryCount;
			}
			set
			{
				_maximumRetryCount = value;
			}
		}

		protected int TimeInMSBetweenRetries
		{
			get
			{
				return _timeInMSBetweenRetries;
			}
			set
			{
				_timeInMSBetweenRetries = value;
			}
		}

		protected SqlWorkerRetryMode RetryMode
		{
			get
			{
				return _retryMode;
			}
			set
			{
				_retryMode = value;
			}
		}
		public virtual string Name
		{
			get
			{
				return this.GetType().Name;
			}
		}

		public string SourceDataBaseAlias
		{
			get
			{
				return _sourceDataBaseAlias;
			}
		}

		public string DestinationDataBaseAlias
		{
			get
			{
				return _destinationDataBaseAlias;
			}
		}

		public abstract System.Data.IsolationLevel SourceIsolationLevelToTake
		{
			get;
		}

		public abstract System.Data.IsolationLevel DestinationIsolationLevelToTake
		{
			get;
		}

		public string SourceDescription
		{
			get
			{
				return _sourceDescription;
			}
			set
			{
				_sourceDescription = value;
			}
		}

		public string DestinationDescription
		{
			get
			{
				return _destinationDescription;
			}
			set
			{
				_destinationDescription = value;
			}
		}

		/// <summary>
		/// Returns the work result of the last attempt. Every exception raised while opening,
		/// working or finishing is stored in a listener instead of propagating.
		/// </summary>
		public virtual bool DoWork(CALNETEC.Common.Exceptions.ExceptionListener yExListener)
		{
			// Sponsoring is started only if it is not already active, and the same call stops it
			// at the end, so a caller's own sponsoring is left running.
			bool bStoppeSponsoring = false;
			if (!yExListener.IsSponsoringActive)
			{
				bStoppeSponsoring = true;
				yExListener.StartSponsoring();
			}

			bool bReturn = false;			

			CALNETEC.Common.Exceptions.ExceptionListener exCurrentExListener = null;
			bool bIsRemote = CALNETEC.Common.Net.RemotingUtilities.IsAppDomainNative(yExListener);
			int iRetryCount = 0;
			bool bRetry = true;
			// With MaximumRetryCount 3, attempts 0, 1 and 2 run at most. A successful attempt or a
			// non-retryable failure ends the loop early.
			while ((iRetryCount < MaximumRetryCount) && bRetry)
			{
				// On the IsAppDomainNative path the previous attempt's listener is asked to remove
				// itself before it is replaced.
				if (exCurrentExListener != null && bIsRemote)
				{
					exCurrentExListener.RemoveIfNotLinked();
				}
				if (bIsRemote)
				{
					// The attempt index is part of the name, so the second attempt of a worker
					// class X gets "SQLWorkerForX1".
					exCurrentExListener = yExListener.NewExceptionListenerNotLinked("SQLWorkerFor" + Name + iRetryCount.ToString());
				}
				else
				{
					exCurrentExListener = CALNETEC.Common.Exceptions.ExceptionListener.CreateShortLivingListener("SQLWorkerFor" + Name + iRetryCount.ToString());
				}

				
				try
				{
					// The source is opened first and finished last. The nested try/finally blocks
					// ensure that each opened provider is committed or rolled back even when a
					// later step throws.
					TransactionProvider sourceTProv = _tman.GetTransactionProviderWithDescription(SourceIsolationLevelToTake, this.SourceDataBaseAlias, this.SourceDescription);
					try
					{
						TransactionProvider destinationTProv = _tman.GetTransactionProviderWithDescription(DestinationIsolationLevelToTake, this.DestinationDataBaseAlias, this.DestinationDescription);
						try
						{
							bReturn = DoWork(sourceTProv, destinationTProv, exCurrentExListener);
						}
						finally
						{
							try
							{
								// The destination is finished before the source. If its commit or
								// rollback throws, bReturn is set to false before rethrowing, so
								// the outer finally rolls the source back.
								_tman.IfTrueCommitElseRollback(destinationTProv, bReturn);
							}
							catch
							{
								bReturn = false;
								throw;
							}
						}							
					}
					finally
					{
						_tman.IfTrueCommitElseRollback(sourceTProv, bReturn);
					}
				}
				catch (System.Exception err)
				{
					exCurrentExListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(err));
				}

				// A retry is considered only for a failed attempt that recorded exceptions. A
				// plain false with no exception ends the loop.
				bRetry = ((!bReturn) && exCurrentExListener.HasCatchedExceptions);

				if (bRetry)
				{
					bRetry = ShouldRetry(exCurrentExListener);
				}

				if (exCurrentExListener.HasCatchedExceptions)
				{
					CheckLogChannelSize();
					DebugLogE.WriteLine(_logChannel, "Fehler beim Durchgang {0} von {1}(RetryMode={2},TimeBetweenRetries={3}ms):\r\n{4}", iRetryCount + 1, MaximumRetryCount, RetryMode, TimeInMSBetweenRetries, exCurrentExListener);
				}
				// The counter advances before the pause. The pause follows every attempt judged
				// retryable, including one after which the count limit ends the loop.
				iRetryCount++;
				if (bRetry)
				{
					EngineThread.Sleep(TimeInMSBetweenRetries);
				}
			}

			// Only the final attempt's listener is passed on. It is added directly on the
			// IsAppDomainNative path; otherwise it is imported into a new sub-listener of
			// yExListener.
			if (exCurrentExListener != null)
			{
				if (bIsRemote)
				{
					yExListener.SubExceptionListeners.Add(exCurrentExListener);
				}
				else
				{
					yExListener.NewSubListener(exCurrentExListener.Name).ImportFromShortLivingExceptionListener(exCurrentExListener, true);
				}
			}

			if (bStoppeSponsoring)
			{
				yExListener.StopSponsoring();
			}

            return bReturn;
		}

		/// <summary>
		/// Walks the exceptions in order, and the first one classified DoRetry or DontRetry
		/// decides. If every exception is Undefined, or there are none, the result is false.
		/// </summary>
		protected virtual bool ShouldRetry(CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			foreach(CALNETEC.Common.Exceptions.ExceptionInfo ei in yListener.VeryAllExceptions)
			{
                SqlWorkerRetryState state = SqlWorkerBase.IsExceptionForRetry(ei, RetryMode);
                if (state == SqlWorkerRetryState.DoRetry)
					return true;

                if (state == SqlWorkerRetryState.DontRetry)
					return false;
			}
			return false;
		}

		/// <summary>
		/// The subclass works on both open providers. True asks for both to be committed, false for
		/// both to be rolled back.
		/// </summary>
		public abstract bool DoWork(TransactionProvider ySourceTProvider, TransactionProvider yDestinationTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener);

		/// <summary>
		/// Clears the channel's log file once it exceeds 30 MB (31,457,280 bytes). Any failure in
		/// the check is swallowed, so it does not interrupt DoWork.
		/// </summary>
		private void CheckLogChannelSize()
		{
			try
			{
				//30 MB ist Limit für ein LogFile dieses LogChannels
				long liLimitInBytes = 30L * 1024L * 1024L;
				if (CALNETEC.Common.DebugLog.GetLogChannelFileSize(_logChannel) > liLimitInBytes)
				{
					CALNETEC.Common.DebugLog.CleanUpLogFileNow(_logChannel);
				}
			}
			catch
			{
			}
		}
	}
}
