/*
 * Runs delegates on one dedicated background STA thread. Invoke queues each job in _listJobsToDo,
 * signals _mevPayAttention and blocks the caller on the job's ready event until a timeout. The
 * worker thread is created lazily by EnsureWorkerThread and tagged with a generation number. It
 * calls Application.OleRequired, raises Initialization, and then drains the queue in arrival order
 * until the object is disposed. If a job times out while it is still queued or running, the thread
 * is aborted from the thread pool, a new generation is started, and the caller gets a
 * TimeoutException; the superseded thread then fails its generation check and stops. The
 * _listJobsToDo lock guards both the queue and the _workerThread reference.
 */
#region Using Directives
using System;
using System.Reflection.Emit;
using System.Threading;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Common;
#endregion

namespace CALNETEC.Common.Threading
{
	/// <summary>
	/// Maintains a thread in apartment state STA
	/// enables other threads to have their work done
	/// inside it.
	/// </summary>
	public class SingleThreadApartmentWorker: MarshalByRefWithLifetimeManagement
	{
        #region Ctor, Dispose

        /// <summary>
        /// Creates a worker without initialization or disposal callbacks; handlers can still be
        /// attached through the Initialization and Disposal events.
        /// </summary>
        public SingleThreadApartmentWorker()
            : this(null, null)
        {

        }

        /// <summary>
        /// _number comes from a counter shared by all instances, so the first worker in the process
        /// gets 1, the next gets 2, and so on. The thread is started by the first Invoke, not here.
        /// </summary>
        public SingleThreadApartmentWorker(SingleThreadWorkerDelegate yInitializationCallBack, SingleThreadWorkerDelegate yDisposalDelegate)
        {
            _number = Interlocked.Increment(ref _workerCount);
            _initializationDelegate = yInitializationCallBack;
            _disposalDelegate = yDisposalDelegate;
        }

        /// <summary>
        /// The order of shutdown matters. The wake-up event is disposed and nulled first. The
        /// worker then gets up to a second to leave its loop by itself, which lets it raise
        /// Disposal, and a thread still running after that is aborted and skips Disposal.
        /// Afterwards State is cleared and the event list released, so _events then returns a
        /// throwaway empty list and any handler added later is lost.
        /// </summary>
        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
           
            if (_mevPayAttention != null)
            {
                _mevPayAttention.Dispose();
            }
            _mevPayAttention = null;

            // Cancel worker Thread
            if (_workerThread != null)
            {
                try
                {
                    // An idle worker notices IsDisposed within its wait period and raises Disposal
                    // on its own thread before any abort is sent.
                    _workerThread.Join(1000);
                }
                catch
                {
                }

                try
                {
                    _workerThread.Abort();
                }
                catch
                {
                }

                try
                {
                    _workerThread.Join(1000);
                }
                catch
                {
                }
            }
            _workerThread = null;

            _state.Clear();

            if (__events != null)
            {
                __events.Dispose();
                __events = null;
            }
        }
        #endregion

        private object _eventKeyDisposal = new object();

        public event SingleThreadWorkerDelegate Initialization
        {
            add
            {
                this._events.AddHandler(this._eventKeyInitialization, value);
            }
            remove
            {
                this._events.RemoveHandler(this._eventKeyInitialization, value);
            }
        }

        /// <summary>
        /// Reports attached handlers only; the delegate passed to the constructor is not counted.
        /// IsHookedDisposal works the same way.
        /// </summary>
        protected bool IsHookedInitialization()
        {
            return (this._events[this._eventKeyInitialization] != null);
        }

        private object _eventKeyInitialization = new object();

        /// <summary>
        /// Runs on the worker thread after OleRequired and before the first job. The constructor's
        /// delegate runs first with this worker as sender, then the attached handlers with ySender.
        /// An exception here ends that thread, Disposal is still raised, and the next Invoke starts
        /// a new one.
        /// </summary>
        protected virtual void OnInitialization(object ySender, SingleThreadWorkerEventArgs yArgs)
        {
            if (_initializationDelegate != null)
            {
                _initializationDelegate(this, yArgs);
            }
       
            SingleThreadWorkerDelegate TempDelegate = this._events[this._eventKeyInitialization] as SingleThreadWorkerDelegate;
            if (TempDelegate != null)
            {
                TempDelegate(ySender, yArgs);
            }
        }

        public event SingleThreadWorkerDelegate Disposal
        {
            add
            {
                this._events.AddHandler(this._eventKeyDisposal, value);
            }
            remove
            {
                this._events.RemoveHandler(this._eventKeyDisposal, value);
            }
        }

        protected bool IsHookedDisposal()
        {
            return (this._events[this._eventKeyDisposal] != null);
        }

        /// <summary>
        /// Runs on the worker thread as it ends, either after the loop exits or after an exception
        /// other than an abort or a generation mismatch. Exceptions from the handlers are swallowed
        /// by the caller.
        /// </summary>
        protected virtual void OnDisposal(object ySender, SingleThreadWorkerEventArgs yArgs)
        {
            if (_disposalDelegate != null)
            {
                _disposalDelegate(ySender, yArgs);
            }

            SingleThreadWorkerDelegate TempDelegate = this._events[this._eventKeyDisposal] as SingleThreadWorkerDelegate;
            if (TempDelegate != null)
            {
                TempDelegate(ySender, yArgs);
            }
        }

        private object _syncRoot = new object();

        /// <summary>
        /// A replaceable lock object for callers. The class's own locking uses _listJobsToDo
        /// instead.
        /// </summary>
        public virtual object SyncRoot
        {
            get
            {
                return _syncRoot;
            }
            set
            {
                _syncRoot = value;
            }
        }

        /// <summary>
        /// True when no worker thread exists yet or when the caller is any other thread, and false
        /// only on the current worker thread. A job queued with Invoke from the worker thread
        /// cannot start while that thread waits for it, so code already on the worker should run
        /// the action directly.
        /// </summary>
        public bool InvokeRequired
        {
            get
            {
                bool returnWert = true;

                if (_workerThread != null)
                {
                    if (EngineThread.CurrentThread == _workerThread)
                    {
                        returnWert = false;
                    }
                }

                return returnWert;
            }
        }

        // because of Invokes ignoring by some .NET-controls as long as a Modal-Form waits
        #region Invokation wth Retval, wrapped up  in ActionWrapper

        public T InvokeAndReturn<T>(int yTimeoutMS, Func<T> yAction, string yName)
        {
            // The result travels through the closure. The wrapper stores yAction's return value in
            // retVal on the worker thread, and retVal is read after Invoke returns. If Invoke
            // throws, on a timeout or an exception from yAction, no value is returned.
            T retVal = default(T);

            Action ActionWrapper = delegate {
                retVal = yAction();
            };

            Invoke(yTimeoutMS, ActionWrapper, yName);
            return retVal;
        }
        #endregion

        #region Invokation, returning no values
        /// <summary>
        /// Blocks the calling thread until the job has run on the worker or yTimeoutMS has passed,
        /// where -1 waits without limit as usual for WaitOne. The CallBackPerformer is disposed
        /// when the using block ends, which closes its ready event.
        /// </summary>
        public void Invoke(int yTimeoutMS, Action yAction, string yName)
        {
            // ensure before
            EnsureWorkerThread();

           
            using (CallBackPerformer CBPerform = new CallBackPerformer(yAction))
            {
                lock (_listJobsToDo)
                {
                    // Jobs are taken from the front of this list, so they run in the order they
                    // were added.
                    _listJobsToDo.Add(CBPerform);
                }

                if (_mevPayAttention != null)
                {
                    //
                    // notify the worker thread that there's work pending
                    //
                    _mevPayAttention.Set();
                }

                bool retVal = false;

                //
                // wait until the callback finished
                //
                if (CBPerform.MevReady.WaitOne(yTimeoutMS))
                {
                    retVal = true;
                }

                // Checked under the lock to tell a job that has not yet been taken from one the
                // worker has already removed.
                bool bStillInList = false;
                lock (_listJobsToDo)
                {
                    if (_listJobsToDo.Contains(CBPerform))
                    {
                        bStillInList = true;
                    }
                }

                if (retVal)
                {
                    // ok
                    // signal recovery
                    ResetErrorFlag();
                }
                else // timeout or error
                {
                    // Escalates only when the job is stuck, meaning it is still queued or still
                    // running. If the wait timed out but the job is in neither state, Invoke falls
                    // through without a TimeoutException.
                    if (CBPerform.Running || bStillInList)
                    {
                        _errorFlag = true;

                        lock (_listJobsToDo)
                        {
                            // Cancel worker Thread, kill it
                            try
                            {
                                if (_workerThread != null)
                                {
                                    // 17.05.2010 kill thread in thread-pool to avoid 
                                    // Stopping-Procedure in full glory!
                                    EngineThread tmpEng = _workerThread;

                                    // The abort is issued from a pool thread so this caller does
                                    // not wait on it. The reference is copied to tmpEng because
                                    // _workerThread is nulled right after.
                                    ThreadPool.QueueUserWorkItem(delegate (object yState) {
                                        try
                                        {
                                            if (tmpEng != null)
                                            {
                                                tmpEng.Abort();
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    });
                                }
                            }
                            catch
                            {
                            }
                            // This job is taken out of the list, as its caller gets the timeout.
                            // Other jobs still queued stay in the list and are picked up by the
                            // new generation.
                            _listJobsToDo.Remove(CBPerform);
                            // Nulling the reference lets EnsureWorkerThread start a new
                            // generation; its lock is already held here and can be re-entered by
                            // this same thread. The old thread then fails its next generation
                            // check and quits without raising Disposal.
                            _workerThread = null;
                            EnsureWorkerThread();
                        }
                        #region CatchLog
                        // Thrown only after the replacement thread has been started, so the next
                        // Invoke finds a worker ready.
                        throw new TimeoutException(string.Format("SingleThreadWorker-Delegate {0}: Timeout von {1}ms überschritten!", yName, yTimeoutMS));
                        #endregion
                    }
                }

                // callback may cause exception inside
                if (CBPerform.ThrownException != null)
                {
                    #region CatchLog
                    // An exception from the job is caught on the worker thread and thrown again
                    // here, on the caller's thread.
                    throw (CBPerform.ThrownException);
                    #endregion CatchLog
                }
            }
        }

        /// <summary>
        /// Public so that callers can clear the flag without a successful Invoke.
        /// </summary>
        public void ResetErrorFlag()
        {
            _errorFlag = false;
        }
        #endregion

        #region Private ctrl-support-things
        /// <summary>
        /// Serialized on the _listJobsToDo lock, which the timeout path already holds when it
        /// calls in.
        /// </summary>
        private void EnsureWorkerThread()
        {
            //
            // create worker thread unless worker thread exists already
            //
            lock (_listJobsToDo)
            if (_workerThread == null)
            {
                //
                // increment generation
                //
                long gen = Interlocked.Increment(ref _generation);

                // StaThreadStart somehow useless
                _workerThread = new EngineThread(delegate () {
                    // gen is captured per thread, so each thread checks against the generation it
                    // was created for. For example, the first thread runs as generation 1; after a
                    // restart on timeout its successor runs as 2, and the first thread's checks
                    // fail from then on.
                    WorkerThreadPerformWorker(gen);
                });

                // For example, worker number 3 in generation 2 gets the name
                // STAWorkerThreadWorkerNumber3Gen2.
                _workerThread.Name = string.Format("STAWorkerThreadWorkerNumber{0}Gen{1}", _number, gen);

                //
                // Windows.Forms needs an STA thread, so create the thread within STA
                //
                _workerThread.SetApartmentState(ApartmentState.STA);

                //
                // As this is a helper thread, we want it to die along with the main thread
                //
                _workerThread.IsBackground = true;

                //
                // let's go
                //
                _workerThread.Start();
            }
        }

        /// <summary>
        /// Shared by all instances and only ever incremented through Interlocked.
        /// </summary>
        private static long _workerCount = 0;
        private long _generation;       // count up each time the worker thread respawned
        private long _number;
        /// <summary>
        /// Set when Invoke timed out on a stuck job; cleared by the next successful Invoke or by
        /// ResetErrorFlag.
        /// </summary>
        private bool _errorFlag;
        protected static DebugLog.LogChannel _logchannelSingleThreadWorker = DebugLog.LogChannel.GetLogChannel("SingleThreadWorker");

        /// <summary>
        /// The body of each worker thread, where yGeneration is the generation the thread was
        /// started for. Once Invoke has started a newer generation, CheckGeneration throws, and the
        /// thread ends without running further jobs or raising Disposal, leaving the shared queue
        /// to its successor.
        /// </summary>
        private void WorkerThreadPerformWorker(long yGeneration)
        {
            bool skipDisposal = false;
            bool wrongGeneration = false;
            // Sets wrongGeneration before throwing, so that the finally block can tell a
            // superseded thread from one that ended for another reason.
            Action CheckGeneration = delegate {
                if (Interlocked.Read(ref _generation) != yGeneration)
                {
                    wrongGeneration = true;
                    throw new SystemException(string.Format("STAWorker{0}: aktuelle Generation ungleich!", _number));
                }
            };

            try
            {
                //
                // We are about to operate on Windows.Forms controls, so start off with calling OleRequired
                // to initialize Ole
                Application.OleRequired();

                CheckGeneration();
                OnInitialization(this, new SingleThreadWorkerEventArgs(this));

                // Loops until the base class reports disposal. The 500 ms wait below bounds how
                // long that can go unnoticed while no work arrives.
                while (!IsDisposed)
                {
                    CheckGeneration();
                    if (_mevPayAttention != null)
                    {
                        try
                        {
                            // The wait times out after half a second even without a signal, so
                            // IsDisposed and the generation are rechecked. Resetting after a
                            // wake-up cannot lose jobs queued in between, because the drain loop
                            // below goes by the list count and not by the event.
                            if (_mevPayAttention.WaitOne(500))
                            {
                                _mevPayAttention.Reset();
                            }
                        }
                        catch
                        {
                        }
                    }

                    // The inner loop ends when keepWorking becomes true, which happens once the
                    // list is found empty under the lock.
                    bool keepWorking = false;
                    while (!keepWorking)
                    {
                        CallBackPerformer thePerformer = null;
                        lock (_listJobsToDo)
                        {
                            // Takes the oldest job and removes it under the lock, so Invoke's
                            // Contains check no longer sees it. From then on, only
                            // CallBackPerformer.Running shows that it is in progress.
                            if (_listJobsToDo.Count > 0)
                            {
                                thePerformer = _listJobsToDo[0];
                                _listJobsToDo.RemoveAt(0);
                            }
                        }

                        if (thePerformer != null)
                        {
                            // Rechecked before running, so a thread replaced by a newer generation
                            // stops before starting the job.
                            CheckGeneration();
                            thePerformer.Perform();
                        }

                        //
                        // here we must lock because of the following race condition:
                        // we release the lock after CheckGeneration().
                        // Now, we are taken out of our thread and the main thread waits
                        // with locking for us to finish. This results in EnsureWorkerThread()
                        // being called and a new generation being defined. We are continued
                        // afterwards, checking whether all jobs are done but the new generation
                        // thread is using the reference to the same list.
                        // Said that, we lock here to wait for the lock being freed in EnsureWorkerThread().
                        // Afterwards, we are checking for a wrong generation and treat
                        // the thread as not being responsible any more for jobs, preventing
                        // concurrent access to the list
                        //
                        lock (_listJobsToDo)
                        {
                            CheckGeneration();

                            if (_listJobsToDo.Count <= 0)
                            {
                                keepWorking = true;
                            }
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // thread ends
                skipDisposal = true;
                // Aborts come from Dispose or from the timeout path in Invoke. skipDisposal keeps
                // such a thread from raising Disposal.
                EngineThread.ResetAbort();
            }
            catch
            {
                // something bad happend; for now we die, just because there's no use in working
            }
            finally
            {
                // Disposal is raised when the loop ended through disposal or through an unexpected
                // exception, but not after an abort or a generation mismatch.
                if (!wrongGeneration && !skipDisposal)
                {
                    try
                    {
                        OnDisposal(this, new SingleThreadWorkerEventArgs(this));
                    }
                    catch
                    {
                    }
                }

                // only reset thread, if its the right thread
                lock (_listJobsToDo)
                if (_workerThread != null)
                {
                    // Compared by thread id, so a superseded thread never clears the reference to
                    // its successor. When the ids match, the next Invoke starts a fresh thread.
                    if (_workerThread.ManagedThreadId == EngineThread.CurrentThread.ManagedThreadId)
                    {
                        _workerThread = null;
                    }
                }
            }
        }
        #endregion Private ctrl-support-things

        #region decl of "Performer" of some Callback action
        /// <summary>
        /// Holds one queued job. Perform runs it on the worker thread and records any exception,
        /// Running is true only while the action executes, and MevReady is set afterwards to
        /// release the waiting Invoke.
        /// </summary>
        private class CallBackPerformer : IDisposable
        {
            #region private decls
            private Action _action;
            private Exception _thrownException;
            private bool _running;

            private ManualResetEvent _mevReady = new ManualResetEvent(false);

            public CallBackPerformer(Action yAction)
            {
                _action = yAction;
            }
            /// <summary>
            /// Closes the ready event when Dispose was never called.
            /// </summary>
            ~CallBackPerformer()
            {
                Dispose(false);
            }

            protected virtual void Dispose(bool yInDispose)
            {
                if (_mevReady != null)
                {
                    _mevReady.Close();
                }
                _mevReady = null;
            }

            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// The exception is caught so that a failing job does not end the worker thread; Invoke
            /// throws it again to the caller.
            /// </summary>
            public void Perform()
            {
                _running = true;
                try
                {
                    _action();
                }
                catch (Exception ex)
                {
                    _thrownException = ex;
                }
                _running = false;
                // The waiting Invoke may already have timed out and disposed this object, which
                // nulls or closes the event; hence the null check and the swallowed exception.
                if (_mevReady != null)
                {
                    try
                    {
                        _mevReady.Set();
                    }
                    catch
                    {
                    }
                }
            }
            #endregion private decls


            public ManualResetEvent MevReady
            {
                get
                {
                    return _mevReady;
                }
            }

            public Exception ThrownException
            {
                get
                {
                    return _thrownException;
                }
            }

            public bool Running
            {
                get
                {
                    return _running;
                }
            }
        }
        #endregion

        #region privates
        private EngineThread _workerThread;
        private SingleThreadWorkerDelegate _initializationDelegate;
        private SingleThreadWorkerDelegate _disposalDelegate;
        /// <summary>
        /// Shared across worker generations, so a replacement thread continues with the same list.
        /// The same object is also the lock guarding both the list and _workerThread.
        /// </summary>
        private List<CallBackPerformer> _listJobsToDo = new List<CallBackPerformer>();
        /// <summary>
        /// Signalled by Invoke to wake the worker early; disposed and nulled by Dispose.
        /// </summary>
        private ManualResetEvent _mevPayAttention = new ManualResetEvent(false);

        //
        // synchronisation stuff
        //
        private Hashtable _state = new Hashtable();
        #endregion privates

        #region Objektzugrissmethoden

        /// <summary>
        /// Free-form storage per worker for callers; the class itself only clears it in Dispose.
        /// </summary>
        public Hashtable State
        {
            get
            {
                return _state;
            }
        }

        /// <summary>
        /// After Dispose has nulled __events, this returns a new empty list on each call. Handlers
        /// added then are not kept, and the raisers find none.
        /// </summary>
        private EventHandlerList _events
        {
            get
            {
                if (__events == null)
                {
                    return new EventHandlerList();
                }

                return __events;
            }
        }

        private EventHandlerList __events = new EventHandlerList();

        /// <summary>
        /// Counts how many worker threads have been started for this instance; it is 0 until the
        /// first Invoke.
        /// </summary>
        public long Generation
        {
            get
            {
                return _generation;
            }
        }

        public long Number
        {
            get
            {
                return _number;
            }
        }

        public bool ErrorFlag
        {
            get
            {
                return _errorFlag;
            }
        }
        #endregion Objektzugrissmethoden
	}

    #region Spezifische Delegates für Event-Behandlung
    /// <summary>
    /// Passed to Initialization and Disposal handlers, where StWorker is the worker whose thread
    /// raised the event.
    /// </summary>
    [Serializable]
    public class SingleThreadWorkerEventArgs : EventArgs
    {
        private SingleThreadApartmentWorker _stWorker;

        public SingleThreadWorkerEventArgs(SingleThreadApartmentWorker ySTWorker)
        {
            _stWorker = ySTWorker;
        }

        public SingleThreadApartmentWorker StWorker
        {
            get
            {
                return _stWorker;
            }
        }
    }
    #endregion
}
