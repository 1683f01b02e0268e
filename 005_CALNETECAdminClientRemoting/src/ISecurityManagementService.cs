/*
 * Combines the security manager and function right manager provider contracts with the remoting
 * base, and adds user import, strong security mode, password generation and batch password
 * changes, plus queries on a session's supervisor rights and user.
 */
using System;

using CALNETEC.Common;
using CALNETEC.Common.Net;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Admin.Users;

using CALNETEC.Security.Shared.Data;

namespace CALNETEC.AdminClient.Remoting
{
	/// <summary>
	/// Mit diesem Interface lässt sich der Security Manager bedienen.
	/// </summary>
	public interface ISecurityManagementService : ISecurityManagerProvider, IFunctionRightManagerProvider, IRemoteManager
	{

		/// <summary>
		/// IMPORT von Mitarbeitern
		/// </summary>
		/// <param name="ySessionID"></param>
		/// <param name="yConnectionData"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		UserPhysicalData[] LoadUsersFromOtherAdmin( Guid ySessionID, SqlServerConnectionData yConnectionData, ExceptionListener yListener );
		/// <summary>
		/// Takes the same UserPhysicalData array type that LoadUsersFromOtherAdmin returns, so that
		/// output can be passed straight in.
		/// </summary>
		ImportUserResult ImportUser( Guid ySessionID, UserPhysicalData[] yUsersToImport, bool yTestOnly, ExceptionListener yListener );

		void ActivateStrongSecurityMode( Guid ySessionID, ExceptionListener yListener );

		/// <summary>
		/// Takes no session ID, whereas ActivateStrongSecurityMode does.
		/// </summary>
		bool IsStrongSecurityMode();

		string CreateNewPassword( ExceptionListener yListener );

		bool BatchChangeUserPasswords( Guid ySessionID, BatchChangeUserPasswordArgs yArgs, ExceptionListener yListener );

		bool IsSessionSuperVisorOrHasSuperVisorRights( Guid ySessionID, ExceptionListener yListener );

		Guid GetSessionUserId( Guid ySessionID, ExceptionListener yListener );
	}
}
