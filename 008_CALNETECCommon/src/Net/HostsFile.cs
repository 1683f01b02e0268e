/*
 * Reads a hosts-style text file into a collection of line entries, lets callers edit them, and
 * writes the whole file back when the object is closed, disposed or pointed at another file. Each
 * HostFileEntry holds one line, and its setters report edits through HostFileEntryCollection to
 * HostsFile, which keeps a single changed flag. The stream is opened on first use and held
 * exclusively until Close, and lines are parsed on first access to Entries. As a remoting object,
 * the instance sponsors its own lease and renews it until Close is called.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace CALNETEC.Common.Net
{
	/// <summary>
	/// Zusammenfassung für HostsFile.
	/// </summary>
	public class HostsFile : MarshalByRefObject, IDisposable, System.Runtime.Remoting.Lifetime.ISponsor
	{
		public static HostsFile OpenOperatingSystemHostsFile()
		{
			// Builds SystemFolder\drivers\etc\hosts; the file itself is not opened until Stream is
			// first read.
			return new HostsFile(Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "drivers"), "etc"), "hosts"));
		}

		private bool _alive = true;
		private FileStream _stream;
		private string _fileName = "";
		private HostFileEntryCollection _entries;
		private bool _changed;

		public static void Main()
		{
			// No entry is touched here, so Close finds nothing to flush and no stream to close.
			using (OpenOperatingSystemHostsFile()){}
		}

		private HostsFile()
		{
		}

		public HostsFile(string yFilePath):this()
		{
			_fileName = yFilePath;
		}

		~HostsFile()
		{
			Dispose(false);
		}

		public FileStream Stream
		{
			get
			{
				// Opened with FileShare.None and kept open, so other processes cannot use the file
				// until Close; OpenOrCreate starts a missing file empty.
				if(_stream == null)
				{
					_stream = File.Open(_fileName, System.IO.FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
				}
				return _stream;
			}
		}

		public string FileName
		{
			get
			{
				return _fileName;
			}
			set
			{
				// Pending edits go to the old file before the switch, and clearing _entries makes
				// the next Entries read parse the new file.
				if(_fileName != value)
				{
					if(_stream != null)
					{
						FlushHostsFile();
						_stream.Close();
						_stream = null;
					}
					_fileName = value;
					_entries = null;
				}
			}
		}

		public HostFileEntryCollection Entries
		{
			get
			{
				if(_entries == null)
				{
					ReadInHostsFile();
				}
				return _entries;
			}
		}

		/// <summary>
		/// Clearing _alive makes the next lease renewal return zero. A second call writes nothing,
		/// since the flush clears _changed and the stream is already null.
		/// </summary>
		public void Close()
		{
			_alive = false;
			FlushHostsFile();
			if(_stream != null)
			{
				_stream.Close();
				_stream = null;
			}
		}

		internal void HandleChanged()
		{
			_changed = true;
		}

		/// <summary>
		/// Initializes a lifetime service object to control the lifetime policy for this instance.
		/// </summary>
		/// <returns>An object of type <see cref="ILease"/> used to control the lifetime policy for this instance.</returns>
		public override object InitializeLifetimeService()
		{
			System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)
				base.InitializeLifetimeService();
			// Registers the object as its own sponsor only on the first call, while the lease is
			// still Initial.
			if(lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
			{
				lease.Register(this);
			}
			return lease;
		}

		/// <summary>
		/// Members of this interface are required for clients to allow <see cref="ILease"/> objects for remote objects that are no longer needed to be garbage collected.
		/// </summary>
		TimeSpan System.Runtime.Remoting.Lifetime.ISponsor.Renewal(System.Runtime.Remoting.Lifetime.ILease lease)
		{
			// Each renewal extends the lease by five minutes until Close; TimeSpan.Zero then lets
			// it expire.
			if(_alive)
			{
				return TimeSpan.FromMinutes( 5);
			}
			else
			{
				return TimeSpan.Zero;
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// The flag is ignored: explicit disposal and the finalizer both end in Close, which
		/// flushes unsaved edits.
		/// </summary>
		protected virtual void Dispose(bool yInDispose)
		{
			Close();
		}

		private void FlushHostsFile()
		{
			// Only edits reported through HandleChanged cause a write; a file that was only read
			// is left untouched.
			if(_changed)
			{
				WriteOutHostsFile();
				_changed = false;
			}
		}

		private void WriteOutHostsFile()
		{
			StreamHelper.Rewind(Stream);
			// The writer is flushed but not disposed, because disposing a StreamWriter would also
			// close the Stream this object keeps.
			TextWriter writer = new StreamWriter(Stream);
			foreach(HostFileEntry entry in Entries)
			{
				entry.WriteTo(writer);
				// Every entry, even an empty one, ends with a line break, so blank lines survive a
				// round trip.
				writer.WriteLine();
			}
			writer.Flush();
			// Truncating at the written length removes leftover bytes when the old file was
			// longer.
			Stream.SetLength(Stream.Position);
		}

		private void ReadInHostsFile()
		{
			if(_entries == null)
			{
				// Entries are parsed before Add sets their Parent, so OnChanged in ParseLine
				// reaches no collection, and the flag set by Add is cleared after reading.
				_entries = new HostFileEntryCollection(this);
			}
			_entries.Clear();
			StreamHelper.Rewind(Stream);
			TextReader reader = new StreamReader(Stream);
			HostFileEntry entry = null;
			while((entry = HostFileEntry.ReadFromReader(reader)) != null)
			{
				_entries.Add(entry);
			}
			_changed = false;
		}
	}

	[Serializable]
	public class HostFileEntryCollection : CollectionBaseMarshalByRef
	{
		private HostsFile _parent;
		
		internal HostFileEntryCollection(HostsFile yParent)
		{
			_parent = yParent;
		}

		public void Add(HostFileEntry yEntry)
		{
			// Parent is set after adding, so later edits through the entry's setters call
			// HandleChanged. The add itself also marks the file changed.
			List.Add(yEntry);
			yEntry.Parent = this;
			HandleChanged();
		}

		internal void HandleChanged()
		{
			if(_parent != null)
			{
				_parent.HandleChanged();
			}
		}

	}

	/// <summary>
	/// Zusammenfassung für HostFileEntry.
	/// </summary>
	[Serializable]
	public class HostFileEntry
	{
		private static Regex __regExHostFileLine;
		private HostFileEntryCollection _parent;
		
		private static System.Text.RegularExpressions.Regex _regExHostFileLine
		{
			get
			{
				if(__regExHostFileLine == null)
				{
					__regExHostFileLine = new Regex(@"^\s*(?<IPText>[^\s#]+)?\s*(?<HostName>[^\s#]+)?\s*(?<Comment>#.*)?", RegexOptions.Compiled | RegexOptions.Singleline);
				}
				return HostFileEntry.__regExHostFileLine;
			}
		}

		public static HostFileEntry ReadFromReader(TextReader yReader)
		{
			HostFileEntry entry = null;
			// Returns null only at end of input; blank and comment-only lines also become entries.
			string line = yReader.ReadLine();
			if(line != null)
			{
				entry = new HostFileEntry();
				entry.ParseLine(line);
			}
			return entry;
		}

		private string _ipAddress = "";
		private string _hostName = "";
		private string _comment = "";

		public HostFileEntry(){}

		public HostFileEntry(string yComment):this()
		{
			_comment = yComment;
		}

		public HostFileEntry(string yIPAddressText, string yHostName):this()
		{
			_ipAddress = yIPAddressText;
			_hostName = yHostName;
		}

		public HostFileEntry(string yIPAddressText, string yHostName, string yComment):this()
		{
			_ipAddress = yIPAddressText;
			_hostName = yHostName;
			_comment = yComment;
		}

		public string IPAddressText
		{
			get
			{
				return _ipAddress;
			}
			set
			{
				// Each setter notifies only on a real change, so assigning the same value does not
				// mark the file changed.
				if(_ipAddress != value)
				{
					_ipAddress = value;
					OnChanged();
				}
			}
		}

		public string HostName
		{
			get
			{
				return _hostName;
			}
			set
			{
				if(_hostName != value)
				{
					_hostName = value;
					OnChanged();
				}
			}
		}

		public string Comment
		{
			get
			{
				return _comment;
			}
			set
			{
				if(_comment != value)
				{
					_comment = value;
					OnChanged();
				}
			}
		}

		public void ParseLine(string yLine)
		{
			// Groups that took no part in the match give an empty Value, so parts missing from the
			// line reset their fields to "".
			foreach(Match match in _regExHostFileLine.Matches(yLine))
			{
				System.Text.RegularExpressions.Group ipaddressGroup = match.Groups["IPText"];
				System.Text.RegularExpressions.Group hostNameGroup = match.Groups["HostName"];
				System.Text.RegularExpressions.Group commentGroup = match.Groups["Comment"];
				if(ipaddressGroup != null)
				{
					_ipAddress = ipaddressGroup.Value;
				}
				if(hostNameGroup != null)
				{
					_hostName = hostNameGroup.Value;
				}
				if(commentGroup != null)
				{
					_comment = commentGroup.Value;
				}
			}
			// On an entry already in a collection, reparsing marks the file changed even when the
			// values are the same.
			this.OnChanged();
		}

		public void WriteTo(TextWriter yWriter)
		{
			bool hostEntryWritten = false;
			if(_ipAddress != "" || _hostName != "")
			{
				if(_ipAddress != "")
				{
					yWriter.Write(_ipAddress.PadRight(20));
				}
				yWriter.Write("\t");
				if(_hostName != "")
				{
					yWriter.Write(_hostName.PadRight(30));
				}
				hostEntryWritten = true;
			}
			if(_comment != "")
			{
				if(hostEntryWritten)
				{
					yWriter.Write("\t");
				}
				if(!_comment.StartsWith("#"))
				{
					yWriter.Write("#");
				}
				yWriter.Write(_comment);
			}
		}

		internal HostFileEntryCollection Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
			}
		}

		/// <summary>
		/// Goes through the collection to HostsFile; an entry in no collection changes nothing
		/// else.
		/// </summary>
		private void OnChanged()
		{
			if(_parent != null)
			{
				_parent.HandleChanged();
			}
		}
	}
}
