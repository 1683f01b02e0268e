/*
 * Service contract for the dialog that administers an SQLFS folder. It lists all repositories and
 * changes a folder's default repository, with errors reported to the given ExceptionListener.
 */
using System;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.Repositories;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Interface für Dialog der Administration eines SQLFS-Ordners
	/// </summary>
	public interface IDlgEditSQLFSDirectoryService
	{
		Repository[] GetAllRepositories(ExceptionListener yListener);
		bool ChangeDirectoryDefaultRepository(Guid yDirectoryID, Guid yNewDefaultRepositoryID, ExceptionListener yListener);
	}
}
