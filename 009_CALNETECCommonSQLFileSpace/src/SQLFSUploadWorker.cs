using System;
using System.IO;
using CALNETEC.Common.Exceptions;
using ExceptionListener = CALNETEC.Common.Exceptions.ExceptionListener;

namespace CALNETEC.Common.SQL.FileSpace
{
    /// <summary>
    /// Summary description for SQLFSUploadWorker.
    /// </summary>
    [Serializable]
    public class SqlFSUploadWorker : SQLFSBaseWorker
    {
            #region Private member variables.

            /// <summary>
            /// Sql-Datenbank FileSpace
            /// </summary>
            private SqlFileSpace _fileSpace = null;

            /// <summary>
            /// Lokaler-Directory-Name
            /// </summary>
            private string _localDirectory = string.Empty;

            /// <summary>
            /// Sql-Datenbank-Directory-Guid
            /// </summary>
            private Guid _directoryID = Guid.Empty;

            /// <summary>
            /// RepositoryID 
            /// </summary>
            private Guid _repositoryID = Guid.Empty;

            /// <summary>
            /// Array mit lokalen Dateinamen
            /// </summary>
            private string[] _localFullNames = null;

            #endregion Private member variables.

            #region Constructors/Destructors
            /// <summary>
            /// Initializes the Directory Upload Worker.
            /// </summary>
            /// <param name="ySqlFileSpace">The SqlFileSpace object covering the database with the directory to upload in.</param>
            /// <param name="yDirectoryID">ID of Directory to upload to.</param>
            /// <param name="yRepositoryID">ID of Repository, where files are stored.</param>
            /// <param name="yLocalDirectory">LocalDirectoryName, who files has to upload.</param>
            internal SqlFSUploadWorker(SqlFileSpace ySqlFileSpace, Guid yDirectoryID, Guid yRepositoryID, string yLocalDirectory)
            {
                _fileSpace = ySqlFileSpace;
                _directoryID = yDirectoryID;
                _repositoryID = yRepositoryID;
                _localDirectory = yLocalDirectory;
                _localFullNames = null;
            }//SqlFSUploadWorker()

            /// <summary>
            /// Initializes the Directory Upload Worker Array.
            /// </summary>
            /// <param name="ySqlFileSpace">The SqlFileSpace object covering the database with the directory to upload in.</param>
            /// <param name="yDirectoryID">ID of Directory to upload to.</param>
            /// <param name="yRepositoryID">ID of Repository, where files are stored.</param>
            /// <param name="yLocalFullNames">LocalfullnameArray, who files has to upload.</param>
            internal SqlFSUploadWorker(SqlFileSpace ySqlFileSpace, Guid yDirectoryID, Guid yRepositoryID, string[] yLocalFullNames)
            {
                _fileSpace = ySqlFileSpace;
                _directoryID = yDirectoryID;
                _repositoryID = yRepositoryID;
                _localDirectory = string.Empty;
                _localFullNames = yLocalFullNames;
            }//SqlFSUploadWorker()
            #endregion Constructors/Destructors

            #region Methods

            /// <summary>
            /// Runs the SqlFSUploadWorker for an Upload of a whole Directory or by Files.
            /// Separately by methode Recursubdirectory.
            /// </summary>
            /// <param name="yListener"></param>
            public override void Run(ExceptionListener yListener)
            {
                ExceptionListener vListener = new ExceptionListener("SqlFSUploadWorkerRun");
                try
                {
                    // The two constructors leave exactly one source set, either a list of files or
                    // a local directory. The two checks below pick the mode, and an object that
                    // has both sources or neither does nothing.
                    if (_localDirectory == string.Empty && _localFullNames != null)
                    {
                        foreach (string file in _localFullNames)
                        {
                            FileInfo vInfo = new FileInfo(file);
                            if (vInfo.Exists)
                            {
                                // Files already present by name in the target directory are
                                // skipped, not overwritten. Local files that no longer exist are
                                // skipped without an error.
                                bool vExists = _fileSpace.FileExists(_directoryID, vInfo.Name, vListener);
                                // Any error collected by the call is rethrown at once, which ends
                                // the whole run and sends the error to the caller's listener in
                                // the finally block.
                                vListener.ThrowIfHasCatchedExceptions();
                                if (vExists == false)
                                {
                                    DoUpload(_directoryID, _repositoryID, vInfo, vListener);
                                    vListener.ThrowIfHasCatchedExceptions();
                                }//if
                            }//if   
                            // The stop request is checked only after each file is handled, so a
                            // file that is already uploading is not interrupted here. StoppedEvent
                            // is set only on this path, not when the loop ends normally.
                            if (StopEvent.WaitOne(0, true))
                            {
                                StoppedEvent.Set();
                                break;
                            }//if
                        }//foreach
                    }//if




                    if (_localDirectory != string.Empty && _localFullNames == null)
                    {
                        DirectoryInfo vDirInfo = new DirectoryInfo(_localDirectory);
                        if (vDirInfo.Exists)
                        {
                            SqlFSDirectory vDirectory = _fileSpace.GetDirectory(_directoryID, vListener);
                            vListener.ThrowIfHasCatchedExceptions();
                            if (vDirectory != null)
                            {
                                // The local folder itself is recreated by name under the target
                                // directory, so its contents land one level below it rather than
                                // directly in it.
                                vDirectory = _fileSpace.CreateDirectory(vDirectory.ID, vDirInfo.Name, vListener);
                                vListener.ThrowIfHasCatchedExceptions();
                                if (vDirectory != null)
                                {
                                    RecurseDirectory(vDirectory, vDirInfo, vListener);
                                    vListener.ThrowIfHasCatchedExceptions();
                                }//if
                            }//if
                        }//if   
                    }//if
                }
                catch (Exception e)
                {
                    vListener.AddExceptionInfo(new ExceptionInfo(e));
                }
                finally
                {
                    vListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
                }//try
            }//Run()

            /// <summary>
            /// Recursive upload of subdirectories.
            /// Using recursion for upload of whole directories.
            /// </summary>
            /// <param name="ySqlFSDirectory"></param>
            /// <param name="yDirectoryInfo"></param>
            /// <param name="yListener"></param>
            private void RecurseDirectory(SqlFSDirectory ySqlFSDirectory, DirectoryInfo yDirectoryInfo, ExceptionListener yListener)
            {
                ExceptionListener vListener = new ExceptionListener("RecurseDirectory");
                FileInfo[] vFile;
                DirectoryInfo[] vDirectorys;

                try
                {
                    vFile = yDirectoryInfo.GetFiles();
                    if (vFile != null)
                    {
                        foreach (FileInfo file in vFile)
                        {
                            if (StopEvent.WaitOne(0, true))
                            {
                                StoppedEvent.Set();
                                return;
                            }//if
                            if (file.Exists)
                            {
                                bool vExists = _fileSpace.FileExists(ySqlFSDirectory.ID, file.Name, vListener);
                                vListener.ThrowIfHasCatchedExceptions();
                                if (vExists == false)
                                {
                                    // In tree mode the files go to the repository of each target
                                    // directory, and the repository ID given to the constructor is
                                    // not used.
                                    DoUpload(ySqlFSDirectory.ID, ySqlFSDirectory.DefaultRepositoryID, file, vListener);
                                    vListener.ThrowIfHasCatchedExceptions();
                                }//if
                            }//if
                        }//foreach
                    }//if
                    // Both loops check StopEvent before each entry, so a stop request ends the
                    // upload of the rest of the tree.
                    vDirectorys = yDirectoryInfo.GetDirectories();
                    if (vDirectorys != null)
                    {
                        foreach (DirectoryInfo subDirectory in vDirectorys)
                        {
                            if (StopEvent.WaitOne(0, true))
                            {
                                StoppedEvent.Set();
                                return;
                            }//if
                            SqlFSDirectory vDirectory = _fileSpace.CreateDirectory(ySqlFSDirectory.ID, subDirectory.Name, vListener);
                            vListener.ThrowIfHasCatchedExceptions();
                            if (vDirectory != null)
                            {
                                // Recursion depth follows the depth of the local tree. Each level
                                // collects its errors in its own listener and passes them to the
                                // parent listener when it finishes.
                                RecurseDirectory(vDirectory, subDirectory, vListener);
                                vListener.ThrowIfHasCatchedExceptions();
                            }//if
                        }//foreach
                    }//if
                }
                catch (Exception e)
                {
                    vListener.AddExceptionInfo(new ExceptionInfo(e));
                }
                finally
                {
                    vListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
                }//try
            }//RecurseDirectory()

            /// <summary>
            /// Upload from file in block of 8 kilobyte to database.
            /// </summary>
            /// <param name="yDirectoryID"></param>
            /// <param name="yRepositoryID"></param>
            /// <param name="yFileInfo"></param>
            /// <param name="yListener"></param>
            private void DoUpload(Guid yDirectoryID, Guid yRepositoryID, FileInfo yFileInfo, ExceptionListener yListener)
            {
                ExceptionListener vListener = new ExceptionListener("DoUpload");
                // The file this call creates is deleted again when a stop request or an error
                // leaves its content incomplete.
                SqlFSFile vFile = null;
                bool vStopped = false;

                try
                {
                    using (FileStream stream = yFileInfo.OpenRead())
                    {
                        vFile = _fileSpace.CreateFile(yDirectoryID, yFileInfo.Name, false, yRepositoryID, vListener);
                        vListener.ThrowIfHasCatchedExceptions();

                        // The size and the read-only flag are taken from the local file before any
                        // content is written.
                        vFile.SetFileSize(yFileInfo.Length);
                        vFile.WriteProtected = (FileAttributes.ReadOnly == (yFileInfo.Attributes & FileAttributes.ReadOnly));

                        using (SqlFSStream sqlStream = new SqlFSStream(_fileSpace, vFile, SqlFSFileAccess.Write))
                        {
                            const int BufferSize = 8192; //ex.: 8192 = 8K
                            int bytesReadCount = 0;
                            byte[] buffer = new byte[BufferSize];
                            // The first block is read and written before the loop starts, so an
                            // empty file still gets a single zero-length write.
                            bytesReadCount = stream.Read(buffer, 0, BufferSize);
                            sqlStream.Write(buffer, 0, bytesReadCount);
                            // A short read is taken as the end of the file. With 20000 bytes the
                            // blocks are 8192, 8192 and 3616, and the loop stops after the third.
                            while (bytesReadCount == BufferSize)
                            {
                                buffer.Initialize();
                                bytesReadCount = stream.Read(buffer, 0, BufferSize);
                                sqlStream.Write(buffer, 0, bytesReadCount);
                                // On a stop request the loop breaks after the current block is
                                // written, and the incomplete database file is removed.
                                if (StopEvent.WaitOne(0, true))
                                {
                                    vStopped = true;
                                    break;
                                }//if
                            }//while
                        }//using
                    }//using
                    if (vStopped)
                    {
                        _fileSpace.DeleteFile(vFile.ID, vListener);
                    }//if
                }
                catch (Exception e)
                {
                    vListener.AddExceptionInfo(new ExceptionInfo(e));
                    if (vFile != null)
                    {
                        _fileSpace.DeleteFile(vFile.ID, vListener);
                    }//if
                }
                finally
                {
                    vListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
                }//try
            }//DoUpload
            #endregion Methods
    }//SqlFSUploadWorker
}
