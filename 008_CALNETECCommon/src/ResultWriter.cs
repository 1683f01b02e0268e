using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

namespace CALNETEC.Common
{
	/// <summary>
	/// Objekt zum Schreiben von komplexen Objekten in einen Stream.
	/// Dient Hauptsächlich zum Tranfer vom CalnetecBenchResult-Objekt durch die .Net-Remoting-Schicht.
	/// <seealso cref="ResultReader"/>
	/// </summary>
	public sealed class ResultWriter : MarshalByRefWithLifetimeManagement, System.IDisposable
	{
		/// <summary>Guid die am Anfang der Datei stehen muss. Prüfwert bei der Überprüfungs auf eine Calnetec-Resultate-Datei</summary>
		public const string FileStartBytesGuid = "56D75906-FCDC-4a47-8111-774FAAE65006";
		/// <summary>Stream in den geschrieben wird</summary>
		private Stream _stream;
		/// <summary>Gets the Stream where to write to take control over this stream. Be careful!</summary>
		internal Stream Stream { get { return _stream; } }
		/// <summary>Aktueller Offset in den Stream</summary>
		private long _currentFileOffset;
		/// <summary>Objekt welches für die Serialisierung von komplexen Objekten in einen Stream zuständig ist</summary>
		private BinaryFormatter _formatter = new BinaryFormatter();
		/// <summary>Gets the Binary formatter to serialize objects in the given stream. Be careful!</summary>
		internal BinaryFormatter Formatter { get { return _formatter; } }
		/// <summary>Anzahl der geschriebenen Ergebnisobjekte</summary>
		private long _writtenResultObjects;
		/// <summary>Should the writer close the stream automaticaly on write close (Default true)</summary>
		private bool _autoClose = true;
		/// <summary>Datum und Uhrzeit der Aufnahme der Resultate und Erstellung der Datei (wird mitgespeichert)</summary>
		private DateTime _startDateTime = DateTime.Now;
		/// <summary>Objekt zur Realisierung des SyncRoot-Pattern</summary>
		private object _syncRoot = new object();

		/// <summary>
		/// Initializing the result writer with a temp in memory stream.
		/// </summary>
		public ResultWriter()
		{
			_stream = new TempFileStream();
			InitWriter();
		}

		/// <summary>
		/// Results are stored using temporarily a file. 
		/// </summary>
		/// <param name="yFilePath">Path to the temporarily file. File must not exist.</param>
		public ResultWriter(string yFilePath)
		{
			// File.Create truncates a file that already exists at this path.
			_stream = File.Create(yFilePath);
			InitWriter();
		}

		/// <summary>
		/// Results are stored using an existing Stream.
		/// </summary>
		/// <param name="yStream">Stream which could be written to.</param>
		public ResultWriter(Stream yStream) : this(yStream, true)
		{
		}

		/// <summary>
		/// Results are stored using an existing Stream.
		/// </summary>
		/// <param name="yStream">Stream which could be written to.</param>
		/// <param name="yAutoClose">Should the writer automaticaly close and flush that stream</param>
		public ResultWriter(Stream yStream, bool yAutoClose)
		{
			_autoClose = yAutoClose;
			_stream = yStream;
			InitWriter();
		}

		/// <summary>
		/// Schreibt den Standard-Header in die Datei.
		/// </summary>
		private void InitWriter()
		{
			// Header layout: 16 Guid bytes followed by the 8-byte start time, 24 bytes before the
			// first object. ResultReader skips exactly this many.
			Guid yStartGuid = new Guid(FileStartBytesGuid);
			byte[] yStartBytes = yStartGuid.ToByteArray();
			_stream.Write(yStartBytes, 0, yStartBytes.Length);
			// Offsets count from 0, so a stream passed in is expected to be at its start; the
			// EnsureStreamSynced calls that follow seek to these offsets.
			_currentFileOffset += yStartBytes.Length;
			WriteDateTime(_startDateTime);
		}

		/// <summary>
		/// Gets or sets a flag which says if this writer should automaticaly close and flush the stream.
		/// </summary>
		public bool AutoClose { get { return _autoClose; } set { _autoClose = value; } }

		/// <summary>
		/// Gets the date and time when the benchmark was started.
		/// </summary>
		public DateTime StartDateTime { get { return _startDateTime; } }

		/// <summary>
		/// Gets the synchronization object which is used during serialization.
		/// Synchronization means there is only on serialize action at the same time.
		/// </summary>
		public object SyncRoot { get { return _syncRoot; } }

		/// <summary>
		/// Gets the actual position in the result stream.
		/// </summary>
		public long CurrentFileOffset { get { return _currentFileOffset; } }

		/// <summary>
		/// Gets or sets the custom binder for the deserialization.
		/// </summary>
		public System.Runtime.Serialization.SerializationBinder CustomBinder
		{
			get { return _formatter.Binder; }
			set { _formatter.Binder = value; }
		}

		/// <summary>
		/// Gets the number of already written result objects.
		/// </summary>
		public long WrittenResultObjects { get { return _writtenResultObjects; } }

		/// <summary>
		/// Converts a long into two integers and writes both of them into the stream.
		/// </summary>
		/// <param name="yLength">long value</param>
		private void WriteLong(long yLength)
		{
			// High 32 bits first: 0x0000000100000002 is written as the ints 1 and 2.
			int new_value = (int)(yLength >> 32);
			WriteInt(new_value);

            // Values above int.MaxValue become negative ints, but WriteInt writes the same bit
            // pattern.
            new_value = (int)(yLength & 0xFFFFFFFF);
            WriteInt(new_value);
		}

		/// <summary>
		/// Converts an integer into byte array and writes it into the stream.
		/// </summary>
		/// <param name="yInt">integer value</param>
		private void WriteInt(int yInt)
		{
			EnsureStreamSynced();
			byte[] convertered = new byte[4];
			// Big-endian, matching ResultReader.ReadInt: 300 becomes 00 00 01 2C.
			convertered[0] = (byte)((yInt >> 24) & 0xFF);
            convertered[1] = (byte)((yInt >> 16) & 0xFF);
            convertered[2] = (byte)((yInt >> 8) & 0xFF);
			convertered[3] = (byte)(yInt & 0xFF);
			_stream.Write(convertered, 0, convertered.Length);
			_currentFileOffset += convertered.Length;
		}

		/// <summary>
		/// Converts an DateTime into byte array and writes it into the stream.
		/// </summary>
		/// <param name="yDateTime">DateTime value</param>
		private void WriteDateTime(DateTime yDateTime)
		{
			EnsureStreamSynced();
			byte[] convertered = new byte[8]; // conversion target array
			// first two bytes store the year: the century and the remaining two digits.
			convertered[0] = System.Convert.ToByte(yDateTime.Year / 100);
			// Convert.ToByte holds the century up to 99 and the remainder from 0 to 99.
			convertered[1] = System.Convert.ToByte(yDateTime.Year % 100);
			// followed by one byte for the month, day, hour, minute and second.
			convertered[2] = System.Convert.ToByte(yDateTime.Month);
			convertered[3] = System.Convert.ToByte(yDateTime.Day);
			convertered[4] = System.Convert.ToByte(yDateTime.Hour);
			convertered[5] = System.Convert.ToByte(yDateTime.Minute);
			// Milliseconds are not stored; the time is kept to whole seconds.
			convertered[6] = System.Convert.ToByte(yDateTime.Second);
			// and the last byte stores the offset of the local timezone to the utc standard timezone
			double offset = yDateTime.Subtract(yDateTime.ToUniversalTime()).TotalHours;
			// Convert.ToInt32 rounds half to even, so a +5.5 h offset is stored as 6. Negative
			// offsets pass through sbyte as two's complement: -5 becomes 251.
			convertered[7] = unchecked((byte)(sbyte)System.Convert.ToInt32(offset));
			_stream.Write(convertered, 0, convertered.Length);
			_currentFileOffset += convertered.Length;
		}

		/// <summary>
		/// Ensures that the stream is at the same position as the stream was the last time (before the last write operation).
		/// If not the stream position is corrected.
		/// </summary>
		private void EnsureStreamSynced()
		{
			// A reader sharing this stream moves its position; writes must continue at the end of
			// the written data.
			if (_stream.Position != _currentFileOffset)
			{
				// Der Stream ist nicht synchron mit der Datei
				_stream.Seek(_currentFileOffset, SeekOrigin.Begin);
			}
		}

		/// <summary>
		/// Schreibt ein Objekt in den Stream unter Verwendung der Konvertierung durch BinaryFormatter.
		/// </summary>
		/// <param name="yObject">Objekt welches serialisiert werden soll.</param>
		public void WriteSerializableObject(object yObject)
		{
			// A ResultReader attached to this writer locks on the same object, so it never sees a
			// half-written record.
			lock(SyncRoot)
			{
				EnsureStreamSynced();
				using(MemoryStream serializeTargetStream = new MemoryStream())
				{
					// Serialisierung des Objektes in den Stream
					_formatter.Serialize(serializeTargetStream, yObject);
                    serializeTargetStream.Flush();

					// Serializing into memory first gives the length up front. The prefix must
					// precede the body, since the reader waits until the full length is present
					// before deserializing.
					byte[] target = serializeTargetStream.ToArray();
                    // Zunächst wird immer die Länge des serialiserten Objektes geschrieben
	                WriteInt(target.Length);

                    // Und dann das serialisierte Objekt selbst
					_stream.Write(target, 0, target.Length);
					_currentFileOffset += target.Length;
					_writtenResultObjects++;
				}
			}
		}
        
		/// <summary>
		/// Close the this writer manually. Automaticaly is the writer closed by the garbage collector.
		/// </summary>
		public void Close()
		{
			this.Dispose();
		}
		#region IDisposable Members

		/// <summary>
		/// Garbagecollecter or method close called this method. Its for the dispose of memory heap.
		/// </summary>
		/// <param name="yInDispose">Dispose code should only run if method close was called.</param>
		protected override void Dispose(bool yInDispose)
		{
			// _syncRoot is cleared at the end, so a second Dispose skips this block. Afterwards
			// SyncRoot returns null, also for an attached ResultReader.
			base.Dispose (yInDispose);
			if(_syncRoot != null)
			{
				lock(SyncRoot)
				{
					if(_stream != null)
					{
						if(_autoClose)
							_stream.Close();
						else
							_stream.Flush();
					}
					_stream = null;

					if (_formatter != null)
					{
						_formatter = null;
					}
				}
				_syncRoot = null;
			}
		}

		#endregion
	}
}
