/*
 * Turns file-system directory and file operations into transaction-aware steps. Each changing call
 * registers an ITransactionStateHandler with the TransactionProvider, which later receives
 * HandleCommitted or HandleRollback. Deletions happen at once by renaming the item to a unique
 * ".deleted" sibling, so commit removes the renamed item and rollback moves it back. Creations
 * remember the path to remove on rollback, and writes to an existing file first copy it to a
 * ".backup" sibling. Handlers nest: creation and move/copy with overwrite wrap a deletion handler
 * for the old target, and the open handler wraps a creation handler.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.SQL.Repositories;
using System.IO;
using CALNETEC.Common.Exceptions;
using System.Threading;

namespace CALNETEC.Common.SQL.FileSpace.Repositories {
  /// <summary>
  /// Repository manipulation that works on the local file system, with paths rooted in the
  /// System.IO sense.
  /// </summary>
  [Serializable]
  public class RepositoryFileSystemManipulation : RepositoryManipulationBase {

    public RepositoryFileSystemManipulation(RepositorySettings ySetting) : base(ySetting) { }

    /// <summary>
    /// Uses System.IO.Path.IsPathRooted, so both drive-qualified and UNC paths count as rooted.
    /// </summary>
    public override bool PathIsRooted(string yPath) {
      return System.IO.Path.IsPathRooted(yPath);
    }

    // Directory

    public override void DirectoryCreateAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) {
      DirectoryCreationTransactionHandler lHandler;

      // The handler is registered only when the directory is missing, so a rollback never removes
      // a directory that existed before the transaction. It is registered before CreateDirectory
      // runs.
      if (System.IO.Directory.Exists(yAbsPath) == false) {
        lHandler = new DirectoryCreationTransactionHandler(yAbsPath);
        yTProvider.RegisterStateHandler(lHandler);

        System.IO.Directory.CreateDirectory(yAbsPath);
      }
    }

    /// <summary>
    /// Building the handler renames the directory right away and throws IOException if that fails.
    /// From then on the directory is gone from its path, even before the transaction ends.
    /// </summary>
    public override void DirectoryDeleteAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) {
      DirectoryDeletionTransactionHandler lHandler;
      lHandler = new DirectoryDeletionTransactionHandler(yAbsPath);

      yTProvider.RegisterStateHandler(lHandler);
    }

    /// <summary>
    /// Any exception from the check is reported as "does not exist".
    /// </summary>
    public override bool DirectoryExistsAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) {
      try {
        return System.IO.Directory.Exists(yAbsPath);
      } catch {
        return false;
      }
    }

    // File

    public override void FileDeleteAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) {
      // The file leaves its path as soon as the handler is built. The actual delete waits for
      // commit.
      FileDeletionTransactionHandler lHandler;
      lHandler = new FileDeletionTransactionHandler(yAbsPath);

      yTProvider.RegisterStateHandler(lHandler);
    }

    public override bool FileExistsAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) {
      return System.IO.File.Exists(yAbsPath);
    }

    /// <summary>
    /// The handler is built with overwrite set, so an existing file is first renamed aside.
    /// File.Create then makes a fresh empty file at the free path, and rollback deletes it and
    /// restores the old one.
    /// </summary>
    public override Stream FileCreateAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) {
      FileCreationTransactionHandler lHandler;
      lHandler = new FileCreationTransactionHandler(yAbsPath, true);

      yTProvider.RegisterStateHandler(lHandler);

      return System.IO.File.Create(yAbsPath);
    }

    /// <summary>
    /// The handler is built before File.Open so that its backup copy captures the content before
    /// modes like Truncate or Create change it.
    /// </summary>
    public override Stream FileOpenAbsolute(string yAbsPath, FileMode yFileMode, FileAccess yFileAccess, FileShare yFileShare, TransactionProvider yTProvider, TransactionManager yTMan) {
      FileOpenTransactionHandler lHandler;

      lHandler = new FileOpenTransactionHandler(yAbsPath, yFileMode, yFileAccess);
      yTProvider.RegisterStateHandler(lHandler);
      return System.IO.File.Open(yAbsPath, yFileMode, yFileAccess, yFileShare);
    }
  }

  /// <summary>
  /// Deletes a file in two phases. The constructor renames it to a unique sibling, HandleCommitted
  /// deletes that sibling, and HandleRollback moves it back.
  /// </summary>
  public class FileDeletionTransactionHandler : ITransactionStateHandler {
    private string _oriFilePath = "", _tmpFilePath = "";
    /// <summary>
    /// Set only after the rename succeeded. Commit and rollback both do nothing while it is false.
    /// </summary>
    private bool _anGeloescht = false;
    private bool _committed = false;

    public FileDeletionTransactionHandler(string yOriFilePath) {
      _oriFilePath = yOriFilePath;

      string lDirectory = System.IO.Path.GetDirectoryName(_oriFilePath);
      // The "N" GUID format gives 32 hex digits without hyphens. For "C:\data\a.txt" this yields
      // "C:\data\a.txt.<32 hex>.deleted"; because that name is already rooted, Path.Combine below
      // returns it unchanged.
      _tmpFilePath = yOriFilePath + "." + Guid.NewGuid().ToString("N") + ".deleted";
      if (lDirectory != null && lDirectory != "") {
        _tmpFilePath = System.IO.Path.Combine(lDirectory, _tmpFilePath);
      }

      // Up to four attempts with 200 ms pauses to ride out transient locks; if every attempt
      // fails while the file still exists, an IOException is raised. A missing file leaves
      // _anGeloescht false, so commit and rollback do nothing.
      for (int i = 0; i <= 3; i++) {
        try {
          System.IO.File.Move(_oriFilePath, _tmpFilePath);
          _anGeloescht = true;
        } catch (Exception ex) {
          DebugLog.WriteLine("Fehler beim an-löschen des Files \"{0}\":\r\n{1}", _oriFilePath, new ExceptionInfo(ex));
          Thread.Sleep(200);
          continue;
        }
        break;
      }
      if (!_anGeloescht && System.IO.File.Exists(_oriFilePath)) {
        throw new IOException("Das File \"" + _oriFilePath + "\" konnte nicht gelöscht werden.");
      }
    }

    #region ITransactionStateHandler Members

    public bool IsCommitted {
      get {
        return _committed;
      }
    }

    /// <summary>
    /// The deletion becomes permanent only here. IsCommitted stays false when nothing was renamed.
    /// </summary>
    public void HandleCommitted() {
      if (_anGeloescht) {
        _committed = true;
        if (System.IO.File.Exists(_tmpFilePath)) {
          System.IO.File.Delete(_tmpFilePath);
        }
      }
    }

    /// <summary>
    /// Anything created at the original path during the transaction is deleted first, because
    /// File.Move fails when the destination exists.
    /// </summary>
    public void HandleRollback() {
      if (_anGeloescht && System.IO.File.Exists(_tmpFilePath)) {
        if (System.IO.File.Exists(_oriFilePath)) {
          System.IO.File.Delete(_oriFilePath);
        }
        System.IO.File.Move(_tmpFilePath, _oriFilePath);
      }
    }

    /// <summary>
    /// No preparation is needed before commit, and the same holds for every handler in this file.
    /// All work happens in the constructor, HandleCommitted and HandleRollback.
    /// </summary>
    public void HandleCommitting(TransactionProvider yTProvider) {
    }

    #endregion
  }

  /// <summary>
  /// Undoes the creation of a file. With overwrite set, an existing file is renamed aside first so
  /// it can be restored.
  /// </summary>
  public class FileCreationTransactionHandler : ITransactionStateHandler {
    /// <summary>
    /// Null unless overwrite was requested and the file existed when the handler was built. Its
    /// constructor already moved that file away.
    /// </summary>
    private FileDeletionTransactionHandler _deleteExistingFileHandler;

    private string _filePath = "";
    private bool _committed = false;

    public FileCreationTransactionHandler(string yFilePath, bool yOverwrite) {
      _filePath = yFilePath;
      if (yOverwrite && System.IO.File.Exists(_filePath)) {
        _deleteExistingFileHandler = new FileDeletionTransactionHandler(_filePath);
      }
    }

    #region ITransactionStateHandler Members

    public bool IsCommitted {
      get {
        return _committed;
      }
    }

    /// <summary>
    /// Marks this handler committed and passes the commit to the inner deletion handler, which
    /// removes the renamed old file.
    /// </summary>
    public void HandleCommitted() {
      _committed = true;
      if (_deleteExistingFileHandler != null) {
        _deleteExistingFileHandler.HandleCommitted();
      }
    }

    /// <summary>
    /// The new file is deleted first, then the inner handler moves the earlier file back into the
    /// now-free path.
    /// </summary>
    public void HandleRollback() {
      if (System.IO.File.Exists(_filePath)) {
        System.IO.File.Delete(_filePath);
      }
      if (_deleteExistingFileHandler != null) {
        _deleteExistingFileHandler.HandleRollback();
      }
    }

    public void HandleCommitting(TransactionProvider yTProvider) {
    }

    #endregion
  }

  /// <summary>
  /// Moves or copies a file so the step can be undone. An existing destination is renamed aside
  /// when overwrite is set, and rollback reverses the move, removes the copy and restores that
  /// destination.
  /// </summary>
  public class FileMoveCopyTransactionHandler : ITransactionStateHandler {
    private FileDeletionTransactionHandler _deleteDestinationFileHandler;

    private string _sourceFilePath = "", _destinationFilePath = "";
    private bool _anGemovedCopied = false;
    private bool _moveMode;
    private bool _committed = false;

    public FileMoveCopyTransactionHandler(bool yMove, string ySourceFilePath, string yDestinationFilepath, bool yOverwrite) {
      _moveMode = yMove;
      _sourceFilePath = ySourceFilePath;
      _destinationFilePath = yDestinationFilepath;

      // The old destination must leave its path first, because File.Move and this File.Copy
      // overload fail when the destination exists.
      if (yOverwrite && System.IO.File.Exists(_destinationFilePath)) {
        _deleteDestinationFileHandler = new FileDeletionTransactionHandler(_destinationFilePath);
      }

      // Four attempts with 200 ms pauses, like the deletion handler. If all of them fail, no
      // exception is raised and _anGemovedCopied stays false, so rollback skips the move or copy
      // undo.
      for (int i = 0; i <= 3; i++) {
        try {
          if (_moveMode) {
            System.IO.File.Move(_sourceFilePath, _destinationFilePath);
          } else {
            System.IO.File.Copy(_sourceFilePath, _destinationFilePath);
          }
          _anGemovedCopied = true;
        } catch (Exception ex) {
          if (_moveMode) {
            DebugLog.WriteLine("Fehler beim an-verschieben des Files \"{0}\" nach \"{1}\":\r\n{2}", _sourceFilePath, _destinationFilePath, new ExceptionInfo(ex));
          } else {
            DebugLog.WriteLine("Fehler beim an-kopieren des Files \"{0}\" nach \"{1}\":\r\n{2}", _sourceFilePath, _destinationFilePath, new ExceptionInfo(ex));
          }
          Thread.Sleep(200);
          continue;
        }
        break;
      }
    }

    #region ITransactionStateHandler Members

    public bool IsCommitted {
      get {
        return _committed;
      }
    }

    /// <summary>
    /// Only the renamed old destination needs cleaning up. The move or copy itself is already in
    /// place.
    /// </summary>
    public void HandleCommitted() {
      _committed = true;
      if (_deleteDestinationFileHandler != null) {
        _deleteDestinationFileHandler.HandleCommitted();
      }
    }

    /// <summary>
    /// In move mode, whatever now occupies the source path is removed and the file goes back. In
    /// copy mode, only the copy is deleted. The old destination is restored last, after its path
    /// has been freed.
    /// </summary>
    public void HandleRollback() {
      if (_anGemovedCopied) {
        if (_moveMode) {
          if (System.IO.File.Exists(_sourceFilePath)) {
            System.IO.File.Delete(_sourceFilePath);
          }
          System.IO.File.Move(_destinationFilePath, _sourceFilePath);
        } else {
          if (System.IO.File.Exists(_destinationFilePath)) {
            System.IO.File.Delete(_destinationFilePath);
          }
        }
      }
      if (_deleteDestinationFileHandler != null) {
        _deleteDestinationFileHandler.HandleRollback();
      }
    }

    public void HandleCommitting(TransactionProvider yTProvider) {
    }

    #endregion
  }

  /// <summary>
  /// Tracks a file opened for writing. A new file is handled by a nested creation handler, and an
  /// existing one is saved as a ".backup" copy that rollback moves back.
  /// </summary>
  public class FileOpenTransactionHandler : ITransactionStateHandler {
    private FileCreationTransactionHandler _creationHandler;

    private string _filePath = "", _tmpFilePath = "";
    private FileMode _fileMode = FileMode.Open;
    private bool _committed = false;

    /// <summary>
    /// With Read access neither the creation handler nor the backup path is set, so commit and
    /// rollback do nothing.
    /// </summary>
    public FileOpenTransactionHandler(string yFilePath, FileMode yFileMode, FileAccess yFileAccess) {
      _filePath = yFilePath;
      _fileMode = yFileMode;

      // FileMode.OpenOrCreate is tracked as a creation when the file is missing and as a
      // modification otherwise.
      if ((yFileAccess == FileAccess.Write) | (yFileAccess == FileAccess.ReadWrite)) {
        switch (_fileMode) {
          // Create replaces an existing file, so the creation handler renames it aside to allow
          // restoring it.
          case FileMode.Create:
          _creationHandler = new FileCreationTransactionHandler(yFilePath, true);
          break;

          // CreateNew fails on an existing file, so there is nothing to preserve and overwrite
          // stays off.
          case FileMode.CreateNew:
          _creationHandler = new FileCreationTransactionHandler(yFilePath, false);
          break;

          case FileMode.OpenOrCreate:
          if (!System.IO.File.Exists(yFilePath)) {
            _creationHandler = new FileCreationTransactionHandler(yFilePath, false);
            break;
          }
          goto case FileMode.Open;

          // These modes change an existing file in place, so a full copy is taken to restore on
          // rollback. The backup name is built like the ".deleted" name of the deletion handler.
          case FileMode.Open:
          case FileMode.Truncate:
          case FileMode.Append: {
              string lDirectory = System.IO.Path.GetDirectoryName(_filePath);
              _tmpFilePath = yFilePath + "." + Guid.NewGuid().ToString("N") + ".backup";
              if (lDirectory != null && lDirectory != "") {
                _tmpFilePath = System.IO.Path.Combine(lDirectory, _tmpFilePath);
              }
              // For a missing file with FileMode.Open, all four copies fail and 4 × 200 ms = 800
              // ms pass before File.Open raises FileNotFoundException.
              for (int i = 0; i <= 3; i++) {
                try {
                  // If all four copy attempts fail, _tmpFilePath is cleared below, so commit
                  // and rollback do not act on a backup file that was never created.
                  System.IO.File.Copy(_filePath, _tmpFilePath);
                } catch (Exception ex) {
                  DebugLog.WriteLine("Fehler beim wegsichern des Files \"{0}\":\r\n{1}", _filePath, new ExceptionInfo(ex));
                  Thread.Sleep(200);
                  continue;
                }
                break;
              }
              if (!System.IO.File.Exists(_tmpFilePath)) {
                _tmpFilePath = "";
              }
            }
          break;
        }
      }
    }

    #region ITransactionStateHandler Members

    public bool IsCommitted {
      get {
        return _committed;
      }
    }

    /// <summary>
    /// Commits the nested creation, if any, then deletes the backup, which makes the written
    /// content final.
    /// </summary>
    public void HandleCommitted() {
      _committed = true;

      if (_creationHandler != null) {
        _creationHandler.HandleCommitted();
      }

      if (_tmpFilePath != "") {
        System.IO.File.Delete(_tmpFilePath);
      }
    }

    /// <summary>
    /// The nested creation is undone first. Then the modified file is deleted and the backup is
    /// moved into its place.
    /// </summary>
    public void HandleRollback() {
      if (_creationHandler != null) {
        _creationHandler.HandleRollback();
      }

      if (_tmpFilePath != "") {
        if (System.IO.File.Exists(_filePath)) {
          System.IO.File.Delete(_filePath);
        }

        System.IO.File.Move(_tmpFilePath, _filePath);
      }
    }

    public void HandleCommitting(TransactionProvider yTProvider) {
    }

    #endregion
  }

  /// <summary>
  /// Directory counterpart of FileDeletionTransactionHandler. It renames the directory at
  /// construction, deletes it recursively on commit, and moves it back on rollback.
  /// </summary>
  public class DirectoryDeletionTransactionHandler : ITransactionStateHandler {
    private string _oriDirectoryPath = "", _tmpDirectoryPath = "";
    private bool _anGeloescht = false;
    private bool _committed = false;

    public DirectoryDeletionTransactionHandler(string yOriDirectoryPath) {
      _oriDirectoryPath = yOriDirectoryPath;

      string lDirectory = System.IO.Path.GetDirectoryName(_oriDirectoryPath);
      // For "C:\data\d" this gives "C:\data\d.<32 hex>.deleted", a sibling on the same volume, so
      // Directory.Move can rename it.
      _tmpDirectoryPath = yOriDirectoryPath + "." + Guid.NewGuid().ToString("N") + ".deleted";
      if (lDirectory != null && lDirectory != "") {
        _tmpDirectoryPath = System.IO.Path.Combine(lDirectory, _tmpDirectoryPath);
      }

      // Up to four attempts with 200 ms pauses; if every attempt fails while the directory still
      // exists, an IOException is raised. A missing directory leaves _anGeloescht false, so commit
      // and rollback do nothing.
      for (int i = 0; i <= 3; i++) {
        try {
          System.IO.Directory.Move(_oriDirectoryPath, _tmpDirectoryPath);
          _anGeloescht = true;
        } catch (Exception ex) {
          DebugLog.WriteLine("Fehler beim an-löschen des Verzeichnisses \"{0}\":\r\n{1}", _oriDirectoryPath, new ExceptionInfo(ex));
          Thread.Sleep(200);
          continue;
        }
        break;
      }
      if (!_anGeloescht && System.IO.Directory.Exists(_oriDirectoryPath)) {
        throw new IOException("Das Verzeichnis \"" + _oriDirectoryPath + "\" konnte nicht gelöscht werden.");
      }
    }

    #region ITransactionStateHandler Members

    public bool IsCommitted {
      get {
        return _committed;
      }
    }

    /// <summary>
    /// The recursive delete removes the renamed directory with all of its content.
    /// </summary>
    public void HandleCommitted() {
      if (_anGeloescht) {
        _committed = true;
        if (System.IO.Directory.Exists(_tmpDirectoryPath)) {
          System.IO.Directory.Delete(_tmpDirectoryPath, true);
        }
      }
    }

    /// <summary>
    /// A directory created at the original path in the meantime is deleted recursively first,
    /// because Directory.Move needs a free destination.
    /// </summary>
    public void HandleRollback() {
      if (_anGeloescht && System.IO.Directory.Exists(_tmpDirectoryPath)) {
        if (System.IO.Directory.Exists(_oriDirectoryPath)) {
          System.IO.Directory.Delete(_oriDirectoryPath, true);
        }
        System.IO.Directory.Move(_tmpDirectoryPath, _oriDirectoryPath);
      }
    }

    public void HandleCommitting(TransactionProvider yTProvider) {
    }

    #endregion
  }

  /// <summary>
  /// Undoes a directory creation. It is registered by DirectoryCreateAbsolute only for a directory
  /// that did not exist.
  /// </summary>
  public class DirectoryCreationTransactionHandler : ITransactionStateHandler {
    private string _directoryPath = "";
    private bool _committed = false;

    public DirectoryCreationTransactionHandler(string yDirectoryPath) {
      _directoryPath = yDirectoryPath;
    }

    #region ITransactionStateHandler Members

    public bool IsCommitted {
      get {
        return _committed;
      }
    }

    public void HandleCommitted() {
      _committed = true;
    }

    /// <summary>
    /// The delete is recursive, so files and subdirectories added inside during the transaction are
    /// removed as well.
    /// </summary>
    public void HandleRollback() {
      if (System.IO.Directory.Exists(_directoryPath)) {
        System.IO.Directory.Delete(_directoryPath, true);
      }
    }

    public void HandleCommitting(TransactionProvider yTProvider) {
    }

    #endregion
  }
}
