using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Remoting.Lifetime;

namespace CALNETEC.Common
{
    /// <summary>
    /// Für das Beispiel muss jetzt eliglich noch _streamSerializedContent[edContentType.TIF]
    /// von Typ MemoryStreamSerializable sein.
    /// 
    /// Remoting mit Marshalby dann wie gehabt für die remote Seite
    /// 
    /// Remoting mit Serialization drüberheben jetzt wie folgt:
    /// Im Feld steht nur MemoryStreamSerializable ohne holder
    /// Beim Sender dann:
    /// messageCall.Properties.Add("stream-response"    , _streamSerializedContent[edContentType.TIF]);
    /// Beim Empfänger (auch bei Result):
    /// _streamSerializedContent[edContentType.TIF] = (MemoryStreamSerializable) oMessage.Properties ["stream-response"];
    /// 
    /// </summary>

    #region Basisklasse

    [Serializable]
    public class MemoryStreamSerializableBase : MemoryStream , ISponsor , IDisposable
    {
        /// <summary>
        /// Starts false: until StartSponsorings is called this sponsor renews nothing and the lease
        /// lapses once calls stop.
        /// </summary>
        private Boolean _alive = false;

        private Boolean _closed = false;
        
        #region Konstruktoren / Destruktoren

        ///<summary>
        /// (Ko)Nstruktor
        ///</summary>
        public MemoryStreamSerializableBase () : base () {}

        ///<summary>
        /// Destructor
        ///</summary>
        ~MemoryStreamSerializableBase () {
            this.Dispose (false);
        }

        ///<summary>
        /// (Ko)Nstruktor indem dem MemoryStream bereits einen bestimmten Datenblock mitgegeben
        /// wird der als Anfang des MemoryStreams dient. Der Pointer wird dabei auf den Anfang gesetzt.
        ///</summary>
        public MemoryStreamSerializableBase (Byte [] buffer) : base (buffer) {}
        #endregion


        /// <summary>
        /// Gibt an, ob der Stream bereits geschlossen wurde.
        /// </summary>
        public virtual Boolean IsClosed {
            get {
                return _closed;
            }
        }


        /// <summary>
        /// Schreibt den Inhalt des eigenen Streams in den übergebenen Stream.
        /// </summary>
        public void WriteToStream (System.IO.Stream yStream) {
            StreamHelper.WriteStreamToStream (this , yStream);
        }

        /// <summary>
        /// Schreibt den gesamten Stream in eine Datei entsprechenden Namens die im gezeigten Verzeichnis erstellt
        /// wird beziehunsgweise überschrieben wird falls bereits vohanden.
        /// </summary>
        public void WriteToFile (String yFilePath) {
            // File.Create overwrites an existing file. If writing fails, the file is still closed
            // but keeps what was written so far.
            FileStream fsDestinationFile = File.Create (yFilePath);

            try {
                this.WriteToStream (fsDestinationFile);
            } finally {
                fsDestinationFile.Close ();
            }
        }

        /// <summary>
        /// Bildet den eigenen Stream vollständig mit der Quelldatei nach. Der eigenene Stream wird also
        /// initial gelöscht!.
        /// </summary>
        public void ReadFromStream (System.IO.Stream yStream) {
            // Truncates this stream and copies the source from its start, so earlier content is
            // fully replaced.
            StreamHelper.Rewind (this);
            this.SetLength (0);
            StreamHelper.Rewind (yStream);
            StreamHelper.WriteStreamToStream (yStream , this);
        }

        /// <summary>
        /// Bildet den eigenen Stream mit der Quelldatei nach. Der eigenene Stream wird also
        /// initial gelöscht!
        /// </summary>
        public void ReadFromFile (String yFilePath) {
            // File.OpenRead throws if the file is missing; this stream is then left unchanged.
            FileStream fsSourceFile = File.OpenRead (yFilePath);

            try {
                this.ReadFromStream (fsSourceFile);
            } finally {
                fsSourceFile.Close ();
            }
        }

        #region ISponsor Members

        /// <summary>
        /// Gibt an, ob der MemoryStream bei diesem Objekt noch benötigt wird und
        /// vom Lifetimemanagement nicht vorzeitig beendet werden darf.
        /// </summary>
        public Boolean LifeTimeManagementAlive {
            get {
                return _alive;
            }
            set {
                _alive = value;
            }
        }

        /// <summary>
        /// Standard für LifeTimeManagement konfigurieren (wird vom System aufgerufen um
        /// Lifetime Parameter zu konfigurieren.
        /// </summary>
        public override object InitializeLifetimeService () {
            ILease lease = base.InitializeLifetimeService () as ILease;

            // Lease properties can only be changed while the lease is still Initial; later they
            // throw. Each call extends the lease to at least one minute, and when it runs out
            // Renewal is asked for more.
            if (lease != null && lease.CurrentState == LeaseState.Initial) {
                lease.InitialLeaseTime = TimeSpan.FromMinutes (1);
                lease.RenewOnCallTime = TimeSpan.FromMinutes (1);
                lease.SponsorshipTimeout = TimeSpan.FromMinutes (1);
                // The stream sponsors its own lease, so its remote lifetime is governed by _alive.
                lease.Register (this);
            }

            return lease;
        }


        public virtual void CloseSponsorings () {
            _alive = false;
        }

        public virtual void StartSponsorings () {
            _alive = true;
        }

        /// <summary>
        /// Gibt an, ob das Sponsoring noch aktiv ist
        /// </summary>
        public virtual Boolean SponsoringAlive {
            get {
                return _alive;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Durch hleper Aufruf erfolgt das LifetimeManagement
        /// </summary>
        protected override void Dispose (bool disposing) {
            // The MemoryStream closes first, then sponsoring stops so the lease can lapse.
            base.Dispose (disposing);
            if (LifeTimeManagementAlive) CloseSponsorings ();
            _closed = true;
        }

        #endregion

        TimeSpan ISponsor.Renewal (ILease lease) {
            // 30 s per renewal while alive; Zero grants nothing, so the lease expires and the
            // remoted stream is disconnected.
            if (_alive) return TimeSpan.FromSeconds (30.0);
            else return TimeSpan.Zero;
        }
    }
    #endregion

    #region Serializable Stream, der nicht fähig ist Remoting aufzustellen

    /// <summary>
    /// (Veraltet) Map From Stream to Serialized Stream
    /// </summary>
    [Serializable]
    [Obsolete ("Bitte anstatt dessen MemoryStreamMarshalByRef oder TransferStreamHolder verwenden!")]
    public sealed class MemoryStreamSerializable : MemoryStreamSerializableBase {
        ///<summary>
        /// (Ko)Nstruktor
        ///</summary>
        public MemoryStreamSerializable () : base () {}
    }
    #endregion

    #region MarshalByRef fähiger Stream

    /// <summary>
    /// Map From Stream to MarshalByRef Stream
    /// </summary>
    [Serializable]
    public sealed class MemoryStreamMarshalByRef : MemoryStreamSerializableBase {
        ///<summary>
        /// (Ko)Nstruktor
        ///</summary>
        public MemoryStreamMarshalByRef () : base () {}
    }
    #endregion

    #region Holder für Serializable Stream zur Serialisierung in Remoting / Delegates

    /// <summary>
    /// MemoryStreamSerializableHolder
    /// </summary>
    [Serializable]
    [Obsolete ("Probleme mit Speicherverbrauch, anstatt dessen TransferStreamHolder verwenden!")]
    public sealed class MemoryStreamSerializableHolder : ISerializable , IDisposable {
        
        /// <summary>
        /// Not written by the formatter; GetObjectData and the deserialization constructor handle
        /// it.
        /// </summary>
        [NonSerialized]
        private MemoryStreamSerializable _memoryStreamBase = null;

        #region Konstruktoren / Destruktoren
        ///<summary>
        /// (Ko)Nstruktor
        ///</summary>
        public MemoryStreamSerializableHolder () : base () {}

        ///<summary>
        /// Destructor
        ///</summary>
        ~MemoryStreamSerializableHolder () {
            this.Dispose (false);
        }

        // Deserialization
        private MemoryStreamSerializableHolder (SerializationInfo info , StreamingContext context) {
            MemoryStreamSerializable memoryStream = null;

            // Stays true if the flag entry is missing, so the holder is then left without a
            // stream.
            Boolean memoryStreamIsNull = true;

            Byte [] data = null;

            long position = 0;

            foreach (SerializationEntry sEntry in info) {
                if (sEntry.Name == "_memoryStreamIsNull") {
                    memoryStreamIsNull = (Boolean) sEntry.Value;
                } 
                else if (sEntry.Name == "_position") {
                    position = (long) sEntry.Value;
                } 
                else if (sEntry.Name == "_data") {
                    data = (Byte []) sEntry.Value;
                } 
                else if (sEntry.Name == "_mbrStream") {
                    memoryStream = (MemoryStreamSerializable) sEntry.Value;
                }
            }
            // The received stream is copied into a new local one, rewound, then released from
            // sponsoring so its lease can lapse; the holder never keeps the received object.
            if (!memoryStreamIsNull) {
                if (memoryStream != null) {
                    _memoryStreamBase = new MemoryStreamSerializable ();
                    StreamHelper.WriteStreamToStream (memoryStream , _memoryStreamBase);
                    StreamHelper.Rewind (_memoryStreamBase);
                    memoryStream.CloseSponsorings ();
                } else {
                    _memoryStreamBase = new MemoryStreamSerializable ();
                    // Raw data path: the bytes are written, then the sender's position is
                    // restored. With neither data nor a stream, an empty stream results.
                    if (data != null) {
                        _memoryStreamBase.Write (data , 0 , data.Length);
                        _memoryStreamBase.Position = position;
                    }
                }
            } else _memoryStreamBase = null;
        }

        // Serialization
        void ISerializable.GetObjectData (SerializationInfo info , StreamingContext context) {
            if (object.ReferenceEquals (_memoryStreamBase, null)) info.AddValue ("_memoryStreamIsNull" , true);
            else {
                info.AddValue ("_memoryStreamIsNull" , false);
                _memoryStreamBase.Flush ();
                // The stream goes in as an object, not as bytes; a null stream writes only the
                // flag.
                info.AddValue ("_mbrStream" , _memoryStreamBase);
            }
        }
        #endregion

        #region MemoryStream property

        /// <summary>
        /// MemoryStream
        /// </summary>
        public MemoryStreamSerializable MemoryStream {
            get {
                return _memoryStreamBase;
            }
            set {
                // Replacing the stream ends sponsoring on the old one; assigning the same instance
                // again keeps it. The old stream is not closed.
                if (!object.ReferenceEquals (_memoryStreamBase , value) && _memoryStreamBase != null) _memoryStreamBase.CloseSponsorings ();
                _memoryStreamBase = value;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Object wird ausgeräumt.
        /// </summary>
        public void Dispose () {
            this.Dispose (true);
        }

        private void Dispose (Boolean yInDispose) {
            // Only stops sponsoring; the stream itself stays open.
            if (_memoryStreamBase != null) _memoryStreamBase.CloseSponsorings ();
        }
        #endregion

    }
    #endregion
}
