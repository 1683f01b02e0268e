/*
 * Console program that archives one fixed directory tree, with console writers, and reports
 * transfer rates. A one-second timer reads the shared state object while the copy runs. After the
 * copy returns, EndTime is set so the final rates use a fixed duration, and the totals go to both
 * the console and the debug log.
 */
using System;

namespace CALNETEC.Common.FileCopy.Test {
  class TestForFileCopy {
    /// <summary>
    /// This is static so that Main and the timer handler share the counters that the copy updates.
    /// </summary>
    static PELMETRAFileCopyControllerState _state = new PELMETRAFileCopyControllerState();

    [STAThread()]
    public static void Main(string[] yArgs) {
      // Den Timer setzen, der den Status zwischendurch abfragt und auf der Konsole schreibt:
      System.Timers.Timer timer = new System.Timers.Timer(1000);
      timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
      timer.Start();

      // This is set before the copy starts. Until EndTime is later than it, Duration measures up
      // to the current time, which gives the timer live rates.
      _state.BeginTime = DateTime.Now;

      // Archiviere das Verzeichnis "C:\Program Files (x86)" rekursiv (inkl. aller Subordner und Dateien) nach "C:\TargetArchive.e2karchive"
      bool wasOK = false;
      PELMETRACopyControllerArchiveArgs args = new PELMETRACopyControllerArchiveArgs();

      // Lege die Writer so fest, dass In undOut der Konsole übergenen werden
      args.WriterInfo = Console.Out;
      args.WriterError = Console.Error;
      args.SourceDirectory = @"C:\Program Files (x86)";
      args.RecurseDirectories = true;
      args.IntervalRetryMS = 500;
      args.IgnoreErrors = true;
      args.MaximumRetryCount = 3;
      args.BulkMode = true;
      // The path already has an extension, so AutoComplete keeps it, and the work file is
      // "C:\TargetArchive.e2karchive.tmp".
      args.DestinationFilePath = @"C:\TargetArchive.e2karchive";
      args.FilePattern = "*.*";
      wasOK = PELMETRACopyController.CopyToPELMETRAArchiv(args, _state);

      // Das Ende der Kopierzeit merken
      _state.EndTime = DateTime.Now;
      // With IgnoreErrors set, skipped files and directories still allow wasOK to be true.
      Console.WriteLine("Bytes: {0} Files: {1}({2} ignored) Directories: {3} wasOK={4}", _state.CountBytes, _state.CountFiles, _state.CountFilesIgnored, _state.CountDirectories, wasOK);
      // Gesamtzahlen ausgeben
      {
      Console.WriteLine("Endgültige Raten:");
      // Dividing bytes per second by 1,048,576 means 10,485,760 B/s prints as 10.00 MB/s.
      Console.WriteLine("\t{0:F2} MB/s", 1.0 * _state.BytesPerSecond / (1024.0 * 1024.0));
      Console.WriteLine("\t{0:F2} Files/s", 1.0 * _state.FilesPerSecond);
      Console.WriteLine("\t{0:F2} Dirs/s", 1.0 * _state.DirectoriesPerSecond);

      }
      {
      DebugLogI.WriteLine("Bytes: {0} Files: {1}({2} ignored) Directories: {3} wasOK={4}", _state.CountBytes, _state.CountFiles, _state.CountFilesIgnored, _state.CountDirectories, wasOK);
      DebugLogI.WriteLine("Endgültige Raten:");
      DebugLogI.WriteLine("\t{0:F2} MB/s", 1.0 * _state.BytesPerSecond / (1024.0 * 1024.0));
      DebugLogI.WriteLine("\t{0:F2} Files/s", 1.0 * _state.FilesPerSecond);
      DebugLogI.WriteLine("\t{0:F2} Dirs/s", 1.0 * _state.DirectoriesPerSecond);
      }
    }



    /// <summary>
    /// Runs on a timer thread every 1000 ms while Main is still copying, so the printed rates
    /// follow the growing counters.
    /// </summary>
    static void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
      // Zwischenstand ausgeben
      Console.WriteLine("Raten zwischendurch:");
      Console.WriteLine("\t{0:F2} MB/s", 1.0 * _state.BytesPerSecond / (1024.0 * 1024.0));
      Console.WriteLine("\t{0:F2} Files/s", 1.0 * _state.FilesPerSecond );
      Console.WriteLine("\t{0:F2} Dirs/s", 1.0 * _state.DirectoriesPerSecond);

      DebugLogI.WriteLine("Raten zwischendurch:");
      DebugLogI.WriteLine("\t{0:F2} MB/s", 1.0 * _state.BytesPerSecond / (1024.0 * 1024.0));
      DebugLogI.WriteLine("\t{0:F2} Files/s", 1.0 * _state.FilesPerSecond);
      DebugLogI.WriteLine("\t{0:F2} Dirs/s", 1.0 * _state.DirectoriesPerSecond);
    }

  }
}
