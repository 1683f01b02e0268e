using System;
using System.IO;

namespace CALNETEC.Common
{
	/// <summary>
	/// Reicht alle Zugriffe an einen anderen Stream weiter. Beim Schließen wird der innere
	/// Stream nur mit <see cref="AutoClose"/> geschlossen, so dass z.B. ein XmlWriter oder
	/// StreamReader den Stream des Aufrufers nicht mitschließt. Jede Positionsänderung meldet
	/// <see cref="PositionChanged"/>.
	/// </summary>
	public class StreamWrapper : Stream
	{
		private Stream _stream;
		private bool _autoClose;

		public event EventHandler PositionChanged;

		public StreamWrapper(Stream yStream) : this(yStream, false)
		{
		}

		public StreamWrapper(Stream yStream, bool yAutoClose)
		{
			_stream = yStream;
			_autoClose = yAutoClose;
		}

		/// <summary>
		/// Ob beim Schließen des Wrappers auch der innere Stream geschlossen wird.
		/// </summary>
		public bool AutoClose
		{
			get { return _autoClose; }
			set { _autoClose = value; }
		}

		private void OnPositionChanged()
		{
			EventHandler handler = PositionChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public override bool CanRead
		{
			get { return _stream.CanRead; }
		}

		public override bool CanSeek
		{
			get { return _stream.CanSeek; }
		}

		public override bool CanWrite
		{
			get { return _stream.CanWrite; }
		}

		public override long Length
		{
			get { return _stream.Length; }
		}

		public override long Position
		{
			get { return _stream.Position; }
			set
			{
				_stream.Position = value;
				OnPositionChanged();
			}
		}

		public override void Flush()
		{
			_stream.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int read = _stream.Read(buffer, offset, count);
			OnPositionChanged();
			return read;
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			long pos = _stream.Seek(offset, origin);
			OnPositionChanged();
			return pos;
		}

		public override void SetLength(long value)
		{
			_stream.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			_stream.Write(buffer, offset, count);
			OnPositionChanged();
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && _stream != null)
				{
					if (_autoClose)
						_stream.Close();
					else if (_stream.CanWrite)
						_stream.Flush();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}
}
