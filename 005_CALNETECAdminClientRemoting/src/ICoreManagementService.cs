/*
 * Declares the remoting contract for managing individual cores: listing cores and their client
 * sessions, cancelling a session, and fetching core log files.
 */
using System;

using CALNETEC.Common;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Common.Net;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.AdminClient.Remoting
{
	/// <summary>
	/// Summary description for ICoreManagementService.
	/// </summary>
	public interface ICoreManagementService : IRemoteManager
	{
		string[] GetAllCoreNames( Guid ySessionId );

		ClientSessionData[] SessionsOnCore( string yCoreName );
		bool CancelSession( Guid ySessionID );

		/// <summary>
		/// Core-scoped calls name the core by string; the log file calls also take the caller's
		/// session ID.
		/// </summary>
		bool WriteCompressedCoreLogFiles( string yCoreName, System.IO.Stream yStream, ExceptionListener yListener );

		AdminLogFileInfo[] ListLogFiles( Guid ySessionID, string yCoreName, ExceptionListener yListener );
		TransferStreamHolder DownloadLogFile( Guid ySessionID, string yCoreName, string yFileName, ExceptionListener yListener );
	}
}
