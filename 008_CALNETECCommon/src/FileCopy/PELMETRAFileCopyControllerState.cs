using System;
using System.Text;


namespace CALNETEC.Common.FileCopy {
  /// <summary>
  /// Darüber fragt man den Zustand des <see cref="PELMETRACopyController"/> ab.
  /// Siehe auch <see cref="PELMETRACopyControllerArchiveArgs"/>.
  /// </summary>
  public class PELMETRAFileCopyControllerState {
    /// <summary>
    /// Names are stored as UTF-16, so each character takes 2 bytes in the descriptor's UInt16
    /// length fields.
    /// </summary>
    private static Encoding _encoding = Encoding.Unicode;
    private DateTime _beginTime = DateTime.Now;
    private DateTime _endTime = DateTime.MinValue;
    private ulong _countBytes = 0;
    private ulong _maxCountBytes = 0;
    private ulong _countDirectories = 0;
    private ulong _maxCountDirectories = 0;
    private ulong _countFiles = 0;
    private ulong _countFilesIgnored = 0;
    private ulong _maxCountFiles = 0;
    private Byte[] _sourceStreamBuffer = null;


    public static Encoding EncodingFileNames {
      get {
        return _encoding;
      }
    }


    /// <summary>
    /// Anzahl der gelesenen Bytes (plus nicht unter MaxCountBytes)
    /// </summary>
    public ulong CountBytes {
      get { return _countBytes; }
      set { _countBytes = value; }
    }
    /// <summary>
    /// Optional kann der Wert von yMaxCount angegeben werden, damit man relativ Angaben machen kann. Ansonsten bleibt der Endwert von MaxCountBytes auf 0.
    /// </summary>
    public ulong MaxCountBytes {
      get { return _maxCountBytes; }
      set { _maxCountBytes = value; }
    }
    /// <summary>
    /// Wieviele Files wurden gelesen?
    /// </summary>
    public ulong CountFiles {
      get { return _countFiles; }
      set { _countFiles = value; }
    }
    /// <summary>
    /// Optional kann der Wert von yMaxCount angegeben werden, damit man relativ Angaben machen kann. Ansonsten bleibt der Endwert von MaxCountFiles auf 0.
    /// </summary>
    public ulong MaxCountFiles {
      get { return _maxCountFiles; }
      set { _maxCountFiles = value; }
    }
    /// <summary>
    /// Anzahl der übersprungenen Dateien
    /// </summary>
    public ulong CountFilesIgnored {
      get { return _countFilesIgnored; }
      set { _countFilesIgnored = value; }
    }
    /// <summary>
    /// Wieviele Directories wurden gelesen?
    /// </summary>
    public ulong CountDirectories {
      get { return _countDirectories; }
      set { _countDirectories = value; }
    }
    /// <summary>
    /// Optional kann der Wert von yMaxCount angegeben werden, damit man relativ Angaben machen kann. Ansonsten bleibt der Endwert von MaxCountDirectories auf 0.
    /// </summary>
    public ulong MaxCountDirectories {
      get { return _maxCountDirectories; }
      set { _maxCountDirectories = value; }
    }
    /// <summary>
    /// Der Startzeitpunkt des Kopiervorgangs
    /// </summary>
    public DateTime BeginTime {
      get { return _beginTime; }
      set { _beginTime = value; }
    }
    /// <summary>
    /// Der Endzeitpunkt des Kopiervorgangs
    /// </summary>
    public DateTime EndTime {
      get { return _endTime; }
      set { _endTime = value; }
    }

    /// <summary>
    /// Before EndTime is set it measures up to now, so rates can be read while a copy is running.
    /// With a neutral BeginTime, or a start in the future, it is zero.
    /// </summary>
    public TimeSpan Duration {
      get {
        if (DataHelpers.IsNonNeutralVonDatum(BeginTime)) {
          if (EndTime > BeginTime) {
            return EndTime.Subtract(BeginTime);
          } else if (BeginTime < DateTime.Now) {
            return DateTime.Now.Subtract(BeginTime);
          }
        }
        return TimeSpan.Zero;
      }
    }

    /// <summary>
    /// Example: 10485760 bytes over 5 s give 2097152 bytes/s. A zero duration returns 0 instead of
    /// dividing.
    /// </summary>
    public double BytesPerSecond {
      get {
        if (Duration > TimeSpan.Zero) {
          try {
            return (1.0 * CountBytes) / this.Duration.TotalSeconds;
          } catch {
          }
        }
        return 0.0;
      }
    }
    public double FilesPerSecond {
      get {
        if (Duration > TimeSpan.Zero) {
          try {
            return (1.0 * CountFiles) / this.Duration.TotalSeconds;
          } catch {
          }
        }
        return 0.0;
      }
    }
    public double DirectoriesPerSecond {
      get {
        if (Duration > TimeSpan.Zero) {
          try {
            return (1.0 * CountDirectories) / this.Duration.TotalSeconds;
          } catch {
          }
        }
        return 0.0;
      }
    }
    /// <summary>
    /// Workareabuffer
    /// </summary>
    public Byte[] SourceStreamBuffer {
      get { return _sourceStreamBuffer; }
      set { _sourceStreamBuffer = value; }
    }
  }
}
