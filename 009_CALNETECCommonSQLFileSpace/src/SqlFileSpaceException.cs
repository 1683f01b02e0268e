/*
 * Defines a base exception for the file space and two subclasses that report a repository or a
 * file, looked up by Guid, as not found.
 */
using System;

namespace CALNETEC.Common.SQL.FileSpace
{
    [Serializable()]
    public class SqlFileSpaceException : Exception
    {
        public SqlFileSpaceException(String yMessage) : base(yMessage) { }
    }

    [Serializable()]
    public class SQLFSRepositoryNotFoundException : SqlFileSpaceException
    {
        Guid _repositoryID;
        /// <summary>
        /// The message is German text with the ID inserted. RepositoryID exposes the ID, so callers
        /// need not parse the message.
        /// </summary>
        public SQLFSRepositoryNotFoundException(Guid yRepoID) : base(String.Format("Das Repository mit der ID {0} konnte nicht gefunden werden!", yRepoID))
        {
            _repositoryID = yRepoID;
        }
        public Guid RepositoryID
        {
            get
            {
                return _repositoryID;
            }
        }
    }

    [Serializable()]
    public class SQLFSFileNotFoundException : SqlFileSpaceException
    {
        Guid _fileID;
        /// <summary>
        /// Follows the same pattern as the repository case, keyed by file ID.
        /// </summary>
        public SQLFSFileNotFoundException(Guid yFileID) : base(String.Format("Das SQLFSFile mit der ID {0} konnte nicht gefunden werden!", yFileID))
        {
            _fileID = yFileID;
        }
        public Guid FileID
        {
            get
            {
                return _fileID;
            }
        }
    }
}
