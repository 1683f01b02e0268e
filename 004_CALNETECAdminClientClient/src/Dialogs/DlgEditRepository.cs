/*
 * Declares two delegate types and the service contract for editing a repository. The contract
 * reads a repository's usage, stores a repository and checks its path information, and each call
 * reports errors to the ExceptionListener it receives.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.Exceptions;
using CALNETEC.Security.Shared;
using CALNETEC.Windows.Forms;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// eventhandler for CheckDBUNEventArgs
	/// </summary>
	public delegate void CheckDBUNEventHandler(object ySender, CheckDBUNEventArgs yArgs);
	public delegate string GetUniqueNameDelegate(string yNewName, Guid yExceptID);

	/// <summary>
	/// provides methods via IDialogEditRepositoryService to deal with Repository
	/// </summary>
	public interface IDialogEditRepositoryService
	{
		RepositoryUsage GetDBRepositoryUsage(Guid yRepositoryID, ExceptionListener yListener);
		bool SetDBRepository(Repository yRepository, ExceptionListener yListener);
		/// <summary>
		/// yMethod selects how the path of yRepository is checked; the bool result reports whether
		/// the check succeeded.
		/// </summary>
		bool CheckDBRepositoryPathInformation(Repository yRepository, RepositoryCheckPathMethod yMethod, ExceptionListener yListener);
	}
}
