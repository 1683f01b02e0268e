using System;
using System.IO;


namespace CALNETEC.Common.FileCopy {
  /// <summary>
  /// Übergabeargumente an den PELMETRACopyController für die Archivierung von einem Verzeichnis samt Verzeichnisbaum in ein .PELMETRAArchive-File.
  /// <para>Was ist ein PELMETRAArchive?</para>
  /// Siehe dazu auch <see cref="PELMETRACopyController"/>.
  /// </summary>
  [Serializable]
  public class PELMETRACopyControllerArchiveArgs {
    /// <summary>
    /// Default options: recursion, ignoring errors, verbose output and CRC are on; a retry interval
    /// of 500 ms, 5 tries, and 16384 KB (16 MB) buffers.
    /// </summary>
    private bool _bulkMode = true;
    private bool _recurseDirectories = true;
    private bool _ignoreErrors = true;
    private bool _verbose = true;
    private bool _silent = false;
    private string _filePattern = "*.*";
    private string _sourceDirectory = "";
    private string _destinationFilePath = "";
    private int _intervalRetryMS = 500;
    private int _maximumRetryCount = 5;
    private int _destinationStreamBufferKB = 1024 * 16;
    private int _sourceStreamBufferKB = 1024 * 16;
    private bool _useCRC = true;
    private TextWriter _writerError = null;
    private TextWriter _writerInfo = null;



    public bool BulkMode {
      get { return _bulkMode; }
      set { _bulkMode = value; }
    }
    public bool RecurseDirectories {
      get { return _recurseDirectories; }
      set { _recurseDirectories = value; }
    }
    public string FilePattern {
      get { return _filePattern; }
      set { _filePattern = value; }
    }
    public string SourceDirectory {
      get { return _sourceDirectory; }
      set { _sourceDirectory = value; }
    }
    public string DestinationFilePath {
      get { return _destinationFilePath; }
      set { _destinationFilePath = value; }
    }
    public bool IgnoreErrors {
      get { return _ignoreErrors; }
      set { _ignoreErrors = value; }
    }
    public TextWriter WriterError {
      get { return _writerError; }
      set { _writerError = value; }
    }
    public TextWriter WriterInfo {
      get { return _writerInfo; }
      set { _writerInfo = value; }
    }
    public bool UseCRC {
      get { return _useCRC; }
      set { _useCRC = value; }
    }
    /// <summary>
    /// Die Zeitdauer zwischen zwei Versuchen eine Datei zum Lesen zu öffnen.
    /// Wird nur verwendet, wenn MaximumRetryCount > 1 ist.
    /// </summary>
    public int IntervalRetryMS {
      get { return _intervalRetryMS; }
      set { _intervalRetryMS = value; }
    }
    /// <summary>
    /// Gibt an, wie oft versucht werden soll, eine Datei zu öffnen.
    /// Der Wert 1 definiert, wie bei den bisherigen Implementierungen, dass nur einmal versucht wird.
    /// Der Wert 0 sollte nicht verwendet werden.
    /// </summary>
    public int MaximumRetryCount {
      get { return _maximumRetryCount; }
      set { _maximumRetryCount = value; }
    }
    /// <summary>
    /// Ist die Property auf true gesetzt, so werden ausführliche Informationen ausgegeben. Ist die Property auf false gesetzt und die Property Silent nach false, so werden Informationen
    /// über das Kopieren von Directories ausgegeben.
    /// </summary>
    public bool Verbose {
      get { return _verbose; }
      set { _verbose = value; }
    }
    /// <summary>
    /// Werden keine Verzeichnisinformationen auf den TextWriter geschrieben, wenn die Property auf true gesetzt wird bleibt der Writer ruhig.
    /// </summary>
    public bool Silent {
      get { return _silent; }
      set { _silent = value; }
    }
    /// <summary>
    /// Größe des FileStream-Buffers in der Zieldatei in kB
    /// </summary>
    public int DestinationStreamBufferKB {
      get { return _destinationStreamBufferKB; }
      set { _destinationStreamBufferKB = value; }
    }
    /// <summary>
    /// Größe des FileStream-Buffers in der Quelldatei in kB
    /// </summary>
    public int SourceStreamBufferKB {
      get { return _sourceStreamBufferKB; }
      set { _sourceStreamBufferKB = value; }
    }



    /// <summary>
    /// Appends ".PELMETRAArchive" when the destination has no extension, e.g. "C:\\Backup" becomes
    /// "C:\\Backup.PELMETRAArchive".
    /// </summary>
    public void AutoComplete() {
      if (StringHelpers.IsNullOrEmpty(Path.GetExtension(DestinationFilePath))) {
        DestinationFilePath = $"{DestinationFilePath}.{PELMETRACopyController.DefaultExtension}";
      }
    }
    /// <summary>
    /// Error lines are flushed at once and mirrored to DebugLogE, but only when an error writer is
    /// set; without one, errors reach neither output.
    /// </summary>
    public void WriteLineError(string yText) {
      if (_writerError != null) {
        _writerError.WriteLine(yText);
        _writerError.Flush();
        DebugLogE.WriteLine(yText);
      }
    }
    public void WriteLineError(string yFormat, params object[] yWerte) {
      if (_writerError != null) {
        _writerError.WriteLine(yFormat, yWerte);
        _writerError.Flush();
        DebugLogE.WriteLine(yFormat, yWerte);
      }
    }
    public void WriteLineInfo(string yText) {
      if (_writerInfo != null) {
        _writerInfo.WriteLine(yText);
      }
    }
    public void WriteLineInfo(string yFormat, params object[] yWerte) {
      if (_writerInfo != null) {
        _writerInfo.WriteLine(yFormat, yWerte);
      }
    }

  }
}
