using System;
using System.Collections;
using System.Collections.Generic;
using System.Data ;
using System.Threading ;

using CALNETEC.Common.SQL;

namespace CALNETEC.Common.SQL.Universal
    {
    /// <summary>
    /// Der ServerSideWrapper sammelt die DataHolder auf der Serverseite und reicht sie paketweise (PackageSize)
    /// an den IUniversalDataHolderSink weiter. Optional wird dabei eine Transaktion geführt.
    ///
    /// Registrierte Monitore werden über Beginn und Ende des Sendevorgangs informiert.
    /// </summary>
    /// 
    public class UniversalDataHolderSinkServerSideWrapper : IDisposable
    {
        /// <summary>
        /// Shared by all wrappers of the process and locked on itself.
        /// </summary>
        private static List<IDataHolderSinkServerSideWrapperMonitor> _monitors = new List<IDataHolderSinkServerSideWrapperMonitor>();

        private IUniversalDataHolderSink _dataHolderSink;
        private bool                 _abortRequest;

        private TransactionManager _tman;
        private TransactionProvider _transactionProvider;
        private bool _goodSend;
        private bool _sendEnded;
        private IDisposable _tpDontReuseSection;

        /// <summary>
        /// Der Server kann dem Client mitteilen, welche Art DataHolder gesendet wird.
        /// </summary>
        private string              _anyDataHolderTypeName;
        private string              _anyDataHolderTypeNameSpace;

        /// <summary>
        /// Anzahl der seit Beginn des Sendevorganges an die Sinkseite weitergeleiteten DataHolder
        /// </summary>
        private long _recordCountSent;

        #region Monitor-Threadfunktionalität

        /// <summary>
        /// Anmeldung einer statischen Überwachung.
        /// Damit kann die Kommunikation der Wrapper überwacht werden.
        /// </summary>
        /// <param name="yMonitor"></param>
        public static void RegisterMonitor(IDataHolderSinkServerSideWrapperMonitor yMonitor)
        {
            lock (_monitors)
            {
                if (!_monitors.Contains(yMonitor))
                {
                    _monitors.Add(yMonitor);
                }
            }
        }


        public static bool UnregisterMonitor(IDataHolderSinkServerSideWrapperMonitor yMonitor)
        {
            lock (_monitors)
            {
                if (_monitors.Contains(yMonitor))
                {
                    _monitors.Remove(yMonitor);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Monitors are called on a snapshot outside the lock, so a monitor may register or
        /// unregister from its callback. An exception from a monitor reaches the caller of
        /// BeginSend or EndSend.
        /// </summary>
        private static void HandleMonitorAction(Action<IDataHolderSinkServerSideWrapperMonitor> yAction)
        {
            IDataHolderSinkServerSideWrapperMonitor[] zMonitorArray;
            lock (_monitors)
            {
                zMonitorArray = _monitors.ToArray();
            }
            foreach (IDataHolderSinkServerSideWrapperMonitor zMonitor in zMonitorArray)
            {
                yAction(zMonitor);
            }
        }

        internal static void HandleBeginSend(UniversalDataHolderSinkServerSideWrapper yWrapper)
        {
            HandleMonitorAction(m => m.HandleBeginSend(yWrapper));
        }

        internal static void HandleEndSend(UniversalDataHolderSinkServerSideWrapper yWrapper, bool yGoodSend, long yRecordCountSent)
        {
            HandleMonitorAction(m => m.HandleEndSend(yWrapper, yGoodSend, yRecordCountSent));
        }

        #endregion


        /// <summary>
        /// PackageSize enthält die Anzahl der DataHolder, die maximal in einem Block übermittelt werden dürfen.
        /// Der Wert wird beim ersten Zugriff vom DataHolderSink übernommen.
        /// </summary>
        private int _packageSize = -1;

        /// <summary>
        /// Name des Senders, ermöglicht Besonderheiten im Sender zu behandeln.
        /// </summary>
        private string _name = "";
        /// <summary>
        /// Collector derzeit gesammelter Datenpakete
        /// </summary>
        private ArrayList _alBuffer = new ArrayList();
        private string _alias = "";
        /// <summary>
        /// Isolationsstufe der Transaktion
        /// </summary>
        private IsolationLevel _isolationLevel = System.Data.IsolationLevel.ReadUncommitted;

        /// <summary>
        /// Zusätzlich zum Sink wird der Name des Senders übergeben (hilfreich vor allem, wenn mehrere
        /// Sender im Spiel sind und unterschieden werden soll, von wem der Datenstrom kommt).
        /// </summary>
        /// <param name="yName"></param>
        /// <param name="yDataHolderSink"></param>
        public UniversalDataHolderSinkServerSideWrapper(string yName, IUniversalDataHolderSink yDataHolderSink)
        {
            _name = yName;
            _dataHolderSink = yDataHolderSink;
        }
        /// <summary>
        /// Zusätzlich zum Sink wird der Name des Senders übergeben (hilfreich vor allem, wenn mehrere
        /// Sender im Spiel sind und unterschieden werden soll, von wem der Datenstrom kommt).
        /// </summary>
        /// <param name="yName"></param>
        /// <param name="yDataHolderSink"></param>
        /// <param name="yTMan"></param>
        public UniversalDataHolderSinkServerSideWrapper(string yName, IUniversalDataHolderSink yDataHolderSink, TransactionManager yTMan)
            : this(yName, yDataHolderSink)
        {
            _tman = yTMan;
        }
        /// <summary>
        /// Zusätzlich zum Sink wird der Name des Senders übergeben (hilfreich vor allem, wenn mehrere
        /// Sender im Spiel sind und unterschieden werden soll, von wem der Datenstrom kommt).
        /// </summary>
        /// <param name="yName"></param>
        /// <param name="yDataHolderSink"></param>
        /// <param name="yTMan"></param>
        /// <param name="yDataAlias"></param>
        public UniversalDataHolderSinkServerSideWrapper(string yName, IUniversalDataHolderSink yDataHolderSink, TransactionManager yTMan, string yDataAlias)
            : this(yName, yDataHolderSink, yTMan)
        {
            _alias = yDataAlias;
        }

        /// <summary>
        /// The finalizer ends the send with GoodSend, which is false unless set, so an abandoned
        /// wrapper rolls back and does not wait. Dispose does not suppress finalization, so the
        /// finalizer runs afterwards as well and relies on the repeat guard in EndSend.
        /// </summary>
        ~UniversalDataHolderSinkServerSideWrapper()
        {
            Dispose(false);   // Sinkschnittstelle abschließen, wenn der Destruktor dieses Objektes ausgelöst wird. 
        }

        protected virtual void Dispose(bool yInDispose)
            {
            try
                {
                EndSend(this.GoodSend);
                }
            catch{}
            }

        /// <summary>
        /// Managed Ressourcen freigeben mittels Dispose-Methode.
        /// </summary>
        public void Dispose()
            {
            Dispose(true);
            }


        public string Alias
        {
            get { return _alias; }
            set { _alias = value; }
        }

        public int PackageSize
            {
            get
                {
                // Fetched lazily from the sink on first use. Without a sink it stays -1, so every
                // added record reaches the threshold and DoSend runs at once.
                if ((_packageSize < 0) && (_dataHolderSink != null))
                    // erst hier initialisiert, erst dann ist der unterliegende Server erreichbar und bereit
                    _packageSize = _dataHolderSink.PackageSize ;

                return _packageSize;
                }
            }


        public bool AbortRequested
            {
            get { return _abortRequest; }
            }


        public TransactionProvider TransactionProvider
            {
            get {return _transactionProvider ;}
            }


        public System.Data.IsolationLevel IsolationLevel
            {
            get { return _isolationLevel; }
            set { _isolationLevel = value; }
            }

        public bool GoodSend
            {
            get { return _goodSend; }
            set { _goodSend = value; }
            }

        /// <summary>
        /// AnyDataHolderTypeName gibt den Namen des ersten DataHolder-Typs an, der in den DataHolderSink-Wrapper gereicht wurde.
        /// </summary>
        /// <returns></returns>
        public string AnyDataHolderTypeName
            {get{return _anyDataHolderTypeName;}}


        /// <summary>
        /// AnyDataHolderTypeNameSpace gibt die NameSpace-Information des ersten DataHolder-Typs an,
        /// der in den DataHolderSink-Wrapper gereicht wurde.
        /// </summary>
        /// <returns></returns>
        public string AnyDataHolderTypeNameSpace
            {
            get{return _anyDataHolderTypeNameSpace;}
            }

        public long RecordCountSent => Interlocked.Read(ref _recordCountSent);

        public void BeginSend()
            {
            // Counts per send run.
            Interlocked.Exchange(ref _recordCountSent, 0);

            if (_tman != null)
                {
                // The provider is created once per send and nulled by EndSend.
                if (_transactionProvider == null)
                    _transactionProvider = _tman.GetTransactionProviderWithDescription(this.IsolationLevel, Alias, "UniversalDataHolderSinkServerSideWrapper" + _name) ;
                // Without a transaction the method returns before the sink is started and before
                // monitors get a begin notice.
                if (_transactionProvider.Transaction == null)
                    // ohne Transaktion nicht weitermachen
                    return ;

                // The section is disposed in EndSend before commit or rollback.
                if (_transactionProvider != null)
                    // Transaction-Provider für die Dauer des Sendens nicht wiederverwenden lassen
                    _tpDontReuseSection = _transactionProvider.PushPopDontReUseSection() ;
                }

            if (_dataHolderSink != null)
                {
                _dataHolderSink.BeginSend() ;
                _abortRequest = _dataHolderSink.GetAbortRequested() ;
                }

            HandleBeginSend(this);
            }

        /// <summary>
        /// EndSend wird nach dem letzten von diesem Wrapper durchgereichten DataHolder aufgerufen.
        /// </summary>
        /// <param name="yGoodSend">
        /// true, wenn das Senden fehlerfrei war: dann wird die Transaktion bestätigt (sofern kein Abbruch angefordert wurde)
        /// und auf die Auslieferung an den Client gewartet.
        /// </param>
        public void EndSend(bool yGoodSend)
            {
            // The last partial package is sent before commit or rollback, so it is still part of
            // the transaction.
            try
                {
                if (_alBuffer.Count > 0)
                    DoSend() ;
                }
            catch
                {
                // Ein fehlgeschlagenes letztes Paket beendet den Sendevorgang ohne Bestätigung.
                EndSend(false) ;
                throw ;
                }

            try
                {
                if (_tman != null && _transactionProvider != null)
                    {
                    if (_tpDontReuseSection != null)
                        _tpDontReuseSection.Dispose() ;
                    _tpDontReuseSection = null ;

                    // Commits only for a good send without an abort request. A client that reached
                    // ClippingSize requests an abort, so a clipped read rolls back.
                    _tman.IfTrueCommitElseRollback(_transactionProvider, yGoodSend && !this.AbortRequested) ;
                    _transactionProvider = null ;
                    }
                }
            finally
                {
                // Sink EndSend, the wait and the monitor notice run once, even when Dispose or the
                // finalizer call EndSend again. The emptied buffer and the nulled provider make
                // the rest of a repeated call do nothing.
                if (!_sendEnded)
                    {
                    if (_dataHolderSink != null)
                        _dataHolderSink.EndSend() ;

                    _sendEnded = true ;

                    // Only a good send waits. The wait polls in one-second steps with no overall
                    // limit and ends when the sink's receive thread sets its client-ended signal.
                    if (yGoodSend)
                        // warten, bis alle DataHolder von der Senke abgenommen sind
                        WaitForReadyDelivered() ;

                    // Nulled after the wait, so later DoSend calls and waits skip the sink.
                    _dataHolderSink = null ;

                    HandleEndSend(this, yGoodSend, Interlocked.Read(ref _recordCountSent));
                    }
                }
            }

        /// <summary>
        /// AddDataHolder stellt die zentrale Schnittstelle des DataHolderSinkServerSideWrapper dar.
        /// Jeder durchzureichende DataHolder wird über diese Schnittstelle an den inneren Sink durchgereicht.
        /// </summary>
        /// <param name="yDataHolder"></param>
        public void AddDataHolder(object yDataHolder)
            {
            lock (_alBuffer)
                {
                _alBuffer.Add(yDataHolder) ;
                EnsureDataHolderTypeInfos(yDataHolder) ;
                // Uses >=, so with PackageSize 200 the 200th record sends exactly 200. The sink,
                // by contrast, wakes its receiver only above its BufferSize.
                if (_alBuffer.Count >= this.PackageSize)
                    DoSend() ;
                }
            }


        private void EnsureDataHolderTypeInfos(object yDataHolder)
            {
            // Only the first non-null record sets the type infos; SetAnyDataHolderTypeInfos can
            // overwrite them.
            if (yDataHolder != null && _anyDataHolderTypeName == null)
                SetAnyDataHolderTypeInfos(yDataHolder);
            }

        public void SetAnyDataHolderTypeInfos(object yDataHolder)
            {
            if (yDataHolder != null)
                {
                Type zDataHolderType = yDataHolder.GetType();
                _anyDataHolderTypeName = zDataHolderType.Name;
                _anyDataHolderTypeNameSpace = zDataHolderType.Namespace;
                }
            }


        private void DoSend()
            {
            // Monitor locks are reentrant, so calling this from AddDataHolder, which already holds
            // the lock, does not block.
            lock (_alBuffer)
                {
                if (_alBuffer.Count > 0)
                    {
                    // The buffer is copied and cleared before the remote call. Records of a
                    // failing send are therefore not sent again, and the exception reaches the
                    // caller.
                    object[] zestDataHolderArray= (object[]) _alBuffer.ToArray(typeof(object)) ;
                    _alBuffer.Clear() ;

                    if (_dataHolderSink != null)
                        {
                        _dataHolderSink.SendDataHolder(zestDataHolderArray) ;
                        if (zestDataHolderArray != null)
                            Interlocked.Add(ref _recordCountSent, zestDataHolderArray.Length) ;

                        // The client's abort request is picked up after each package; EndSend
                        // reads it for the commit decision.
                        _abortRequest = _dataHolderSink.GetAbortRequested() ;
                        }
                    }
                }
            }

        /// <summary>
        /// Wartet, bis der Sink alle DataHolder an den Client ausgeliefert hat.
        /// Geprüft wird in Intervallen von einer Sekunde.
        /// </summary>
        private void WaitForReadyDelivered()
            {
            // Each pass waits up to one second. The loop ends when delivery is reported or the
            // sink is gone.
            do
                {
                }
            while (_dataHolderSink != null && !_dataHolderSink.WaitForReadyDelivered(TimeSpan.FromMilliseconds(1000))) ;
            }
        }
    }
