/*
 * Service contract used by DlgEditSQLFSFile to list repositories and move a file. The dialog
 * passes Guid.Empty with yUseDirectoryDefault true when the folder's repository should be used.
 * DownloadFile writes a file's content into yStream.
 */
using System;
using System.IO;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.Repositories;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Interface für Dialog der Administration eines SQLFS-File
	/// </summary>
	public interface IDlgEditSQLFSFileService
	{
		Repository[] GetAllRepositories(ExceptionListener yListener);
		bool PerformRepositionFile(Guid yFileID, Guid yNewRepositoryID, bool yUseDirectoryDefault, ExceptionListener yListener);
		bool DownloadFile(Guid yFileID, Stream yStream, ExceptionListener yListener);
	}
}
