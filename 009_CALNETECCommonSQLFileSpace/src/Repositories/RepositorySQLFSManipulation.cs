/*
 * Repository manipulation for paths that begin with the SQLFS root designator, together with a
 * process-wide cache of per-alias holders. Each holder pairs a TransactionManager derived from the
 * parent file space's manager with a SqlFileSpace that uses the holder as both its transaction and
 * its repository-manager provider. GetEnsuredRepositoryHolder creates or reuses holders, and
 * CloseAllRepositoryHolders disposes and empties the cache. The directory and file overrides call
 * System.IO directly and register no transaction handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Repositories;

namespace CALNETEC.Common.SQL.FileSpace.Repositories {

  [Serializable]
  public class RepositorySQLFSManipulation : RepositoryManipulationBase {
    /// <summary>
    /// Static, so it is shared by every instance in the process. Keys are trimmed, upper-cased
    /// aliases.
    /// </summary>
    private static Dictionary<string, SQLFSRepositoryHolder> _dictHoldersByDBAlias = new Dictionary<string, SQLFSRepositoryHolder>();

    #region SQLFSRepositoryHolder
    /// <summary>
    /// Owns one alias-specific TransactionManager and a SqlFileSpace built on it. Repository
    /// management is delegated to the parent file space.
    /// </summary>
    internal class SQLFSRepositoryHolder : MarshalByRefObject, ITransactionManagerProvider, IRepositoryManagerProvider, IDisposable {
      private string _dbAlias = "";
      private TransactionManager _tMan = null;
      private SqlFileSpace _sqlFileSpace = null;
      private SqlFileSpace _parentFileSpace = null;
      private TransactionManager _masterTMan;

      /// <summary>
      /// The new TransactionManager is created from the parent's manager and the alias, and only
      /// then is the nested SqlFileSpace built with this holder as its providers.
      /// </summary>
      public SQLFSRepositoryHolder(string yDBAlias, SqlFileSpace yParentSQLFileSpace) {
        _dbAlias = yDBAlias;
        _parentFileSpace = yParentSQLFileSpace;
        _masterTMan = _parentFileSpace.TransactionManager;
        _tMan = new TransactionManager(_masterTMan, yDBAlias);

        _sqlFileSpace = new SqlFileSpace(this, this);
        _sqlFileSpace.Alias = yDBAlias;
      }

      /// <summary>
      /// Compares the raw alias exactly. A different spelling that maps to the same key closes the
      /// current manager and opens a new one under the new spelling.
      /// </summary>
      public void CheckDBAlias(string yDBAlias) {
        if (yDBAlias != _dbAlias) {
          if (_tMan != null) {
            _tMan.Close();
          }
          _dbAlias = yDBAlias;
          _tMan = new TransactionManager(_masterTMan, _dbAlias);
        }
      }

      #region ITransactionManagerProvider Members

      public TransactionManager TransactionManager {
        get {
          return _tMan;
        }
      }

      #endregion

      #region IRepositoryManagerProvider Members

      public IRepositoryManager RepositoryManager {
        get {
          return _parentFileSpace.RepositoryManager;
        }
      }

      #endregion

      public SqlFileSpace SqlFileSpace {
        get {
          return _sqlFileSpace;
        }
      }

      #region IDisposable Members

      /// <summary>
      /// Closes the alias manager and drops the references. The holder is then no longer usable.
      /// </summary>
      public void Dispose() {
        _parentFileSpace = null;

        if (_tMan != null) {
          _tMan.Close();
          _tMan = null;
        }

        if (_sqlFileSpace != null) {
          _sqlFileSpace = null;
        }
      }

      #endregion

    }
    #endregion

    public static void CloseAllRepositoryHolders() {
      // Iterates over an ArrayList snapshot of the values, so disposing holders does not disturb
      // enumeration of the dictionary before it is cleared.
      foreach (SQLFSRepositoryHolder lHolder in new ArrayList(_dictHoldersByDBAlias.Values)) {
        lHolder.Dispose();
      }
      _dictHoldersByDBAlias.Clear();
    }

    internal static SQLFSRepositoryHolder GetEnsuredRepositoryHolder(string yDBAlias, SqlFileSpace yParentFileSpace) {
      SQLFSRepositoryHolder lHolder = null;
      // For example, "Main" and " MAIN" both map to key "MAIN" and share one holder. On the second
      // call CheckDBAlias then replaces the manager, since the raw strings differ.
      string lDBAlias = yDBAlias.Trim().ToUpperInvariant();
      if (_dictHoldersByDBAlias.ContainsKey(lDBAlias) == false) {
        lHolder = new SQLFSRepositoryHolder(yDBAlias, yParentFileSpace);
        _dictHoldersByDBAlias[lDBAlias] = lHolder;
      } else {
        lHolder = _dictHoldersByDBAlias[lDBAlias];
      }
      lHolder.CheckDBAlias(yDBAlias);
      return lHolder;
    }

    public RepositorySQLFSManipulation(RepositorySettings ySetting) : base(ySetting) {
      // Paths in this repository always use "/" between segments and "." before extensions.
      Settings.PathSeparator = "/";
      Settings.PathExtensionSeparator = ".";
    }

    public string RootPathDesignator {
      get {
        // The root prefix followed by two path separators, that is "//".
        return SQLFSPath.RootPrefix + Settings.PathSeparator + Settings.PathSeparator;
      }
    }

    public override bool PathIsRooted(string yPath) {
      // Only the path is upper-cased before the comparison. The designator is used exactly as
      // built.
      return yPath.ToUpperInvariant().StartsWith(RootPathDesignator);
    }

    // Directory

    public override void DirectoryCreateAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) {
      // Takes effect at once with no handler registered, so a transaction rollback does not undo
      // it. The same holds for the other overrides below.
      System.IO.Directory.CreateDirectory(yAbsPath);
    }

    public override void DirectoryDeleteAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) {
      // Recursive, so the directory's content is removed too.
      System.IO.Directory.Delete(yAbsPath, true);
    }

    public override bool DirectoryExistsAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) {
      try {
        return System.IO.Directory.Exists(yAbsPath);
      } catch {
        return false;
      }
    }

    // File

    public override void FileDeleteAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) {
      System.IO.File.Delete(yAbsPath);
    }

    public override bool FileExistsAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) {
      return System.IO.File.Exists(yAbsPath);
    }

    public override Stream FileCreateAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) {
      return System.IO.File.Create(yAbsPath);
    }

    public override Stream FileOpenAbsolute(string yAbsPath, FileMode yFileMode, FileAccess yFileAccess, FileShare yFileShare, TransactionProvider yTProvider, TransactionManager yTMan) {
      return System.IO.File.Open(yAbsPath, yFileMode, yFileAccess, yFileShare);
    }

  }
}
