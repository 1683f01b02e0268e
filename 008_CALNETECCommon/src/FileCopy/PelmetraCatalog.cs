namespace CALNETEC.Common.FileCopy
{
	#region Using
    using System;
    using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	#endregion

	/// <summary>
	/// Der PelmetraCatalog ist ein Kataloge, der von FileTransfer2000 zur Fileübertragung genutzt wird.
	/// Er enthält eine Beschreibung für jede zu übertragende Datei. Der Katalog kann bereits ohne Inhalt
	/// übertragen werden, man kann dann sehen, was passiert. 
	/// Man kann ein File auchübertragen, ohne den Katalog zu nutzen. Man kann den Katalog als File speichern.
	/// </summary>
	public class PELMETRACatalog:IDisposable
	{
        #region Datenfelder
        /// <summary>
        /// Layout: a header area of DescriptorLength (256) bytes, then the file descriptors back to
        /// back.
        /// </summary>
        private TransferStream _stream;
        private PELMETRACatalogDescriptor _catalogDescriptor = new PELMETRACatalogDescriptor();
        #endregion

        #region Konstruktoren
        /// <summary>
		/// Initializes a new instance of the <see cref="PELMETRACatalog"/> class.
		/// </summary>
		public PELMETRACatalog()
		{
            _stream = TransferStream.CreateInstance();
		} // END CONSTRUCTOR PELMETRACatalog
        #endregion

        #region Destruktoren
        /// <summary>
		/// Finalizes an instance of the <see cref="PELMETRACatalog"/> class.
		/// </summary>
		~PELMETRACatalog()
		{
			Dispose (false);
		} // END DESTRUCTOR PELMETRACatalog
	    #endregion
        public PELMETRACatalogDescriptor CatalogDescriptor
        {
            get
            {
                return _catalogDescriptor;
            }
        }
        /// <summary>
        /// Appends after the last descriptor whatever the read position is. Afterwards the position
        /// is at the end, so GetNextDescriptor returns null until Rewind.
        /// </summary>
        public void AddFileDescriptor(PELMETRAFileDescriptor yFDesc)
        {
            // Am Ende der Datei hinzufuegen
            _stream.Seek(0, SeekOrigin.End);
            int pad = PELMETRACatalogDescriptor.DescriptorLength - (int)_stream.Position;
            if (pad > 0)
            {
                _stream.Write(new byte[pad], 0, pad);
            }
            yFDesc.WriteTo(_stream);
        }
        public void Rewind()
        {
            // Zum Anfang, aber direkt nach Katalogbeschreibung
            _stream.Seek(PELMETRACatalogDescriptor.DescriptorLength, SeekOrigin.Begin);
        }
        /// <summary>
        /// Returns null at the end of the stream. The position must lie on a descriptor boundary.
        /// </summary>
        public PELMETRAFileDescriptor GetNextDescriptor()
        {
            PELMETRAFileDescriptor fdesc = null;
            if (_stream.Position < _stream.Length)
            {
                fdesc = new PELMETRAFileDescriptor();
                fdesc.ReadFrom(_stream);
            }
            return fdesc;
        }
        /// <summary>
        /// The header is rewritten at offset 0, and the previous position is restored so reading
        /// continues unchanged.
        /// </summary>
        private void Flush()
        {
            long pos = _stream.Position;
            _stream.Seek(0, SeekOrigin.Begin);
            _catalogDescriptor.WriteTo(_stream);
            _stream.Seek(pos, SeekOrigin.Begin);
        }
        public void Close()
        {
            if (_stream != null)
            {
                _stream.Close();
            }
        }
        /// <summary>
        /// The top level uses an empty relative path, the relative path of the files that lie
        /// directly in the source directory.
        /// </summary>
        public PELMETRACatalogDirectory GetTopLevelDirectory()
        {
            return new PELMETRACatalogDirectory(this, "", "");
        }
        #region Event-Handler

		#region Event-Handler vom Typ: Dispose(...)
		/// <summary>
		/// Handles the dispose.
		/// </summary>
		/// <param name="yInDispose">if set to <c>true</c> diese Methode wird von der Applikation direkt aufgerufen.</param>
		protected virtual void Dispose(bool yInDispose)
		{
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }
		} // END METHOD DISPOSE

		#endregion
		#endregion
        #region IDisposable Member

        public void Dispose()
        {
            Dispose (true);
        } // END DISPOSE IMPLEMENTATION TYP IDISPOSABLE

        #endregion

        /// <summary>
        /// The last 8 bytes hold the catalog length as a little-endian value, which gives the start
        /// offset. The bytes between that offset and the trailer are appended to the catalog. With
        /// length 1000 and value 292, the start offset is 700 and 292 bytes are read.
        /// </summary>
        public void ReadFrom(Stream yStream)
        {
            yStream.Seek(-8, SeekOrigin.End);
            long offset = yStream.Length - 8 - (long)ReadULong(yStream);
            yStream.Seek(offset, SeekOrigin.Begin);
            long rest = yStream.Length - offset - 8;
            byte[] transferBuffer = new byte[84999];
            while (rest > 0)
            {
                int size = transferBuffer.Length;
                if (size > rest)
                {
                    size = (int)rest;
                }
                int countRead = yStream.Read(transferBuffer, 0, size);
                _stream.Write(transferBuffer, 0, countRead);
                rest -= countRead;
            }
            _stream.Seek(0, SeekOrigin.Begin);
            _catalogDescriptor.ReadFrom(_stream);
            _stream.Rewind();
        }
        /// <summary>
        /// Refreshes the header, copies the catalog, then appends its length as an 8-byte trailer.
        /// The previous position is restored afterwards. The result is always true.
        /// </summary>
        public bool WriteTo(Stream yStream)
        {
            long pos = _stream.Position;
            this.Rewind();
            this.Flush();
            _stream.WriteTo(yStream);
            this.WriteULong(yStream, (ulong)_stream.Length);
            yStream.Flush();
            _stream.Seek(pos, SeekOrigin.Begin);
            return true;
        }
        /// <summary>
        /// BinaryWriter writes the value as 8 little-endian bytes, matching ReadULong.
        /// </summary>
        void WriteULong(Stream yStream, ulong yWert)
        {
            using (MemoryStream tmpStream = new MemoryStream())
            {
                using (BinaryWriter tmpWriter = new BinaryWriter(tmpStream))
                {
                    tmpWriter.Write(yWert);
                    tmpWriter.Flush();
                    tmpStream.Flush();
                    byte[] buffer = tmpStream.ToArray();
                    yStream.Write(buffer, 0, buffer.Length);
                }
            }
        }
        ulong ReadULong(Stream yStream)
        {
            byte[] buffer = new byte[8];
            yStream.Read(buffer, 0, buffer.Length);
            using (MemoryStream tmpStream = new MemoryStream(buffer))
            {
                using (BinaryReader tmpReader = new BinaryReader(tmpStream))
                {
                    return tmpReader.ReadUInt64();
                }
            }
        }

    } // END CLASS E2KCATALOG
	/// <summary>
	/// Ermöglicht den Zugriff auf das PELMETRACatalog-Directory mit relativer Namensauflösung
	/// </summary>
    public class PELMETRACatalogDirectory
    {
        #region Daten
        PELMETRACatalog _catalog;
        string _directoryRelative;
        string _directoryAbsolut;
        #endregion

        #region Konstruktoren
        internal PELMETRACatalogDirectory(PELMETRACatalog yParent, string yDirectoryRelative, string yDirectoryAbsolut)
        {
            _catalog = yParent;
            _directoryRelative = yDirectoryRelative;
            _directoryAbsolut = yDirectoryAbsolut;
        }
        #endregion
        #region Operationen
        /// <summary>
        /// Shares the catalog's read position: it rewinds and leaves the position at the end, which
        /// disturbs any enumeration in progress.
        /// </summary>
        public PELMETRACatalogDirectory[] GetDirectories()
        {
            List<PELMETRACatalogDirectory> directoryList = new List<PELMETRACatalogDirectory>();
            // Dictionary fuer eindeutige DirNamen zusammenstellen
            Hashtable directoryHash = new Hashtable();
            _catalog.Rewind();
            PELMETRAFileDescriptor descriptor=null;
            while ((descriptor = this._catalog.GetNextDescriptor()) != null)
            {
                if (descriptor.FileDirectoryRelative.Length > 0 && string.Equals(Path.GetDirectoryName(descriptor.FileDirectoryRelative), this._directoryRelative, StringComparison.OrdinalIgnoreCase))
                {
                    string dirNameUpper = descriptor.FileDirectoryRelative.ToUpperInvariant();
                    if (!directoryHash.ContainsKey(dirNameUpper))
                    {
                        directoryHash[dirNameUpper] = null;
                        PELMETRACatalogDirectory catDir = new PELMETRACatalogDirectory(this._catalog, descriptor.FileDirectoryRelative, descriptor.FileDirectory);
                        directoryList.Add(catDir);
                    }
                }
            }
            return directoryList.ToArray();
        }
        public PELMETRAFileDescriptor[] GetFiles()
        {
            List<PELMETRAFileDescriptor> fileList = new List<PELMETRAFileDescriptor>();
            _catalog.Rewind();
            PELMETRAFileDescriptor descriptor = null;
            while ((descriptor = this._catalog.GetNextDescriptor()) != null)
            {
                // A file belongs to this directory when its relative directory equals this one's,
                // ignoring case; files of subdirectories and of siblings such as "AB" for "A" do not.
                if (string.Equals(descriptor.FileDirectoryRelative, this._directoryRelative, StringComparison.OrdinalIgnoreCase))
                {
                    fileList.Add(descriptor);
                }
            }
            return fileList.ToArray();
        }
        #endregion
    }
    [Serializable]
    public class PELMETRACatalogDescriptor
    {
        /// <summary>
        /// Size of the header area skipped by Rewind. The two serialized fields use only 16 bytes
        /// of it.
        /// </summary>
        public const int DescriptorLength = 256;
        long _countBytes;
        long _countFiles;
        public PELMETRACatalogDescriptor()
        {
        }
        public long CountFiles
        {
            get { return _countFiles; }
            set { _countFiles = value; }
        }
        public long CountBytes
        {
            get { return _countBytes; }
            set { _countBytes = value; }
        }
        /// <summary>
        /// Consumes the whole 256-byte area but parses only its first 16 bytes.
        /// </summary>
        public void ReadFrom(Stream yStream)
        {
            byte[] buffer = new byte[DescriptorLength];
            yStream.Read(buffer, 0, DescriptorLength);
            using (MemoryStream tmpStream = new MemoryStream(buffer))
            {
                using (BinaryReader tmpReader = new BinaryReader(tmpStream))
                {
                    this.ReadFrom(tmpReader);
                }
            }
        }
        public void ReadFrom(BinaryReader yReader)
        {
            _countBytes = yReader.ReadInt64();
            _countFiles = yReader.ReadInt64();
        }
        /// <summary>
        /// Writes only the 16 bytes of the two counters, so the rest of the header area is left
        /// untouched.
        /// </summary>
        public void WriteTo(Stream yStream)
        {
            using (MemoryStream tmpStream = new MemoryStream())
            {
                using (BinaryWriter tmpWriter = new BinaryWriter(tmpStream))
                {
                    this.WriteTo(tmpWriter);
                    tmpWriter.Flush();
                    tmpStream.Flush();
                    byte[] buffer = tmpStream.ToArray();
                    yStream.Write(buffer, 0, buffer.Length);
                }
            }
        }
        public void WriteTo(BinaryWriter yWriter)
        {
            yWriter.Write(_countBytes);
            yWriter.Write(_countFiles);
        }
    }
}
