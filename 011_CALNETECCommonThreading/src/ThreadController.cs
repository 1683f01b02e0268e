/*
 * Runs methods on background threads and tracks each one in a ThreadInfoCollection entry that owns
 * a ThreadAbortHolder. The started method receives that holder and can read its DoAbort flag.
 * Close sets the flag on every entry, waits up to a limit, then calls Thread.Abort. Named
 * ManualResetEvents (keyed case-insensitively in a hashtable) and Monitor locks are waited on in
 * short slices that pump the Windows Forms message loop, so a UI thread stays responsive. Method
 * calls and property assignments by name are marshalled to a control's thread with Control.Invoke
 * and resolved by reflection, and their failures are written to DebugLog instead of being thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Threading
{
    public class ThreadController //!Kapselt den Umgang mit Threads, sodass alle Threads endgültig sauber geschlossen werden können.
    {
        #region Delegates

        /// <summary>
        /// These signatures match CallMethodWithReflection and SetPropertyWithReflection, so
        /// Control.Invoke can call them with a plain object array of arguments.
        /// </summary>
        private delegate void ThreadControllerInvokeMethodDelegate(object yInstance, string yMethodname,
                                                                   object[] yParameters);
        private delegate void ThreadControllerInvokePropertyDelegate(object yInstance, string yPropertyName, object yValueToSet,object[] yIndices);

        #endregion

        #region Klassenfelder

        /// <summary>
        /// Control used by the ...InControlContext overloads. While it is null, those calls only
        /// write a log line.
        /// </summary>
        private Control _invokeControl;
        /// <summary>
        /// Only Close sets this. Afterwards WaitForEvent returns false at its next poll, and
        /// holders handed out by RegisterThreadStarting start with DoAbort true.
        /// </summary>
        private bool _cancel;
        /// <summary>
        /// Maps upper-cased event names to ManualResetEvents. InitEvent creates entries lazily;
        /// Close closes and clears them.
        /// </summary>
        private Hashtable _htEvents = new Hashtable();
        private ThreadInfoCollection _threadInfos;
        private bool _invokingEnabled = true;

        #endregion

        #region Konstruktoren

        public ThreadController() {
            // The collection keeps a back reference so AbortAll can pump messages through this
            // controller's DoEvents while it waits.
            _threadInfos = new ThreadInfoCollection(this);
        }

        #endregion

        #region Properties

        public Control InvokeControl {
            set { _invokeControl = value; }
            get { return _invokeControl; }
        }

        public bool InvokingEnabled {
            set { _invokingEnabled = value; }
            get { return _invokingEnabled; }
        }

        #endregion

        #region Klassenmethoden

        /// <summary>
        /// The order matters. _cancel is set first so pending WaitForEvent loops stop. AbortAll
        /// then blocks until every tracked thread has ended or been aborted, and only then are the
        /// events closed. A value of zero or less waits without limit; Close(5) waits about five
        /// seconds before aborting the threads still alive.
        /// </summary>
        public void Close(double yMaximumSecondsTillAbortingThreads) {
            InvokingEnabled = false;
            _cancel = true;
            _threadInfos.AbortAll(yMaximumSecondsTillAbortingThreads);
            foreach (DictionaryEntry _de in _htEvents) {
                ManualResetEvent _mre = _de.Value as ManualResetEvent;
                if (_mre != null) {
                    // Close failures are ignored so that one event cannot keep the remaining
                    // events from being closed.
                    try {
                        _mre.Close();
                    }
                    catch {}
                }
            }
            _htEvents.Clear();
        }

        public bool WaitForEvent(string yName) {
            return WaitForEvent(yName, -1);
        }

        /// <summary>
        /// Each round waits 25 ms on the event, pumps messages and sleeps 25 ms, so yMaxSeconds = 2
        /// gives roughly 40 rounds. Zero or a negative value means no timeout, and the loop then
        /// ends only when the event is set or Close sets _cancel. The event is created if absent,
        /// so waiting before the first SetEvent works. After a successful wait the event is reset,
        /// so a later call blocks until the next SetEvent.
        /// </summary>
        public bool WaitForEvent(string yName, double yMaxSeconds) {
            bool _rc = true;
            ManualResetEvent _mre = InitEvent(yName);
            DateTime _timeoutAt = yMaxSeconds > 0 ? DateTime.Now.AddSeconds(yMaxSeconds) : DateTime.MaxValue;

            while (!_mre.WaitOne(25, true)) {
                DoEvents();
                Thread.Sleep(25);
                // Cancellation and timeout are checked only after a failed wait, so an event
                // already set is reported as success even after Close.
                if (_cancel || DateTime.Now > _timeoutAt) {
                    _rc = false;
                    break;
                }
            }
            if (_rc) // wenn das Event nicht gesetzt wurde, dann haben wir abgebrochen
            {
                ResetEvent(yName);
            }
            return _rc;
        }

        public void SetEvent(string yName) {
            // Creating the event on demand keeps a SetEvent issued before anyone waits from being
            // lost: the manual-reset event stays signalled until a wait succeeds.
            ManualResetEvent _mre = InitEvent(yName);
            _mre.Set();
        }

        public void ResetEvent(string yName) {
            ManualResetEvent _mre = InitEvent(yName);
            _mre.Reset();
        }

        /// <summary>
        /// Retries every 25 ms with no timeout, pumping messages between tries. It returns only
        /// once the lock is held. The same thread must later call ReleaseLock, because Monitor.Exit
        /// throws SynchronizationLockException when the caller does not own the lock.
        /// </summary>
        public void GetLock(object yLockObject) {
            while (!Monitor.TryEnter(yLockObject, 25)) {
                DoEvents();
                Thread.Sleep(25);
            }
        }

        public void ReleaseLock(object yLockObject) {
            Monitor.Exit(yLockObject);
        }

        public ThreadAbortHolder GetThreadAbortHolder(Thread yThread) {
            // Returns null for an untracked thread, including one whose entry has already been
            // purged ten seconds after it stopped.
            ThreadInfo _info = _threadInfos.GetInfoFromThread(yThread);
            return _info == null ? null : _info.Holder;
        }

        /// <summary>
        /// Creates an entry for the thread if none exists, then replaces the holder's Data with the
        /// given values.
        /// </summary>
        public ThreadAbortHolder RegisterThreadData(Thread yThread, params object[] yData) {
            ThreadAbortHolder _holder = GetNewOrExistingThreadAbortHolder(yThread);
            _holder.Data = yData;
            return _holder;
        }

        public ThreadAbortHolder RegisterThreadStarting(Thread yThread) {
            // If Close has already run, the holder comes back with DoAbort true, so a thread
            // registering late sees the abort request at once. An existing entry also has its flag
            // overwritten.
            return _threadInfos.RegisterThreadStarting(yThread, _cancel);
        }

        /// <summary>
        /// Removes the entry that owns this holder. A null or unknown holder changes nothing.
        /// </summary>
        public void ReleaseAbortHolder(ThreadAbortHolder yHolder) {
            if (yHolder != null) {
                _threadInfos.RemoveInfo(yHolder);
            }
        }

        public void InvokeInstanceMethodInSpecificControlContext(Control yInvoker, object yInstance, string yMethodName,
                                                                 params object[] yParameters) {
            // A null parameter array is replaced by an empty one because CallMethodWithReflection
            // reads its Length.
            object[] _parameters = new object[] {};
            if (yParameters != null) {
                _parameters = yParameters;
            }
            if (yInvoker != null) {
                // When InvokeRequired is true, Control.Invoke blocks the calling thread until the
                // control's thread has run the call. Otherwise the call runs directly on the
                // current thread.
                if (yInvoker.InvokeRequired) {
                    yInvoker.Invoke(new ThreadControllerInvokeMethodDelegate(CallMethodWithReflection),
                                    new object[] {yInstance, yMethodName, _parameters});
                }
                else {
                    CallMethodWithReflection(yInstance, yMethodName, _parameters);
                }
            }
            else {
                DebugLog.WriteLine("Methode " + yMethodName + " kann nicht aufgerufen werden, da kein Invoker angegeben wurde.");
            }
        }

        public void InvokeInstanceMethodInSpecificControlContext(Control yInvoker, object yInstance, string yMethodName) {
            InvokeInstanceMethodInSpecificControlContext(yInvoker, yInstance, yMethodName,
                                                         new object[] {});
        }

        public void InvokeInstanceMethodInControlContext(object yInstance, string yMethodName,
                                                         params object[] yParameters) {
            InvokeInstanceMethodInSpecificControlContext(_invokeControl, yInstance, yMethodName, yParameters);
        }

        public void InvokeInstanceMethodInControlContext(object yInstance, string yMethodName) {
            InvokeInstanceMethodInControlContext(yInstance, yMethodName, new object[] {});
        }
        
        [Obsolete("Bitte anstatt dessen die Methode InvokeInstanceMethodInControlContext verwenden!", false)]
        public void InvokeInstanceMethodInFormContext(object yInstance, string yMethodName,params object[] yParameters)
        {
            InvokeInstanceMethodInControlContext(yInstance, yMethodName, yParameters);
        }

        [Obsolete("Bitte anstatt dessen die Methode InvokeInstanceMethodInControlContext verwenden!", false)]
        public void InvokeInstanceMethodInFormContext(object yInstance, string yMethodName)
        {
            InvokeInstanceMethodInControlContext(yInstance, yMethodName, new object[] { });
        }

        [Obsolete("Bitte anstatt dessen die Methode InvokeInstancePropertySetterInControlContext verwenden!", false)]
        public void InvokeInstancePropertySetterInFormContext(object yInstance, string yPropertyName, object yValueToSet, params object[] yIndizes)
        {
            InvokeInstancePropertySetterInControlContext(yInstance, yPropertyName, yValueToSet, yIndizes);
        }

        [Obsolete("Bitte anstatt dessen die Methode InvokeInstancePropertySetterInControlContext verwenden!", false)]
        public void InvokeInstancePropertySetterInFormContext(object yInstance, string yPropertyName, object yValueToSet)
        {
            InvokeInstancePropertySetterInControlContext(yInstance, yPropertyName, yValueToSet, new object[]{});
        }

        public void InvokeInstancePropertySetterInControlContext(object yInstance, string yPropertyName,
                                                                 object yValueToSet, params object[] yIndizes) {
                                                                     // Uses the InvokeControl property, so nothing is
                                                                     // set, only logged, until a control has been
                                                                     // assigned.
                                                                     InvokeInstancePropertySetterInSpecificControlContext(_invokeControl, yInstance, yPropertyName, yValueToSet, yIndizes);
                                                                 }

        public void InvokeInstancePropertySetterInControlContext(object yInstance, string yPropertyName,
                                                                 object yValueToSet) {
            InvokeInstancePropertySetterInControlContext(yInstance, yPropertyName, yValueToSet, new object[] {});
                                                                 }

        public void InvokeInstancePropertySetterInSpecificControlContext(Control yInvoker, object yInstance,
                                                                         string yPropertyName, object yValueToSet,
                                                                         params object[] yIndizes) {
            // Unlike the method variant, yIndizes is passed on unchanged and may be null.
            // SetPropertyWithReflection treats null and empty alike as "no indices".
            if (yInvoker != null) {
                if (yInvoker.InvokeRequired) {
                    yInvoker.Invoke(new ThreadControllerInvokePropertyDelegate(SetPropertyWithReflection),
                                    new object[] {yInstance, yPropertyName, yValueToSet, yIndizes});
                }
                else {
                    SetPropertyWithReflection(yInstance, yPropertyName, yValueToSet, yIndizes);
                }
            }
            else {
                DebugLog.WriteLine("Property " + yPropertyName + " kann nicht zugewiesen werden, da kein InvokeControl bekannt ist.");
            }
        }

        public void InvokeInstancePropertySetterInSpecificControlContext(Control yInvoker, object yInstance, string yPropertyName, object yValueToSet) {
            InvokeInstancePropertySetterInSpecificControlContext(yInvoker, yInstance, yPropertyName, yValueToSet, new object[] {});
        }

        public Thread StartThreaded(ThreadStartDelegate yMethodCall, ThreadCompleteDelegate yThreadCompleteCallBack, params object[] yParameters)
        {
            // The ThreadInfo must be registered before Start. RunMethodThreaded finds its entry by
            // looking up the current thread, so starting first could let it run before the entry
            // exists. The GUID keeps thread names unique, and IsBackground keeps these threads
            // from holding the process open.
            EngineThread _t = new EngineThread(new ThreadStart(RunMethodThreaded));
            _t.Name = "ThreadedMethod" + Guid.NewGuid();
            _t.IsBackground = true;

            ThreadInfo _info = _threadInfos.EnsureInfoExists(_t.ManagedThread);
            // The started method receives this holder and array. If it replaces holder.Data, the
            // completion callback sees the new array.
            _info.Holder.Data = yParameters;
            _info.CompletedCallback = yThreadCompleteCallBack;
            _info.ThreadStart = yMethodCall;
            _t.Start();
            return _t.ManagedThread;
        }

        public Thread StartThreaded(ThreadStartDelegate yMethodCall, params object[] yParameters) {
            return StartThreaded(yMethodCall, null, yParameters);
        }
        
        /// <summary>
        /// Packs instance, method name and parameters into a three-element Data array, the layout
        /// RunMethodThreadedSimple unpacks. No ThreadStart is set, and the thread is not returned
        /// to the caller.
        /// </summary>
        public void StartThreadedSimple(object yInstance, string yMethodName, ThreadCompleteDelegate yThreadCompleteCallBack, params object[] yParameters) {
            EngineThread _t = new EngineThread(new ThreadStart(RunMethodThreadedSimple));
            _t.Name = "TMS_" + yMethodName + Guid.NewGuid().ToString();
            _t.IsBackground = true;
            ThreadInfo _info = _threadInfos.EnsureInfoExists(_t.ManagedThread);
            _info.Holder.Data = new object[]{yInstance, yMethodName, yParameters};
            _info.CompletedCallback = yThreadCompleteCallBack;
            _t.Start();
        }

        public void StartThreadedSimple(object yInstance, string yMethodName, params object[] yParameters)
        {
            StartThreadedSimple(yInstance, yMethodName, null, yParameters);
        }

        public void StartThreadedSimple(object yInstance, string yMethodName)
        {
            StartThreadedSimple(yInstance, yMethodName, null, new object[]{});
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on the new thread. The completion callback sits in a finally block, so it also runs
        /// when the started method throws. An exception from the method or the callback is then
        /// passed to ThreadException, with the current thread as sender. Whatever happens, an entry
        /// that was found raises ThreadEnded and is removed. If no entry exists, the ThreadStart
        /// access throws NullReferenceException, which also goes to ThreadException.
        /// </summary>
        private void RunMethodThreaded() {
            ThreadInfo _info = null;
            try {
                _info = _threadInfos.GetInfoFromThread(Thread.CurrentThread);
                // With no ThreadStart delegate, nothing runs and no completion callback is made.
                if (_info.ThreadStart != null) {
                    try {
                        _info.ThreadStart(_info.Holder, _info.Holder.Data);
                    }
                    finally {
                        if (_info.CompletedCallback != null) {
                            // Built from the holder's current Data, not from the original
                            // parameters, so replacements made by the method are visible here.
                            ThreadCompleteArgs yArgs = new ThreadCompleteArgs(Thread.CurrentThread, _info.Holder.Data);
                            _info.CompletedCallback(yArgs);
                        }
                    }
                }
            }
            catch (Exception e) {
                if (ThreadException != null) {
                    ThreadException(Thread.CurrentThread, new ThreadExceptionEventArgs(e));
                }
            }
            finally {
                if (_info != null) {
                    _info.Holder.CallThreadEndedEvent();
                    ReleaseAbortHolder(_info.Holder);
                }
            }
        }

        /// <summary>
        /// Unpacks the layout written by StartThreadedSimple: instance, method name, parameter
        /// array. Any other Data length skips the call entirely. Unlike RunMethodThreaded, it
        /// raises no ThreadEnded and does not report to ThreadException, but it still removes its
        /// entry.
        /// </summary>
        private void RunMethodThreadedSimple()
        {
            ThreadInfo _info = null;
            try {
                _info = _threadInfos.GetInfoFromThread(Thread.CurrentThread);
                if (_info.Holder != null && _info.Holder.Data.Length == 3)
                {
                    object yInstance = _info.Holder.Data[0];
                    string yMethodName = (string)_info.Holder.Data[1];
                    object[] yParameters = (object[])_info.Holder.Data[2];
                    // Always false; no abort is signalled on this path.
                    const bool _doAbort = false;
                    object[] _parameters = new object[]{};
                    if (yParameters != null) {
                        _parameters = yParameters;
                    }
                    // CallMethodWithReflection logs its own failures instead of throwing, so the
                    // completion callback runs even when the target method failed or was not
                    // found.
                    CallMethodWithReflection(yInstance, yMethodName, _parameters);

                    // The non-short-circuit & evaluates both sides.
                    if (_info.CompletedCallback != null & !_doAbort) {
                        ThreadCompleteArgs yArgs = new ThreadCompleteArgs(Thread.CurrentThread, _info.Holder.Data);
                        _info.CompletedCallback(yArgs);
                    }
                }
            }
            catch (Exception) {
                
            }
            finally {
                if (_info != null) {
                    ReleaseAbortHolder(_info.Holder);
                }
            }
        }

        #endregion

        #region Private Class Methoden

        /// <summary>
        /// Pairs an abort holder with the start delegate and completion callback of one thread.
        /// CleanUp clears the holder's thread and data and then drops the holder reference.
        /// </summary>
        private class ThreadInfo : IDisposable {
            #region Klassenfelder

            private ThreadAbortHolder _holder = new ThreadAbortHolder();
            private bool _disposing;
            private ThreadCompleteDelegate _completedCallback;
            private ThreadStartDelegate _threadStart;

            #endregion

            #region Properties

            public ThreadAbortHolder Holder {
                get { return _holder; }
                set { _holder = value; }
            }

            public ThreadCompleteDelegate CompletedCallback {
                get { return _completedCallback; }
                set { _completedCallback = value; }
            }

            public ThreadStartDelegate ThreadStart {
                get { return _threadStart; }
                set { _threadStart = value; }
            }

            #endregion

            #region Klassenmethoden

            internal void CleanUp()
            {
                if (_holder != null)
                {
                    _holder.CleanUp();
                }
                _holder = null;
            }

            #endregion

            #region IDisposable Members

            public void Dispose() {
                if (!_disposing) {
                    _disposing = true;
                    CleanUp();
                }
            }

            #endregion
        }

        /// <summary>
        /// List of ThreadInfo entries guarded by _lockObjectForCollection, while
        /// _lockObjectForAbort serializes AbortAll calls. Lookups first purge entries whose thread
        /// has been stopped or aborted for more than ten seconds. Monitor locks are reentrant, so
        /// nested calls on one thread (EnsureInfoExists calling GetInfoFromThread calling CleanUp)
        /// do not deadlock.
        /// </summary>
        private class ThreadInfoCollection : CollectionBase, IDisposable {
            #region Klassenfelder

            private object _lockObjectForCollection = new object();
            private object _lockObjectForAbort = new object();
            private ThreadController _tController;
            private bool _disposing;

            #endregion

            #region Konstruktoren

            public ThreadInfoCollection(ThreadController _parentController) {
                _tController = _parentController;
            }

            #endregion

            #region Klassenmethoden

            /// <summary>
            /// The lookup and the add happen under one lock, so two callers registering the same
            /// thread get the same entry. For a new entry, the thread assignment stamps
            /// ThreadAssigned, and DoAbort starts false.
            /// </summary>
            public ThreadInfo EnsureInfoExists(Thread yThread) {
                lock (_lockObjectForCollection) {
                    CleanUp(false);
                    ThreadInfo _info = GetInfoFromThread(yThread);
                    if (_info == null) {
                        _info = new ThreadInfo();
                        List.Add(_info);
                        _info.Holder.Thread = yThread;
                        _info.Holder.DoAbort = false;
                    }
                    return _info;
                }
            }

            /// <summary>
            /// An unknown thread yields null, which the ThreadInfo overload ignores.
            /// </summary>
            public void RemoveInfo(Thread yThread) {
                lock (_lockObjectForCollection) {
                    ThreadInfo _info = GetInfoFromThread(yThread);
                    RemoveInfo(_info);
                }
            }

            public void RemoveInfo(ThreadAbortHolder yThreadAbortHolder) {
                lock (_lockObjectForCollection) {
                    ThreadInfo _info = GetInfoFromThreadAbortHolder(yThreadAbortHolder);
                    RemoveInfo(_info);
                }
            }

            public void RemoveInfo(ThreadInfo yThreadInfo) {
                lock (_lockObjectForCollection) {
                    if (yThreadInfo != null) {
                        List.Remove(yThreadInfo);
                    }
                }
            }

            /// <summary>
            /// Holds the abort lock throughout, but takes the collection lock only briefly per
            /// scan, so workers can still look up and remove their entries meanwhile. Each round
            /// scans the list, pumps messages and sleeps 50 ms. The timeout is checked at the start
            /// of a round, and the scan still completes, so _runningThreads then holds exactly the
            /// threads alive at that last scan. With yMaximumSecondsTillAbortingThreads = 3,
            /// roughly 60 rounds pass before those threads are aborted.
            /// </summary>
            public void AbortAll(double yMaximumSecondsTillAbortingThreads) //!AbortAll durchsucht alle gestarteten Threads und wartet, bis sie entweder beendet, oder ein Abort durchgeführt wurde.
            {
                lock (_lockObjectForAbort) {
                    CleanUp(false);
                    lock (_lockObjectForCollection) {
                        foreach (ThreadInfo _info in List) {
                            // Raises DoAbortChanged on every holder, so handlers subscribed by
                            // workers run here on the thread calling AbortAll.
                            _info.Holder.DoAbort = true; //!Damit Threads einen Abort bekommen und sich umgehend verziehen 
                        }
                    }
                    bool _doAbort = false;
                    bool _threadsAreInactive = false;
                    DateTime _maxTimeout = DateTime.MaxValue;
                    if (yMaximumSecondsTillAbortingThreads > 0) {
                        _maxTimeout = DateTime.Now.AddSeconds(yMaximumSecondsTillAbortingThreads);
                    }
                    ArrayList _runningThreads = new ArrayList();
                    while (!_threadsAreInactive && !_doAbort) {
                        if (DateTime.Now > _maxTimeout) {
                            _doAbort = true;
                        }
                        _runningThreads.Clear();
                        lock (_lockObjectForCollection) {
                            _threadsAreInactive = true;
                            foreach (ThreadInfo info in List) {
                                // Any thread with neither the Aborted nor the Stopped flag counts
                                // as active, including one that is unstarted or blocked in a wait.
                                if (info.Holder.Thread != null && (info.Holder.Thread.ThreadState & ThreadState.Aborted) != ThreadState.Aborted && (info.Holder.Thread.ThreadState & ThreadState.Stopped) != ThreadState.Stopped) {
                                    _threadsAreInactive = false;
                                    _runningThreads.Add(info.Holder.Thread);
                                }
                            }
                        }
                        // Pumping matters when Close runs on the UI thread. Workers blocked in
                        // Control.Invoke need that thread's message loop before they can finish.
                        _tController.DoEvents();
                        if (!_threadsAreInactive) {
                            Thread.Sleep(50);
                        }
                    }
                    if (_doAbort) {
                        // Alle "aktiven" Threads abschießen
                        foreach (Thread _t in _runningThreads) {
                            if (_t != null) {
                                _t.Abort();
                            }
                        }
                        // Jetzt warten, bis die Threads abgeschossen sind...
                        foreach (Thread _t in _runningThreads) {
                            if (_t != null) {
                                // Up to 300 tries per thread, each a 50 ms Join plus a 50 ms
                                // sleep, so a thread that ignores the abort can hold this loop for
                                // about 30 seconds before the next thread is joined.
                                for (int i = 0; i < 50 * 6; i++) {
                                    if (_t.Join(50)) {
                                        break;
                                    }
                                    _tController.DoEvents();
                                    Thread.Sleep(50);
                                }
                            }
                        }
                    }
                    // Removes only entries whose thread has been stopped for over ten seconds.
                    // Threads that ended during this call stay listed until a later purge.
                    CleanUp(false);
                }
            }

            public ThreadAbortHolder RegisterThreadStarting(Thread yThread, bool yDoAbort) {
                ThreadAbortHolder _holder = null;
                lock (_lockObjectForCollection) {
                    CleanUp(false);
                    _holder = EnsureInfoExists(yThread).Holder;
                    _holder.DoAbort = yDoAbort;
                }
                return _holder;
            }

            /// <summary>
            /// Matches by thread reference after purging, so a thread stopped for more than ten
            /// seconds is no longer found and null is returned.
            /// </summary>
            public ThreadInfo GetInfoFromThread(Thread yThread) {
                ThreadInfo _info = null;
                lock (_lockObjectForCollection) {
                    CleanUp(false);
                    foreach (ThreadInfo _i in List) {
                        if (_i.Holder.Thread == yThread) {
                            _info = _i;
                            break;
                        }
                    }
                }
                return _info;
            }

            /// <summary>
            /// Does no purge first, so RemoveInfo(holder) can still find an entry whose thread has
            /// stopped.
            /// </summary>
            private ThreadInfo GetInfoFromThreadAbortHolder(ThreadAbortHolder yThreadAbortHolder) {
                ThreadInfo _info = null;
                lock (_lockObjectForCollection) {
                    foreach (ThreadInfo _i in List) {
                        if (_i.Holder == yThreadAbortHolder) {
                            _info = _i;
                            break;
                        }
                    }
                }
                return _info;
            }

            
            /// <summary>
            /// With yCleanAll every entry goes. Otherwise an entry goes when its thread is not
            /// running and was first seen stopped more than ten seconds ago. The clock starts at
            /// the first check, not at the thread's end: a thread first found stopped at t = 0
            /// survives a purge at t = 9 s and is removed by the first purge after t = 10 s.
            /// Removals are collected first because changing the list during enumeration throws
            /// InvalidOperationException.
            /// </summary>
            private void CleanUp(bool yCleanAll) //! Dient der Entsorgung von Threads, welche min. 10 Sekunden down sind!
            {
                lock (_lockObjectForCollection) {
                    DateTime _checkAgainst = DateTime.Now.Subtract(TimeSpan.FromSeconds(10));
                    ArrayList _removelist = new ArrayList();
                    foreach (ThreadInfo _t in List) {
                        if (yCleanAll) {
                            _removelist.Add(_t);
                        }
                        else {
                            if (!_t.Holder.CheckThreadIsRunning() && _t.Holder.ThreadChecked < _checkAgainst) {
                                _removelist.Add(_t);
                            }
                        }
                    }
                    foreach (ThreadInfo _t in _removelist) {
                        RemoveInfo(_t);
                    }
                }
            }

            #endregion

            #region IDisposable Members

            public void Dispose() {
                if (!_disposing) {
                    _disposing = true;
                    // Removes every entry, running or not.
                    CleanUp(true); // Alle Objekte werden gelöscht
                }
            }

            #endregion
        }

        #endregion

        #region Methoden (privat)

        /// <summary>
        /// Upper-casing the key makes names case-insensitive, so "Ready" and "READY" share one
        /// event. The lock makes look-up-or-create atomic, so concurrent first uses get the same
        /// instance.
        /// </summary>
        private ManualResetEvent InitEvent(string yEventname) {
            ManualResetEvent _mre;
            lock (_htEvents) {
                _mre = (ManualResetEvent) _htEvents[yEventname.ToUpper()];
                if (_mre == null) {
                    _mre = new ManualResetEvent(false);
                    _htEvents[yEventname.ToUpper()] = _mre;
                }
            }
            return _mre;
        }

        private ThreadAbortHolder GetNewOrExistingThreadAbortHolder(Thread yThread) {
            return _threadInfos.EnsureInfoExists(yThread).Holder;
        }

        /// <summary>
        /// When every argument is non-null, the method is resolved by the arguments' runtime types
        /// with GetMethod and IgnoreCase. A null argument leaves its type unknown, so the code
        /// falls back to the first method, in GetMethods order, whose name matches
        /// case-insensitively and whose parameter count equals the argument count. For example,
        /// ("Foo", [1, null]) calls the first two-parameter Foo. yParameters must not be null. All
        /// exceptions, including those thrown by the target and wrapped in
        /// TargetInvocationException, are logged, not rethrown.
        /// </summary>
        private void CallMethodWithReflection(object yInstance, string yMethodname, object[] yParameters) {
            if (yInstance == null) {
                DebugLog.WriteLine("ThreadController: InvokeMethod: Fehler bei nicht typsicherem Aufruf von " + yMethodname + ": Die Instanz war null!");
                return;
            } 
            try {
                Type _instanceType = yInstance.GetType();
                // Anhand der Parameter ein Methoden-Info-Array ohne Referenzen erzeugen
                Type[] _parameterTypes = new Type[yParameters.Length];
                for (int i = 0; i < yParameters.Length; i++) {
                    object _val = yParameters[i];
                    if (_val != null) {
                        _parameterTypes[i] = _val.GetType();
                    }
                    else {
                        _parameterTypes = null;
                        break;
                    }
                }
                // Overloads with the same parameter count are not distinguished here, so the first
                // listed one is invoked even if its parameter types reject the arguments; that
                // failure lands in the catch below.
                if (_parameterTypes == null) {
                    // Bindung über Anzahl der Parameter
                    MethodInfo[] _methods = _instanceType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    bool _found = false;
                    foreach (MethodInfo _m in _methods) {
                        if (_m.Name.ToUpper() == yMethodname.ToUpper() && _m.GetParameters().Length == yParameters.Length) {
                            // Methode gefunden
                            _found = true;
                            _m.Invoke(yInstance, yParameters);
                            break;
                        }
                    }
                    if (!_found) {
                        DebugLog.WriteLine("ThreadController: InvokeMethod: Es wurde für " + yMethodname + " keine passende Methode gefunden (Bindung über Parameteranzahl).");
                    }
                }
                else {
                    // Sauberer Umgang, Methode wird typsicher ermittelt.
                    MethodInfo _mi = _instanceType.GetMethod(yMethodname, BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreReturn, null, _parameterTypes, null);
                    if (_mi != null) {
                        _mi.Invoke(yInstance, yParameters);
                    }
                    else {
                        DebugLog.WriteLine("ThreadController: InvokeMethod: Es wurde für " + yMethodname + " keine passende Methode gefunden. (Bindung über Parameter-Typen)");
                    }
                }
            }
            catch (Exception e) {
                DebugLog.WriteLine("ThreadController: InvokeMethod: Fehler bei nicht typsicherem Aufruf von " + yMethodname + ":" + new ExceptionInfo(e));
            }
        }

        /// <summary>
        /// _nameinfo exists only for log messages. Indices 3 and "a" on property Item give
        /// "Item[Int32,String]". The scan then looks for a property with a case-insensitive name
        /// match and the same number of index parameters. A null index is accepted only for
        /// non-value-type parameters. A non-null index must be the exact type or a subclass, so an
        /// interface-typed parameter never matches.
        /// </summary>
        private void SetPropertyWithReflection(object yInstance, string yProperty, object yValueToSet, object[] yIndices)
        {
            int _indexCount = 0;
            string _nameinfo = yProperty;
            if (yIndices != null && yIndices.Length > 0)
            {
                _indexCount = yIndices.Length;
                string _indextypeNames = @"[";
                bool _firstelement = true;
                foreach (object _indexElement in yIndices)
                {
                    if (!_firstelement)
                    {
                        _indextypeNames += ",";
                    }
                    if (_indexElement == null)
                    {
                        _indextypeNames += "null";
                    }
                    else
                    {
                        _indextypeNames += _indexElement.GetType().Name;
                    }
                    _firstelement = false;
                }
                _indextypeNames += @"]";
                _nameinfo += _indextypeNames;
            }

            try {
                if (yInstance != null) {
                    Type _t = yInstance.GetType();

                    PropertyInfo[] _properties = _t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    bool _found = false;
                    foreach (PropertyInfo _p in _properties) {
                        if (_p.Name.ToUpper() == yProperty.ToUpper()) {
                            bool _rightIndex = true;

                            /*
                             * Indizes-Check
                             */
                            ParameterInfo[] _indexTypes = _p.GetIndexParameters();
                            // A name match that fails the index or value check does not stop the
                            // search. If no later property fits, the result is the "not found" log
                            // line.
                            if (_indexTypes.Length != _indexCount)
                            {
                                _rightIndex = false;
                            }
                            else
                            {
                                for (int i = 0; i < _indexCount; i++)
                                {
                                    object _indexElem = yIndices[i];
                                    Type _indexType = _indexTypes[i].ParameterType;
                                    if (_indexElem == null) 
                                    {
                                        if (_indexType.IsSubclassOf(typeof(System.ValueType)))
                                        {
                                            _rightIndex = false;
                                        }
                                    }
                                    else
                                    {
                                        Type _indexElemType = _indexElem.GetType();
                                        if (_indexType != _indexElemType && !_indexElemType.IsSubclassOf(_indexType))
                                        {
                                            _rightIndex = false;
                                            
                                        }
                                    }
                                    if (!_rightIndex) break;
                                }
                            }
                            if (_rightIndex) {
                                Type _sourceType = null;
                                if (yValueToSet != null) {
                                    _sourceType = yValueToSet.GetType();
                                }
                                Type _tagetType = _p.PropertyType;
                                /*
                                 * Property-Check
                                 */
                                if (_sourceType == null || _tagetType == _sourceType || _sourceType.IsSubclassOf(_tagetType)) {
                                    if (_p.CanWrite) {
                                        if (_indexCount == 0) {
                                            _p.SetValue(yInstance, yValueToSet, null);
                                        }
                                        else {
                                            object[] _currentindices = null;
                                            if (yIndices != null)
                                            {
                                                if (yIndices.Length != 0)
                                                {
                                                    _currentindices = yIndices;
                                                }
                                            }
                                            _p.SetValue(yInstance, yValueToSet, _currentindices);
                                        }
                                    }
                                    else {
                                        DebugLog.WriteLine("ThreadController: InvokeProperty: Die Property " + _nameinfo + " kann nicht zugewiesen werden.");
                                    }
                                    // A read-only match counts as found and ends the search after
                                    // its log line, so no other property with the same name is
                                    // tried.
                                    _found = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!_found) {
                        DebugLog.WriteLine("ThreadController: InvokeProperty: Die Property " + _nameinfo + " konnte nicht gefunden werden.");
                    }
                }
                else {
                    DebugLog.WriteLine("ThreadController: InvokeProperty: Fehler bei nicht typsicherem Aufruf von " + _nameinfo + ": Die Instanz war null!");
                }
            }
            catch (Exception e) {
                DebugLog.WriteLine("ThreadController: InvokeProperty: Fehler bei nicht typsicherem Aufruf von " + _nameinfo + ":" + new ExceptionInfo(e));
            }
        }

        /// <summary>
        /// Application.MessageLoop refers to the calling thread, so only a thread running a message
        /// loop pumps here. Worker threads calling WaitForEvent or GetLock simply sleep. Re-entrant
        /// handlers can run during this call, and their exceptions are logged instead of thrown.
        /// </summary>
        private void DoEvents() {
            if (Application.MessageLoop) {
                try {
                  
                    Application.DoEvents();
                }
                catch (Exception e) {
                   DebugLog.WriteLine("THREADCONTROLLER: Fehler bei Application.DoEvents():" + Environment.NewLine + new ExceptionInfo(e));
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised on the worker thread by RunMethodThreaded, with the failing thread as sender, so
        /// handlers that touch controls need their own marshalling.
        /// </summary>
        public event ThreadExceptionEventHandler ThreadException;

        #endregion
    }
}
