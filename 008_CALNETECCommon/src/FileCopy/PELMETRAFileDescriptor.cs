using System;
using System.IO;
using System.Security;


namespace CALNETEC.Common.FileCopy {
  /// <summary>
  /// Die Klasse für einen PELMETRAArchiv-Deskriptor. Siehe auch <see cref="PELMETRACopyController"/>
  /// </summary>
  [Serializable]
  public class PELMETRAFileDescriptor {
    /// <summary>
    /// On-disk layout: UInt32 length of the rest, version byte, three UInt16-prefixed UTF-16
    /// strings, two DateTime.ToBinary Int64 values, a UInt16-prefixed CRC, then attributes, size
    /// and offset as UInt64.
    /// </summary>
    private uint _descriptorLength = 0;
    private byte _version = 1;
    private string _fileName = "";
    private string _fileDirectoryRelative = "";
    private string _fileDirectory = "";
    private ulong _fileSize = 0;
    private DateTime _dateCreated = DateTime.MinValue;
    private DateTime _dateLastChanged = DateTime.MinValue;
    private Byte[] _crc = new Byte[0];
    private ulong _offset = 0;
    private FileAttributes _attributes = FileAttributes.Normal;

    /// <summary>
    /// Defaultkonstruktor
    /// </summary>
    public PELMETRAFileDescriptor() { }

    /// <summary>
    /// Die Länge des PELMETRAFileDescriptors in Bytes.
    /// </summary>
    public uint DescriptorLength {
      get { return _descriptorLength; }
      set { _descriptorLength = value; }
    }
    /// <summary>
    /// Die Versionsnummer des PELMETRAFileDescriptors. Siehe dazu auch <see cref="ReadFrom(Stream)"/>
    /// </summary>
    public byte Version {
      get { return _version; }
    }
    /// <summary>
    /// Der Pfad zum Verzeichnis der Quelldatei. Der Dateiname gehört nicht dazu
    /// </summary>
    public string FileDirectory {
      get { return _fileDirectory; }
      set { _fileDirectory = value; }
    }
    /// <summary>
    /// Der relative Pfad zur Datei. Wird relativ zum Quellverzeichnis angegeben. Der Dateiname gehört nicht dazu
    /// </summary>
    public string FileDirectoryRelative {
      get { return _fileDirectoryRelative; }
      set { _fileDirectoryRelative = value; }
    }
    /// <summary>
    /// Der Dateiname zur Datei (Name+Extension). Hier ist kein Pfad enthalten.
    /// </summary>
    public string FileName {
      get { return _fileName; }
      set { _fileName = value; }
    }
    /// <summary>
    /// Die Länge der Datei in Bytes
    /// </summary>
    public ulong FileSize {
      get { return _fileSize; }
      set { _fileSize = value; }
    }
    /// <summary>
    /// Das Erstellungsdatum der Quelldatei (siehe FileInfo.CreationTime)
    /// </summary>
    public DateTime DateCreated {
      get { return _dateCreated; }
      set { _dateCreated = value; }
    }
    /// <summary>
    /// Das letzte Änderungsdatum der Quelldatei (siehe FileInfo.LastWriteTime)
    /// </summary>
    public DateTime DateLastChanged {
      get { return _dateLastChanged; }
      set { _dateLastChanged = value; }
    }
    /// <summary>
    /// Eine CRC32bit-Prüfsumme des kopierten Filecontents
    /// </summary>
    public Byte[] CRC {
      get { return _crc; }
      set { _crc = value; }
    }
    /// <summary>
    /// Die Position des Deskriptors im PELMETRAArchive
    /// </summary>
    public ulong Offset {
      get { return _offset; }
      set { _offset = value; }
    }
    /// <summary>
    /// Die Fileattribute (Siehe auch FileInfo.Attributes)
    /// </summary>
    public FileAttributes Attributes {
      get { return _attributes; }
      set { _attributes = value; }
    }
    /// <summary>
    /// Deserialisiert ab der aktuellen Stelle
    /// </summary>
    /// <param name="yReader"></param>
    public void ReadFrom(BinaryReader yReader) {
      // Stream.Read may return fewer bytes than asked for; the return value is not checked, so a
      // short read leaves zeros at the end of the buffer.
      int descriptorLength = CheckDescriptorLength(yReader.ReadUInt32(), yReader.BaseStream);
      Byte[] buffer = new Byte[descriptorLength];
      yReader.Read(buffer, 0, descriptorLength);
      ReadContentWithoutLengthBytes(buffer);
    }
    /// <summary>
    /// Deserialisiert ab der aktuellen Stelle. Dies ist die short-Version des Laders
    /// </summary>
    /// <param name="yStream"></param>
    public void ReadFrom(Stream yStream) {
      int descriptorLength = 0;

      // Einlesen der Länge des Deskriptors (Im .PELMETRAArchiv-File enthalten)
      Byte[] buffer = new Byte[4];
      yStream.Read(buffer, 0, 4);
      using (MemoryStream streamMem = new MemoryStream(buffer)) {
        using (BinaryReader readerMem = new BinaryReader(streamMem)) {
          descriptorLength = CheckDescriptorLength(readerMem.ReadUInt32(), yStream);
        }
      }

      // Nun liegt die aktuelle Streamposition also hinter den 4 Bytes zu Beginn des .PELMETRADeskriptors, welche die Längenangabe enthalten
      // Hole nun den PELMETRADeskriptor bis zum Ende:
      buffer = new Byte[descriptorLength];
      yStream.Read(buffer, 0, descriptorLength);
      ReadContentWithoutLengthBytes(buffer);
    }
    /// <summary>
    /// Prüft die gelesene Längenangabe gegen den Wertebereich und die im Stream verbleibenden Bytes
    /// </summary>
    private static int CheckDescriptorLength(uint yLength, Stream yStream) {
      // Rejects lengths above int.MaxValue and, on seekable streams, any length larger than what
      // remains, so a corrupt header cannot force a huge allocation.
      if (yLength > int.MaxValue || (yStream != null && yStream.CanSeek && yLength > yStream.Length - yStream.Position)) {
        throw new InvalidDataException("Ungültige Länge des Deskriptors.");
      }
      return (int)yLength;
    }
    /// <summary>
    /// Interne Methode für die eigentliche Deserialisierung
    /// </summary>
    /// <param name="yBuffer"></param>
    private void ReadContentWithoutLengthBytes(Byte[] yBuffer) {
      using (MemoryStream streamMem = new MemoryStream(yBuffer)) {
        using (BinaryReader readerMem = new BinaryReader(streamMem)) {
          // Der Buffer beginnt hinter den 4 Bytes der Längenangabe.
          _version = readerMem.ReadByte();

          UInt16 length = readerMem.ReadUInt16();
          byte[] bytes = readerMem.ReadBytes(length);
          _fileName = PELMETRAFileCopyControllerState.EncodingFileNames.GetString(bytes);

          length = readerMem.ReadUInt16();
          bytes = readerMem.ReadBytes(length);
          _fileDirectory = PELMETRAFileCopyControllerState.EncodingFileNames.GetString(bytes);

          length = readerMem.ReadUInt16();
          bytes = readerMem.ReadBytes(length);
          _fileDirectoryRelative = PELMETRAFileCopyControllerState.EncodingFileNames.GetString(bytes);

          long date = readerMem.ReadInt64();
          _dateCreated = DateTime.FromBinary(date);

          date = readerMem.ReadInt64();
          _dateLastChanged = DateTime.FromBinary(date);

          int crcLength = readerMem.ReadUInt16();
          _crc = readerMem.ReadBytes(crcLength);

          // The attributes were written as UInt64 and are narrowed back to int.
          _attributes = (FileAttributes)(int)readerMem.ReadUInt64();

          _fileSize = readerMem.ReadUInt64();
          _offset = readerMem.ReadUInt64();
        }
      }
    }

    /// <summary>
    /// Serialisiert auf die aktuelle Stream-Position
    /// </summary>
    /// <param name="yWriter"></param>
    public void WriteTo(BinaryWriter yWriter) {
      byte[] content = GetContentWithLengthBytes();
      yWriter.Write(content, 0, content.Length);
    }
    /// <summary>
    /// Serialisiert auf die aktuelle Stream-Position
    /// </summary>
    /// <param name="yStream"></param>
    public void WriteTo(Stream yStream) {
      byte[] content = GetContentWithLengthBytes();
      yStream.Write(content, 0, content.Length);
    }
    /// <summary>
    /// Holt den Inhalt des Filedescriptors mit den 4 Bytes am Anfang, die die Länge enthalten
    /// </summary>
    /// <returns></returns>
    private byte[] GetContentWithLengthBytes() {
      // Erst die Länge des PELMETRADescriptors bestimmen:
      using (MemoryStream streamMem = new MemoryStream()) {
        using (BinaryWriter writerMem = new BinaryWriter(streamMem)) {
          // A placeholder keeps the 4-byte slot that is overwritten at the end with the real
          // length.
          writerMem.Write((UInt32)0);    // Platzhalter für die korrekte Länge wird am Ende noch eingefügt.

          writerMem.Write(_version);
          byte[] bytes = PELMETRAFileCopyControllerState.EncodingFileNames.GetBytes(_fileName);
          // Names longer than 65535 bytes, i.e. 32767 UTF-16 characters, would overflow the UInt16
          // length and wrap.
          writerMem.Write((UInt16)bytes.Length);
          writerMem.Write(bytes, 0, bytes.Length);

          bytes = PELMETRAFileCopyControllerState.EncodingFileNames.GetBytes(_fileDirectory);
          writerMem.Write((UInt16)bytes.Length);
          writerMem.Write(bytes, 0, bytes.Length);

          bytes = PELMETRAFileCopyControllerState.EncodingFileNames.GetBytes(_fileDirectoryRelative);
          writerMem.Write((UInt16)bytes.Length);
          writerMem.Write(bytes, 0, bytes.Length);
          long date = _dateCreated.ToBinary();
          writerMem.Write(date);
          date = _dateLastChanged.ToBinary();
          writerMem.Write(date);

          if (_crc == null) {
            _crc = new Byte[0];
          }
          UInt16 length = (UInt16)_crc.Length;
          writerMem.Write(length);
          writerMem.Write(_crc, 0, _crc.Length);

          writerMem.Write((UInt64)_attributes);

          writerMem.Write(_fileSize);
          writerMem.Write(_offset);
          writerMem.Flush(); streamMem.Flush();

          streamMem.Seek(0, SeekOrigin.Begin);
          // writerMem2 is not disposed before ToArray in a way that matters, since
          // MemoryStream.ToArray still works after the stream is closed.
          using (BinaryWriter writerMem2 = new BinaryWriter(streamMem)) {
            // The stored length excludes its own 4 bytes: an entry of 100 bytes in total stores
            // 96.
            UInt32 descriptorLength = (UInt32)streamMem.Length - 4;   // Achtung die Länge enspricht nun den Bytes NACH den ersten geschriebenen 4.
            writerMem2.Write(descriptorLength);
            writerMem2.Flush();
          }
          streamMem.Flush();

          return streamMem.ToArray();
        }
      }
    }
    /// <summary>
    /// Setzt die CRC in die Property CRC so um, dass die Prperty CRC vom Typ Byte[] ist und den Hashcode enthält.
    /// </summary>
    /// <param name="yCRC"></param>
    public void SetCRC(Int64 yCRC) {
      using (MemoryStream streamMem = new MemoryStream()) {
        using (BinaryWriter writerMem = new BinaryWriter(streamMem)) {
          writerMem.Write(yCRC);
          writerMem.Flush();
          streamMem.Flush();
          this.CRC = streamMem.ToArray();
        }
      }
    }
    /// <summary>
    /// Holt die CRC aus der Property CRC vom Typ Byte[] als Int64 heraus.
    /// </summary>
    public Int64 GetCRCLong() {
      using (MemoryStream streamMem = new MemoryStream(_crc)) {
        using (BinaryReader readerMem = new BinaryReader(streamMem)) {
          return readerMem.ReadInt64();
        }
      }
    }
    /// <summary>
    /// Trägt die Infos aus dem FileInfo-Objekt in den Deskriptor ein.
    /// </summary>
    /// <param name="yFI"></param>
    /// <param name="yRelativePath"></param>
    /// <param name="yOffSet"></param>
    public void ImportFromFileInfo(FileInfo yFI, string yRelativePath, ulong yOffSet) {
      // FileDirectoryRelative is null for top-level files, since Path.GetDirectoryName of a bare
      // name returns an empty string; the entry is then written as an empty string.
      FileDirectory = yFI.DirectoryName;
      FileDirectoryRelative = Path.GetDirectoryName(yRelativePath);
      FileName = yFI.Name;
      DateCreated = yFI.CreationTime;
      DateLastChanged = yFI.LastWriteTime;
      Attributes = yFI.Attributes;
      Offset = yOffSet;
      FileSize = (ulong)yFI.Length;
    }
  }
}
