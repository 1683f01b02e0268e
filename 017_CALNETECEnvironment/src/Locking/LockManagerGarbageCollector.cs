/*
 * Keeps the LockState table of a LockManager small by periodically cleaning it in SQL batches. A
 * repeating timer, built by StartGarbageCollecting, fires every CollectIntervalMinutes; each run
 * first clears stale SharedLock flags and then deletes rows whose SharedLock and ExclusiveLock are
 * both 0. The flag pass runs first, so a row it resets whose ExclusiveLock is already 0 can be
 * removed by the delete pass of the same run. Each SQL statement runs through a nested SqlWorker
 * that calls back into the matching TransactionProvider overload here, using the parent's TMan.
 * Errors are gathered in ExceptionListener sub-listeners instead of being thrown, and -1 is the
 * failure result.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using System.Timers;

namespace CALNETEC.Environment.Locking
{
    [Serializable]
    public class LockManagerGarbageCollector : MarshalByRefObject
    {
        #region Felder

        /// <summary>
        /// Used only for its TMan, which every SqlWorker is built with; the constructor stores it
        /// unchecked.
        /// </summary>
        private LockManager _parentManager;
        private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("LockManagerGarbageCollector");

        /// <summary>
        /// Null whenever collecting is stopped: created by StartGarbageCollecting, disposed and
        /// reset to null by StopGarbageCollection, and read by CollectingEnabled.
        /// </summary>
        private ThreadedTimerEx _timer = null;
        /// <summary>
        /// Row limit of each DELETE TOP and UPDATE TOP batch, so one statement touches at most this
        /// many rows.
        /// </summary>
        private int _partitionSize = 1000;
        /// <summary>
        /// Pause between batches; the shared-lock pass always waits, the delete pass only in timer
        /// (auto) mode.
        /// </summary>
        private int _partitionWaitTimeMS = 100;
        /// <summary>
        /// Default 120 minutes, which CollectIntervalMS turns into 7,200,000 ms.
        /// </summary>
        private int _collectIntervalMinutes = 120;

        /// <summary>
        /// Serializes start and stop so two callers cannot create two timers or use one that is
        /// being disposed.
        /// </summary>
        private object _lockObjectStartStop = new object();
        #endregion Felder

        #region Konstruktion
        public LockManagerGarbageCollector(LockManager yParent)
        {
            _parentManager = yParent;
        }
        #endregion Konstruktion

        #region Eigenschaften
        /// <summary>
        /// Größe der Partitionen, die gelöscht werden
        /// </summary>
        public int PartitionSize
        {
            get { return _partitionSize; }
            // Not validated; a value of 0 makes every batch affect no rows, so both batch loops
            // end after their first statement.
            set { _partitionSize = value; }
        }

        public int PartitionWaitTimeMS
        {
            get { return _partitionWaitTimeMS; }
            set { _partitionWaitTimeMS = value; }
        }
        public int CollectIntervalMinutes
        {
            get { return _collectIntervalMinutes; }
            set
            {
                // Only a real change is applied; a running timer gets the new interval at once,
                // while a stopped collector keeps it for the next StartGarbageCollecting.
                if (value != _collectIntervalMinutes)
                {
                    _collectIntervalMinutes = value;
                    if (_timer != null)
                    {
                        _timer.Interval = this.CollectIntervalMS;
                    }
                }
            }
        }
        public int CollectIntervalMS
        {
            // Int arithmetic: 120 minutes gives 120*60*1000 = 7,200,000 ms; values above 35,791
            // minutes no longer fit into an int.
            get { return _collectIntervalMinutes * 60 * 1000; }
        }
        public bool CollectingEnabled
        {
            get
            {
                // True only while a timer exists and reports itself enabled; after
                // StopGarbageCollection the field is null, so this is false.
                if (_timer != null && _timer.Enabled)
                    return true;
                return false;
            }
            set
            {
                // Setting true while already running re-applies the current interval and starts
                // the timer again.
                if (value)
                    this.StartGarbageCollecting();
                else
                    this.StopGarbageCollection();
            }
        }
        #endregion Eigenschaften

        #region öffentliche Methoden

        /// <summary>
        /// Entfernt alle leeren Locks
        /// </summary>
        public int DeleteAllEmptyLockStatesNow(IProgressSink ySink, ExceptionListener yListener)
        {
            // Runs only the delete pass, on the caller's thread and without pauses between
            // batches; the shared-lock consolidation is not part of it. Returns the number of rows
            // deleted, with errors recorded in a sub-listener of yListener.
            return this.InternPerformLockStateGarbageCollect(false, ySink, yListener);
        }

        /// <summary>
        /// Start des Garbage-Collectings
        /// </summary>
        public void StartGarbageCollecting()
        {
            lock (_lockObjectStartStop)
            {
                if (_timer == null)
                {
                    // First start: AutoReset keeps the timer firing every interval instead of
                    // once.
                    _timer = new ThreadedTimerEx("LockStateGarbageCollector", this.CollectIntervalMS);
                    _timer.AutoReset = true;
                    _timer.TimerElapsed += new ThreadedTimerElapsedEventHandler(_timer_TimerElapsed);
                }
                else
                {
                    // Restart of an existing timer picks up the current CollectIntervalMinutes.
                    _timer.Interval = this.CollectIntervalMS;
                }
                _timer.Start();
            }
        }
        /// <summary>
        /// Stop des garbagecollectings
        /// </summary>
        public void StopGarbageCollection()
        {
            lock (_lockObjectStartStop)
            {
                if (_timer != null)
                {
                    // Stopped, disposed and nulled, so the next start builds a fresh timer.
                    _timer.Stop();
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        #endregion öffentliche Methoden

        #region Eine konsolidierende Operation

        /// <summary>
        /// Diese Operation überprüft, ob sich zu einer SharedLock-Zeile mit [SharedLock]=TRUE auch ein Lock in [LockSharedLock] befindet.
        /// Wenn nicht, ändert diese Operation den Eintrag in [SharedLock]=FALSE.
        /// Sinn der Operation: Die Operation diene primär der Wartung auf der Datenbank.
        /// </summary>
        private int InternPerformLockStateGarbageCollectCheckSharedLockState(ExceptionListener yListener)
        {
            int ergebnis = 0;
            ExceptionListener listener = yListener.NewSubListener("InternPerformLockStateGarbageCollectCheckSharedLockState");
            try
            {
                int i = 0;
                // At most 100 batches per call; with PartitionSize 1000 that is up to 100,000
                // reset rows in one run.
                while (i < 100)
                {
                    i++;
                    int lct = InternCheckSharedLockState(_partitionSize, listener);
                    // Stops when a batch changed nothing, failed (the wrapper returns -1) or
                    // recorded an exception; in none of these cases is the value added to the
                    // total.
                    if (lct <= 0 || listener.HasCatchedExceptions)
                        break;

                    ergebnis += lct;
                    // Sleeps only after a batch that changed rows, giving other lock users room
                    // between transactions.
                    System.Threading.Thread.Sleep(_partitionWaitTimeMS);
                }
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return ergebnis;
        }
        #endregion Eine konsolidierende Operation

        #region Eine aufräumende Operation

        /// <summary>
        /// yAutoMode true means timer run, with pauses between batches; false means manual run
        /// without them.
        /// </summary>
        private int InternPerformLockStateGarbageCollect(bool yAutoMode, IProgressSink ySink, ExceptionListener yListener)
        {
            int ergebnis = 0;

            ExceptionListener listener = yListener.NewSubListener("InternPerformLockStateGarbageCollectEmptyLockStates");
            try
            {
                Progress prog = new Progress();

                // -1 on failure; the check below then jumps to the catch block, so nothing is
                // deleted.
                int ecount = InternGetEmptyLockStateCount(listener);
                listener.ThrowIfHasCatchedExceptions();
                prog.Status = "Räume LockStates auf...";
                prog.Count = 0;
                int i = 0;
                int remainingCount = ecount;
                // The count only decides whether deleting starts; it is not updated in the loop,
                // which ends on the first batch that deletes nothing. Example: 2500 empty rows and
                // PartitionSize 1000 give batches of 1000, 1000 and 500, then a fourth batch
                // deletes 0 and ends the loop with 2500. Rows that become empty meanwhile are
                // deleted too, so the total can exceed the count.
                while (ecount > 0 && i < 10000)	//Sicherheitshalber begrenzt...
                {
                    i++;
                    int lct = InternDeleteEmptyLockStates(_partitionSize, listener);
                    if (lct <= 0 || listener.HasCatchedExceptions)
                        break;

                    remainingCount -= lct;
                    prog.Count += lct;
                    ergebnis += lct;
                    try
                    {
                        // A failing progress sink is ignored so it cannot stop the cleanup.
                        ySink.SetProgress(prog);    //wenns schief geht, wird das Ereignis halt nicht angezeigt....
                    }
                    catch
                    {
                    }
                    if (yAutoMode)
                        System.Threading.Thread.Sleep(_partitionWaitTimeMS);
                }
            }
            catch (System.Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return ergebnis;
        }

        private int InternGetEmptyLockStateCount(ExceptionListener yListener)
        {
            // Runs the count in a worker transaction; -1 tells the caller that DoWork reported a
            // failure.
            SqlWorkerInternGetEmptyLockStateCount worker = new SqlWorkerInternGetEmptyLockStateCount(_parentManager.TMan, this);
            if (worker.DoWork(yListener))
            {
                return worker.WorkerReturnWert;
            }
            return -1;
        }
        private int InternGetEmptyLockStateCount(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            int ergebnis = -1;
            ExceptionListener listener = yListener.NewSubListener("InternGetEmptyLockStateCount");
            SqlCommand cmd = null;
            try
            {
                // Counts exactly the rows that the DELETE statement below targets.
                cmd = yTProvider.NewSqlCommand("SELECT COUNT(*) FROM [LockState] WHERE [SharedLock]=0 AND [ExclusiveLock]=0");
                ergebnis = Convert.ToInt32(cmd.ExecuteScalar());
            }
            catch (System.Exception ex)
            {
                // On error the result stays -1 and the failing command is recorded with the
                // exception.
                listener.AddExceptionInfo(new ExceptionInfo(ex, cmd));
            }
            return ergebnis;
        }

        private int InternDeleteEmptyLockStates(int yTopCount, ExceptionListener yListener)
        {
            // Each call is its own worker transaction, so one batch is deleted per transaction.
            SqlWorkerInternDeleteEmptyLockStates worker = new SqlWorkerInternDeleteEmptyLockStates(yTopCount, _parentManager.TMan, this);
            if (worker.DoWork(yListener))
            {
                return worker.WorkerReturnWert;
            }
            return -1;
        }
        private int InternDeleteEmptyLockStates(int yTopCount, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            int ergebnis = -1;
            ExceptionListener listener = yListener.NewSubListener("InternDeleteEmptyLockStates");
            SqlCommand cmd = null;
            try
            {
                cmd = yTProvider.NewSqlCommand(
                    string.Format("DELETE TOP ({0}) FROM [LockState] WHERE [SharedLock]=0 and [ExclusiveLock]=0", yTopCount));
                ergebnis = cmd.ExecuteNonQuery();
            }
            catch (System.Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex, cmd));
            }
            return ergebnis;
        }

        #endregion Eine aufräumende Operation

        #region Check SharedLock

        private int InternCheckSharedLockState(int yTopCount, ExceptionListener yListener)
        {
            // Same pattern as the delete wrapper: one batch per worker transaction, -1 on failure.
            SqlWorkerInternCheckSharedLockState worker = new SqlWorkerInternCheckSharedLockState(yTopCount, _parentManager.TMan, this);
            if (worker.DoWork(yListener))
            {
                return worker.WorkerReturnWert;
            }
            return -1;
        }
        private int InternCheckSharedLockState(int yTopCount, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            int ergebnis = -1;
            ExceptionListener listener = yListener.NewSubListener("InternDeleteEmptyLockStates");
            SqlCommand cmd = null;
            try
            {
                // The LEFT JOIN with LockID IS NULL picks LockState rows flagged shared that have
                // no LockSharedLock row with the same RowID. Example: a row with RowID 5 and
                // SharedLock 1 but no LockSharedLock row for RowID 5 is set to 0; if its
                // ExclusiveLock is also 0, the delete pass can then remove it.
                string sData = string.Format("UPDATE TOP({0}) [LockState] SET [SharedLock] = 0 FROM [LockState] LEFT JOIN [LockSharedLock] ON [LockState].[RowID]=[LockSharedLock].[RowID] WHERE [LockState].[SharedLock]=1 AND [LockSharedLock].[LockID] IS NULL ", yTopCount);
                cmd = yTProvider.NewSqlCommand(sData);
                ergebnis = cmd.ExecuteNonQuery();
            }
            catch (System.Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex, cmd));
            }
            return ergebnis;
        }
        #endregion Check SharedLock

        #region eventhandler
        /// <summary>
        /// Runs on the timer's thread with a new top-level listener per run; collected exceptions
        /// are written to the debug log at the end instead of being thrown, so the timer keeps
        /// firing.
        /// </summary>
        private void _timer_TimerElapsed(object ySender, ThreadedTimerElapsedEventArgs yArgs)
        {
            DebugLog.WriteLine(_logChannel, "Automatischer GC der Lockstates angeworfen...");
            ExceptionListener listener = new ExceptionListener("LMGarbageCollectorTimerElapsed");
            try
            {
                // Consolidates shared flags before deleting, so rows freed here can already be
                // removed below.
                int lctSLC = this.InternPerformLockStateGarbageCollectCheckSharedLockState(listener);
                DebugLog.WriteLine(_logChannel, "AutoLMGC: In Summe {0} SharedLock-LockStates konsolidiert.", lctSLC);
                LMGCDebugLogProgressSink sink = new LMGCDebugLogProgressSink();
                // Auto mode: pauses between delete batches and reports progress to the debug log.
                int lct = this.InternPerformLockStateGarbageCollect(true, sink, listener);
                DebugLog.WriteLine(_logChannel, "AutoLMGC: In Summe {0} empty LockStates aufgeräumt.", lct);
            }
            catch (System.Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            listener.DebugLogIfCatchedExceptions(_logChannel);
            DebugLog.WriteLine(_logChannel, "Automatischer GC der Lockstates abgeschlossen...");
        }

        /// <summary>
        /// Progress sink for timer runs that writes each progress update to the collector's log
        /// channel.
        /// </summary>
        private class LMGCDebugLogProgressSink : IProgressSink
        {
            #region IProgressSink Member
            public void SetProgress(IProgress yProgress)
            {
                DebugLog.WriteLine(_logChannel, "LMGC: {0}/{1} aufgeräumt.", yProgress.Count, yProgress.MaxCount);
            }
            #endregion
        }

        #endregion eventhandler

        #region sqlworker

        /// <summary>
        /// SqlWorker zur Ermittlung der Anzahl Empty LockStates (Ohne Shared oder Exclusive-Locks.
        /// Diese LockStatesEmpty können ohne Bedenken gelöscht werden, so dass bei einer neuen LockAnforderung ntsprechend ein neuer 
        /// Empty-LockState angelegt wird.
        /// </summary>
        private class SqlWorkerInternGetEmptyLockStateCount : SqlWorkerBase
        {
            #region Felder

            /// <summary>
            /// Stays 0 until DoWork runs; when DoWork fails, the wrapper returns -1 instead of
            /// reading this.
            /// </summary>
            private int _workerReturnWert = 0;
            LockManagerGarbageCollector _parentManager;
            #endregion Felder

            #region Konstruktion
            public SqlWorkerInternGetEmptyLockStateCount(TransactionManager yTMan, LockManagerGarbageCollector yParentManager)
                : base(yTMan)
            {
                _parentManager = yParentManager;
            }
            #endregion Konstruktion

            #region Eigenschaften
            public override System.Data.IsolationLevel IsolationLevelToTake
            {
                // The count only gates the delete loop, so it runs at ReadCommitted rather than
                // the Serializable level of the writing workers.
                get { return System.Data.IsolationLevel.ReadCommitted; }
            }

            public int WorkerReturnWert
            {
                get { return _workerReturnWert; }
            }
            #endregion Eigenschaften

            #region Operationen
            public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
            {
                ExceptionListener listener = yListener.NewSubListener("SqlWorkerInternGetEmptyLockStateCount");
                // Calls back into the collector's TransactionProvider overload with the
                // transaction this worker was given.
                _workerReturnWert = _parentManager.InternGetEmptyLockStateCount(yTProvider, listener);
                // Success means no exception was recorded in this worker's sub-listener.
                return !listener.HasCatchedExceptions;
            }
            #endregion Operationen
        }
        /// <summary>
        /// SqlWorker zum Entfernen von Empty LockStates (Ohne Shared oder Exclusive-Locks.
        /// Diese LockStatesEmpty können ohne Bedenken gelöscht werden, so dass bei einer neuen LockAnforderung ntsprechend ein neuer 
        /// Empty-LockState angelegt wird.
        /// </summary>
        private class SqlWorkerInternDeleteEmptyLockStates : SqlWorkerBase
        {
            #region Felder
            /// <summary>
            /// Batch size handed in by the collector and passed on to the DELETE TOP statement.
            /// </summary>
            private int _yTopCount;
            private int _workerReturnWert = 0;
            LockManagerGarbageCollector _parentManager;
            #endregion Felder

            #region Konstruktion
            public SqlWorkerInternDeleteEmptyLockStates(int yyTopCount, TransactionManager yTMan, LockManagerGarbageCollector yParentManager)
                : base(yTMan)
            {
                _yTopCount = yyTopCount;
                _parentManager = yParentManager;
            }
            #endregion Konstruktion

            #region Eigenschaften
            public override System.Data.IsolationLevel IsolationLevelToTake
            {
                // Delete batches run at Serializable, the strictest level among these workers.
                get { return System.Data.IsolationLevel.Serializable; }
            }

            public int WorkerReturnWert
            {
                get { return _workerReturnWert; }
            }
            #endregion Eigenschaften

            #region Operationen
            public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
            {
                ExceptionListener listener = yListener.NewSubListener("SqlWorkerInternDeleteEmptyLockStates");
                // The stored value is the affected row count, or -1 when the statement failed.
                _workerReturnWert = _parentManager.InternDeleteEmptyLockStates(_yTopCount, yTProvider, listener);
                return !listener.HasCatchedExceptions;
            }
            #endregion Operationen
        }
        /// <summary>
        /// SqlWorker zum Zurücksetzen von [SharedLock] in LockStates, zu denen kein Eintrag in [LockSharedLock] mehr existiert.
        /// </summary>
        private class SqlWorkerInternCheckSharedLockState : SqlWorkerBase
        {
            #region Felder
            /// <summary>
            /// Batch size passed on to the UPDATE TOP statement.
            /// </summary>
            private int _yTopCount;
            private int _workerReturnWert = 0;
            LockManagerGarbageCollector _parentManager;
            #endregion Felder

            #region Konstruktion
            public SqlWorkerInternCheckSharedLockState(int yyTopCount, TransactionManager yTMan, LockManagerGarbageCollector yParentManager)
                : base(yTMan)
            {
                _yTopCount = yyTopCount;
                _parentManager = yParentManager;
            }
            #endregion Konstruktion

            #region Eigenschaften
            public override System.Data.IsolationLevel IsolationLevelToTake
            {
                // Flag resets also run at Serializable, like the delete batches.
                get { return System.Data.IsolationLevel.Serializable; }
            }

            public int WorkerReturnWert
            {
                get { return _workerReturnWert; }
            }
            #endregion Eigenschaften

            #region Operationen
            public override bool DoWork(TransactionProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
            {
                ExceptionListener listener = yListener.NewSubListener("SqlWorkerInternCheckSharedLockState");
                // The stored value is the number of reset rows, or -1 on failure; the calling loop
                // stops on either 0 or -1.
                _workerReturnWert = _parentManager.InternCheckSharedLockState(_yTopCount, yTProvider, listener);
                return !listener.HasCatchedExceptions;
            }
            #endregion Operationen
        }

        #endregion sqlworker

    }
}
