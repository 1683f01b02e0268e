using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

namespace CALNETEC.Common
{
	/// <summary>
	/// Objekt zur Deserialisation von Objekten aus einem Stream.
	/// Dient Hauptsächlich zum Tranfer vom CalnetecBenchResult-Objekt durch die .Net-Remoting-Schicht.
	/// <seealso cref="ResultWriter"/>
	/// </summary>
	public sealed class ResultReader : MarshalByRefWithLifetimeManagement, System.IDisposable
	{
		/// <summary>Guid die am Anfang der Datei stehen muss. Prüfwert bei der Überprüfungs auf eine Calnetec-Resultate-Datei</summary>
		private Guid _startGuid = Guid.Empty;
		/// <summary>Flag: Der Header wurde bereits gelesen</summary>
		private bool _initialized;
		/// <summary>Datum und Uhrzeit der Aufnahme der Resultate (wird in einer Datei mitgespeichert)</summary>
		private DateTime _startDateTime = DateTime.MinValue;
		/// <summary>Aktueller Offset in den Stream</summary>
		private long _currentFileOffset;
		/// <summary>ResultWriter aus dessen Stream gelesen wird</summary>
		private ResultWriter _writer;
		/// <summary>Stream aus dem gelesen wird</summary>
		private Stream _stream;
		/// <summary>Gets the Stream where to read to take control over this stream. Be careful!</summary>
		private Stream Stream { get { if(_stream != null) return _stream; else if (_writer != null) return _writer.Stream; else return null; } }
		/// <summary>Objekt welches für die Serialisierung von komplexen Objekten in einen Stream zuständig ist</summary>
		private BinaryFormatter _formatter = new BinaryFormatter();
		/// <summary>Gets the Binary formatter to serialize objects in the given stream. Be careful!</summary>
		private BinaryFormatter Formatter { get { if(_writer != null) return _writer.Formatter; else return _formatter; } }
		/// <summary>Should the reader close the stream or writer automaticaly on close (Default true)</summary>
		private bool _autoClose = true;
		/// <summary>Objekt zur Realisierung des SyncRoot-Pattern</summary>
		private object _syncRoot = new object();
		/// <summary>Gets the synchronization mechanism for dealing with the result stream</summary>
		public object SyncRoot
		{
			get
			{
				// When attached to a writer, the writer's lock is shared, so a read never
				// interleaves with a write on the same stream.
				if (_writer != null) return _writer.SyncRoot;
				else return _syncRoot;
			}
		}

		/// <summary>
		/// Results are stored using an existing Stream.
		/// </summary>
		/// <param name="yStream">Stream which could be written to.</param>
        public ResultReader(Stream yStream) : this(yStream, true)
		{
		}

		/// <summary>
		/// Results are stored using an existing Stream.
		/// </summary>
		/// <param name="yStream">Stream which could be written to.</param>
		/// <param name="yAutoClose">Should the writer automaticaly close and flush that stream</param>
		public ResultReader(Stream yStream, bool yAutoClose)
		{
			_autoClose = yAutoClose;
			_stream = yStream;
		}

		/// <summary>
		/// Results are stored using an existing ResultWriter.
		/// </summary>
		/// <param name="yWriter">ResultWriter which should read from</param>
		public ResultReader(ResultWriter yWriter) : this(yWriter, true)
		{
		}

		/// <summary>
		/// Results are stored using an existing ResultWriter.
		/// </summary>
		/// <param name="yWriter">ResultWriter which should read</param>
		/// <param name="yAutoClose">Should the writer automaticaly close and flush that stream</param>
		public ResultReader(ResultWriter yWriter, bool yAutoClose)
		{
			_autoClose = yAutoClose;
			_writer = yWriter;
		}

		/// <summary>
		/// Gets or sets the custom binder for the deserialization.
		/// </summary>
		public System.Runtime.Serialization.SerializationBinder CustomBinder
		{
			// With an attached writer this is the writer's formatter, so setting the binder here
			// also changes how the writer serializes.
			get { return Formatter.Binder; }
			set { Formatter.Binder = value; }
		}

		/// <summary>
		/// Close the this reader manually. Automaticaly is the reader closed by the garbage collector.
		/// </summary>
		public void Close()
		{
			this.Dispose();
		}

		/// <summary>
		/// Liest ein Objekt aus dem Stream und deserialisiert es.
		/// </summary>
		/// <returns>Gelesenes Objekt.</returns>
		public object ReadSerializableObject()
		{
			object result = null;
			lock (SyncRoot)
			{
				EnsureInizializedReader();
				// Zunächst einmal sicherstellen, das der Stream an der richtigen Position ist.
				EnsureStreamSynced();

				// Nur wenn wenigstens die Länge nachgeschaut werden kann soll weitergehandelt werden.
				if(RestSize >= 4)
				{
					// Ersten 4 Bytes auslesen: Länge des serialisierten Objektes
					int yLength = this.ReadInt();
					
					// The length prefix is four bytes, big-endian, as ResultWriter.WriteInt writes
					// it. If fewer than four bytes remain or the body is still incomplete, null is
					// returned and the caller can simply call again later.
					if(RestSize >= yLength)
					{
						// Den zu deserialisierenden Bereich ausmessen
						byte[] deserializeArea = new byte[yLength];
						Stream.Read(deserializeArea, 0, deserializeArea.Length);
						// The reader keeps its own offset because a shared writer leaves the
						// stream position at the end of its data after every write.
						_currentFileOffset += deserializeArea.Length;
				
						// Deserialize object from MemoryStream. Must be created here because Stream could be not seekable.
						using(MemoryStream deserializeSourceStream = new MemoryStream(deserializeArea))
						{
							deserializeSourceStream.Position = 0;
							result = Formatter.Deserialize(deserializeSourceStream);
						}
					}
					else
					{
						// Längenangabe erneut lesen, sobald das Objekt vollständig vorliegt.
						_currentFileOffset -= 4;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Synchronisiert die internde Ablage mit der Position im Stream
		/// </summary>
		private void EnsureStreamSynced()
		{
			// Needs a seekable stream. With a shared writer this brings the position back from the
			// writer's end of data to the next unread byte.
			if (Stream.Position != _currentFileOffset)
			{
				// Der Stream ist nicht synchron mit der Datei
				Stream.Seek(_currentFileOffset, SeekOrigin.Begin);
			}
		}

		/// <summary>
		/// Liest Bytes vom Stream das sie in ein DateTimeObjekt konvertiert.
		/// </summary>
		/// <returns>Datetime starttime</returns>
		private DateTime ReadDateTime()
		{
			EnsureStreamSynced();
			if(RestSize >= 8)
			{
				// Die acht Bytes für Jahr, Monat, Tag, Uhrzeit und Zeitzone auslesen.
				byte[] yearmonthday = new byte[8];
				Stream.Read(yearmonthday, 0, yearmonthday.Length);
				_currentFileOffset += yearmonthday.Length;
				// Byte 0 is the century and byte 1 the remaining two digits, so bytes 20 and 7
				// rebuild 20 * 100 + 7. Byte 7, the UTC offset, is not applied, and the result has
				// DateTimeKind.Unspecified.
				return new DateTime(
					(yearmonthday[0]*100) + yearmonthday[1],
					(int)yearmonthday[2],
					(int)yearmonthday[3],
					(int)yearmonthday[4],
					(int)yearmonthday[5],
					(int)yearmonthday[6]);
			}
			// With fewer than eight bytes nothing is consumed and the start time stays
			// DateTime.MinValue.
			return DateTime.MinValue;
		}

		/// <summary>
		/// Gibt die restliche zu lesende Länge des Streams zurück
		/// </summary>
		private long RestSize
		{
			get
			{
				// With a shared writer the length grows as objects are written, so this reflects
				// only what is available now.
				return Stream.Length - _currentFileOffset;
			}
		}

		/// <summary>
		/// Stellt sicher das der Reader initialisiert wurde bevor irgendetwas anderes gelesen wird.
		/// </summary>
		private void EnsureInizializedReader()
		{
			// The flag is set before anything is read, so the header is attempted only once, even
			// if fewer than 16 bytes were available on that first call.
			if(_initialized) return;
			// Also reached from inside the lock in ReadSerializableObject; Monitor allows the same
			// thread to enter again.
			lock(SyncRoot)
			{
				_initialized = true;
				EnsureStreamSynced();
				// Sixteen bytes are the Guid written by ResultWriter.InitWriter; they are skipped,
				// not compared.
				if(RestSize >= 16)
				{
					// Header zunächst verwerfen
					byte[] start = new byte[16];
					Stream.Read(start, 0, start.Length);
					_currentFileOffset += start.Length;
				}

				// Zeitpunkt der Erstellung auslesen.
				_startDateTime = ReadDateTime();
			}
		}

		/// <summary>
		/// Liest 4 Bytes vom Stream das sie in einen Integer konvertiert.
		/// </summary>
		/// <returns>int item</returns>
        private int ReadInt()
		{
			EnsureStreamSynced();
			byte[] intbyte = new byte[4];
			Stream.Read(intbyte, 0, intbyte.Length);
			_currentFileOffset += intbyte.Length;
			// Big-endian: bytes 00 00 01 2C give 300.
			return ((Convert.ToInt32(intbyte[0]) << 24) + 
				(Convert.ToInt32(intbyte[1])<<16) +
				(Convert.ToInt32(intbyte[2])<< 8) +
				Convert.ToInt32(intbyte[3]));
		}
		#region IDisposable Members

		/// <summary>
		/// Garbagecollecter or method close called this method. Its for the dispose of memory heap.
		/// </summary>
		/// <param name="yInDispose">Dispose code should only run if method close was called.</param>
		protected override void Dispose(bool yInDispose)
		{
			// A stream passed in directly is closed or only flushed depending on autoClose; an
			// attached writer is closed only with autoClose and otherwise stays open for its
			// owner.
			if(_stream != null)
			{
				if(_autoClose)
					_stream.Close();
				else
					_stream.Flush();
				_stream = null;
			}

			if(_writer != null && _autoClose)
			{
				_writer.Close();
			}
			_writer = null;
			base.Dispose (yInDispose);
		}

		#endregion
	}


}
