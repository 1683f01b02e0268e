/*
 * Holds the per-thread state shared between a worker and its controller: an abort flag whose
 * setter raises DoAbortChanged, the thread (stamped into ThreadAssigned when stored), free-form
 * data, and the first time the thread was seen stopped or aborted. The controller creates
 * instances internally and polls CheckThreadIsRunning to decide when an entry may be discarded. It
 * raises ThreadEnded through CallThreadEndedEvent. Exceptions from handlers of either event are
 * written to DebugLog and do not reach the caller.
 */
using System;
using System.Threading;

namespace CALNETEC.Common.Threading
{
    public class ThreadAbortHolder : IDisposable
    {
        #region Klassenfelder

        private bool _disposing;
        private bool _doAbort;
        private Thread _thread;
        private object[] _data;
        private DateTime _threadAssigned = DateTime.MinValue; //!Eingestellt 
        /// <summary>
        /// DateTime.MaxValue means "not yet seen stopped". CheckThreadIsRunning replaces it with
        /// the time of the first check that finds the thread stopped or aborted, and the owning
        /// collection purges the entry once that time is more than ten seconds old.
        /// </summary>
        private DateTime _threadChecked = DateTime.MaxValue; //! Überprüft

        #endregion

        #region Konstruktoren

        internal ThreadAbortHolder() {}

        #endregion

        #region Properties

        public bool DoAbort {
            // The event fires on every assignment, even when the value is unchanged. Handler
            // exceptions are logged instead of propagating out of the setter.
            set {
                _doAbort = value;
                if (DoAbortChanged != null) {
                    try {
                       
                        DoAbortChanged(this);
                    }
                    catch (Exception e) {
                        DebugLog.WriteLine("Fehler beim Behandeln des DoAbortChanged-Events:" + Environment.NewLine +
                                           new Exceptions.ExceptionInfo(e));
                    }
                }
            }
            get { return _doAbort; }
        }

        public Thread Thread {
            // Assignments are ignored while a thread is stored, so only the first one stamps
            // ThreadAssigned. CleanUp clears the field and allows a new assignment.
            set {
                if (_thread == null) {
                    _thread = value;
                    _threadAssigned = DateTime.Now;
                }
            }
            get { return _thread; }
        }

        public object[] Data {
            set { _data = value; }
            get { return _data; }
        }

        public DateTime ThreadAssigned {
            get { return _threadAssigned; }
        }

        internal DateTime ThreadChecked {
            get { return _threadChecked; }
        }

        #endregion

        #region Klassenmethoden

        internal bool CheckThreadIsRunning() {
            bool rc = true;
            // ThreadState is a flag combination, so Aborted and Stopped are tested bitwise rather
            // than by equality.
            if ((_thread.ThreadState & ThreadState.Aborted) == ThreadState.Aborted
                ||
                (_thread.ThreadState & ThreadState.Stopped) == ThreadState.Stopped) {
                rc = false;
                if (_threadChecked == DateTime.MaxValue) {
                    _threadChecked = DateTime.Now;
                }
            }
            return rc;
        }

        internal void CallThreadEndedEvent() {
            if (ThreadEnded != null) {
                try {
                   
                    ThreadEnded(this);
                }
                catch (Exception e) {
                    DebugLog.WriteLine("Fehler beim Behandeln des ThreadEnded-Events:" + Environment.NewLine +
                                       new Exceptions.ExceptionInfo(e));
                }
            }
        }

        internal void CleanUp() {
            _thread = null;
            _data = null;
        }

        #endregion

        void IDisposable.Dispose() {
            if (!_disposing) {
                _disposing = true;
                CleanUp();
            }
        }

        #region Events

        public event ThreadAbortHolderDelegate DoAbortChanged;
        public event ThreadAbortHolderDelegate ThreadEnded;

        #endregion
    }
}
