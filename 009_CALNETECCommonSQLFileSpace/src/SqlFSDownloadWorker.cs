using System;
using System.IO;
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Repositories;
using ExceptionListener = CALNETEC.Common.Exceptions.ExceptionListener;


namespace CALNETEC.Common.SQL.FileSpace
{
    /// <summary>
    /// Summary description for SqlFSDownloadWorker.
    /// </summary>
    [Serializable]
    public class SqlFSDownloadWorker : SQLFSBaseWorker
    {
        /// <summary>
        /// Sql-Datenbank FileSpace
        /// </summary>
        private SqlFileSpace _fileSpace = null;

        /// <summary>
        /// Sql-Datenbank-File-Directory-Guid
        /// </summary>
        private Guid _directoryID = Guid.Empty;

        /// <summary>
        /// Array mit Sql-Datenbank-File-Names
        /// </summary>
        private string[] _fileNames = null;

        /// <summary>
        /// lokaler Zielpfad
        /// </summary>
        private string _localDirectoryName = string.Empty;

        /// <summary>
        /// Transactionsmanager.
        /// </summary>
        private TransactionManager _tman;


        /// <summary>
        /// Initializes the Directory Download Worker.
        /// </summary>
        /// <param name="ySqlFileSpace">Das SqlFileSpace-Objekt coverieng die Datenbank mit dem Directory zum Download.</param>
        /// <param name="yDirectoryID">DirectoryID</param>
        /// <param name="yLocalDirectoryName">Zielpfad</param>
        /// <param name="yTMan">Transactionmanager</param>
        internal SqlFSDownloadWorker(SqlFileSpace ySqlFileSpace, System.Guid yDirectoryID, string yLocalDirectoryName, TransactionManager yTMan)
        {
            this._tman = yTMan;
            this._fileSpace = ySqlFileSpace;
            this._directoryID = yDirectoryID;
            this._fileNames = null;
            this._localDirectoryName = yLocalDirectoryName;
        }//SqlFSDownloadWorker

        /// <summary>
        /// Initializes the Directory Download Worker FileListe.
        /// </summary>
        /// <param name="ySqlFileSpace">Das SqlFileSpace-Objekt coverieng die Datenbank mit den Dateinamen zum Download.</param>
        /// <param name="yDirectoryID">Directory ID</param>
        /// <param name="yFileNames">Array mit Dateinamen</param>
        /// <param name="yLocalDirectoryName">Zielpfad</param>
        /// <param name="yTMan">Transactionmanager</param>
        internal SqlFSDownloadWorker(SqlFileSpace ySqlFileSpace, System.Guid yDirectoryID, string[] yFileNames, string yLocalDirectoryName, TransactionManager yTMan)
        {
            this._tman = yTMan;
            this._fileSpace = ySqlFileSpace;
            this._directoryID = yDirectoryID;
            this._fileNames = yFileNames;
            this._localDirectoryName = yLocalDirectoryName;
        }//SqlFSDownloadWorker


        /// <summary>
        /// Runs the SqlFSDownloadWorker for an Downnload of a whole Directory or by FileNames.
        /// Separately by methode Recursubdirectory.
        /// </summary>
        /// <param name="yListener"></param>
        public override void Run(ExceptionListener yListener)
        {

            ExceptionListener vListener = new ExceptionListener("Run");   // lokaler Listener-Instanz zum sammeln der inneren Exceptions.
            try
            {
                // A non-empty directory ID is required in both modes. An empty ID does nothing at
                // all and raises no error.
                if (_directoryID != System.Guid.Empty && _fileNames != null)
                {
                    DirectoryInfo vLocalDirectory = new DirectoryInfo(this._localDirectoryName);
                    // The local target folder is created if it is missing, before any file is
                    // fetched.
                    if (vLocalDirectory.Exists == false)
                    {
                        vLocalDirectory.Create();
                    }//if
                    foreach (string fileName in this._fileNames)
                    {
                        SqlFSFile vFile = _fileSpace.GetFile(_directoryID, fileName, vListener);
                        vListener.ThrowIfHasCatchedExceptions();
                        if (vFile != null)
                        {
                            FileInfo vInfo = new FileInfo(Path.Combine(vLocalDirectory.FullName, vFile.Name));
                            // An existing local file with the same name is never overwritten.
                            if (vInfo.Exists == false)
                            {
                                DoDownload(vFile, vInfo, vListener);
                                vListener.ThrowIfHasCatchedExceptions();
                            }//if
                        }//if
                        if (StopEvent.WaitOne(0, true))
                        {
                            StoppedEvent.Set();
                            break;
                        }//if
                    }//foreach
                }//if
                if (this._directoryID != System.Guid.Empty && this._fileNames == null)
                {
                    DirectoryInfo vLocalDirectory = new DirectoryInfo(_localDirectoryName);
                    if (vLocalDirectory.Exists == false)
                    {
                        vLocalDirectory.Create();
                    }//if
                    SqlFSDirectory vDirectory = _fileSpace.GetDirectory(_directoryID, vListener);
                    vListener.ThrowIfHasCatchedExceptions();

                    if (vDirectory != null)
                    {
                        // The folder is recreated by its database name under the local target,
                        // matching how uploads nest the folder. If it already exists,
                        // CreateDirectory returns it.
                        vLocalDirectory = Directory.CreateDirectory(Path.Combine(vLocalDirectory.FullName, vDirectory.Name));
                        if (vLocalDirectory != null)
                        {
                            RecurseDirectory(_directoryID, vLocalDirectory, vListener);
                            vListener.ThrowIfHasCatchedExceptions();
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
        /// Recursive download of subdirectories.
        /// Using recursion for downnload of whole directories.
        /// </summary>
        /// <param name="ySqlFSDirectoryID"></param>
        /// <param name="yDirectoryInfo"></param>
        /// <param name="yListener"></param>
        private void RecurseDirectory(Guid ySqlFSDirectoryID, DirectoryInfo yDirectoryInfo, ExceptionListener yListener)
        {
            ExceptionListener vListener = new ExceptionListener("RecurseDirectory");    // lokaler Listener-Instanz zum sammeln der inneren Exceptions.
            SqlFSFile[] vFiles;
            SqlFSDirectory[] vDirectorys;

            try
            {
                vFiles = this._fileSpace.GetFiles(ySqlFSDirectoryID, vListener);
                vListener.ThrowIfHasCatchedExceptions();

                if (vFiles != null)
                {
                    foreach (SqlFSFile file in vFiles)
                    {
                        // The file was just listed from this same directory, so this check only
                        // adds a second lookup. Files for which it returns false are skipped.
                        bool vExists = _fileSpace.FileExists(ySqlFSDirectoryID, file.Name, vListener);
                        vListener.ThrowIfHasCatchedExceptions();
                        if (vExists == true)
                        {
                            FileInfo vInfo = new FileInfo(Path.Combine(yDirectoryInfo.FullName, file.Name));
                            if (vInfo.Exists == false)
                            {
                                DoDownload(file, vInfo, vListener);
                                vListener.ThrowIfHasCatchedExceptions();
                            }//if
                        }//if
                        if (StopEvent.WaitOne(0, true))
                        {
                            StoppedEvent.Set();
                            return;
                        }//if
                    }//foreach
                }//if
                // Any errors left over from the file loop are only logged here. The ThrowIf calls
                // above would normally have ended the run before this point.
                vListener.DebugLogIfCatchedExceptions();
                vDirectorys = this._fileSpace.GetSubDirectories(ySqlFSDirectoryID, vListener);
                vListener.ThrowIfHasCatchedExceptions();
                if (vDirectorys != null)
                {
                    foreach (SqlFSDirectory subSqlFSDirectory in vDirectorys)
                    {
                        if (StopEvent.WaitOne(0, true))
                        {
                            StoppedEvent.Set();
                            break;
                        }//if
                        // Subfolders are created even when they end up holding no files. A
                        // stop request is checked before each folder.
                        DirectoryInfo vDirInfo = Directory.CreateDirectory(Path.Combine(yDirectoryInfo.FullName, subSqlFSDirectory.Name));
                        if (vDirInfo != null && vDirInfo.Exists)
                        {
                            RecurseDirectory(subSqlFSDirectory.ID, vDirInfo, vListener);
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
        /// Downloads the file from the database within a transaction.
        /// </summary>
        /// <param name="yDownloadFile"></param>
        /// <param name="yFileInfo"></param>
        /// <param name="yListener"></param>
        private void DoDownload(SqlFSFile yDownloadFile, FileInfo yFileInfo, ExceptionListener yListener)
        {
            // Each file is downloaded inside its own transaction, run through SqlWorkerDoDownload,
            // which calls back into the four-argument overload.
            new SqlWorkerDoDownload(yDownloadFile, yFileInfo, _tman, this).DoWork(yListener);
        }
        /// <summary>
        /// Download of file in block of 8 kilobyte from database.
        /// </summary>
        /// <param name="yDownloadFile"></param>
        /// <param name="yFileInfo"></param>
        /// <param name="yTProvider"></param>
        /// <param name="yListener"></param>
        private void DoDownload(SqlFSFile yDownloadFile, FileInfo yFileInfo, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = new ExceptionListener("DoDownload");   // lokaler Listener-Instanz zum sammeln der inneren Exceptions.
            try
            {
                // Create opens the local file so that it starts empty, before the database data is
                // read. If reading fails or a stop is requested, the local file is removed again.
                bool vStopped = false;
                using (FileStream stream = yFileInfo.Create())
                {
                    using (System.IO.Stream sqlStream = ManagedResourceDisposer.Create<System.IO.Stream>(() =>
                    {
                        // Files that have a repository ID are read from that repository, but only
                        // when a repository manager is available. All other files are read from
                        // the database stream.
                        if (yDownloadFile.RepositoryID != Guid.Empty && this._fileSpace.RepositoryManager != null)
                        {
                            Repository repository = _fileSpace.RepositoryManager.GetRepositoryCached(yDownloadFile.RepositoryID, yTProvider, listener);
                            listener.ThrowIfHasCatchedExceptions();

                            string absolutePath = repository.GetRelativeItemPathByName(yDownloadFile.CreateDate, yDownloadFile.ID, yDownloadFile.Name);
                            return repository.Manipulation.FileOpen(absolutePath, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read, yTProvider, _fileSpace.TransactionManager);
                        }//if
                        else
                        {
                            return new SqlFSStream(this._fileSpace, yDownloadFile, SqlFSFileAccess.Read, yTProvider); // read Method from SqlFSFile
                        }//if
                    }
                ))
                    {//using
                        const int BufferSize = 8192; //ex.: 8192 = 8K
                        int bytesReadCount = 0;
                        byte[] buffer = new byte[BufferSize];
                        bytesReadCount = sqlStream.Read(buffer, 0, BufferSize);
                        stream.Write(buffer, 0, bytesReadCount);
                        // The copy runs until the source stream reports its end; a stop request
                        // ends the copy and the partial local file is removed.
                        while (bytesReadCount > 0)
                        {
                            buffer.Initialize();
                            bytesReadCount = sqlStream.Read(buffer, 0, BufferSize);
                            stream.Write(buffer, 0, bytesReadCount);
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
                    yFileInfo.Delete();
                    return;
                }//if
                if (yDownloadFile.WriteProtected)
                {
                    // The read-only attribute is set only after the file's streams are closed,
                    // since writing to a read-only file would fail.
                    FileAttributes vAttributes = (FileAttributes.ReadOnly | FileAttributes.Normal);
                    yFileInfo.Attributes = vAttributes;
                }//if
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
                try
                {
                    yFileInfo.Refresh();
                    if (yFileInfo.Exists)
                    {
                        yFileInfo.Delete();
                    }//if
                }
                catch (Exception)
                {
                }//try
            }
            finally
            {
                listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }//try
        }//DoDownload()

        private class SqlWorkerDoDownload : SqlWorkerBase
        {
            private SqlFSFile _yDownloadFile;
            private FileInfo _yFileInfo;
            private SqlFSDownloadWorker _parentManager;

            public SqlWorkerDoDownload(SqlFSFile yyDownloadFile, FileInfo yyFileInfo, TransactionManager yTMan, SqlFSDownloadWorker yParentManager)
                : base(yTMan)
            {
                _yDownloadFile = yyDownloadFile;
                _yFileInfo = yyFileInfo;
                _parentManager = yParentManager;
            }

            public override System.Data.IsolationLevel IsolationLevelToTake
            {
                get
                {
                    // Each download transaction runs with ReadCommitted isolation.
                    return System.Data.IsolationLevel.ReadCommitted;
                }
            }

            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener listener = yListener.NewSubListener("SqlWorkerDoDownload");
                _parentManager.DoDownload(_yDownloadFile, _yFileInfo, yTProvider, listener);
                // The result is true only when the download added no errors to this listener.
                return !(listener.HasCatchedExceptions);
            }
        }
    }
}//Class SqlFSDownloadWorker
