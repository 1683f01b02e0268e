/*
 * Packs a directory tree into one archive file. CopyToPELMETRAArchiv opens a temporary destination
 * stream and the source directory, then InternCopyToArchiv walks the files and, when
 * RecurseDirectories is set, the subdirectories depth first. For each file, InternCopyFileToArchiv
 * writes a descriptor followed by the raw file bytes and adds that descriptor to the catalog. The
 * catalog is written after all file data once the walk succeeds. Opening a source is tried
 * MaximumRetryCount times with IntervalRetryMS pauses, and IgnoreErrors decides whether a failure
 * is logged and skipped or rethrown to the top method, which turns it into a false result.
 * Counters and the single transfer buffer live in the state object passed through every call.
 */
using System;
using System.IO;
using System.Security;

using CALNETEC.Common.Exceptions;


namespace CALNETEC.Common.FileCopy {
  /// <summary>
  /// Über diese Klasse können grössere Datenmegen aus und in Files per File.Read/File.Write kopiert werden. Die Daten werden dabei gepuffert, das
  /// Datum der Files kopiert und auch die Dateiattribute können kopiert werden.
  /// </summary>
  public class PELMETRACopyController {
    /// <summary>
    /// AutoComplete appends this when the destination path has no extension.
    /// </summary>
    public const string DefaultExtension = "PELMETRAArchive";


    /// <summary>
    /// Returns true only when the walk succeeded and the catalog was written. Every exception ends
    /// in the catch below and becomes false, so callers never see a throw.
    /// </summary>
    public static bool CopyToPELMETRAArchiv(PELMETRACopyControllerArchiveArgs yArgs, PELMETRAFileCopyControllerState yState) {
      bool wasOK = false;
      try {
        // This must run before the temporary name is formed, so "C:\Backup" gives the work file
        // "C:\Backup.PELMETRAArchive.tmp" and the final name "C:\Backup.PELMETRAArchive".
        yArgs.AutoComplete();
        PELMETRACatalog catalog = new PELMETRACatalog();
        string tempFilePath = $"{yArgs.DestinationFilePath}.tmp";

        try {
          // The stream is null when it could not be created. The using block disposes it before
          // the outer finally runs, so the temporary file is closed before it is deleted or moved.
          using (FileStream streamDestination = CreateDestinationFileStream(tempFilePath, yArgs)) {
            if (streamDestination != null) {
              try {
                // Returns null without throwing when IgnoreErrors is set or MaximumRetryCount is
                // 0; wasOK then stays false and the temporary file is removed.
                DirectoryInfo diSource = OpenSourceDirectoryInfo(yArgs.SourceDirectory, yArgs, yState);
                if (diSource != null) {
                  if (!yArgs.Silent) {
                    yArgs.WriteLineInfo("Kopiere von {0}...", diSource.FullName);
                  }
                  // Root entries get an empty relative path, so archived paths start at the
                  // contents of the source directory.
                  if (InternCopyToArchiv(yState, yArgs, catalog, streamDestination, diSource, "")) {
                    // The catalog goes after all file data at the end of the stream, and its
                    // result alone decides success.
                    wasOK = catalog.WriteTo(streamDestination);
                  }
                }
              } finally {
                streamDestination.Close();
              }
            }
          }
        } finally {
          // A failed run deletes the partial temporary file, so an incomplete archive never takes
          // the destination name. An existing destination is deleted before the move, so a rerun
          // replaces it.
          if (!wasOK) {
            File.Delete(tempFilePath);
          } else {
            File.Delete(yArgs.DestinationFilePath);
            File.Move(tempFilePath, yArgs.DestinationFilePath);
          }
        }
      } catch (Exception ex) {
        // This prints only if WriterError is set; the debug log gets the full exception details
        // either way.
        yArgs.WriteLineError("Allgemeiner Fehler: {0}", ex.Message);
        DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
        wasOK = false;
      }
      return wasOK;
    }



    /// <summary>
    /// With MaximumRetryCount 3 and IntervalRetryMS 500, a missing directory costs three checks and
    /// two 500 ms pauses, with no pause after the last try. A count of 0 makes no attempt, logs
    /// nothing and returns null.
    /// </summary>
    private static DirectoryInfo OpenSourceDirectoryInfo(string yDirectoryPath, PELMETRACopyControllerArchiveArgs yArgs, PELMETRAFileCopyControllerState yState) {
      // Das Source Verzeichnis öffnen
      DirectoryInfo diSource = null;
      int maxTries = yArgs.MaximumRetryCount;
      int countTry = 0;
      Exception error = null;
      while ((diSource == null) && (countTry < maxTries)) {
        countTry++;
        try {
          diSource = new DirectoryInfo(yDirectoryPath);
          // DirectoryInfo raises nothing for a path that does not exist, so this check creates a
          // DirectoryNotFoundException that the IOException handler catches and retries.
          if (!diSource.Exists) {
            diSource = null;
            throw new DirectoryNotFoundException("Verzeichnis nicht gefunden.");
          }
          error = null;
        } catch (SecurityException eSec) {
          error = eSec;
        } catch (UnauthorizedAccessException eAuth) {
          error = eAuth;
        } catch (IOException eIO) {
          error = eIO;
        }
        if ((diSource==null) && (countTry<maxTries)) {
          EngineThread.Sleep(yArgs.IntervalRetryMS);
        }
      }
      // error holds only the exception of the last attempt and is cleared by a successful one.
      if (error != null) {
        yArgs.WriteLineError("Fehler beim Öffnen des Verzeichnisses \"{0}\": {1}", yDirectoryPath, error.Message);
        if (!yArgs.IgnoreErrors) {
          throw error;
        }
      }
      if (diSource != null) {
        // This counts the root directory; subdirectories are counted in InternCopyToArchiv.
        yState.CountDirectories++;
      }
      return diSource;
    }



    /// <summary>
    /// Returns null instead of throwing on access or IO errors, whatever IgnoreErrors says.
    /// FileMode.Create truncates an existing temporary file, and FileShare.None keeps other openers
    /// out while it is written.
    /// </summary>
    private static FileStream CreateDestinationFileStream(string yFilePath, PELMETRACopyControllerArchiveArgs yArgs) {
      // Das Destination Filestream Objekt öffnen
      FileStream streamDestination = null;
      try {
        streamDestination = new FileStream(yFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None, yArgs.DestinationStreamBufferKB * 1024);
      } catch (SecurityException eSec) {
        yArgs.WriteLineError("Fehler beim Zugriff auf das Ausgabefile \"{0}\": {1}", yFilePath, eSec.Message);
      } catch (UnauthorizedAccessException eAuth) {
        yArgs.WriteLineError("Fehler beim Zugriff auf das Ausgabefile \"{0}\": {1}", yFilePath, eAuth.Message);
      } catch (IOException eIO) {
        yArgs.WriteLineError("Fehler beim Erzeugen des Ausgabefiles \"{0}\": {1}", yFilePath, eIO.Message);
      }
      return streamDestination;
    }
    /// <summary>
    /// Returns false when a file copy failed without throwing. With IgnoreErrors set, an error
    /// while listing this directory is logged and reported as success, so sibling directories still
    /// get copied; without it, the exception is logged and rethrown at every level up.
    /// </summary>
    private static bool InternCopyToArchiv(PELMETRAFileCopyControllerState yState, PELMETRACopyControllerArchiveArgs yArgs, PELMETRACatalog yCatalog, FileStream yDestinationStream, DirectoryInfo yDI, string yRelativePath) {
      bool wasOK = true;

      try {
        // Lies alle Files aus dem Source-Directory
        FileInfo[] fileInfos = yDI.GetFiles(yArgs.FilePattern, SearchOption.TopDirectoryOnly);
        wasOK = true;
        foreach (FileInfo fi in fileInfos) {
          // For example, "" and "a.txt" give "a.txt", and inside subdirectory "Sub" they give
          // "Sub\a.txt" on Windows.
          string relativePath = Path.Combine(yRelativePath, fi.Name); 
          if (!yArgs.Silent && yArgs.Verbose) {
            yArgs.WriteLineInfo("\t\t{0}...", fi.Name);
          }
          if (!InternCopyFileToArchiv(yState, yArgs, yCatalog, yDestinationStream, fi, relativePath)) {
            wasOK = false;
            // The first failing file stops the remaining files here and skips every subdirectory
            // of this level.
            break;
          }
        }
        // Und gehe die Subverzeichnisse rekursiv mit:
        if (wasOK && yArgs.RecurseDirectories) {
          DirectoryInfo[] directories = yDI.GetDirectories();
          foreach (DirectoryInfo subDI in directories) {
            if (subDI.Exists) {
              if (!yArgs.Silent) {
                yArgs.WriteLineInfo("\t{0}...", yRelativePath);
              }
              // The directory is counted before recursing, so one whose listing then fails is
              // still counted.
              yState.CountDirectories++;
              string relativePath = Path.Combine(yRelativePath, subDI.Name);
              if (!InternCopyToArchiv(yState, yArgs, yCatalog, yDestinationStream, subDI, relativePath)) {
                wasOK = false;
                break;
              }
            }
          }
        }
      } catch (SecurityException eSec) {
        yArgs.WriteLineError("Fehler beim Zugriff auf Verzeichnis \"{0}\": {1}", yDI.FullName, eSec.Message);
        if (yArgs.IgnoreErrors) {
          wasOK = true;
        } else {
          throw;
        }
      } catch (UnauthorizedAccessException eAuth) {
        yArgs.WriteLineError("Fehler beim Zugriff auf Verzeichnis \"{0}\": {1}", yDI.FullName, eAuth.Message);
        if (yArgs.IgnoreErrors) {
          wasOK = true;
        } else {
          throw;
        }
      } catch (IOException eIO) {
        yArgs.WriteLineError("Fehler beim Behandeln von Verzeichnis \"{0}\": {1}", yDI.FullName, eIO.Message);
        if (yArgs.IgnoreErrors) {
          wasOK = true;
        } else {
          throw;
        }
      }

      return wasOK;
    }




    /// <summary>
    /// Uses the same retry scheme as OpenSourceDirectoryInfo, and null comes back when IgnoreErrors
    /// is set or the count is 0.
    /// </summary>
    private static FileStream OpenSourceStream(string yFilePath, PELMETRACopyControllerArchiveArgs yArgs) {
      // Das Source Filestream Objekt öffnen
      FileStream streamSource = null;
      int maxTries = yArgs.MaximumRetryCount;
      int countTry = 0;
      Exception lastException = null;
      while ((streamSource == null) && (countTry < maxTries)) {
        countTry++;
        try {
          streamSource = File.OpenRead(yFilePath);
          lastException = null;
        } catch (SecurityException eSec) {
          lastException = eSec;
        } catch (UnauthorizedAccessException eAuth) {
          lastException = eAuth;
        } catch (IOException eIO) {
          lastException = eIO;
        }
        if ((streamSource==null) && (countTry < maxTries)) {
          EngineThread.Sleep(yArgs.IntervalRetryMS);
        }
      }
      if (lastException != null) {
        yArgs.WriteLineError("Fehler beim Öffnen der Datei \"{0}\": {1}", yFilePath, lastException.Message);
        if (!yArgs.IgnoreErrors) {
          throw lastException;
        }
      }
      return streamSource;
    }
    /// <summary>
    /// Each file takes one descriptor immediately followed by exactly its enumerated length in
    /// bytes. Offset and descriptorPosition both hold the destination position where that
    /// descriptor begins.
    /// </summary>
    private static bool InternCopyFileToArchiv(PELMETRAFileCopyControllerState yState, PELMETRACopyControllerArchiveArgs yArgs, PELMETRACatalog yCatalog, FileStream yDestinationStream, FileInfo yFI, string yRelativePath) {
      bool wasOK = false;
      try {
        using (FileStream streamSource = OpenSourceStream(yFI.FullName, yArgs)) {
          if (streamSource != null) {
            PELMETRAFileDescriptor descriptor = new PELMETRAFileDescriptor();
            descriptor.ImportFromFileInfo(yFI, yRelativePath, (ulong)yDestinationStream.Position);
            int dataTransferBufferSize = yArgs.SourceStreamBufferKB*1024;
            long descriptorPosition = yDestinationStream.Position;
            bool useCRC = false;
            // The descriptor is added before any bytes are written, and its CRC is set later on
            // this same object.
            yCatalog.AddFileDescriptor(descriptor);
            // The buffer is allocated once from the first file's SourceStreamBufferKB and reused
            // for every later file in the run; for example, 16384 KB gives 16,777,216 bytes.
            if (yState.SourceStreamBuffer == null) {
              yState.SourceStreamBuffer = new byte[dataTransferBufferSize];
            }
            Byte[] buffer = yState.SourceStreamBuffer;
            CALNETEC.Common.Zip.Checksums.Crc32 crc32 = new CALNETEC.Common.Zip.Checksums.Crc32();
            crc32.Reset();
            bool descriptorWritten = false;
            // The loop is driven by the length known at enumeration time, not by end of stream. A
            // file that shrinks meanwhile makes Read return 0, which aborts this file with an
            // IOException.
            long lastLength = yFI.Length;
            while (lastLength>0) {
              int wantRead = buffer.Length;
              if (wantRead > lastLength) {
                wantRead = (int)lastLength;
              }
              // wantRead is capped at the bytes still expected, so a 40 MiB file with a 16 MiB
              // buffer reads 16, 16 and 8 MiB.
              int readedBytes = streamSource.Read(buffer, 0, wantRead);
              if (readedBytes <= 0) {
                throw new IOException("Datei wurde während des Lesens verkürzt.");
              }
              if (yArgs.UseCRC && (readedBytes>0)) {
                crc32.Update(buffer, 0, readedBytes);
              }
              // Falls der erste Lesecall bereits die ganze Datei geliefert hat, gleich den Header mit der CRC schreiben:
              if (!descriptorWritten) {
                // When the first read covers the whole file, the CRC is already final and goes
                // into the first descriptor write. In the 40 MiB example it is not, so the
                // descriptor is first written without a CRC.
                if (yArgs.UseCRC && readedBytes>=yFI.Length) {
                  descriptor.SetCRC(crc32.Value);
                  useCRC = true;
                }
                descriptor.WriteTo(yDestinationStream);
                descriptorWritten = true;
              }
              yDestinationStream.Write(buffer, 0, readedBytes);
              lastLength -= readedBytes;
              if (readedBytes<=0) {
                EngineThread.Sleep(100);
              }
            }
            // An empty file skips the loop, so its descriptor is written here, with the CRC of no
            // data when UseCRC is set.
            if (!descriptorWritten) {
              if (yArgs.UseCRC) {
                descriptor.SetCRC(crc32.Value);
                useCRC = true;
              }
              descriptor.WriteTo(yDestinationStream);
              descriptorWritten = true;
            }
            yState.CountBytes += (ulong)yFI.Length;
            yState.CountFiles += 1;
            // For a file read in several chunks, the code seeks back to descriptorPosition,
            // rewrites the descriptor with the CRC, and returns to the end of the data so the next
            // file follows it.
            if (yArgs.UseCRC && !useCRC) {
              // Hier müssen wir nun via Seek auf die Stelle gehen, an der der Deskriptor stand und die CRC dann reinschreiben
              descriptor.SetCRC(crc32.Value);
              long positionCur = yDestinationStream.Position;
              yDestinationStream.Seek(descriptorPosition, SeekOrigin.Begin);
              descriptor.WriteTo(yDestinationStream);
              yDestinationStream.Seek(positionCur, SeekOrigin.Begin);
            }
            wasOK = true;
          } else {
            // A source that could not be opened adds no descriptor and writes nothing, and the run
            // continues only when IgnoreErrors is set.
            wasOK = yArgs.IgnoreErrors;
          }
        }
      } catch (SecurityException eSec) {
        yArgs.WriteLineError("Fehler beim Kopieren von Datei \"{0}\": {1}", yFI.FullName, eSec.Message);
        if (yArgs.IgnoreErrors) {
          wasOK = true;
        } else {
          throw;
        }
      } catch (UnauthorizedAccessException eAuth) {
        yArgs.WriteLineError("Fehler beim Kopieren von Datei \"{0}\": {1}", yFI.FullName, eAuth.Message);
        if (yArgs.IgnoreErrors) {
          wasOK = true;
        } else {
          throw;
        }
      } catch (IOException eIO) {
        yArgs.WriteLineError("Fehler beim Kopieren von Datei \"{0}\": {1}", yFI.FullName, eIO.Message);
        if (yArgs.IgnoreErrors) {
          wasOK = true;
        } else {
          throw;
        }
      }
      return wasOK;
    }

  }
}
