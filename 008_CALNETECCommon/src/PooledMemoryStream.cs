using System;
using System.IO;

namespace CALNETEC.Common
{
    /// <summary>
    /// Ein Stream im Speicher wie der MemoryStream, dessen Puffer als <see cref="PooledBuffer"/> aus dem Pool
    /// bezogen wird. Beim Wachsen wird ein größerer Puffer bezogen und der bisherige an den Pool zurückgegeben;
    /// nach Gebrauch sollte der Stream mit Dispose geschlossen werden, damit auch der letzte Puffer zurückgeht.
    /// </summary>
    public class PooledMemoryStream : Stream
    {
        /// <summary>
        /// Kleinste Größe eines neu bezogenen Puffers.
        /// </summary>
        private const int MinimumCapacity = 256;

        /// <summary>
        /// Der aktuelle Puffer; null, solange nichts geschrieben wurde oder nach Dispose.
        /// </summary>
        private PooledBuffer _buffer = null;

        /// <summary>
        /// Anzahl der gültigen Bytes im Puffer.
        /// </summary>
        private long _length = 0;

        /// <summary>
        /// Aktuelle Position im Stream.
        /// </summary>
        private long _position = 0;

        private bool _closed = false;

        public PooledMemoryStream()
        {
        }

        public override bool CanRead { get { return !_closed; } }
        public override bool CanSeek { get { return !_closed; } }
        public override bool CanWrite { get { return !_closed; } }

        public override long Length
        {
            get
            {
                EnsureNotClosed();
                return _length;
            }
        }

        public override long Position
        {
            get
            {
                EnsureNotClosed();
                return _position;
            }
            set
            {
                EnsureNotClosed();
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                _position = value;
            }
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            EnsureNotClosed();
            // Reads at most up to the end of the data; at or behind the end nothing is read.
            long available = _length - _position;
            if (available <= 0)
                return 0;

            int toRead = (int)Math.Min(available, count);
            System.Buffer.BlockCopy(_buffer.Buffer, (int)_position, buffer, offset, toRead);
            _position += toRead;
            return toRead;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            EnsureNotClosed();
            long end = _position + count;
            EnsureCapacity(end);

            // A pooled buffer may hold old data, so a gap behind the previous end is cleared.
            if (_position > _length)
                Array.Clear(_buffer.Buffer, (int)_length, (int)(_position - _length));

            System.Buffer.BlockCopy(buffer, offset, _buffer.Buffer, (int)_position, count);
            _position = end;
            if (end > _length)
                _length = end;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            EnsureNotClosed();
            long newPosition;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    newPosition = offset;
                    break;
                case SeekOrigin.Current:
                    newPosition = _position + offset;
                    break;
                default:
                    newPosition = _length + offset;
                    break;
            }
            if (newPosition < 0)
                throw new IOException("Seek vor den Anfang des Streams.");
            _position = newPosition;
            return _position;
        }

        public override void SetLength(long value)
        {
            EnsureNotClosed();
            if (value < 0)
                throw new ArgumentOutOfRangeException("value");

            EnsureCapacity(value);
            if (value > _length)
                Array.Clear(_buffer.Buffer, (int)_length, (int)(value - _length));
            _length = value;
            if (_position > _length)
                _position = _length;
        }

        /// <summary>
        /// Gibt die Daten des Streams als neues Array zurück, unabhängig von der Position.
        /// </summary>
        public byte[] ToArray()
        {
            byte[] result = new byte[_length];
            if (_length > 0 && _buffer != null)
                System.Buffer.BlockCopy(_buffer.Buffer, 0, result, 0, (int)_length);
            return result;
        }

        /// <summary>
        /// Sorgt dafür, dass der Puffer mindestens yCapacity Bytes fasst. Ein neuer Puffer ist mindestens doppelt so
        /// groß wie der bisherige; die gültigen Daten werden übernommen und der alte Puffer geht an den Pool zurück.
        /// </summary>
        private void EnsureCapacity(long yCapacity)
        {
            if (yCapacity > int.MaxValue)
                throw new IOException("Der Stream ist zu lang.");

            if (_buffer != null && _buffer.BufferSize >= yCapacity)
                return;

            long newCapacity = Math.Max(yCapacity, MinimumCapacity);
            if (_buffer != null)
                newCapacity = Math.Min(Math.Max(newCapacity, (long)_buffer.BufferSize * 2), int.MaxValue);

            PooledBuffer newBuffer = new PooledBuffer((int)newCapacity);
            if (_buffer != null)
            {
                if (_length > 0)
                    System.Buffer.BlockCopy(_buffer.Buffer, 0, newBuffer.Buffer, 0, (int)_length);
                _buffer.Dispose();
            }
            _buffer = newBuffer;
        }

        private void EnsureNotClosed()
        {
            if (_closed)
                throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>
        /// Gibt den Puffer an den Pool zurück.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                _closed = true;
                if (_buffer != null)
                {
                    _buffer.Dispose();
                    _buffer = null;
                }
                _length = 0;
                _position = 0;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
