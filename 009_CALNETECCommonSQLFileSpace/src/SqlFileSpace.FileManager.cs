/*
 * Reads and changes the file rows of a SQL-backed file space. The SqlFSFile table holds each
 * file's name, size, dates, flags and repository ID, and SqlFSFileData holds inline content for
 * files created without a repository ID. Operations build parameterized SqlCommands, route them
 * through the caller's TransactionProvider, append the text from SqlFSLockHintHelper after table
 * names and apply a shared timeout. Directory IDs and paths come from the owning SqlFileSpace's
 * DirectoryManager, and content copying uses that file space's download and upload streams. Errors
 * are mostly recorded in the given ExceptionListener instead of thrown, and the method returns -1,
 * false, null or Guid.Empty. The DirectoryManager's faked Verwaiste directory ID redirects counts,
 * sizes and listings to queries over files that have no directory row.
 */
#region Using Directives

using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
#endregion

namespace CALNETEC.Common.SQL.FileSpace
{
    #region SqlFSFileManager

    /// <summary>
    /// Holds no connection of its own. Each command here is either created by
    /// yProvider.NewSqlCommand or handed to yProvider.ApplyToSQLCommand, so the caller's provider
    /// decides how a sequence of calls, such as CreateFile followed by an upload, is grouped.
    /// </summary>
    internal class SqlFSFileManager : MarshalByRefWithLifetimeManagement
    {
        #region private fields

        /// <summary>
        /// Back-reference to the owning file space, used for its DirectoryManager and for stream
        /// upload and download. It is set by the constructor and cleared in Dispose, so methods
        /// that reach it must not be called after disposal.
        /// </summary>
        private SqlFileSpace _fileSpace;
        /// <summary>
        /// Timeout in seconds, assigned as CommandTimeout to commands as they are built. It is 120
        /// until changed through SqlCommandTimeOut, and a change only affects commands created
        /// afterwards.
        /// </summary>
        private int _sqlCommandTimeOut = 120;

        #endregion private fields

        #region public methods

        /// <summary>
        /// Stores the owning file space. No query runs at construction.
        /// </summary>
        public SqlFSFileManager(SqlFileSpace ySqlFileSpace)
            : base()
        {
            _fileSpace = ySqlFileSpace;
        }

        /// <summary>
        /// The base class disposes first, then the file-space reference is dropped.
        /// </summary>
        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            _fileSpace = null;
        }

        /// <summary>
        /// Counts the file rows of one directory. Guid.Empty yields 0 without a query. A database
        /// error is recorded in yListener and yields -1, so callers can tell an empty directory (0)
        /// from a failure (-1).
        /// </summary>
        public long CountFiles(Guid yDirectoryID,
            SqlFSLockHint yLockHint,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {

            if (yDirectoryID == _fileSpace.DirectoryManager._fakedDirectoryIDVerwaisteDirectories)
            {
                // Null as the name filter counts all Verwaiste files, and that path returns -1 on
                // error as well.
                return InternCountVerwaisteFiles(null, yLockHint, yProvider, yListener);
            }

            long _retVal = 0;

            if (yDirectoryID == Guid.Empty)
            {
                return _retVal;
            }

            try
            {
                // Whatever text the helper returns becomes part of the SQL, directly after the
                // table name.
                string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
                SqlCommand _cmd;
                _cmd = new SqlCommand("SELECT COUNT(*) FROM SqlFSFile " + _lockHintText + " WHERE DirectoryID=@DirID");
                // The command is created bare and handed to the provider to prepare before
                // execution, instead of being created by yProvider.NewSqlCommand as in some other
                // methods.
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@DirID", yDirectoryID);
                object _result = _cmd.ExecuteScalar();
                // COUNT(*) yields one row even when nothing matches, so the null branch only
                // guards a missing scalar.
                if (_result != null)
                {
                    _retVal = Convert.ToInt64(_result);
                }
                else
                {
                    _retVal = 0;
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = -1;
            }
            return _retVal;
        }

        /// <summary>
        /// Counts every row of SqlFSFile regardless of directory, Verwaiste files included. A null
        /// scalar gives 0; an error gives -1 and is recorded in yListener.
        /// </summary>
        public long CountSqlFSFiles(
            SqlFSLockHint yLockHint,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {

            long _retVal = 0;

            try
            {
                string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
                SqlCommand _cmd;
                _cmd = new SqlCommand("SELECT COUNT(*) FROM SqlFSFile " + _lockHintText);
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                object _result = _cmd.ExecuteScalar();
                if (_result != null)
                {
                    _retVal = Convert.ToInt64(_result);
                }
                else
                {
                    _retVal = 0;
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = -1;
            }
            return _retVal;
        }


        /// <summary>
        /// Convenience overload that generates a fresh file ID with Guid.NewGuid and forwards every
        /// other argument unchanged.
        /// </summary>
        public SqlFSFile CreateFile(Guid yDirectoryID,
            string yFileName,
            bool yEnsuredNew, bool yCompressed, Guid yRepositoryID,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            return this.CreateFile(Guid.NewGuid(), yDirectoryID, yFileName, yEnsuredNew, yCompressed, yRepositoryID, yProvider, yListener);
        }

        /// <summary>
        /// Inserts a file row with size 0, write protection off and all three dates set to one
        /// local timestamp. When yRepositoryID is Guid.Empty it also inserts an empty SqlFSFileData
        /// row. With yEnsuredNew false it first checks the directory for the name and returns null,
        /// with no error recorded, when the name is taken. Guid.Empty as the directory or an empty
        /// name returns null before any query.
        /// </summary>
        public SqlFSFile CreateFile(Guid yNewFileID, Guid yDirectoryID,
            string yFileName,
            bool yEnsuredNew, bool yCompressed, Guid yRepositoryID,
            TransactionProvider yProvider,
            ExceptionListener yExListener)
        {
            SqlFSFile _retVal = null;

            if (yDirectoryID == Guid.Empty ||
                yFileName == string.Empty)
            {
                return _retVal;
            }

            // A private listener collects errors from nested calls so that
            // ThrowIfHasCatchedExceptions can turn them into an exception for the catch below. The
            // finally then copies whatever was collected into yExListener.
            ExceptionListener _listener = new ExceptionListener("CreateFile");
            SqlCommand _cmd = null;

            try
            {
                if (yDirectoryID != Guid.Empty)
                {
                    // When yEnsuredNew is true the caller vouches that the name is free, so the
                    // existence query is skipped.
                    bool _doCreateFile = yEnsuredNew;
                    if (!_doCreateFile)
                    {
                        // FileExists returns false on error, so without the throw on the next line
                        // a failed check would look like a free name and the file would be created
                        // anyway. The check uses the EnsureXLock hint through the same provider as
                        // the insert.
                        _doCreateFile = !FileExists(yDirectoryID, yFileName, SqlFSLockHint.EnsureXLock, yProvider, _listener);
                        _listener.ThrowIfHasCatchedExceptions();
                    }

                    if (_doCreateFile)
                    {
                        // One timestamp feeds CreateDate, ModifiedDate and LastAccessDate in both
                        // the stored row and the returned object, so all three compare equal.
                        DateTime _now = DateTime.Now;
                        string _insertCommandText = "INSERT INTO SqlFSFile (ID, DirectoryID, Name, FileSize, CreateDate, ModifiedDate, LastAccessDate, WriteProtected, Compressed, RepositoryID)" +
                            " VALUES (@ID, @DirectoryID, @Name, @UpdFileSize, @CreateDate, @ModifiedDate, @LastAccessDate, @UpdWriteProtected, @UpdCompressed ,@UpdRepositoryID)";

                        _cmd = yProvider.NewSqlCommand(_insertCommandText);
                        _cmd.CommandTimeout = _sqlCommandTimeOut;

                        // The same yNewFileID keys the file row and, below, the SqlFSFileData row,
                        // which links the two tables by ID.
                        _cmd.Parameters.Add("@ID", SqlDbType.UniqueIdentifier).Value = yNewFileID;
                        _cmd.Parameters.Add("@DirectoryID", SqlDbType.UniqueIdentifier).Value = yDirectoryID;
                        _cmd.Parameters.Add("@Name", SqlDbType.VarChar, 255).Value = yFileName;
                        _cmd.Parameters.Add("@UpdFileSize", SqlDbType.BigInt).Value = 0;
                        _cmd.Parameters.Add("@CreateDate", SqlDbType.DateTime).Value = _now;
                        _cmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = _now;
                        _cmd.Parameters.Add("@LastAccessDate", SqlDbType.DateTime).Value = _now;
                        _cmd.Parameters.Add("@UpdWriteProtected", SqlDbType.Bit).Value = 0;
                        _cmd.Parameters.Add("@UpdCompressed", SqlDbType.Bit).Value = yCompressed ? 1 : 0;
                        _cmd.Parameters.Add("@UpdRepositoryID", SqlDbType.UniqueIdentifier).Value = yRepositoryID;

                        _cmd.ExecuteNonQuery();

                        // Only files without a repository ID get an inline data row, here a
                        // zero-length byte array. ChangeFileRepositoryID removes that row when a
                        // repository ID is assigned later.
                        if (yRepositoryID == Guid.Empty)
                        {
                            _insertCommandText = "INSERT INTO SqlFSFileData (ID, Data) VALUES (@InsID, @InsData)";

                            // _cmd is replaced by the second command, so a failure in this insert
                            // is reported with this command's text.
                            _cmd = new SqlCommand(_insertCommandText);
                            yProvider.ApplyToSQLCommand(_cmd);
                            _cmd.CommandTimeout = _sqlCommandTimeOut;
                            _cmd.Parameters.Add("@InsID", SqlDbType.UniqueIdentifier).Value = yNewFileID;
                            _cmd.Parameters.Add("@InsData", SqlDbType.Image).Value = new byte[0];

                            _cmd.ExecuteNonQuery();
                        }

                        // The path lookup uses UseNoLock and records its errors in the private
                        // listener. A null result makes the next line throw, and the catch then
                        // turns that into a null return.
                        SqlFSDirectoryPath _directoryPathInfo = _fileSpace.DirectoryManager.GetDirectoryPathInfo(yDirectoryID, SqlFSLockHint.UseNoLock, yProvider, _listener);
                        _retVal = new SqlFSFile(yNewFileID, yDirectoryID, yFileName, _directoryPathInfo.FullName, 0, _now, _now, _now, false, yCompressed, yRepositoryID);
                    }
                }
            }
            catch (Exception ex)
            {
                // The failing command is attached to the exception info. _cmd is still null when
                // the failure happened during the existence check.
                _listener.AddExceptionInfo(new ExceptionInfo(ex, _cmd));
                _retVal = null;
            }
            finally
            {
                // Errors reach the caller's listener only here, which covers both the success and
                // the failure path after the input checks.
                _listener.WriteToRemoteSubListenerIfHasExceptions(yExListener, true);
            }
            return _retVal;
        }

        public bool DeleteFile(Guid yFileID, TransactionProvider yProvider, ExceptionListener yExListener)
        {
            bool _retVal = false;
            if (yFileID == Guid.Empty)
            {
                return _retVal;
            }

            // Unlike CreateFile, errors go straight into a sub-listener made from the caller's
            // listener, with no copy step afterwards.
            ExceptionListener _listener = yExListener.NewSubListener("DeleteFile");
            SqlCommand _cmd = null;

            try
            {
                _cmd = yProvider.NewSqlCommand();
                _cmd.CommandText = "DELETE FROM SqlFSFile WHERE ID=@FileID";
                _cmd.CommandTimeout = _sqlCommandTimeOut;
                _cmd.Parameters.Add("@FileID", SqlDbType.UniqueIdentifier).Value = yFileID;

                _cmd.ExecuteNonQuery();

                // Only CommandText changes, so the @FileID parameter and the timeout carry over to
                // the second statement.
                _cmd.CommandText = "DELETE FROM SqlFSFileData WHERE ID=@FileID";
                _cmd.ExecuteNonQuery();

                _retVal = true;
            }
            catch (Exception ex)
            {
                _listener.AddExceptionInfo(new ExceptionInfo(ex, _cmd));
                _retVal = false;
            }
            return _retVal;
        }

        /// <summary>
        /// Deletes the data rows of all given files first and then their file rows, one statement
        /// per file on a single reused command. A failure on any file ends both loops, returns
        /// false and records the error in yListener; deletes already executed are not undone here.
        /// An empty array runs no statement and returns true.
        /// </summary>
        public bool DeleteFiles(SqlFSFile[] yFiles,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            bool _retVal = false;

            SqlCommand _cmd = null;
            try
            {
                _cmd = yProvider.NewSqlCommand();
                _cmd.CommandText = "DELETE FROM SqlFSFileData WHERE ID=@FileID";
                _cmd.CommandTimeout = _sqlCommandTimeOut;
                // The parameter object is kept so that each iteration only sets its Value instead
                // of rebuilding the collection.
                SqlParameter _fileIDParm = _cmd.Parameters.Add("@FileID", SqlDbType.UniqueIdentifier);
                foreach (SqlFSFile _file in yFiles)
                {
                    _fileIDParm.Value = _file.ID;
                    _cmd.ExecuteNonQuery();
                }


                // Changing the text keeps the same @FileID parameter, so the second loop reuses
                // it.
                _cmd.CommandText = "DELETE FROM SqlFSFile WHERE ID=@FileID";
                foreach (SqlFSFile _file in yFiles)
                {
                    _fileIDParm.Value = _file.ID;
                    _cmd.ExecuteNonQuery();
                }
                _retVal = true;
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = false;
            }
            return _retVal;
        }

        /// <summary>
        /// Copies a file into its own directory under a new name. It reads the source row, creates
        /// a row with the same compression flag and repository ID, then streams the source content
        /// through a TransferStream into the new file. It returns the new ID, or Guid.Empty when
        /// the source is missing, the upload reports failure or an error was recorded. Errors are
        /// copied to yExListener in the finally.
        /// </summary>
        public Guid DuplicateFile(Guid yFileID,
            string yDuplicateFileName,
            TransactionProvider yProvider,
            ExceptionListener yExListener)
        {
            Guid _newFileID = Guid.Empty;

            ExceptionListener _listener = new ExceptionListener("DuplicateFile");
            try
            {
                // Each ThrowIfHasCatchedExceptions turns an error recorded by the preceding step
                // into an exception, so the later steps are skipped and the catch records it.
                SqlFSFile _file = this.GetFile(yFileID, SqlFSLockHint.UseNoLock, yProvider, _listener);
                _listener.ThrowIfHasCatchedExceptions();
                if (_file != null)
                {
                    // yEnsuredNew is true, so no check is made that yDuplicateFileName is free in
                    // the directory.
                    SqlFSFile _newFile = this.CreateFile(_file.DirectoryID,
                        yDuplicateFileName, true, _file.Compressed, _file.RepositoryID, yProvider, _listener);
                    _listener.ThrowIfHasCatchedExceptions();

                    // The content is buffered so the download stream can be disposed before the
                    // upload starts. The using block disposes the buffer on every path.
                    using (TransferStream _transferStream = TransferStream.CreateInstance())
                    {
                        // A null stream is tolerated and leaves the buffer empty, which leads to
                        // the branch without an upload below.
                        Stream _stream = _fileSpace.GetFileDownloadStream(yFileID, yProvider, _listener);
                        _listener.ThrowIfHasCatchedExceptions();
                        try
                        {
                            if (_stream != null)
                            {
                                StreamHelper.WriteStreamToStream(_stream, _transferStream);
                                // The copy advances the buffer's position, so it is rewound before
                                // the upload reads it.
                                StreamHelper.Rewind(_transferStream);
                            }
                        }
                        finally
                        {
                            if (_stream != null)
                            {
                                _stream.Dispose();
                            }
                        }

                        // An empty source skips the upload, since the new file row already starts
                        // with empty content, and its ID is returned directly.
                        if (_transferStream.Length > 0)
                        {
                            // A false result leaves _newFileID at Guid.Empty.
                            bool _success = _fileSpace.UploadFileFromStream(_newFile.ID, _transferStream, yProvider, _listener);
                            _listener.ThrowIfHasCatchedExceptions();
                            if (_success)
                            {
                                _newFileID = _newFile.ID;
                            }
                        }
                        else
                        {
                            _newFileID = _newFile.ID;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                _listener.WriteToRemoteSubListenerIfHasExceptions(yExListener, true);
            }
            return _newFileID;
        }

        /// <summary>
        /// Looks for a row with this directory ID and this Name using the lock hint; any returned
        /// row means true. Guid.Empty or an empty name returns false without a query. A database
        /// error also returns false, so a caller that must tell "absent" from "failed" has to
        /// inspect yListener, as CreateFile does.
        /// </summary>
        public bool FileExists(Guid yDirectoryID, string yFileName,
            SqlFSLockHint yLockHint,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            bool _retVal = false;

            if (yDirectoryID == Guid.Empty ||
                yFileName == string.Empty)
            {
                return _retVal;
            }

            try
            {
                string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
                SqlCommand _cmd;
                _cmd = new SqlCommand("SELECT ID FROM SqlFSFile " + _lockHintText + " WHERE DirectoryID=@DirID AND Name=@FileName");
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@DirID", yDirectoryID);
                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@FileName", yFileName);

                // Only the presence of a row matters; its ID column is not read.
                SqlDataReader rdr = _cmd.ExecuteReader();
                try
                {
                    if (rdr.Read())
                    {
                        _retVal = true;
                    }
                }
                finally
                {
                    rdr.Close();
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = false;
            }
            return _retVal;
        }

        /// <summary>
        /// Returns true only when a row with the ID comes back. This overload has no Guid.Empty
        /// shortcut, so an empty ID is queried like any other value.
        /// </summary>
        public bool FileExists(Guid yFileID,
            SqlFSLockHint yLockHint,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            bool _retVal = false;

            try
            {
                string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
                SqlCommand _cmd;
                _cmd = new SqlCommand("SELECT ID FROM SqlFSFile " + _lockHintText + "WHERE ID=@FileID");
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@FileID", yFileID);
                SqlDataReader rdr = _cmd.ExecuteReader();
                try
                {
                    if (rdr.Read())
                    {
                        // The returned ID is compared once more with yFileID, repeating the WHERE
                        // condition on the value read.
                        _retVal = rdr.GetGuid(0) == yFileID;
                    }
                }
                finally
                {
                    rdr.Close();
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = false;
            }
            return _retVal;
        }

        /// <summary>
        /// Sums FileSize over a directory's file rows; for example, files of 100, 250 and 0 bytes
        /// give 350. SUM over no rows yields DBNull, which is mapped to 0 like a null scalar.
        /// Guid.Empty returns 0 without a query, the faked Verwaiste ID delegates to
        /// GetVerwaisteFilesSize, and an error gives -1.
        /// </summary>
        public long GetDirectorySize(Guid yDirectoryID,
            SqlFSLockHint yLockHint,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            if (yDirectoryID == _fileSpace.DirectoryManager._fakedDirectoryIDVerwaisteDirectories)
            {
                return this.GetVerwaisteFilesSize(yLockHint, yProvider, yListener);
            }

            long _retVal = 0;
            if (yDirectoryID == Guid.Empty)
            {
                return _retVal;
            }
            try
            {
                string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
                SqlCommand _cmd;
                _cmd = new SqlCommand("SELECT SUM(FileSize) FROM SqlFSFile " + _lockHintText + " WHERE DirectoryID=@DirID");
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@DirID", yDirectoryID);
                object _result = _cmd.ExecuteScalar();
                if (_result != null && _result != DBNull.Value)
                {
                    _retVal = Convert.ToInt64(_result);
                }
                else
                {
                    _retVal = 0;
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = -1;
            }
            return _retVal;
        }

        /// <summary>
        /// Resolves a file by directory and name. For the faked Verwaiste directory it returns the
        /// first Verwaiste file matching the name, in whatever order that query without ORDER BY
        /// yields; a null or whitespace-only name drops the filter, so the first Verwaiste file of
        /// any name is returned. For other directories it builds the full path, resolves it back to
        /// an ID through GetFileID and loads by ID, so the directory is looked up twice.
        /// </summary>
        internal SqlFSFile GetFile(Guid yDirectoryID, string yFileName,
            SqlFSLockHint yLockHint,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            if (yDirectoryID == _fileSpace.DirectoryManager._fakedDirectoryIDVerwaisteDirectories)
            {
                var _verwaisteFiles = this.InternGetVerwaisteFiles(yFileName, yLockHint, yProvider, yListener);
                if (_verwaisteFiles.Length > 0)
                {
                    return _verwaisteFiles[0];
                }
                return null;
            }

            SqlFSFile _retVal = null;

            // This check comes after the Verwaiste branch, so that branch also runs for an empty
            // name.
            if (yDirectoryID == Guid.Empty ||
                yFileName == string.Empty)
            {
                return _retVal;
            }

            try
            {
                SqlFSDirectoryPath _directoryPath = _fileSpace.DirectoryManager.GetDirectoryPathInfo(yDirectoryID, yLockHint, yProvider, yListener);
                if (_directoryPath != null)
                {
                    // GetFileID splits this combined path again at its last separator. A file name
                    // that itself contains the separator would therefore split in the wrong place
                    // and not be found.
                    string _combinedName = SQLFSPath.Combine(_directoryPath.FullName, yFileName);
                    Guid _fileID = this.GetFileID(_combinedName, yLockHint, yProvider, yListener);
                    if (_fileID != Guid.Empty)
                    {
                        // The nested lookups record their own errors in yListener; this method
                        // only sees their null or empty results.
                        _retVal = GetFile(_fileID, yLockHint, yProvider, yListener);
                    }
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = null;
            }
            return _retVal;
        }

        /// <summary>
        /// Reads one row into a SqlFSFile with an empty path, then sets the path from the
        /// directory's full name. A file whose directory path cannot be resolved is returned as
        /// null rather than without a path. A row whose DirectoryID is Guid.Empty skips the lookup
        /// and keeps the empty path. No row, or an error recorded in yListener, also gives null.
        /// </summary>
        public SqlFSFile GetFile(Guid yFileID,
            SqlFSLockHint yLockHint,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            SqlFSFile _retVal = null;
            try
            {
                string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
                SqlCommand _cmd;
                // The column order must match the ordinal reads below: 0 ID, 1 DirectoryID, 2
                // Name, 3 FileSize, 4 to 6 the dates, 7 WriteProtected, 8 Compressed, 9
                // RepositoryID. The typed getters throw on NULL, so each of these columns must
                // hold a value for the row to load.
                _cmd = new SqlCommand("SELECT ID, DirectoryID, Name, FileSize, CreateDate, ModifiedDate, LastAccessDate, WriteProtected, Compressed, RepositoryID FROM SqlFSFile " + _lockHintText + "WHERE ID=@FileID");
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@FileID", yFileID);
                Guid _directoryID = Guid.Empty;
                SqlDataReader rdr = _cmd.ExecuteReader();
                try
                {
                    // One row is expected per ID, so only the first is read.
                    if (rdr.Read())
                    {
                        _directoryID = rdr.GetGuid(1);
                        _retVal = new SqlFSFile(rdr.GetGuid(0), rdr.GetGuid(1),
                                         rdr.GetString(2), string.Empty,
                                         rdr.GetInt64(3),
                                         rdr.GetDateTime(4), rdr.GetDateTime(5), rdr.GetDateTime(6),
                                         rdr.GetBoolean(7), rdr.GetBoolean(8), rdr.GetGuid(9));
                    }
                }
                finally
                {
                    // The reader is closed before the directory lookup, so it is not still open
                    // while that lookup runs its own command through the provider.
                    rdr.Close();
                }

                if (_retVal != null && _directoryID != Guid.Empty)
                {
                    SqlFSDirectoryPath _directoryPath = _fileSpace.DirectoryManager.GetDirectoryPathInfo(_directoryID, SqlFSLockHint.UseNoLock, yProvider, yListener);
                    if (_directoryPath != null)
                    {
                        _retVal.SetPath(_directoryPath.FullName, false);
                    }
                    else
                    {
                        _retVal = null;
                    }
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = null;
            }
            return _retVal;
        }

        /// <summary>
        /// Splits a full name at the last PathSeparator, resolves the directory part, separator
        /// included, through DirectoryManager.GetDirectoryID, and then queries the file by
        /// directory and name. It returns Guid.Empty for an empty name, a name with no separator or
        /// ending in one, an unknown directory, or an error recorded in yListener.
        /// </summary>
        internal Guid GetFileID(string yFileFullName,
            SqlFSLockHint yLockHint,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            Guid _retVal = Guid.Empty;

            if (yFileFullName == string.Empty)
            {
                return _retVal;
            }

            int _seperatorPos = yFileFullName.LastIndexOf(SQLFSPath.PathSeparator);
            // Example: a name of 10 characters whose last separator is at index 4 passes the test,
            // since 4 < 9. The position becomes 5, giving a directory part of indices 0 to 4 and a
            // file name of the remaining 5 characters.
            if (_seperatorPos >= 0 && _seperatorPos < yFileFullName.Length - 1)
            {
                _seperatorPos++;
                string _directoryPath = yFileFullName.Substring(0, _seperatorPos);
                string _fileName = yFileFullName.Substring(_seperatorPos,
                                                           yFileFullName.Length - _seperatorPos);
                Guid _oDirID;
                // The out value _oDirID is not used afterwards; only the returned ID decides
                // whether the file query runs.
                Guid _directoryID = _fileSpace.DirectoryManager.GetDirectoryID(_directoryPath, out _oDirID, yLockHint, yProvider, yListener);
                if (_directoryID != Guid.Empty)
                {
                    try
                    {
                        string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
                        SqlCommand _cmd;
                        _cmd = new SqlCommand("SELECT ID FROM SqlFSFile " + _lockHintText + "WHERE DirectoryID=@DirID AND Name=@Name");
                        yProvider.ApplyToSQLCommand(_cmd);
                        _cmd.CommandTimeout = _sqlCommandTimeOut;

                        SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@DirID", _directoryID);
                        SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@Name", _fileName);
                        SqlDataReader rdr = _cmd.ExecuteReader();
                        try
                        {
                            // If several rows share the directory and the name, the ID of the last
                            // row read is returned.
                            while (rdr.Read())
                            {
                                _retVal = rdr.GetGuid(0);
                            }
                        }
                        finally
                        {
                            rdr.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        yListener.AddExceptionInfo(new ExceptionInfo(ex));
                        _retVal = Guid.Empty;
                    }
                }
            }
            return _retVal;
        }

        /// <summary>
        /// Lists a directory's files ordered by Name, each with its path set from the directory's
        /// full name. The faked Verwaiste ID returns all Verwaiste files instead. Guid.Empty
        /// returns null, while an error, an unresolvable directory path or an empty directory each
        /// give an empty array, so callers must handle both null and empty results.
        /// </summary>
        public SqlFSFile[] GetFiles(Guid yDirectoryID,
            SqlFSLockHint yLockHint,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            if (yDirectoryID == _fileSpace.DirectoryManager._fakedDirectoryIDVerwaisteDirectories)
            {
                return this.GetVerwaisteFiles(yLockHint, yProvider, yListener);
            }

            SqlFSFile[] _retVal = null;

            if (yDirectoryID == Guid.Empty)
            {
                return _retVal;
            }


            ArrayList _files = new ArrayList();
            try
            {
                string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
                SqlCommand _cmd;
                _cmd = new SqlCommand("SELECT ID, DirectoryID, Name, FileSize, CreateDate, ModifiedDate, LastAccessDate, WriteProtected, Compressed, RepositoryID FROM SqlFSFile " + _lockHintText + " WHERE DirectoryID=@DirID ORDER BY Name");
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@DirID", yDirectoryID);
                Guid _directoryID = Guid.Empty;
                SqlDataReader rdr = _cmd.ExecuteReader();
                try
                {
                    while (rdr.Read())
                    {
                        _directoryID = rdr.GetGuid(1);
                        SqlFSFile _nextFile = new SqlFSFile(rdr.GetGuid(0), _directoryID,
                                                 rdr.GetString(2), string.Empty,
                                                 rdr.GetInt64(3),
                                                 rdr.GetDateTime(4), rdr.GetDateTime(5), rdr.GetDateTime(6),
                                                 rdr.GetBoolean(7), rdr.GetBoolean(8), rdr.GetGuid(9));
                        _files.Add(_nextFile);
                    }
                }
                finally
                {
                    rdr.Close();
                }
                // The path is fetched once, after the reader is closed, and applied to every file,
                // since all rows share yDirectoryID.
                SqlFSDirectoryPath _directoryPath = _fileSpace.DirectoryManager.GetDirectoryPathInfo(yDirectoryID, SqlFSLockHint.UseNoLock, yProvider, yListener);
                // Iterating over a ToArray copy allows Remove on the list inside the loop. With a
                // null path every file is removed and the result is empty.
                foreach (SqlFSFile _file in _files.ToArray())
                {
                    if (_directoryPath != null)
                    {
                        _file.SetPath(_directoryPath.FullName, false);
                    }
                    else
                    {
                        _files.Remove(_file);
                    }
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                // Clearing discards rows read before the failure, so an error never returns a
                // partial listing.
                _files.Clear();
            }

            if (_files.Count > 0)
            {
                _retVal = new SqlFSFile[_files.Count];
                _files.CopyTo(_retVal);
                _files.Clear();
            }
            else
            {
                _retVal = new SqlFSFile[0];
            }
            return _retVal;
        }

        /// <summary>
        /// Returns all Verwaiste files through the internal query with no name filter. An error
        /// yields whatever was read before it, with the details in yListener.
        /// </summary>
        public SqlFSFile[] GetVerwaisteFiles(
            SqlFSLockHint yLockHint,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            return this.InternGetVerwaisteFiles(null, yLockHint, yProvider, yListener);
        }


        /// <summary>
        /// Selects files whose DirectoryID equals the empty-GUID literal in the WHERE clause, or
        /// for which the LEFT JOIN finds no SqlFSDirectory row (sd.ID IS NULL). Each result gets
        /// the faked Verwaiste directory's Path as its path but keeps its stored DirectoryID. A
        /// name that is null, empty or only whitespace adds no filter; any other name is compared
        /// with sf.Name for equality.
        /// </summary>
        private SqlFSFile[] InternGetVerwaisteFiles(string yFileNameOptional, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener)
        {
            List<SqlFSFile> _verwaisteFiles = new List<SqlFSFile>();


            SqlCommand _cmd = null;
            try
            {
                string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);

                _cmd = yProvider.NewSqlCommand();
                _cmd.CommandTimeout = _sqlCommandTimeOut;
                // The lock hint is applied to both joined tables. The parentheses in the WHERE
                // clause keep the optional name filter ANDed with the whole OR condition, not just
                // with its second half.
                _cmd.CommandText = "SELECT sf.ID, sf.DirectoryID, sf.Name, sf.FileSize, sf.CreateDate, sf.ModifiedDate, sf.LastAccessDate, sf.WriteProtected, sf.Compressed, sf.RepositoryID " +
                                    " FROM SqlFSFile sf " + _lockHintText +
                                    " LEFT JOIN SqlFSDirectory sd " + _lockHintText + " ON sf.DirectoryID=sd.ID " +
                                    " WHERE (sf.DirectoryID='00000000-0000-0000-0000-000000000000' OR sd.ID IS NULL) ";
                if (!StringHelpers.IsNullOrEmptyTrimmed(yFileNameOptional))
                {
                    _cmd.CommandText += " AND sf.Name=@SuchName";
                    // The name is passed as a parameter, so only fixed text is appended to
                    // CommandText.
                    _cmd.Parameters.AddWithValue("@SuchName", yFileNameOptional);
                }
                string _fakedPath = _fileSpace.DirectoryManager._fakedDirectoryVerwaisteDirectories.Path;

                Guid _directoryID = Guid.Empty;
                SqlDataReader rdr = _cmd.ExecuteReader();
                try
                {
                    while (rdr.Read())
                    {
                        _directoryID = rdr.GetGuid(1);
                        SqlFSFile _verwaístesFile = new SqlFSFile(rdr.GetGuid(0), _directoryID,
                                         rdr.GetString(2), _fakedPath,
                                         rdr.GetInt64(3),
                                         rdr.GetDateTime(4), rdr.GetDateTime(5), rdr.GetDateTime(6),
                                         rdr.GetBoolean(7), rdr.GetBoolean(8), rdr.GetGuid(9));
                        _verwaisteFiles.Add(_verwaístesFile);
                    }
                }
                finally
                {
                    rdr.Close();
                }
            }
            catch (Exception ex)
            {
                // Rows read before an error stay in the list and are returned alongside the
                // recorded error, unlike GetFiles, which clears its list.
                yListener.AddExceptionInfo(new ExceptionInfo(ex, _cmd));
            }

            return _verwaisteFiles.ToArray();

        }

        /// <summary>
        /// Counts the rows that InternGetVerwaisteFiles would return for the same name filter. The
        /// result starts at -1, so an error or a null scalar gives -1, and an error is recorded
        /// with its command.
        /// </summary>
        private long InternCountVerwaisteFiles(string yFileNameOptional, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener)
        {
            long _retVal = -1;

            SqlCommand _cmd = null;
            try
            {
                string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);

                _cmd = yProvider.NewSqlCommand();
                _cmd.CommandTimeout = _sqlCommandTimeOut;
                _cmd.CommandText = "SELECT COUNT(*) " +
                                    " FROM SqlFSFile sf " + _lockHintText +
                                    " LEFT JOIN SqlFSDirectory sd " + _lockHintText + " ON sf.DirectoryID=sd.ID " +
                                    " WHERE (sf.DirectoryID='00000000-0000-0000-0000-000000000000' OR sd.ID IS NULL) ";
                if (!StringHelpers.IsNullOrEmptyTrimmed(yFileNameOptional))
                {
                    _cmd.CommandText += " AND sf.Name=@SuchName";
                    _cmd.Parameters.AddWithValue("@SuchName", yFileNameOptional);
                }

                object _count = _cmd.ExecuteScalar();
                if (_count != null)
                {
                    _retVal = Convert.ToInt64(_count);
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex, _cmd));
            }

            return _retVal;

        }

        /// <summary>
        /// Sums FileSize over Verwaiste files with the same join, without a name filter. No
        /// matching rows makes SUM return DBNull, which becomes 0. An error or a null scalar leaves
        /// -1.
        /// </summary>
        public long GetVerwaisteFilesSize(
            SqlFSLockHint yLockHint,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            long _retVal = -1;

            SqlCommand _cmd = null;
            try
            {
                string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);

                string commandText = "SELECT SUM(sf.FileSize) " +
                    " FROM SqlFSFile sf " + _lockHintText +
                    " LEFT JOIN SqlFSDirectory sd " +
                    _lockHintText + " ON sf.DirectoryID=sd.ID " +
                    " WHERE sf.DirectoryID='00000000-0000-0000-0000-000000000000' OR sd.ID IS NULL ";

                _cmd = yProvider.NewSqlCommand(commandText);
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                object _result = _cmd.ExecuteScalar();
                if (_result != null)
                {
                    if (_result is DBNull)
                    {
                        _retVal = 0;
                    }
                    else
                    {
                        _retVal = Convert.ToInt64(_result);
                    }
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex, _cmd));
            }

            return _retVal;
        }

        /// <summary>
        /// Sums FileSize over the whole table, Verwaiste files included. DBNull from an empty table
        /// and a null scalar both map to 0, and an error maps to -1.
        /// </summary>
        public long GetSqlFSSize(SqlFSLockHint yLockHint,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            long _retVal = 0;
            try
            {
                string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
                SqlCommand _cmd;
                _cmd = new SqlCommand("SELECT SUM(FileSize) FROM SqlFSFile " + _lockHintText);
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                object _result = _cmd.ExecuteScalar();
                if (_result != null && _result != DBNull.Value)
                {
                    _retVal = Convert.ToInt64(_result);
                }
                else
                {
                    _retVal = 0;
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = -1;
            }
            return _retVal;
        }

        /// <summary>
        /// Reads the Compressed flag of one file. A missing row and an error both return false, so
        /// false alone does not show that the file exists.
        /// </summary>
        public bool IsFileCompressed(Guid yID, SqlFSLockHint yLockHint,
                TransactionProvider yProvider,
                ExceptionListener yListener)
        {
            bool _retVal = false;
            try
            {
                string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
                SqlCommand _cmd;
                _cmd = new SqlCommand("SELECT Compressed FROM SqlFSFile " + _lockHintText + " WHERE ID=@FileID");
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@FileID", yID);
                SqlDataReader rdr = _cmd.ExecuteReader();
                try
                {
                    if (rdr.Read())
                    {
                        _retVal = rdr.GetBoolean(0);
                    }
                }
                finally
                {
                    rdr.Close();
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = false;
            }
            return _retVal;
        }

        /// <summary>
        /// Moves a file by updating its DirectoryID; this method does not check that the target
        /// directory exists. The faked Verwaiste ID is refused with false and no recorded error,
        /// and Guid.Empty inputs also return false. true means at least one row was updated.
        /// </summary>
        public bool MoveFile(Guid yFileID, Guid yToDirectoryID,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            if (yToDirectoryID == _fileSpace.DirectoryManager._fakedDirectoryIDVerwaisteDirectories)
            {
                return false;
            }

            bool _retVal = false;
            if (yFileID == Guid.Empty ||
                yToDirectoryID == Guid.Empty)
            {
                return _retVal;
            }

            try
            {
                SqlCommand _cmd;
                _cmd = new SqlCommand("UPDATE SqlFSFile SET DirectoryID=@NewDirID WHERE ID=@FileID");
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@NewDirID", yToDirectoryID);
                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@FileID", yFileID);
                // ExecuteNonQuery returns the number of affected rows, so an unknown file ID gives
                // false without any error.
                _retVal = (_cmd.ExecuteNonQuery() > 0);
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = false;
            }
            return _retVal;
        }

        /// <summary>
        /// Changes only the Name column of one row. It returns true only when a row was updated,
        /// and false for Guid.Empty, an empty name, no matching row or an error recorded in
        /// yListener.
        /// </summary>
        public bool RenameFile(Guid yFileID, string yNewFileName,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            bool _retVal = false;

            if (yFileID == Guid.Empty ||
                yNewFileName == string.Empty)
            {
                return _retVal;
            }

            try
            {
                SqlCommand _cmd;
                _cmd = new SqlCommand("UPDATE SqlFSFile SET Name=@NewName WHERE ID=@FileID");
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@NewName", yNewFileName);
                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@FileID", yFileID);
                _retVal = (_cmd.ExecuteNonQuery() > 0);
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = false;
            }
            return _retVal;
        }

        /// <summary>
        /// Updates only the Compressed flag; the stored content is not touched here. It returns
        /// false for Guid.Empty, no matching row or a recorded error.
        /// </summary>
        public bool SetFileCompressed(Guid yID, bool yCompressed,
                  TransactionProvider yProvider,
                  ExceptionListener yListener)
        {
            bool _retVal = false;

            if (yID == Guid.Empty)
            {
                return _retVal;
            }

            try
            {
                SqlCommand _cmd;
                _cmd = new SqlCommand("UPDATE SqlFSFile SET Compressed=@Compressed WHERE ID=@FileID");
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@Compressed", yCompressed);
                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@FileID", yID);
                _retVal = (_cmd.ExecuteNonQuery() > 0);
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = false;
            }
            return _retVal;
        }

        /// <summary>
        /// Sets a file's RepositoryID. When the update hits a row and the new ID is not Guid.Empty,
        /// it also deletes the file's SqlFSFileData row, in line with CreateFile inserting data
        /// rows only for files without a repository ID. Setting Guid.Empty only updates the column.
        /// It returns false for an empty file ID, no matching row or an error, and the error is
        /// recorded with the failing command.
        /// </summary>
        public bool ChangeFileRepositoryID(Guid yFileID, Guid yNewRepositoryID,
              TransactionProvider yProvider,
              ExceptionListener yListener)
        {
            bool _retVal = false;

            if (yFileID == Guid.Empty)
            {
                return _retVal;
            }

            SqlCommand _cmd = null;
            try
            {

                _cmd = yProvider.NewSqlCommand("UPDATE SqlFSFile SET RepositoryID=@NewRepositoryID WHERE ID=@SuchFileID");
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@NewRepositoryID", yNewRepositoryID);
                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@SuchFileID", yFileID);

                if (_cmd.ExecuteNonQuery() > 0)
                {
                    _retVal = true;
                }

                // The delete runs only after a successful update, so an unknown file ID never
                // reaches SqlFSFileData.
                if (_retVal)
                {
                    if (yNewRepositoryID != Guid.Empty)
                    {
                        // FileData löschen
                        _cmd = yProvider.NewSqlCommand("DELETE FROM SQLFSFileData WHERE ID=@SuchFileID");
                        SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@SuchFileID", yFileID);
                        _cmd.ExecuteNonQuery();
                        _retVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex, _cmd));
                _retVal = false;
            }
            return _retVal;
        }

        /// <summary>
        /// The timeout in seconds for commands created after the change; nothing is re-applied to
        /// commands already built. No range check is made here: assigning a negative value to
        /// SqlCommand.CommandTimeout throws, and 0 there means no limit.
        /// </summary>
        public int SqlCommandTimeOut
        {
            get { return _sqlCommandTimeOut; }
            set { _sqlCommandTimeOut = value; }
        }

        /// <summary>
        /// Reads only FileSize for one ID, without building a SqlFSFile or resolving a path. It
        /// returns -1 both for no row and for an error, so -1 cannot tell the two apart, while 0 is
        /// a stored empty file.
        /// </summary>
        public long PeekFileSize(Guid yFileID,
            SqlFSLockHint yLockHint,
            TransactionProvider yProvider,
            ExceptionListener yListener)
        {
            long _retVal = -1;

            try
            {
                string _lockHintText = SqlFSLockHintHelper.GetLockHintText(yLockHint);
                SqlCommand _cmd;
                _cmd = new SqlCommand("SELECT FileSize FROM SqlFSFile " + _lockHintText + "WHERE ID=@FileID");
                yProvider.ApplyToSQLCommand(_cmd);
                _cmd.CommandTimeout = _sqlCommandTimeOut;

                SqlHelpers.AddSqlParameterWithValue(_cmd.Parameters, "@FileID", yFileID);
                SqlDataReader rdr = _cmd.ExecuteReader();
                try
                {
                    while (rdr.Read())
                    {
                        _retVal = rdr.GetInt64(0);
                    }
                }
                finally
                {
                    rdr.Close();
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                _retVal = -1;
            }
            return _retVal;
        }
        #endregion public methods
    }
    #endregion
}
