/*
 * Resolves an installation root from the entry assembly's folder, derives the service directories
 * from it, creates missing ones on demand and serves log files to remote callers. The root is the
 * executable's folder, or the folder two levels up when that folder ends in CoreAdminService\bin.
 * Every path property is recomputed from that root on each read; only the executable folder is
 * cached. CheckDirectories walks the derived paths, and each missing one is created after its
 * parents, with progress reported to the event log when one was supplied. UpdatePool and
 * TempDirRoot can both be redirected by the UpdatePoolDirectory app setting, and temp folders
 * handed out through ITempDirProvider live under TempDirRoot.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Packaging;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Update.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CALNETEC.CoreAdmin
{
  public class CoreAdminDirectories : ITempDirProvider
  {
    /// <summary>
    /// Empty string means "not resolved yet"; CoreAdminServiceExeDirectory fills it on first read
    /// and reuses it afterwards.
    /// </summary>
    private string _coreAdminServiceExeDirectory = String.Empty;
    /// <summary>
    /// May be null, in which case LogEntry drops every event log message.
    /// </summary>
    private EventLog _eventLog;

    /// <summary>
    /// Shared by UpdatePool and TempDirRoot through GetUpdatePoolDirectory, so only the first
    /// lookup on this instance logs whether the setting exists.
    /// </summary>
    private bool geschoben;

    public CoreAdminDirectories( EventLog yEventLog )
    {
      _eventLog = yEventLog;
    }

    public string CALNETECROOT
    {
      get
      {
        string tDirectory = String.Empty;

        // The test is case-insensitive and expects a backslash, so C:\Prog\CoreAdminService\bin
        // yields root C:\Prog, while C:\Prog or a path with a trailing separator is used unchanged
        // as the root.
        if ( CoreAdminServiceExeDirectory.ToUpper( ).EndsWith( "COREADMINSERVICE\\BIN" ) )
        {
          tDirectory =
            Path.GetDirectoryName(
                                  Path.GetDirectoryName( CoreAdminServiceExeDirectory ) );
        }
        else
        {
          tDirectory = CoreAdminServiceExeDirectory;
        }

        return tDirectory;
      }
    }

    public string CoreAdminDirectory
    {
      get
      {
        // When the root came from stripping \bin, this rebuilds the service folder that holds bin.
        return Path.Combine( CALNETECROOT, "CoreAdminService" );
      }
    }

    public string CoreAdminBinNew
    {
      get
      {
        // The bin.new folder sits beside bin inside the service folder.
        return Path.Combine( CoreAdminDirectory, "bin.new" );
      }
    }

    public string CoreAdminServiceExeDirectory
    {
      get
      {
        if ( _coreAdminServiceExeDirectory == String.Empty )
        {
          string sLocation = Assembly.GetEntryAssembly( ).Location;
          _coreAdminServiceExeDirectory = Path.GetDirectoryName( sLocation );
        }

        return _coreAdminServiceExeDirectory;
      }
    }

    public string FixDataDirectory
    {
      get
      {
        return Path.Combine( CALNETECROOT, "FixData" );
      }
    }

    public string JLogDirectory
    {
      get
      {
        return Path.Combine( CALNETECROOT, "JLog" );
      }
    }

    public string UpdatePackageDirectory
    {
      get
      {
        return Path.Combine( CALNETECROOT, "UpdatePackage" );
      }
    }

    public string UpdatePackageDirectoryProcessed
    {
      get
      {
        // Processed and Downloaded are nested in UpdatePackage; CreateDirectory-based checking
        // creates the parent first if needed.
        return Path.Combine( CALNETECROOT, "UpdatePackage" + Path.DirectorySeparatorChar + "Processed" );
      }
    }

    public string UpdatePackageDirectoryDownloaded
    {
      get
      {
        return Path.Combine( CALNETECROOT,
                            "UpdatePackage" + Path.DirectorySeparatorChar + "Downloaded" );
      }
    }

    public string UpdatePool
    {
      get
      {
        // A non-empty UpdatePoolDirectory setting replaces this default entirely.
        return GetUpdatePoolDirectory( Path.Combine( CALNETECROOT, "UpdatePool" ) );        
      }
    }

    public string AdminUpdatePool
    {
      get
      {
        // Built on UpdatePool, so it follows the setting override too.
        return Path.Combine( UpdatePool, "AdminPool" );
      }
    }

    public string TempDirRoot
    {
      get
      {
        // Uses the same UpdatePoolDirectory setting, so when that setting is present TempDirRoot
        // and UpdatePool resolve to the same folder; Temp under the root is used only without it.
        return GetUpdatePoolDirectory( Path.Combine( CALNETECROOT, "Temp" ) );        
      }
    }

    public string BackupLogFileDirectory
    {
      get
      {
        return Path.Combine( CALNETECROOT, "BackupLogs" );
      }
    }

    public string CoreRunningDirectory
    {
      get
      {
        return Path.Combine( CALNETECROOT, "CoreServices" );
      }
    }

    /// <summary>
    /// Deletes the folder with all contents and reports failure, including a missing folder, as
    /// false after a debug log entry instead of throwing.
    /// </summary>
    public bool DeleteDirectoryRecursive( string yPath )
    {
      bool retr = false;
      try
      {
        DirectoryInfo tDirInfo = new DirectoryInfo( yPath );
        tDirInfo.Delete( true );
        retr = true;
      }
      catch ( Exception ec )
      {
        DebugLog.WriteLine( "COREADMINDIRECTORIES: Fehler beim Löschen des Verzeichnisses {0}:\r\n{1}",
                            yPath,
                            new ExceptionInfo( ec ) );
      }
      return retr;
    }

    public void CheckDirectories( )
    {
      // Each check creates missing parents itself, so this order affects only the sequence of log
      // entries, not whether nested folders succeed.
      CheckDirectory( CALNETECROOT );
      CheckDirectory( CoreAdminServiceExeDirectory );
      CheckDirectory( UpdatePool );
      CheckDirectory( AdminUpdatePool );
      CheckDirectory( CoreRunningDirectory );
      CheckDirectory( TempDirRoot );
      CheckDirectory( FixDataDirectory );
      CheckDirectory( UpdatePackageDirectory );
      CheckDirectory( UpdatePackageDirectoryProcessed );
      CheckDirectory( UpdatePackageDirectoryDownloaded );
      CheckDirectory( BackupLogFileDirectory);
      CheckDirectory( RessourcesDirectory);
    }

    public void CheckDirectory( string yDirectory )
    {
      // Starts the parent-first recursion at depth 0.
      InternCheckDirectory( yDirectory, 0 );
    }

    private void InternCheckDirectory( string yDirectory, int yRecurseCount )
    {
      // Bounds the recursion over parent folders; past 100 levels the call returns without
      // creating or logging anything.
      if ( yRecurseCount > 100 ) return;

      try
      {
        if ( !StringHelpers.IsNullOrEmptyTrimmed( yDirectory ) )
        {
          // existiert das Verzeichnis
          string sParentDir = Path.GetDirectoryName( yDirectory );
          // The leaf name is used only in the debug message when the parent is missing.
          string sDir = Path.GetFileName( yDirectory );

          // An existing directory needs no action and produces no log entry.
          if ( !Directory.Exists( yDirectory ) )
          {
            // nein, wird also erzeugt
            LogEntry( "Verzeichnis " + yDirectory + " existiert nicht und wird erzeugt.",
                     EventLogEntryType.Warning,
                     _eventLog );

            //existiert übergeordnete Verzeichnis
            if ( !StringHelpers.IsNullOrEmptyTrimmed( sParentDir ) )
            {
              // übergeordnetes Verzeichnis zuerst prüfen
              InternCheckDirectory( sParentDir, yRecurseCount + 1 );

              // wenn Parentverzeichnis existiert jetzt anlegen
              if ( Directory.Exists( sParentDir ) )
              {
                try
                {
                  Directory.CreateDirectory( yDirectory );
                  LogEntry( "Verzeichnis " + yDirectory + " wurde nun erzeugt.",
                           EventLogEntryType.Information,
                           _eventLog );
                }
                catch ( Exception ex )
                {
                  DebugLog.WriteLine( "Fehler beim Anlegen von Verzeichnis " + yDirectory + ": " +
                                      ex.Message );
                  LogEntry( "Verzeichnis " + yDirectory + " konnte nicht erzeugt werden: " +
                           new ExceptionInfo( ex ),
                           EventLogEntryType.Error,
                           _eventLog );
                }
              }
              else
              {
                DebugLog.WriteLine( "Fehler beim Anlegen von Verzeichnis " + sDir + " in " +
                                    sParentDir + "." );
                LogEntry( "Verzeichnis " + sParentDir +
                         " konnte nicht erzeugt werden, daher konnte auch " + yDirectory +
                         " nicht erzeugt werden.",
                         EventLogEntryType.Error,
                         _eventLog );
              }
            }
            else
            {
              DebugLog.WriteLine( "Das Verzeichnis " + yDirectory + " kann nicht erzeugt werden." );
              LogEntry( "Das Verzeichnis " + yDirectory + " kann nicht erzeugt werden.",
                       EventLogEntryType.Error,
                       _eventLog );
            }
          }
        }
        else
        {
          // Null, empty or whitespace input is only logged, never thrown.
          LogEntry( "Das Verzeichnis String.Empty konnte nicht überprüft werden.",
                   EventLogEntryType.Error,
                   _eventLog );
        }
      }
      catch ( Exception ec )
      {
        // Failures outside the creation block, such as an invalid path rejected by Path, reach
        // only the debug log.
        DebugLog.WriteLine( "COREADMINDIRECTORIES: Fehler beim Prüfen von Verzeichnis {0}:\r\n{1}",
                            yDirectory,
                            new ExceptionInfo( ec ) );
      }
    }

    private void LogEntry(
      string yMessage, EventLogEntryType yEventType, EventLog yEventLog )
    {
      // Without an event log the message is silently dropped.
      if ( yEventLog != null ) CALNETEC.Common.WindowsService.EventLogWriter.WriteEvent( yEventLog, yEventType, yMessage );
    }

    /// <summary>
    /// Reads the setting on every call; a null or empty value, or an exception while reading
    /// configuration, falls back to yDefault.
    /// </summary>
    private string GetUpdatePoolDirectory( string yDefault )
    {
      try
      {
        string retr = System.Configuration.ConfigurationManager.AppSettings
          ["UpdatePoolDirectory"];
        if ( retr != null && retr != string.Empty )
        {
          if ( !geschoben )
          {
            LogEntry( "Die Einstellung UpdatePoolDirectory war vorhanden und lautete " + retr + " .", 
                     EventLogEntryType.Information,
                     _eventLog );

            geschoben = true;
          }
          return retr;
        }
        else
        {
          if ( !geschoben )
          {
            LogEntry( "Die Einstellung UpdatePoolDirectory war nicht vorhanden.",
                     EventLogEntryType.Information,
                     _eventLog );

            geschoben = true;
          
          }
          return yDefault;
        }
      }
      catch ( Exception ex )
      {
        // Configuration errors are logged at Information level and do not set the once-only flag.
        LogEntry( "Fehler beim Ermitteln der Einstellung UpdatePoolDirectory: " +
                 new ExceptionInfo( ex ),
                 EventLogEntryType.Information,
                 _eventLog );
        return yDefault;
      }
    }

    /// <summary>
    /// Removes the temp folder and its contents; any error is swallowed, so a locked file leaves
    /// the folder in place.
    /// </summary>
    void ITempDirProvider.Close(string yTempDirPath)
    {
      try {
        Directory.Delete(yTempDirPath, true);
      } catch { }
    }

    string ITempDirProvider.Open(string yName)
    {
      // Each call gets a fresh GUID folder, so concurrent callers never share a temp directory.
      string path = Path.Combine(TempDirRoot, Guid.NewGuid().ToString());
      DirectoryHelper.EnsureDirectoryExists(path);
      return path;
    }

    public bool WriteCompressedCoreAdminLogFiles( Stream yStream, ExceptionListener yListener )
    {
      // Packages the log files from the folder the service executable runs in.
      return WriteCompressedLogFiles( yStream, CoreAdminServiceExeDirectory, yListener );
    }

    /// <summary>
    /// Lists only the top-level *.log files of the executable folder; on an error the entries
    /// gathered so far are still returned.
    /// </summary>
    public AdminLogFileInfo[] ListLogFiles( ExceptionListener yListener )
    {
      List<AdminLogFileInfo> files = new List<AdminLogFileInfo>( );

      ExceptionListener ec = new ExceptionListener( "ListLogFiles" );

      try
      {
        DirectoryInfo dir = new DirectoryInfo( CoreAdminServiceExeDirectory );

        foreach ( FileInfo tInfo in dir.GetFiles( "*.log" ) )
        {
          AdminLogFileInfo afEntry = new AdminLogFileInfo( );
          afEntry.Filename = tInfo.Name;
          afEntry.SizeBytes = tInfo.Length;
          afEntry.LastChanged = tInfo.LastWriteTime;
          files.Add( afEntry );
        }
      }
      catch ( Exception ex )
      {
        ec.AddExceptionInfo( new ExceptionInfo( ex ) );
      }
      finally
      {
        // Runs in finally so errors are forwarded to the caller's listener whether or not listing
        // finished.
        ec.WriteToRemoteSubListenerIfHasExceptions( yListener, true );
      }

      return files.ToArray( );
    }

    public TransferStreamHolder DownloadLogFile( string yFileName, ExceptionListener yListener )
    {
      ExceptionListener ec = new ExceptionListener( "DownloadLogFile" );

      try
      {
        DirectoryInfo dir = new DirectoryInfo( CoreAdminServiceExeDirectory );

        // Only *.log files in the executable folder can match, and the name comparison is exact
        // and case-sensitive, so a name with path parts or another extension finds nothing.
        FileInfo file =
          dir.GetFiles( "*.log" ).FirstOrDefault( f => f.Name == yFileName );

        if ( file != null )
        {
          // The file is read into the holder while open; the using block closes it before the
          // holder is returned.
          using ( Stream stream = file.OpenRead( ) )
          {
            TransferStreamHolder tsh = new TransferStreamHolder( );
            tsh.TransferStream.ReadFrom( stream );
            return tsh;
          }
        }
      }
      catch ( Exception ex )
      {
        ec.AddExceptionInfo( new ExceptionInfo( ex ) );
      }
      finally
      {
        ec.WriteToRemoteSubListenerIfHasExceptions( yListener, true );
      }

      // Reached when no file matched or an exception occurred.
      return null;
    }

    public bool WriteCompressedLogFiles( Stream yStream, string yLocalDirectory, ExceptionListener yListener )
    {
      try
      {
        return FilePackage.WriteCompressedLogFilePackageToZIP( yLocalDirectory,
                                                              yStream,
                                                              yListener );
      }
      catch ( Exception ex )
      {
        // Errors go into the caller's listener, so yListener must be non-null for a failure to be
        // reported instead of rethrown from here.
        yListener.AddExceptionInfo( new ExceptionInfo( ex ) );
      }
      return false;
    }

    public string RessourcesDirectory
    {
      get
      {
        // Included in CheckDirectories, so it is created with the other folders at startup checks.
        return Path.Combine( CALNETECROOT , "Ressources");
      }
    }
  }
}
