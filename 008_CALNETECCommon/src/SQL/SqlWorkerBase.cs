/*
 * Runs a unit of work inside one database transaction, with retries, for subclasses that supply an
 * isolation level and the work itself. DoWork(ExceptionListener) first tries to reuse a provider
 * already present in the thread context. Otherwise it may wait for a ticket that caps concurrent
 * transactions per key, opens a new provider, calls the abstract DoWork, and commits or rolls
 * back. After each attempt the retry decision combines the retry mode, whether a provider was
 * reused, and the deadlock detector; the detector can also change the pause and raise the attempt
 * limit. Static helpers run a delegate the same way and set or clear per-isolation-level
 * concurrency limits kept in the call context.
 */
namespace CALNETEC.Common.SQL
{
    using System;
    using System.Data;
    using CALNETEC.Common.Exceptions;
    using CALNETEC.Common.Net;

    public abstract class SqlWorkerBase : System.MarshalByRefObject
    {
        /// <summary>
        /// Ceiling on the extra attempts that deadlocks can add. Starting from a maximum of 3, the
        /// limit never exceeds 103.
        /// </summary>
        public const int MaximumDeadLockSponsoredSqlWorkerRetryCount = 100;

        private TransactionManager _tman;
        private bool _reuseCascadedTransactionProvider;
        private XMLBoolean _useDeadLockDetector;
        /// <summary>
        /// Null means there is no override, so IsolationLevelToTake is used.
        /// </summary>
        private System.Nullable<System.Data.IsolationLevel> _overriddenIsolationLevel;
        
        /// <summary>
        /// Level requested for a new provider unless OverriddenIsolationLevelToTake replaces it.
        /// </summary>
        public abstract System.Data.IsolationLevel IsolationLevelToTake {get;}

        /// <summary>
        /// Work inside the transaction. True asks for commit of a provider this call opened; false
        /// asks for rollback.
        /// </summary>
        public abstract bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener);

        /// <summary>
        /// Classifies one exception under a retry mode. RetryAlways and RetryNever decide
        /// regardless of the exception. The other two modes return DoRetry on a match and Undefined
        /// otherwise, never DontRetry, so ShouldRetry moves on to the next exception.
        /// </summary>
        public static SqlWorkerRetryState IsExceptionForRetry(CALNETEC.Common.Exceptions.ExceptionInfo yExceptionInfo, SqlWorkerRetryMode yRetryMode)
        {
            switch (yRetryMode)
            {
                case SqlWorkerRetryMode.RetryAlways:
                    return SqlWorkerRetryState.DoRetry;

                case SqlWorkerRetryMode.RetryNever:
                    return SqlWorkerRetryState.DontRetry;

                case SqlWorkerRetryMode.RetryOnlyWithDeadLockException:
                    // Deadlocks, timeouts and a database that cannot be opened are the only cases
                    // retried in this mode.
                    if ((yExceptionInfo.IstEsEine.Sql.DeadLockException) || (yExceptionInfo.IstEsEine.Sql.TimeoutException) || (yExceptionInfo.IstEsEine.Sql.DatenbankKannNichtGeoeffnetWerdenException))
                        return SqlWorkerRetryState.DoRetry;

                    break;

                case SqlWorkerRetryMode.RetryOnlyWithSQLException:
                    // Any SQL exception qualifies except one flagged as server instance not found
                    // or network error.
                    if ((yExceptionInfo.IstEsEine.Sql.Exception) && (!yExceptionInfo.IstEsEine.Sql.ServerInstanceNotFoundOrNetworkError))
                        return SqlWorkerRetryState.DoRetry;

                    break;
            }
            return SqlWorkerRetryState.Undefined;
        }

        /// <summary>
        /// The first decisive exception wins. For example, under RetryOnlyWithDeadLockException a
        /// plain exception is Undefined and a following deadlock returns true. An empty list or
        /// all-Undefined gives false.
        /// </summary>
        public static bool ShouldRetry(CALNETEC.Common.Exceptions.ExceptionListener yListener, SqlWorkerRetryMode yRetryMode)
        {
            foreach (CALNETEC.Common.Exceptions.ExceptionInfo ei in yListener.VeryAllExceptions)
            {
                SqlWorkerRetryState state = IsExceptionForRetry(ei, yRetryMode);
                if (state == SqlWorkerRetryState.DoRetry)
                    return true;

                if (state == SqlWorkerRetryState.DontRetry)
                    return false;
            }
            return false;
        }        

        /// <summary>
        /// A ticket holds one slot of a per-key counter until it is disposed or finalized. Its
        /// constructor blocks until the count for the key is below the maximum.
        /// </summary>
        private class SqlWorkerTransactionTicket : System.IDisposable
        {
            private bool _disposed;
            private long _serialNr;

            public static int GetCurrentTicketCount(string yTicketingKey)
            {
                // The "Ticket" prefix is added here and in the constructor, so callers pass the
                // bare ticketing key.
                return SqlWorkerTransactionTicketSpender.GetCurrentTicketCount(String.Format("Ticket{0}", yTicketingKey));
            }

            private string _key = "";
            public SqlWorkerTransactionTicket(string yTicketingKey, int yMaxCount)
            {
                this._key = String.Format("Ticket{0}", yTicketingKey);
                // Polls every 50 ms with no timeout, waiting until another ticket with the same
                // key has released its slot.
                while (!SqlWorkerTransactionTicketSpender.RegisterTicket(this, yMaxCount, out _serialNr))
                {
                    EngineThread.Sleep(50);
                }                
            }

            /// <summary>
            /// Releases the slot if Dispose was never called.
            /// </summary>
            ~SqlWorkerTransactionTicket()
            {
                this.Dispose(false);
            }

            private void Dispose(bool yInDispose)
            {
                // The flag makes release happen once, so Dispose followed by finalization does not
                // decrement twice.
                if (!this._disposed)
                {
                    this._disposed = true;
                    SqlWorkerTransactionTicketSpender.UnregisterTicket(this);
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }

            public string Key
            {
                get
                {
                    return _key;
                }
            }

            public long SerialNr
            {
                get
                {
                    return _serialNr;
                }
            }


            /// <summary>
            /// Static counters shared by every ticket in the AppDomain, keyed by the prefixed
            /// ticket key and guarded by the table's SyncRoot.
            /// </summary>
            private static class SqlWorkerTransactionTicketSpender
            {
                private static long _currentSerialNumber = 0;
                private static HashtableEx<string, Int32> _htexTicketCount = new HashtableEx<string, Int32>();
                public static bool RegisterTicket(SqlWorkerTransactionTicket yTicket, Int32 yMaxCount, out long ySerialNr)
                {
                    ySerialNr = 0;
                    bool result = false;

                    lock (_htexTicketCount.SyncRoot)
                    {
                        // Check and increment happen under one lock, so two threads cannot both
                        // take the last slot. With yMaxCount 2 and a count of 2, the call returns
                        // false and the constructor keeps polling.
                        var iCount = _htexTicketCount[yTicket.Key, 0];
                        if (iCount < yMaxCount)
                        {
                            iCount += 1;
                            _htexTicketCount[yTicket.Key] = iCount;
                            result = true;
                            // Serial numbers rise by one and wrap to 1 before Int64.MaxValue. In
                            // this class they only label tickets in the log.
                            if (_currentSerialNumber < Int64.MaxValue - 1)
                            {
                                _currentSerialNumber += 1;
                            }
                            else
                            {
                                _currentSerialNumber = 1;
                            }
                            ySerialNr = _currentSerialNumber;
                        }
                    }
                    return result;
                }

                public static void UnregisterTicket(SqlWorkerTransactionTicket yTicket)
                {
                    lock (_htexTicketCount.SyncRoot)
                    {
                        Int32 iCount = _htexTicketCount[yTicket.Key, 0];
                        // Never goes below zero, so an extra release leaves the count at 0.
                        if (iCount > 0)
                        {
                            iCount -= 1;
                        }
                        _htexTicketCount[yTicket.Key] = (iCount);
                    }
                }

                public static int GetCurrentTicketCount(string yTicketKey)
                {
                    lock (_htexTicketCount.SyncRoot)
                    {
                        return _htexTicketCount[yTicketKey, 0];
                    }
                }
            }
        }

        /// <summary>
        /// Key, isolation level and maximum of one concurrency limit.
        /// SetCurrentSqlWorkerTransactionLimitationContext stores it in the call context.
        /// </summary>
        [Serializable]
        public class SqlWorkerTransactionLimitationContext
        {
            private Int32 _maximumConcurrentTransactionCount;
            private System.Data.IsolationLevel _isolationLevel = System.Data.IsolationLevel.Unspecified;
            private String _ticketingKey = "";

            private SqlWorkerTransactionLimitationContext()
            {
            }

            public SqlWorkerTransactionLimitationContext(string yTicketingKey, IsolationLevel yLevel, Int32 yMaxCount)
                : this()
            {
                _maximumConcurrentTransactionCount = yMaxCount;
                _isolationLevel = yLevel;
                _ticketingKey = yTicketingKey;
            }

            public IsolationLevel IsolationLevel
            {
                get
                {
                    return _isolationLevel;
                }
            }

            public string TicketingKey
            {
                get
                {
                    return _ticketingKey;
                }
            }

            public Int32 MaximumConcurrentTransactionCount
            {
                get
                {
                    return _maximumConcurrentTransactionCount;
                }
            }
        }

        /// <summary>
        /// Serializes reads and writes of the call-context limit slots.
        /// </summary>
        private static object _lockObjectCallContext = new object();
        
        /// <summary>
        /// The slot name comes from the isolation level name, so each level has at most one visible
        /// limit. The as cast turns data of another type into null.
        /// </summary>
        private static SqlWorkerBase.SqlWorkerTransactionLimitationContext GetCurrentSqlWorkerTransactionLimitationContext(IsolationLevel yIsoLevel)
        {
            lock (_lockObjectCallContext)
            {
                return CallContextHelper.GetData(String.Format("SlotTransactionLimitation{0}", yIsoLevel.ToString())) as SqlWorkerTransactionLimitationContext;
            }
        }

        public static void SetCurrentSqlWorkerTransactionLimitationContext(string yTicketingKey, IsolationLevel yIsoLevel, Int32 yMaximumConcurrentTransactions)
        {
            lock (_lockObjectCallContext)
            {
                // Calls the internal overload while already holding the lock. Monitor locks are
                // reentrant on the same thread, so the nested lock does not block.
                SetCurrentSqlWorkerTransactionLimitationContext(new SqlWorkerTransactionLimitationContext(yTicketingKey, yIsoLevel, yMaximumConcurrentTransactions));
            }
        }

        /// <summary>
        /// A null context is ignored. Setting a context for a level replaces any earlier one for
        /// that level, whatever its key.
        /// </summary>
        internal static void SetCurrentSqlWorkerTransactionLimitationContext(SqlWorkerTransactionLimitationContext yCtx)
        {
            if (yCtx == null)
            {
                return;
            }
            lock (_lockObjectCallContext)
            {
                CallContextHelper.SetData(String.Format("SlotTransactionLimitation{0}", yCtx.IsolationLevel.ToString()), yCtx);

                DebugLogP.WriteLine(_logChannel, "Setze Einschränkung auf max. {0} Transactions für IsolationLevel {1} und Key {2}!", yCtx.MaximumConcurrentTransactionCount, yCtx.IsolationLevel, yCtx.TicketingKey);
            }
        }

        /// <summary>
        /// Frees the slot for the level, so new providers of that level are no longer limited.
        /// </summary>
        public static void RemoveCurrentSqlWorkerTransactionLimitationContext(System.Data.IsolationLevel yIsoLevel)
        {
            lock (_lockObjectCallContext)
            {
                DebugLogP.WriteLine(_logChannel, "Entferne alle Einschränkungen auf Transactions für IsolationLevel {0}!", yIsoLevel);
                CallContextHelper.FreeNamedDataSlot(String.Format("SlotTransactionLimitation{0}", yIsoLevel.ToString()));
            }
        }

        public delegate bool DoWorkDelegate(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener);

        /// <summary>
        /// Shorthand that keeps the default empty DataBaseAlias and turns on both provider reuse
        /// and the deadlock detector.
        /// </summary>
        public static bool DoWorkWithCallBack(TransactionManager yTransactionManager, System.Data.IsolationLevel yIsoLevel, CALNETEC.Common.Exceptions.ExceptionListener yListener, DoWorkDelegate yCallback)
        {
            return DoWorkWithCallBack(yTransactionManager, "", yIsoLevel, true, true, yListener, yCallback);
        }

        public static bool DoWorkWithCallBack(TransactionManager yTransactionManager, string yDBAlias, System.Data.IsolationLevel yIsoLevel, bool yRecycleTProvider, bool yUseDeadLockDetector, CALNETEC.Common.Exceptions.ExceptionListener yListener, DoWorkDelegate yCallback)
        {
            // Wraps the delegate in a throwaway UniversalSqlWorker, so the callback gets the full
            // retry and transaction handling of DoWork with the base default retry settings.
            return (new UniversalSqlWorker(yTransactionManager, yDBAlias, yIsoLevel, yRecycleTProvider, yUseDeadLockDetector, yCallback)).DoWork(yListener);
        }

        /// <summary>
        /// Adapter that turns a DoWorkDelegate into a SqlWorkerBase.
        /// </summary>
        private class UniversalSqlWorker : SqlWorkerBase
        {
            private DoWorkDelegate _callback;
            private System.Data.IsolationLevel _isoLevel;

            public UniversalSqlWorker(TransactionManager yTransactionManager, string yDBAlias, IsolationLevel yIsoLevel, bool yRecycleTProvider, bool yUseDeadLockDetector, DoWorkDelegate yCallback)
                : base(yTransactionManager)
            {
                this._callback = yCallback;
                // An empty alias leaves DataBaseAlias at its initial empty value.
                if (!StringHelpers.IsNullOrEmpty(yDBAlias))
                {
                    this.DataBaseAlias = yDBAlias;
                }
                this._isoLevel = yIsoLevel;
                this.ReuseCascadedTransactionProvider = yRecycleTProvider;
                this.UseDeadLockDetector = yUseDeadLockDetector;
            }

            public override IsolationLevel IsolationLevelToTake
            {
                get
                {
                    return _isoLevel;
                }
            }

            /// <summary>
            /// The callback's return value decides commit or rollback exactly as a subclass
            /// override would.
            /// </summary>
            public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
            {
                return _callback(yTProvider, yListener);
            }
        }

        public static int DefaultMaximumRetryCount = 3;
        private int _maximumRetryCount = 3;
        /// <summary>
        /// Default pause of 200 ms, used as-is unless the deadlock detector is on.
        /// </summary>
        private int _timeInMSBetweenRetries = 200;
        private SqlWorkerRetryMode _retryMode = SqlWorkerRetryMode.RetryOnlyWithSQLException;
        private string _dataBaseAlias = "";
        private string _description = "";

        public static DebugLog.LogChannel _logChannel = CALNETEC.Common.DebugLog.LogChannel.GetLogChannel("SqlWorkerBase");

        public SqlWorkerBase(TransactionManager yTMan)
        {
            // Replaces the field initializer's 3 with the current static default.
            _maximumRetryCount = DefaultMaximumRetryCount;

            _tman = yTMan;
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

        public int TimeInMSBetweenRetries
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

        /// <summary>
        /// The pause actually used after an attempt. With the detector on, SqlDeadLockDetector
        /// computes it for this worker.
        /// </summary>
        public int EffectiveTimeInMSBetweenRetries
        {
            get
            {
                if (UseDeadLockDetector)
                {
                    return SqlDeadLockDetector.GetEffectiveTimeInMSBetweenRetries(this);
                }
                else
                {
                    return TimeInMSBetweenRetries;
                }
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

        public String DataBaseAlias
        {
            get
            {
                return _dataBaseAlias;
            }
            set
            {
                _dataBaseAlias = value;
            }
        }

        /// <summary>
        /// Reads the same value as EffectiveIsolationLevelToTake. Setting Unspecified clears the
        /// override, so Unspecified is never stored as an override.
        /// </summary>
        public IsolationLevel OverriddenIsolationLevelToTake
        {
            get
            {
                if (_overriddenIsolationLevel.HasValue)
                {
                    return _overriddenIsolationLevel.Value;
                }
                else
                {
                    return IsolationLevelToTake;
                }
            }
            set
            {
                if (IsolationLevel.Unspecified == value)
                {
                    _overriddenIsolationLevel = null;
                }
                else
                {                    
                    _overriddenIsolationLevel = value;
                }
            }
        }

        public bool HasOverriddenIsolationLevelToTake
        {
            get
            {
                return _overriddenIsolationLevel.HasValue;
            }
        }

        /// <summary>
        /// Level used to open a new provider and to look up the concurrency limit.
        /// </summary>
        public IsolationLevel EffectiveIsolationLevelToTake
        {
            get
            {
                if (_overriddenIsolationLevel.HasValue)
                {
                    return _overriddenIsolationLevel.Value;
                }
                else
                {
                    return IsolationLevelToTake;
                }
            }
        }

        /// <summary>
        /// Used in listener names and log lines.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return this.GetType().Name;
            }
        }

        public virtual bool ReuseCascadedTransactionProvider
        {
            get
            {
                return _reuseCascadedTransactionProvider;
            }
            set
            {
                _reuseCascadedTransactionProvider = value;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        public TransactionManager TransactionManager
        {
            get
            {
                return _tman;
            }
        }

        /// <summary>
        /// Stored as XMLBoolean. Any value other than XMLBoolean.True reads as false.
        /// </summary>
        public virtual Boolean UseDeadLockDetector
        {
            set
            {
                _useDeadLockDetector = (value ? XMLBoolean.True : XMLBoolean.False);
            }
            get
            {
                XMLBoolean thisXmlBoolean = _useDeadLockDetector;
                if (thisXmlBoolean == XMLBoolean.True)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the last attempt's result. It is true only when the work returned true and, for
        /// a provider this call opened, the commit succeeded.
        /// </summary>
        public virtual bool DoWork(CALNETEC.Common.Exceptions.ExceptionListener yExListener)
        {
            bool bStoppeSponsoring = false;
            if (!yExListener.IsSponsoringActive)
            {
                bStoppeSponsoring = true;
                yExListener.StartSponsoring();
            }

            bool bReturn = false;

            bool bIsRemote = RemotingUtilities.IsAppDomainNative(yExListener);
            CALNETEC.Common.Exceptions.ExceptionListener exCurrentExListener = null;

            int iRetryCount = 0;
            bool bRetry = true;
            bool bInReUsedTransactionProvider = false;
            bool bReUseAlreadyStarted = false;
            // Both start equal. iMaximumRetryCount may grow on deadlocks, while
            // iDefaultMaximumRetryCount keeps the starting value to cap that growth.
            int iMaximumRetryCount = MaximumRetryCount;
            int iDefaultMaximumRetryCount = MaximumRetryCount;
            while ((iRetryCount < iMaximumRetryCount) && bRetry)
            {
                // The previous attempt's listener is asked to remove itself before a new one
                // replaces it.
                if (exCurrentExListener != null)
                {
                    exCurrentExListener.RemoveIfNotLinked();
                }

                if (bIsRemote)
                {
                    exCurrentExListener = yExListener.NewExceptionListenerNotLinked("SQLWorkerFor" + Name + iRetryCount.ToString());
                }
                else
                {
                    exCurrentExListener = CALNETEC.Common.Exceptions.ExceptionListener.CreateShortLivingListener("SQLWorkerFor" + Name + iRetryCount.ToString());
                }

                try
                {
                    // Reset on each attempt so the retry and commit logic reflect only this
                    // attempt's provider.
                    bInReUsedTransactionProvider = false;

                    TransactionProvider tprov = null;

                    // Reuse is tried when this worker asks for it or when the static
                    // TransactionProvider flag does.
                    if (ReuseCascadedTransactionProvider || TransactionProvider.ShouldTPTrySqlWorkerReUse)
                    {
                        TransactionProvider tmpProv = null;
                        try
                        {
                            // A temporary ReadUncommitted provider on the same alias only serves
                            // to look up the thread's context provider. It is rolled back in the
                            // finally whether or not reuse happens.
                            tmpProv = _tman.GetTransactionProviderWithDescription(System.Data.IsolationLevel.ReadUncommitted, this.DataBaseAlias, this.Description);
                            if (tmpProv != null)
                            {
                                TransactionProvider ctxTransactionProvider = TransactionProvider.GetCurrentThreadContextTransactionProvider(tmpProv);
                                // The context provider is reused only if it exists, is Native and
                                // is not marked DontReUse. Otherwise a new provider is opened
                                // below.
                                if (ctxTransactionProvider != null && ctxTransactionProvider.Native && !ctxTransactionProvider.DontReUse)
                                {
                                    tprov = ctxTransactionProvider;
                                    bInReUsedTransactionProvider = true;
                                    DebugLogP.WriteLine(_logChannel, "{0}: Verwende nun den aktuellen Context-Transactionprovider !!!", Name);
                                }
                            }
                        }
                        finally
                        {
                            _tman.Rollback(tmpProv);
                        }
                    }

                    SqlWorkerTransactionTicket thisSqlWorkerTransactionTicket = null;
                    try
                    {
                        // The limit and ticket apply only when a new provider is opened, not when
                        // a context provider is reused.
                        if (tprov == null)
                        {
                            SqlWorkerTransactionLimitationContext ltCtx = GetCurrentSqlWorkerTransactionLimitationContext(EffectiveIsolationLevelToTake);
                            // A maximum of 0 or less turns the limit off.
                            if (ltCtx != null && ltCtx.MaximumConcurrentTransactionCount > 0)
                            {
                                DebugLogP.WriteLine(_logChannel, "Einschränkung zur Anzahl gleichzeitiger Transaktionen vom Level {0} erkannt, maximal {1} gleichzeitig erlaubt, momentan {2} vorhanden!!", EffectiveIsolationLevelToTake, ltCtx.MaximumConcurrentTransactionCount, SqlWorkerTransactionTicket.GetCurrentTicketCount(ltCtx.TicketingKey));

                                int iStartTC = Environment.TickCount;
                                // Blocks until a slot is free. The tick counts measure the wait
                                // for the log; three 50 ms polls show roughly 150 ms.
                                thisSqlWorkerTransactionTicket = new SqlWorkerTransactionTicket(ltCtx.TicketingKey, ltCtx.MaximumConcurrentTransactionCount);
                                int iDurationTC = System.Environment.TickCount - iStartTC;
                                DebugLogP.WriteLine(_logChannel, "Ticket für die Einschränkung zur Anzahl gleichzeitiger Transaktionen vom Level {0} erhalten, SerNr {1} (nach {2} ms)", EffectiveIsolationLevelToTake, thisSqlWorkerTransactionTicket.SerialNr, iDurationTC);
                            }
                            tprov = _tman.GetTransactionProviderWithDescription(EffectiveIsolationLevelToTake, this.DataBaseAlias, this.Description);
                            // Once set, this flag is not reset in later attempts of the same call.
                            // The commit/rollback check below then also covers a provider reused
                            // in a later attempt.
                            bReUseAlreadyStarted = true;
                            bInReUsedTransactionProvider = false;                            
                        }

                        // A null provider counts as a failure without an exception, which by
                        // itself does not lead to a retry.
                        if (tprov != null)
                        {
                            bReturn = DoWork(tprov, exCurrentExListener);
                        }
                        else
                        {
                            bReturn = false;
                        }
                    }
                    finally
                    {
                        try
                        {
                            // A provider reused in an attempt before any new one was opened is not
                            // committed or rolled back here. Providers opened by this call are.
                            if ((!bInReUsedTransactionProvider) || bReUseAlreadyStarted)
                            {
                                if (bReturn)
                                {
                                    // A commit that throws makes the attempt a failure.
                                    bReturn = false;
                                    _tman.Commit(tprov);
                                    bReturn = true;
                                }
                                else
                                {
                                    _tman.Rollback(tprov);
                                }
                            }
                        }
                        finally
                        {
                            // Released in an inner finally, so the slot is freed even if commit or
                            // rollback throws. SerialNr stays readable after Dispose, which only
                            // unregisters.
                            if (thisSqlWorkerTransactionTicket != null)
                            {
                                thisSqlWorkerTransactionTicket.Dispose();
                                DebugLogP.WriteLine(_logChannel, "Dispose des Tickets für die Einschränkung zur Anzahl gleichzeitiger Transaktionen vom Level {0}, SerNr {1}", EffectiveIsolationLevelToTake, thisSqlWorkerTransactionTicket.SerialNr);
                                thisSqlWorkerTransactionTicket = null;
                            }
                        }
                    }
                }
                catch (System.Exception err)
                {
                    // Logged at once, and recorded in this attempt's listener for the retry
                    // decision.
                    DebugLogE.WriteLine(_logChannel, "Direkter Fehler beim Behandeln der Work-Methode ({0}):\r\n{1}", Name, new CALNETEC.Common.Exceptions.ExceptionInfo(err));
                    exCurrentExListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(err));
                }

                bRetry = ((!bReturn) && exCurrentExListener.HasCatchedExceptions);

                // Failures inside a reused context provider are not retried, unless the detector
                // below reports a deadlock, which sets bRetry again.
                if (bInReUsedTransactionProvider)
                {
                    bRetry = false;
                }

                if (bRetry)
                {
                    bRetry = ShouldRetry(exCurrentExListener);
                }

                // Read once per attempt, so the logged pause is the one slept.
                int iCurrentTimeInMSBetweenRetries = EffectiveTimeInMSBetweenRetries;
                bool bExceptionWasDeadLock = false;
                if (exCurrentExListener.HasCatchedExceptions)
                {
                    CheckLogChannelSize();
                    DebugLogE.WriteLine(_logChannel, "Fehler beim Durchgang {0} von {1}(RetryMode={2},TimeBetweenRetries={3}ms,FurtherRetry={4}):\r\n{5}", iRetryCount + 1, iMaximumRetryCount, RetryMode, iCurrentTimeInMSBetweenRetries, bRetry, exCurrentExListener);
                    if (UseDeadLockDetector)
                    {
                        // Only with the detector on can an exception count as a deadlock. A
                        // deadlock forces a retry even when RetryMode or reuse said no.
                        SqlDeadLockDetector.HandlePossibleException(this, exCurrentExListener, out bExceptionWasDeadLock);
                    }
                    else
                    {
                        SqlDeadLockDetector.LogPossibleException(this, exCurrentExListener);
                    }
                    if (bExceptionWasDeadLock)
                    {
                        bRetry = true;
                    }
                }
                iRetryCount++;
                if (bRetry)
                {
                    EngineThread.Sleep(iCurrentTimeInMSBetweenRetries);

                    // Each deadlocked attempt raises the limit by one. Starting at 3, an unbroken
                    // run of deadlocks can reach 103 attempts before the cap holds it.
                    if (bExceptionWasDeadLock)
                    {
                        //Hier kann es schon mal sein, dass trotz SponsoredSqlWorker mehr Durchgänge notwendig sind!
                        Int32 iOlsLM = iMaximumRetryCount;
                        iMaximumRetryCount += 1;
                        if ((iMaximumRetryCount - iDefaultMaximumRetryCount) > MaximumDeadLockSponsoredSqlWorkerRetryCount)
                        {
                            iMaximumRetryCount = (iDefaultMaximumRetryCount + MaximumDeadLockSponsoredSqlWorkerRetryCount);
                        }
                        // Logs only when the limit actually changed, not once it sits at the cap.
                        if (iOlsLM != iMaximumRetryCount)
                        {
                            DebugLogE.WriteLine(_logChannel, "{0}: Der Fehler beim Durchgang {1} von ursprünglich {2} war ein DeadLock (RetryMode={3},TimeBetweenRetries={4}ms)! Die maximale Anzahl der Versuche wurde auf {5} erhöht!", this.GetType().FullName, iRetryCount, iOlsLM, RetryMode, iCurrentTimeInMSBetweenRetries, iMaximumRetryCount);
                        }
                    }
                }

                // Logged only when another attempt will follow.
                if (iRetryCount < iMaximumRetryCount && bRetry)
                {
                    DebugLogI.WriteLine(_logChannel, "{0}: Durchgang {1}: es wird wiederholt (bis max. Durchgang < {2}).", this.GetType().FullName, iRetryCount, iMaximumRetryCount);
                }

            }

            // On the IsAppDomainNative path the last listener is added as it is. Otherwise its
            // contents are imported into a new unlinked listener from yExListener, which is then
            // added.
            if (exCurrentExListener != null)
            {
                if (bIsRemote)
                {
                    yExListener.SubExceptionListeners.Add(exCurrentExListener);
                }
                else
                {
                    CALNETEC.Common.Exceptions.ExceptionListener newRemoteListener = yExListener.NewExceptionListenerNotLinked(exCurrentExListener.Name);
                    newRemoteListener.ImportFromShortLivingExceptionListener(exCurrentExListener, true);
                    yExListener.SubExceptionListeners.Add(newRemoteListener);
                }
            }

            if (bStoppeSponsoring)
            {
                yExListener.StopSponsoring();
            }

            return bReturn;
        }

        /// <summary>
        /// Override point for subclasses. The default applies the static rules with this worker's
        /// RetryMode.
        /// </summary>
        protected virtual bool ShouldRetry(ExceptionListener yListener)
        {
            return ShouldRetry(yListener, RetryMode);
        }

        /// <summary>
        /// Clears the channel's log file above 30 MB (31,457,280 bytes). Errors in the check are
        /// swallowed.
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
