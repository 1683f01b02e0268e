/*
 * Receives batches of data holders from a sending side and hands them to the client on a
 * background thread through the DataHolderReceived event. BeginSend resets the shared buffer and
 * the three ManualResetEvents and starts the receive thread, SendDataHolder appends under the
 * buffer's SyncRoot lock and wakes the thread, and EndSend signals that nothing more comes. The
 * thread waits, drains the buffer, optionally clips to ClippingSize and delivers, marshalling onto
 * InvokeControl when asked. It raises OnBegin at its start and OnEnded at its end, and then sets
 * the client-ended event that WaitForReadyDelivered blocks on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms ;
using System.Threading ;

using CALNETEC.Common.Exceptions ;
using CALNETEC.Common.SQL.Universal;

namespace CALNETEC.Common.SQL.Universal
    {
    /// <summary>
    /// Empfangsseite für DataHolder-Pakete (IUniversalDataHolderSink).
    /// Die empfangenen DataHolder werden gepuffert und in einem eigenen Thread
    /// über das Ereignis DataHolderReceived an den Client weitergereicht.
    /// </summary>
    public class UniversalDataHolderSink : MarshalByRefWithLifetimeManagement, IUniversalDataHolderSink, IDisposable
        {
        /// <summary>
        /// Zero or less means no limit; a positive value caps the total number of holders delivered
        /// per run and triggers an abort once reached.
        /// </summary>
        private int            _clippingSize = 0 ;
        private object _tag = null ;
        /// <summary>
        /// Grows only after a DataHolderReceived handler ran without throwing, so holders dropped
        /// for lack of a handler or taken by ReadDataHolders are not counted.
        /// </summary>
        private int _dataHolderHasBeenReadCount = 0 ;
        private bool _abortRequested = false ;
        private bool _aborted = false ;
        private bool _clipped = false ;
        private bool _begun = false ;
        private bool _invokeWithInvokeControl = false ;
        private EngineThread _receiveDataHolderThread ;
        private Control _invokeControl = null ;
        /// <summary>
        /// Signature used to re-enter OnDataHolderReceived through Control.Invoke on the control's
        /// thread.
        /// </summary>
        private delegate void OnDataHolderReceivedDelegate(object[] yReceivedDataHolders) ;

        /// <summary>
        /// Schlüssel der Ereignisse in der Ereignisverwaltung
        /// </summary>
        private object _eventKeyOnEnded = new object() ;
        /// <summary>
        /// Each key is a distinct object instance, so the three events never share an entry in the
        /// EventHandlerList.
        /// </summary>
        private object _eventKeyOnBegin = new object() ;
        private object _eventKeyDataHolderReceived = new object() ;
        /// <summary>
        /// Verwaltung der Ereignisdelegate
        /// Da wir von MarshalByRefObject erben, verwalten wir die Ereignisse selbst.
        /// </summary>
        private System.ComponentModel.EventHandlerList _events = new System.ComponentModel.EventHandlerList() ;

        /// <summary>
        /// Collector derzeit gesammelter Datenpakete
        /// </summary>
        private System.Collections.ArrayList _alBuffer = new System.Collections.ArrayList() ;

        /// <summary>
        /// Anzahl Datensätze, die gesammelt werden sollen, bevor der Empfang ausgelöst wird
        /// </summary>
        private int            _bufferSize = 200 ;

        /// <summary>
        /// PackageSize enthält die Anzahl der DataHolder, die maximal in einem Block übermittelt werden.
        /// Hier wird ein vorläufiger Wert vorgegeben, der überschrieben werden kann.
        /// </summary>
        private int            _packageSize = 200 ;


        /// <summary>
        /// Thread-Steuerung: dieses Event wird gesetzt, wenn ein Thread die gesammelten Daten behandeln soll
        /// </summary>
        private ManualResetEvent _receivingNeeded = new ManualResetEvent(false) ;

        /// <summary>
        /// Thread-Steuerung: dieses Event wird gesetzt, wenn sich die Senderseite beendet hat.
        /// Die Empfangsschleife erkennt daran, dass nichts mehr kommt, und endet.
        /// </summary>
        private ManualResetEvent _serverSideEndedEvent = new ManualResetEvent(false) ;

        /// <summary>
        /// Thread-Steuerung: dieses Event wird gesetzt, wenn der letzte DataHolder wirklich ausgeliefert wurde
        /// </summary>
        private ManualResetEvent _clientSideEndedEvent = new ManualResetEvent(false) ;


        /// <summary>
        /// Serializes handler calls when delivery is not marshalled through InvokeControl.
        /// </summary>
        private object _lockObjectEventThread = new object() ;
        /// <summary>
        /// MinValue means no delivery yet in this run, which keeps the five-minute part of the
        /// safety timeout inactive.
        /// </summary>
        private DateTime _lastDataHolderReceived = DateTime.MinValue ;
        /// <summary>
        /// MaxValue until the receive thread starts, so the safety timeout cannot be due before
        /// that.
        /// </summary>
        private DateTime _sicherheitsAbbruchStart = DateTime.MaxValue ;

        /// <summary>
        /// Default Konstruktor: Buffersize ist 200
        /// </summary>
        public UniversalDataHolderSink()
            {
            // The thread is created but not started; BeginSend starts it, so the sink is idle
            // until a sender begins.
            _receiveDataHolderThread = new EngineThread(new ThreadStart(ThreadedReceiveDataHolders)) ;
            _receiveDataHolderThread.IsBackground = true ;
            _receiveDataHolderThread.Name = "ReceiveDataHolders" ;

            // Sponsoring is started here and closed again in Dispose.
            StartSponsoring() ;
    		}

        /// <summary>
        /// Konstruktor mit Angabe der Buffersize
        /// </summary>
        /// <param name="yBufferSize"></param>
        public UniversalDataHolderSink(int yBufferSize) : this() 
            {
            // Chained after the default constructor, so the thread and sponsoring are already set
            // up when the buffer size is overwritten.
            _bufferSize = yBufferSize ;
            }

        /// <summary>
        /// Empfang beenden
        /// </summary>
        /// <param name="yInDispose"></param>
        protected override void Dispose(bool yInDispose)
            {
            base.Dispose(yInDispose) ;

            CloseSponsoring() ;

            // After this the Raise methods find no handlers, so a delivery still in progress
            // reaches no client code.
            Events.Dispose() ;

            // Clearing the control stops further deliveries from being marshalled onto a UI thread
            // that may be going away.
            _invokeControl = null ;

            // Set before waiting so that the receive loop and its wait both leave at their next 50
            // ms check.
            this._abortRequested = true ;
            if (_receiveDataHolderThread != null)
                {
                try
                    {
                    DateTime zAbortAfter = DateTime.Now.AddSeconds(3) ;
                    // An unstarted thread has nothing to wait for, so the loop is skipped
                    // entirely.
                    while (_receiveDataHolderThread.ThreadState != System.Threading.ThreadState.Unstarted)
                        {
                        // Joins in 50 ms slices; true means the thread has finished.
                        if (_receiveDataHolderThread.Join(50))
                            break ;
                        // Pumps messages so that a handler blocked in Control.Invoke can complete
                        // when Dispose runs on that control's UI thread; joining without pumping
                        // would wait for it forever.
                        System.Windows.Forms.Application.DoEvents() ;
                        if (DateTime.Now > zAbortAfter)
                            {
                            // Thread abbrechen, wenn er nach der Wartezeit noch läuft
                            try
                                {
                                // Abort is started through an asynchronous delegate call, so
                                // Dispose does not block on it.
                                new MethodInvoker(_receiveDataHolderThread.Abort).BeginInvoke(null, null);
                                }
                            catch
                                {
                                }
                            break ;
                            }
                        }
                    }
                catch{}  // Wenn der Thread bereits beendet ist: Fehler ignorieren
                _receiveDataHolderThread = null ;
                }

            // Closed events are set to null, which ClientSideEnded and ServerSideEnded report as
            // ended.
            if (_clientSideEndedEvent != null)
                _clientSideEndedEvent.Close() ;
            _clientSideEndedEvent = null ;

            if (_serverSideEndedEvent != null)
                _serverSideEndedEvent.Close() ;
            _serverSideEndedEvent = null ;

            if (_receivingNeeded != null)
                _receivingNeeded.Close() ;
            _receivingNeeded = null ;
            }

        protected override TimeSpan RenewalInterval()
            {
            // The lease is renewed every minute while sponsoring is active.
            return TimeSpan.FromMinutes(1) ;    // 1 Minute "Lease"
            }

        #region Ereignisverwaltung
        /// <summary>
        /// Empfangsereignis
        /// </summary>
        public event DataHolderReceivedDelegate DataHolderReceived
            {
            add {Events.AddHandler(_eventKeyDataHolderReceived, value);}
            remove {Events.RemoveHandler(_eventKeyDataHolderReceived, value);}
            }

        /// <summary>
        /// Lets CallDataHolderReceivedEvent skip the delivery call when no client subscribed.
        /// </summary>
        protected bool IsHookedDataHolderReceived()
            {
            return Events[_eventKeyDataHolderReceived] != null ;
            }


        private void RaiseDataHolderReceived(UniversalDataHolderSink ySender, object[] yReceivedDataHolder)
            {
            DataHolderReceivedDelegate d = Events[_eventKeyDataHolderReceived] as DataHolderReceivedDelegate;
            if(d != null)
                d(ySender, yReceivedDataHolder) ;
            }


        /// <summary>
        /// Empfang begonnen
        /// </summary>
        public event DataHolderSinkDelegate OnBegin
            {
            add {Events.AddHandler(_eventKeyOnBegin, value);}
            remove {Events.RemoveHandler(_eventKeyOnBegin, value);}
            }

        protected bool IsHookedOnBegin()
            {
            return Events[_eventKeyOnBegin] != null ;
            }

        private void RaiseOnBegin(UniversalDataHolderSink ySender)
            {
            DataHolderSinkDelegate d = Events[_eventKeyOnBegin] as DataHolderSinkDelegate;
            if(d != null)
                d(ySender) ;
            }


        /// <summary>
        /// Empfang beendet
        /// </summary>
        public event DataHolderSinkAbortedDelegate OnEnded
            {
            add {Events.AddHandler(_eventKeyOnEnded, value);}
            remove {Events.RemoveHandler(_eventKeyOnEnded, value);}
            }

        protected bool IsHookedOnEnded()
            {
            return Events[_eventKeyOnEnded] != null ;
            }

        private void RaiseOnEnded(UniversalDataHolderSink ySender, bool yAborted)
            {
            DataHolderSinkAbortedDelegate d = Events[_eventKeyOnEnded] as DataHolderSinkAbortedDelegate;
            if(d != null)
                d(ySender, yAborted) ;
            }

        /// <summary>
        /// Events are kept in a keyed EventHandlerList with explicit add/remove accessors instead
        /// of field-like events.
        /// </summary>
        protected System.ComponentModel.EventHandlerList Events
            {
            get {return _events;}
            }

        #endregion

        /// <summary>
        /// Anzahl der DataHolder, die gesammelt werden, bevor sie per Ereignis ausgeliefert werden.
        /// </summary>
        public int BufferSize
            {
            get { return _bufferSize;}
            // Read by SendDataHolder on every call, so a change affects the next batch.
            set { _bufferSize = value; }
            }

        /// <summary>
        /// Liefert ein Array aller seit dem letzten Aufruf angefallenen DataHolder.
        /// </summary>
        public object[] ReadDataHolders()
        {
            // Competes with the receive thread for the same buffer; holders taken here are neither
            // delivered through the event nor counted. Returns null, not an empty array, when
            // nothing is buffered.
            System.Collections.ArrayList alBuffer = _alBuffer;
            // The count is checked outside the lock only to skip locking on an empty buffer; the
            // copy itself happens under the lock.
            int csBuffer = alBuffer.Count;
            object[] ychegDataHolders = null;
            if (csBuffer > 0)
            {
                lock (alBuffer.SyncRoot)
                {
                    ychegDataHolders = (object[])alBuffer.ToArray(typeof(object));
                    alBuffer.Clear();
                }
            }
            return ychegDataHolders;
        }

        public void AbortFetch()
            {
            // Der Abbruch wird von ThreadedReceiveDataHolders und von der Senderseite abgefragt.
            _abortRequested=true ;
            }

        public object Tag 
            {
            get { return _tag; }
            set { _tag = value; }
            }


        /// <summary>
        /// Read by CallDataHolderReceivedEvent when clipping and exposed to the sender through the
        /// interface.
        /// </summary>
        public int ClippingSize 
            {
            get { return _clippingSize; }
            set { _clippingSize = value; }
            }

        public bool Clipped
            {
            get { return _clipped; }
            }


        public bool ClientSideEnded
            {
            get 
                { 
                if (_clientSideEndedEvent == null)
                    return true ;
                // A 1 ms wait polls the event almost without blocking.
                return _clientSideEndedEvent.WaitOne(1, false) ;
                }
            }

        public bool ServerSideEnded
            {
            get 
                { 
                if (_serverSideEndedEvent == null)
                    return true ;
                return _serverSideEndedEvent.WaitOne(1, false) ;
                }
            }


        public bool InvokeWithInvokeControl
            {
            get {return _invokeWithInvokeControl;}
            set {_invokeWithInvokeControl = value;}
            }


        public Control InvokeControl
            {
            get {return _invokeControl;}
            set {_invokeControl = value;}
            }

        public bool AbortRequested
            {
            get {return _abortRequested;}
            }

        /// <summary>
        /// Liefert die Anzahl der bisher gelesenen DataHolders
        /// </summary>
        public int DataHolderHasBeenReadCount
            {
            get {return _dataHolderHasBeenReadCount;}
            }


        /// <summary>
        /// Body of the receive thread; it runs once per BeginSend, and every exit path raises
        /// OnEnded and sets the client-ended event.
        /// </summary>
        private void ThreadedReceiveDataHolders()
            {
            CallContextHelper.FreeAllKnownDataSlots() ;

            try
                {
                RaiseOnBegin(this) ;

                bool zSignalAbbruch = false ;
                // The 15-minute overall cap is measured from the thread's start, not from
                // BeginSend.
                _sicherheitsAbbruchStart = System.DateTime.Now.AddMinutes(15) ;

                while (!zSignalAbbruch)
                    {
                    // Returns on a wake signal, an abort request or a due safety timeout,
                    // whichever comes first.
                    WaitForReceivingNeededOrAborted() ;

                    // After an abort nothing more is delivered; the loop just ends.
                    if (!_abortRequested)
                        CallDataHolderReceivedEvent() ;
                    else
                        zSignalAbbruch = true ;

                    // realer Abbruch, wenn keine Daten mehr auflaufen
                    if (_serverSideEndedEvent == null || _serverSideEndedEvent.WaitOne(1, false))
                        zSignalAbbruch = true ;

                    // Zusätzlicher Sicherheitsabbruch: wenn nach einer stattgefundenen Weitergabe 5 Minuten lang keine weiteren
                    // Daten gesendet werden oder insgesamt 15 Minuten vergangen sind.
                    //  Hintergrund: stirbt die Serverseite während des Gesamtablaufs weg, würde der Client
                    //  sonst für immer auf weitere Daten warten.
                    if (SicherheitsAbbruchFaellig)
                        break ;
                    }

                // A last drain picks up holders that arrived after the final delivery in the loop,
                // for example a batch smaller than BufferSize followed by EndSend.
                if (!_abortRequested)
                    CallDataHolderReceivedEvent() ;

                // OnEnded reports true only when an abort was requested, which includes clipping.
                if (_abortRequested)
                    _aborted = true ;

                // The events are released here; BeginSend recreates them when they are null.
                if (_receivingNeeded != null)
                    _receivingNeeded.Close() ;
                _receivingNeeded = null ;
                if (_serverSideEndedEvent != null)
                    _serverSideEndedEvent.Close() ;
                _serverSideEndedEvent = null ;
                }

            catch (Exception e)
                {
                DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(e)) ;
                }

            finally
                {
                try
                    {
                    // Raised in finally so that subscribers learn of the end even after an
                    // exception; a failing handler is logged and does not stop the client-ended
                    // event from being set.
                    RaiseOnEnded(this, _aborted);
                    }

                catch (Exception e)
                    {
                    DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(e)) ;
                    }

                // Releases WaitForReadyDelivered, which the server-side wrapper uses to wait until
                // everything has been handed to the client.
                if (_clientSideEndedEvent != null)
                    _clientSideEndedEvent.Set() ;
                }
            }


        private void WaitForReceivingNeededOrAborted()
            {
            // A null event counts as signalled, so the wait ends at once once the events have been
            // released.
            bool zManuallyReset = (_receivingNeeded == null) || _receivingNeeded.WaitOne(50, true) ;

            bool zFertig = zManuallyReset ;
            while (!zFertig)
                {
                zFertig = (_receivingNeeded == null) || _receivingNeeded.WaitOne(50, true) ;
                if (zFertig)
                    {
                    if (_receivingNeeded == null)
                        break ;
                    
                    // Resetting re-arms the event so that the next wait blocks until
                    // SendDataHolder or EndSend sets it again.
                    _receivingNeeded.Reset() ;
                    return ;
                    }

                // Checked every 50 ms, so an abort ends the wait within about that time.
                if (_abortRequested)
                    break ;

                // Leave the wait when the safety timeout of the receive loop is due, so it is checked there.
                if (SicherheitsAbbruchFaellig)
                    break ;
                }
            }

        /// <summary>
        /// The receive loop's safety condition: && binds tighter than ||, so it is due 5 minutes
        /// after the last delivery (only once one happened) or at the loop's start plus 15 minutes.
        /// </summary>
        private bool SicherheitsAbbruchFaellig
            {
            get
                {
                // Example: loop started 9:00 with no delivery yet, due only after 9:15; last
                // delivery at 9:02, already due after 9:07.
                return (_lastDataHolderReceived > DateTime.MinValue) && (System.DateTime.Now > _lastDataHolderReceived.AddMinutes(5)) || (System.DateTime.Now > _sicherheitsAbbruchStart) ;
                }
            }


        /// <summary>
        /// Drains the buffer under its lock, applying the clipping limit, and delivers outside the
        /// lock so that senders can keep appending meanwhile.
        /// </summary>
        private void CallDataHolderReceivedEvent()
            {
            System.Collections.ArrayList alBuffer = _alBuffer;
            bool zMaxLeseAnzahlErreicht = false ;

            object[] zReceivedDataHolderArray = null ;

            lock (alBuffer.SyncRoot)
                {
                if (_clippingSize > 0)
                    {
                    // Example: ClippingSize 500 with 400 already delivered and 150 buffered needs
                    // 100, fewer than 150, so only the first 100 are copied and the run is marked
                    // clipped; with 80 buffered, all 80 are taken.
                    int zNochBenoetigteAnzahl = _clippingSize - _dataHolderHasBeenReadCount;
                    if (zNochBenoetigteAnzahl >= alBuffer.Count)
                        {
                        zReceivedDataHolderArray = (object[]) alBuffer.ToArray(typeof(object));
                        alBuffer.Clear();
                        }
                    else
                        {
                        zReceivedDataHolderArray = new object[zNochBenoetigteAnzahl];
                        alBuffer.CopyTo(0, zReceivedDataHolderArray, 0, zNochBenoetigteAnzahl) ;
                        _clipped = true;
                        zMaxLeseAnzahlErreicht = true ;
                        }
                    }
                else
                    {
                    zReceivedDataHolderArray = (object[]) alBuffer.ToArray(typeof(object));
                    alBuffer.Clear();
                    }
                }		

            // An empty drain neither raises the event nor refreshes the timestamp, so idle
            // wake-ups do not postpone the five-minute timeout.
            if (zReceivedDataHolderArray.Length > 0)
                {
                _lastDataHolderReceived = DateTime.Now ;
                // Without a subscriber the drained holders are discarded, because the buffer was
                // already cleared above.
                if (IsHookedDataHolderReceived())
                    OnDataHolderReceived(zReceivedDataHolderArray) ;
                }

            // Ends the receive loop on its next pass and lets the sender see the abort through
            // GetAbortRequested.
            if (zMaxLeseAnzahlErreicht)
                AbortFetch() ;
            }

        protected void OnDataHolderReceived(object[] yReceivedDataHolders)
            {
            try
                {
                bool zDoInvoke = _invokeWithInvokeControl && _invokeControl != null ;
                // Marshals only when a handle exists and the caller is on another thread; the
                // re-entered call on the control's thread then finds InvokeRequired false and
                // raises the event directly.
                if (zDoInvoke && (_invokeControl.InvokeRequired && _invokeControl.IsHandleCreated))
                    {
                    try
                        {
                        // A control being disposed is skipped, and its holders are neither
                        // delivered nor counted.
                        if (! (_invokeControl.IsDisposed || _invokeControl.Disposing))
                            _invokeControl.Invoke(new OnDataHolderReceivedDelegate(OnDataHolderReceived), new object[]{yReceivedDataHolders}) ;
                        }
                    catch (Exception e)
                        {
                        string zControlName = "<unbekannt>" ;
                        try
                            {
                            zControlName = _invokeControl.Name ;
                            }
                        catch
                            {}
                        DebugLogE.WriteLine("Fehler bei OnDataHolderReceived, InvokeControl {0}:\r\n{1}", zControlName, new ExceptionInfo(e)) ;
                        }
                        
                    // The invoked call already raised the event and updated the count on the
                    // control's thread.
                    return ;
                    }

                // Handlers on the receive thread are serialized by this lock; calls already on the
                // control's thread rely on that thread instead.
                if (!zDoInvoke) System.Threading.Monitor.Enter(_lockObjectEventThread) ;
                try
                    {
                    try
                        {
                        RaiseDataHolderReceived(this, yReceivedDataHolders) ;
                        // Runs only when the handler returned normally; an exception skips the
                        // count and is only logged.
                        _dataHolderHasBeenReadCount += yReceivedDataHolders.Length ;
                        }
                    catch (Exception e)
                        {
                        DebugLogE.WriteLine("Fehler beim Behandeln des DataHolderReceived-Events:\r\n" + new ExceptionInfo(e).ToString()) ;
                        }
                    }
                finally
                    {
                    if (!zDoInvoke) System.Threading.Monitor.Exit(_lockObjectEventThread) ;
                    }
                }
            catch (Exception e)
                {
                string zControlName = "<unbekannt>" ;
                try
                    {
                    if (_invokeControl != null)
                        zControlName = _invokeControl.Name ;
                    else
                        zControlName = "<kein InvokeControl>" ;
                    }
                catch
                    {}
                DebugLogE.WriteLine("Fehler bei OnDataHolderReceived, InvokeControl {0}:\r\n{1}", zControlName, new ExceptionInfo(e)) ;
                }
            }

        void IUniversalDataHolderSink.BeginSend()
            {
            // Resetting under the buffer lock keeps a concurrent SendDataHolder from appending
            // into a half-reset state.
            lock (_alBuffer.SyncRoot)
                {
                _aborted = false ;
               _alBuffer.Clear() ;
                _dataHolderHasBeenReadCount = 0 ;
                // A new run starts without a delivery, so an earlier run's last delivery does not end it at once.
                _lastDataHolderReceived = DateTime.MinValue ;
                }

            // The receive thread closes and clears these events when it ends, so a repeated run
            // must recreate them.
            if (_receivingNeeded == null)
                _receivingNeeded = new ManualResetEvent(false) ;
            _receivingNeeded.Reset() ;
            if (_serverSideEndedEvent == null)
                _serverSideEndedEvent = new ManualResetEvent(false) ;
            _serverSideEndedEvent.Reset() ;

            _begun = false ;
            if (_clientSideEndedEvent == null)
                _clientSideEndedEvent = new ManualResetEvent(false) ;
            _clientSideEndedEvent.Reset() ;    // Warte immer auf Transport des zuletzt gesendeten Pakets zum Client
            // A thread can be started only once, so any thread that already ran is replaced by a
            // fresh one.
            if (_receiveDataHolderThread.ThreadState != System.Threading.ThreadState.Unstarted)
                {
                _receiveDataHolderThread = new EngineThread(new ThreadStart(ThreadedReceiveDataHolders)) ;
                _receiveDataHolderThread.IsBackground = true ;
                _receiveDataHolderThread.Name = "ReceiveDataHolders" ;
                }
            _receiveDataHolderThread.Start() ;

            // Set only after the thread started; until then WaitForReadyDelivered returns false
            // without waiting.
            _begun = true ;
            }


        void IUniversalDataHolderSink.SendDataHolder(object[] yDataHolders)
            {
            ExceptionListener zEL = null ;
            try
                {
                lock (_alBuffer.SyncRoot)
                    {
                    _alBuffer.AddRange(yDataHolders) ;
                    }
                // Strictly greater: with BufferSize 200, a first batch of 200 does not wake the
                // thread, and a second batch bringing 400 does.
                if ((_alBuffer.Count > _bufferSize) && (_receivingNeeded != null))
                    _receivingNeeded.Set() ;
                }

            catch (Exception e)
                {
                // Failures are logged here instead of being thrown back to the sending side.
                zEL = new ExceptionListener("SendDataHolder") ;
                zEL.AddExceptionInfo(new ExceptionInfo(e)) ;
                }

            finally
                {
                if (zEL != null)
                    zEL.DebugLogIfCatchedExceptions() ;
                }
            }


        /// <summary>
        /// Sets both events: the receive loop wakes, delivers what is buffered, then sees the
        /// server-ended signal and finishes.
        /// </summary>
        void IUniversalDataHolderSink.EndSend()
            {
            if (_receivingNeeded != null)
                _receivingNeeded.Set() ;
            if (_serverSideEndedEvent != null)
                _serverSideEndedEvent.Set() ;
            }


        /// <summary>
        /// Polled by the sending side after each batch so that it can stop producing.
        /// </summary>
        bool IUniversalDataHolderSink.GetAbortRequested()
            {
            return _abortRequested ;
            }

        int IUniversalDataHolderSink.ClippingSize
            {
            get {return _clippingSize;}
            }


        /// <summary>
        /// Lets the sender mark the run as clipped when it cut the data itself.
        /// </summary>
        void IUniversalDataHolderSink.SetClipped()
            {
            _clipped = true;
            }


        public bool WaitForReadyDelivered()
            {
            return WaitForReadyDelivered(TimeSpan.Zero) ;
            }


        /// <summary>
        /// Returns true once the receive thread has finished delivering, false on timeout or when
        /// no run has begun.
        /// </summary>
        public bool WaitForReadyDelivered(TimeSpan yTimeOut)
            {
            if (!_begun)
                return false ;

            bool zWaiting = false ;
            // TimeSpan.Zero means waiting without a limit.
            if (yTimeOut == TimeSpan.Zero)
                zWaiting = (_clientSideEndedEvent == null || _clientSideEndedEvent.WaitOne()) ;
            else
                zWaiting = (_clientSideEndedEvent == null || _clientSideEndedEvent.WaitOne(yTimeOut, false)) ;
            // Once released, the event is closed and set to null, so later calls return true
            // immediately.
            if (zWaiting)
                {
                if (_clientSideEndedEvent != null)
                    // Ressourcen freigeben
                    _clientSideEndedEvent.Close() ;
                _clientSideEndedEvent = null ;
                }

            return zWaiting ;
            }

        /// <summary>
        /// The server-side wrapper reads this once as the maximum number of holders it sends per
        /// block.
        /// </summary>
        public int PackageSize
            { 
            get { return _packageSize; }
            set { _packageSize = value; }
            }

        }
    }
