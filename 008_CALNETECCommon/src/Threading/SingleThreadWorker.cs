using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace CALNETEC.Common.Threading
{
    /// <summary>
    /// Runs every delegate passed to Invoke on one STA background thread, oldest first, one at a
    /// time. The thread is started by the first Invoke, not by the constructor.
    /// </summary>
    public class SingleThreadWorker : MarshalByRefWithLifetimeManagement {

        #region Eigenschaften

        ///<summary>
        /// Schlüssel Akteur Initialisierungszeitpunkt
        ///</summary>
        private Object _eventKeyInitialization = new Object ();

        ///<summary>
        /// Schlüssel Akteur Zerstörungszeitpunkt
        ///</summary>
        private Object _eventKeyDisposal = new Object ();

        ///<summary>
        /// Gibt an, ob das Objekt bereits disposed wurde
        ///</summary>
        private Boolean _disposed = false;

        ///<summary>
        /// SyncRoot
        ///</summary>
        private Object _syncRoot = new Object ();

        ///<summary>
        /// Der eigentliche Arbeitsthread auf dem alle Aufrufe hintereinander erfolgen
        ///</summary>
        private EngineThread _workerThread = null;

        ///<summary>
        /// Zeitlich geordnete Liste aller auszuführenden Aktionen
        ///</summary>
        private List <CallBackPerformer> _listJobsToDo = new List <CallBackPerformer> ();

        ///<summary>
        /// Manual reset Event zur Signalisierung neuer Aktionen in der Liste der Auszuführenden
        ///</summary>
        private ManualResetEvent _mevPayAttention = new ManualResetEvent (false);

        ///<summary>
        /// Hashtable mit Zustand
        ///</summary>
        private Hashtable _state = new Hashtable ();

        #endregion

        #region Felder
        ///<summary>
        /// Initialisierungsdelegate (zu Hochzeiten welches übergeben wurde um statische
        /// Methoden die vom Actor initialisiert werden müssen auszuführen )
        ///</summary>
        private SingleThreadWorkerDelegate _initializationDelegate = null;

        ///<summary>
        /// Zerstörungsdelegate  (zu Hochzeiten welches übergeben wurde um statische
        /// Methoden die vom Actor zerstört werden müssen auszuführen )
        ///</summary>
        private SingleThreadWorkerDelegate _disposalDelegate = null;

        ///<summary>
        /// Eventhandlerverwalter
        ///</summary>
        private System.ComponentModel.EventHandlerList _events = new System.ComponentModel.EventHandlerList ();
        #endregion

        #region Konstruktor

        public SingleThreadWorker ()
            : this (null , null) {
        }

        public SingleThreadWorker (SingleThreadWorkerDelegate yInitializationCallBack , SingleThreadWorkerDelegate yDisposalDelegate) {
            _initializationDelegate = yInitializationCallBack;

            _disposalDelegate = yDisposalDelegate;
        }

        #endregion

        #region overrides
        /// <summary>
        /// Closing the event makes the worker's WaitOne throw, which it swallows, and _disposed
        /// then ends its loop. The join waits up to 5 s for the worker to raise Disposal. Handlers
        /// added through the Disposal event are raised only if the worker gets there before _events
        /// is replaced below; after a timeout they are dropped.
        /// </summary>
        protected override void Dispose (bool yInDispose) {
            base.Dispose (yInDispose);

            if (_mevPayAttention != null) _mevPayAttention.Close ();
            _mevPayAttention = null;

            _disposed = true;

            if (_workerThread != null) {
                try {
                    _workerThread.Join (5000);
                } catch {}
            }

            _workerThread = null;

            _state.Clear ();

            _events.Dispose ();
            _events = null;
            _events = new System.ComponentModel.EventHandlerList ();
        }

        #endregion

        #region EventHandler

        #region Initialisierungsevent

        ///<summary>
        /// Wird in diesem Ereignis ein Delegat hinzugefügt so wird dieser auf dem Actorthread
        /// genau an dieser Stelle ausgeführt bevor das Objekt irgendeine Methode aufrufen kann 
        ///</summary>
        public event SingleThreadWorkerDelegate Initialization {
            add {
                _events.AddHandler (_eventKeyInitialization , value);
            }
            remove {
                _events.RemoveHandler (_eventKeyInitialization , value);
            }
        }

        ///<summary>
        /// Gibt an, ob für das Initialisierungsevent ein Handler registriert ist
        ///</summary>
        protected Boolean IsHookedInitialization () {
            return (_events [_eventKeyInitialization] != null);
        }


        /// <summary>
        /// The constructor's delegate runs before the event handlers and always receives this as
        /// sender; the handlers receive ySender.
        /// </summary>
        protected virtual void OnInitialization (object ySender , SingleThreadWorkerEventArgs yArgs) {
            if (_initializationDelegate != null)
                //Dieser Aufruf könnte direkt erfolgen da protected
                _initializationDelegate (this , yArgs);

            SingleThreadWorkerDelegate invY = _events [_eventKeyInitialization] as SingleThreadWorkerDelegate;

            if (invY != null) invY (ySender , yArgs);
        }
        #endregion

        #region Ausräumevent

        ///<summary>
        /// Wird in diesem Ereignis ein Delegat hinzugefügt so wird dieser auf dem Actorthread
        /// kurz vor dem Zerstören des Objektes ausgeführt bevor der Thread beendet wird
        ///</summary>
        public event SingleThreadWorkerDelegate Disposal {
            add {
                _events.AddHandler (_eventKeyDisposal , value);
            }
            remove {
                _events.RemoveHandler (_eventKeyDisposal , value);
            }
        }

        ///<summary>
        /// Gibt an, ob für das Ausräumevent ein Handler registriert ist
        ///</summary>
        protected Boolean IsHookedDisposal () {
            return (_events [_eventKeyDisposal] != null);
        }

        /// <summary>
        /// Here the constructor's delegate receives ySender, like the handlers.
        /// </summary>
        protected virtual void OnDisposal (object ySender , SingleThreadWorkerEventArgs yArgs) {
            if (_disposalDelegate != null) _disposalDelegate (ySender , yArgs);

            SingleThreadWorkerDelegate invY = _events [_eventKeyDisposal] as SingleThreadWorkerDelegate;

            if (invY != null) invY (ySender , yArgs);
        }

        #endregion

        #endregion

        #region Eigenschaften

        public virtual Object SyncRoot {
            get {
                return _syncRoot;
            }
            set {
                _syncRoot = value;
            }
        }

        ///<summary>
        /// Wird von den Klassen benutzt , die Actor benutzen um festzustellen ob ein Delegate
        /// sofort ausgeführt werden kann oder(!) im Actorthread. Ist InvokeRequired nicht gesetzt
        /// so befindet man sich gerade im Actorthread. Ist diese Eigenschaft aber gesetzt so
        /// befindet man sich außerhalb des Actorthreads.
        ///</summary>
        public Boolean InvokeRequired {
            get {
                // Also true while no worker thread exists, before the first Invoke or after the
                // thread has ended.
                if (_workerThread == null || EngineThread.CurrentThread != _workerThread) return true;
                else return false;
            }
        }

        protected virtual Boolean IsDisposed {
            get {
                return _disposed;
            }
        }

        ///<summary>
        /// Hashtable mit freigegebenen Member können hier Klassenglobale Informationen hinterlegt
        /// werden.
        ///</summary>
        public Hashtable State {
            // State is neither locked nor confined to the worker thread; Dispose clears it.
            get {
                return _state;
            }
        }

        #endregion

        #region Methoden


        #region Invoke

        public Object Invoke (Delegate yDelegate) {
            // Empty array: the delegate must take no parameters, otherwise DynamicInvoke throws
            // and Invoke rethrows it.
            return Invoke (yDelegate , new Object [] {}
                           );
        }

        /// <summary>
        /// Blocks the caller until the worker has run the job. Must not be called on the worker
        /// thread itself: the job would wait behind the one already running and WaitOne would never
        /// return, so check InvokeRequired first.
        /// </summary>
        public Object Invoke (Delegate yDelegate , Object [] yParameters) {
            // Disposing the job after the wait closes its MevReady handle; the worker has already
            // set it by then.
            using (CallBackPerformer calljob = new CallBackPerformer (yDelegate , yParameters)) {
                // den Aufruf in die Liste aufnehmen
                lock (_listJobsToDo) {
                    EnsureWorkerThread ();
                    _listJobsToDo.Add (calljob);
                }

                // den Actor auf die neue Aufgabe aufmerksam machen
                if (_mevPayAttention != null) _mevPayAttention.Set ();

                // auf das beenden des Auftrages warten
                calljob.MevReady.WaitOne ();

                // DynamicInvoke wraps an exception from the delegate in a
                // TargetInvocationException, so callers receive that wrapper, rethrown on their
                // own thread.
                if (calljob.ThrownException != null) throw calljob.ThrownException;

                return calljob.ReturnWert;
            }
        }

        #endregion

        #region WorkerThread

        #region Arbeitsthreadsteuerung

        private void EnsureWorkerThread () {
            lock (_listJobsToDo) {
                if (_workerThread == null) {
                    _workerThread = new EngineThread (new ThreadStart (WorkerThreadPerformWorker));
                    _workerThread.Name = "SingleThreadWorkerThread";
                    _workerThread.SetApartmentState (ApartmentState.STA);
                    _workerThread.IsBackground = true;
                    _workerThread.Start ();
                }
            }
        }

        private void WorkerThreadPerformWorker () {
            bool jobDone;
            CallBackPerformer workJob;
            try {
                try {
                    // Initializes OLE for this STA thread before any handler or job runs.
                    System.Windows.Forms.Application.OleRequired ();

                    // Initialization handlers run here, before the first queued job; an exception
                    // from them ends the loop through the outer catch.
                    OnInitialization (this , new SingleThreadWorkerEventArgs (this));

                    // Polls: each round waits at most 500 ms, so a disposal is noticed within
                    // about half a second unless a job is still running.
                    while (!_disposed) {

                        if (_mevPayAttention != null) {
                            try {
                                // Reset comes before the queue is drained, so a Set from an Invoke
                                // racing with the drain is not lost; that job is taken in this
                                // round or wakes the next one.
                                if (_mevPayAttention.WaitOne (500)) // Alle 500ms gucken
                                    // da Threadpool vielleicht Objekt nicht freigibt ...
                                    _mevPayAttention.Reset ();
                            } catch {
                                // Manchmal gibt's eine Exception beim WaitOne - Aufruf aber das
                                // Objekt muss dann einfach weitermachen. Wenn es disposed wurde so
                                // holt es spätestens die Disposed Property ein.
                            }
                        }

                        jobDone = false;
                        // neue Aufgaben da - die Schleife drehen bis alles erledigt ist
                        while (!jobDone) {
                            workJob = null;

                            lock (_listJobsToDo) {
                                // Die Liste erneut prüfen ob was Anstehendes drinn ist
                                if (_listJobsToDo.Count > 0) {
                                    workJob = _listJobsToDo [0];
                                    _listJobsToDo.RemoveAt (0);
                                }
                            }

                            if (workJob != null) // Job aus der Queue ausführen
                                workJob.Perform ();

                            // Ende prüfen
                            lock (_listJobsToDo) {
                                // Re-checks the queue under the lock after each job, so jobs
                                // queued while one ran are taken in the same round.
                                if (_listJobsToDo.Count == 0) jobDone = true;
                            }
                        }
                    } // while bis disposed
                } catch {}
            } finally {
                // Runs on the worker thread however the loop ended, including after a failing
                // Initialization handler; clearing _workerThread afterwards makes InvokeRequired
                // true again.
                try {
                    // Beim vorzeitigen Abbrechen aus Schleife auch die Dispose-Methoden aufrufen...
                    OnDisposal (this , new SingleThreadWorkerEventArgs (this));
                } catch {}
                lock (_listJobsToDo) {
                    // Jobs still queued when the loop ended are run here so their callers wake.
                    while (_listJobsToDo.Count > 0) {
                        workJob = _listJobsToDo [0];
                        _listJobsToDo.RemoveAt (0);
                        workJob.Perform ();
                    }
                    _workerThread = null;
                }
            }
        }

        #endregion

        protected static new DebugLog.LogChannel _logchannelSingleThreadWorker =
            DebugLog.LogChannel.GetLogChannel ("SingleThreadWorker");

        #endregion

        #endregion // local member

        #region internal classes

        private class CallBackPerformer : IDisposable {

            #region Konstruktoren / Destruktoren

            public CallBackPerformer (Delegate yCallback , object [] yParameters) {
                _parameters = yParameters;
                _callBack = yCallback;
            }

            /// <summary>
            /// Closes the handle if Dispose was never called.
            /// </summary>
            ~CallBackPerformer () {
                Dispose (false);
            }

            #endregion

            protected virtual void Dispose (Boolean yInDispose) {
                if (_mevReady != null) _mevReady.Close ();
                _mevReady = null;
            }

            #region Methoden

            public void Dispose () {
                Dispose (true);
            }

            /// <summary>
            /// Catches every exception so MevReady is always set and the waiting caller always
            /// wakes; the return value is null when the delegate failed.
            /// </summary>
            public void Perform () {
                try {
                    _returnWert = _callBack.DynamicInvoke (_parameters);
                } catch (Exception ex) {
                    _thrownException = ex;
                    _returnWert = null;
                }
                _mevReady.Set ();
            }

            #endregion

            #region Properties
            private Delegate _callBack;

            private Object [] _parameters;

            public Object ReturnWert {
                get {
                    return _returnWert;
                }
            }
            private Object _returnWert = null;

            public ManualResetEvent MevReady {
                get {
                    return _mevReady;
                }
            }
            private ManualResetEvent _mevReady = new ManualResetEvent (false);

            public Exception ThrownException {
                get {
                    return _thrownException;
                }
            }
            private Exception _thrownException = null;

            #endregion
        }
        #endregion

    }  //class
}  //namespace
