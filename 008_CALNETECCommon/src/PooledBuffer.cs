using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;

namespace CALNETEC.Common
{
    /// <summary>
    /// Repräsentiert einen byte[]-Buffer, der aus einem Pool bezogen werden kann.
    /// Solange Referenzen auf diese Instanz bestehen, wird
    /// der Buffer nicht wieder an den Pool zurück gegeben. Der <see cref="PooledBuffer"/>
    /// ist nicht threadsicher.
    /// Wird die Instanz nicht gebraucht, so wird der Buffer an den Pool zurückgegeben
    /// und steht für erneute Verwendung zur Verfügung.
    /// <para>Nach verwendung sollte auf jeden Fall die <see cref="MarshalByRefWithLifetimeManagement.Dispose ( bool )"/>-Methode
    /// aufgerufen werden.</para>
    /// </summary>
    [Serializable]
    public class PooledBuffer : MarshalByRefWithLifetimeManagement
    {
        /// <summary>
        /// False, wenn Buffer garnicht an den Pool gegeben werden, sondern immer neu
        /// erzeugt werden.
        /// True andernfalls.
        /// Wird aus der app.config mit dem Schlüssel "PooledBufferDoBuffering" ausgelesen.
        /// Auf diese Weise kann man die bessere/schlechtere Performance von aktiviertem/deaktiviertem
        /// PooledBuffer messen.
        /// </summary>
        public static Boolean DoBuffering = false;

        /// <summary>
        /// Eigener interner Debug-Logger-Kanal.
        /// </summary>
        private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel ( "PooledBuffer" );

        /// <summary>
        /// Der Moment der nächsten Meldung über den aktuellen Speicherzustand der
        /// im Pool gehaltenen Buffer.
        /// </summary>
        static DateTime _nextLogMeldung = DateTime.MinValue;

        /// <summary>
        /// Internes Objekt, über welches alle Aktionen mit dem Buffer synchronisiert
        /// werden (mit <c>lock</c>).
        /// </summary>
        private static object _syncRoot = new object ();

        /// <summary>
        /// Pool, in dem der <see cref="PooledBuffer"/> zwischengelagert wird.
        /// </summary>
        private static List<byte[]> _pool = new List<byte[]> ();

        /// <summary>
        /// Die maximale Größe des Pools in Byte.
        /// </summary>
        public static long MaximumPoolSizeBytes = 20 * 1024 * 1024;

        /// <summary>
        /// Die aktuelle Größe des Pools in Byte.
        /// </summary>
        private static long _currentPoolSize = 0;

        /// <summary>
        /// Statischer Konstruktor - wird einmal aufgerufen, wenn die .net-Runtime die Klasse
        /// das erste Mal anfordert und initialisiert ist.
        /// </summary>
        static PooledBuffer()
        {
            // Any failure while reading the configuration is swallowed so the static constructor
            // cannot fail, because a failed type initializer makes the class unusable for the rest
            // of the process. DoBuffering then stays false.
            try
            {
                string sValue = ConfigurationManager.AppSettings["PooledBufferDoBuffering"];
                if (sValue != null && sValue != "")
                {
                    // The comparison ignores case. Any other value leaves DoBuffering unchanged
                    // and is only logged.
                    if (sValue.ToUpperInvariant() == "TRUE" ||
                       sValue.ToUpperInvariant() == "ENABLED")
                    {
                        PooledBuffer.DoBuffering = true;
                    }
                    else
                    {
                        if (sValue.ToUpperInvariant() == "FALSE" ||
                            sValue.ToUpperInvariant() == "DISABLED")
                        {
                            PooledBuffer.DoBuffering = false;
                        }
                    }

                    DebugLogI.WriteLine ( _logChannel,
                        "AppSetting \"PooledBufferDoBuffering\" (TRUE|ENABLED|DISABLED|FALSE) aktueller Wert: {0}",
                        sValue);
                }
                else
                {
                    DebugLogI.WriteLine ( _logChannel,
                        "AppSetting \"PooledBufferDoBuffering\" (TRUE|ENABLED|DISABLED|FALSE) NICHT vorgefunden!" );
                }
            }
            catch
            {
            }

            DebugLogI.WriteLine ( _logChannel, "Aktueller Wert: DoBuffering={0}", DoBuffering );
        }

        /// <summary>
        /// Versucht einen Puffer der Gewünschten Größe zu holen. Ist dieser gerade nicht im Pool
        /// vorhanden, wird ein Puffer der nächst größeren Größe zurückgegeben.
        /// </summary>
        /// <param name="yDesiredSize">Gewünschte mindestgröße des Puffers.</param>
        /// <returns>Einen byte[] der gewünschten oder einer größeren Größe, enweder aus dem internal Puffer oder neu erstellt.</returns>
        private static byte[] GetPooledBuffer(int yDesiredSize)
        {
            byte[] buffer = null;

            lock (_syncRoot)
            {
                // Best fit: the smallest pooled buffer that is at least yDesiredSize. With a pool
                // of 90000, 120000 and 100000 bytes, a request for 95000 gets 100000 (overhead
                // 5000), and 90000 is too small.
                int bufferOverhead = int.MaxValue;
                int bufferMatchIndex = -1;

                for (int i = 0; i < _pool.Count; i++)
                {
                    int currentBufferLength = _pool[i].Length;
                    if (currentBufferLength >= yDesiredSize)
                    {
                        int currentBufferOverhead = currentBufferLength - yDesiredSize;

                        // The comparison is strictly smaller, so among equal sizes the first one
                        // found wins. An exact fit ends the search.
                        if (currentBufferOverhead < bufferOverhead)
                        {
                            bufferOverhead = currentBufferOverhead;
                            bufferMatchIndex = i;

                            // Buffer mit exakt passender Größe gefunden
                            if (bufferOverhead == 0) break;
                        }
                    }
                }

                if (bufferMatchIndex >= 0)
                {
                    buffer = _pool[bufferMatchIndex];
                    // The buffer leaves the pool under the lock, so no two callers can get the
                    // same array.
                    _pool.RemoveAt(bufferMatchIndex);
                    _currentPoolSize -= buffer.Length;
                }
            }

            // Allocation happens outside the lock. A reused buffer keeps the bytes of its previous
            // user; only a newly allocated one starts zeroed.
            if (buffer == null)
            {
                buffer = new byte[yDesiredSize];
            }

            return buffer;
        }

        /// <summary>
        /// Prüft und reduziert ggf. die Größe des Pools, indem der größte Buffer
        /// aus dem Pool entfernt wird, sobald <see cref="PooledBuffer.MaximumPoolSizeBytes"/> überschritten ist.
        /// </summary>
        private static void CheckPoolSize()
        {
            lock (_syncRoot)
            {
                // At most one buffer is removed per call: the largest one, or the last of equal
                // size because of >=. Called after every single add, this keeps the pool within
                // MaximumPoolSizeBytes (default 20 * 1024 * 1024 = 20,971,520 bytes) as long as it
                // was within before. After the limit is lowered, the pool shrinks by one buffer
                // per return.
                if (_currentPoolSize > PooledBuffer.MaximumPoolSizeBytes)
                {
                    int bufferSizeToSearch = 0;
                    int bufferIndex = -1;

                    for (int i = 0; i < _pool.Count; i++)
                    {
                        int currentBufferLength = _pool[i].Length;
                        if (currentBufferLength >= bufferSizeToSearch)
                        {
                            bufferSizeToSearch = currentBufferLength;
                            bufferIndex = i;
                        }
                    }

                    if (bufferIndex >= 0)
                    {
                        _pool.RemoveAt(bufferIndex);
                        _currentPoolSize -= bufferSizeToSearch;
                    }
                }

                DateTime now = DateTime.Now;

                // The pool size is logged at most once every 10 seconds.
                if (now >= _nextLogMeldung)
                {
                    _nextLogMeldung = now.AddSeconds(10);

                    DebugLogI.WriteLine ( _logChannel, "PooledBuffer: Aktuelle Größe des Pools: {0} KB",
                        (_currentPoolSize / 1024));
                }
            }
        }

        /// <summary>
        /// Legt den Buffer wieder in den Puffer
        /// </summary>
        /// <param name="yBuffer">Nicht mehr verwendeter Buffer.</param>
        private static void PutBufferBackToPool(byte[] yBuffer)
        {
            // erst ab 85000 bytes landen Buffer im LOH; kleinere Buffer werden einfach neu erzeugt
            if (yBuffer.Length >= 85000 && DoBuffering == true)
            {
                // With DoBuffering false nothing is ever added, so GetPooledBuffer always
                // allocates. CheckPoolSize takes this lock again, which the same thread is allowed
                // to do.
                lock (_syncRoot)
                {
                    _pool.Add(yBuffer);
                    _currentPoolSize += yBuffer.Length;

                    CheckPoolSize();
                }
            }
        }

        /// <summary>
        /// Standardkonstruktor der Klasse.
        /// </summary>
        /// <param name="yDesiredSize">Die gewünschte Mindestgröße des vorliegenden Buffers. Der Puffer
        /// wird möglicherweise, je nach aktueller Verfügbarkeit im Pool,
        /// größer sein als hier angefordert.</param>
        public PooledBuffer(int yDesiredSize)
        {
            _internalBuffer = GetPooledBuffer(yDesiredSize);
        }

        /// <summary>
        /// Gibt den verwalteten Buffer an den Pool zurück.
        /// </summary>
        protected override void Dispose(Boolean yInDispose)
        {
            // The base class is disposed first, then the buffer goes back to the pool.
            base.Dispose(yInDispose);

            if (_internalBuffer != null)
            {
                PutBufferBackToPool(_internalBuffer);
                // The field is cleared so a second Dispose cannot put the same array into the pool
                // twice, which would hand it to two owners.
                _internalBuffer = null;
            }
        }

        /// <summary>
        /// Der von der vorhandenen Instanz verwaltete Buffer. Wird in der Dispose-Methode auf <c>null</c> gesetzt.
        /// </summary>
        private byte[] _internalBuffer;

        /// <summary>
        /// Die Größe des aktuell verwalteten Buffers.
        /// </summary>
        public Int32 BufferSize
        {
            get
            {
                // -1 means the buffer has already been returned by Dispose.
                if (_internalBuffer != null)
                {
                    return _internalBuffer.Length;
                }
                else return -1;
            }
        }

        /// <summary>
        /// This is the pooled array itself. Its Length can exceed the requested size, so the caller
        /// must track how many bytes are valid. It is null after Dispose, and a copy of the
        /// reference kept past Dispose may by then belong to another instance.
        /// </summary>
        public byte[] Buffer
        {
            get
            {
                return _internalBuffer;
            }
        }
    }

}
