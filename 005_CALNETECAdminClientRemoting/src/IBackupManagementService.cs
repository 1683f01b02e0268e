/*
 * Declares the remoting contract for database backup and check administration: per-server backup
 * paths, per-database backup and check bookkeeping, running backups and checks, backup logs and
 * backup settings. Databases are addressed by unique-name strings, and nearly every call takes the
 * caller's session ID first. Backups and checks each have matching calls that read the last
 * success time, read the last attempt's time and result code, and record an attempt.
 */
using System;

using CALNETEC.Common.Net;
using CALNETEC.Environment.Data.Backup;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.AdminClient.Remoting
{
	/// <summary>
	/// Summary description for IBackupManagementService.
	/// </summary>
	public interface IBackupManagementService : IRemoteManager
	{
		string[] GetAllServerNames( Guid ySessionId );

		string GetServerBackupPath( Guid ySessionId, string yServerName );
		void SetServerBackupPath( Guid ySessionId, string yServerName, string yBackupPath );

		string[] GetAllDBUniqueNames( Guid ySessionId );
		string[] GetNeededDBUniqueNames( Guid ySessionId );
		bool AnyBackupNeeded( Guid ySessionId );

		/// <summary>
		/// DateTime is a value type, so an implementation must return some value even for a
		/// database that has never been backed up.
		/// </summary>
		DateTime GetLastBackupDateTime( Guid ySessionId, string yDBUniqueName );

		string GetLastBackupTryResultCode( Guid ySessionId, string yDBUniqueName ); 
		DateTime GetLastBackupTryDateTime( Guid ySessionId, string yDBUniqueName );
		void SetLastBackupTryDateTime( Guid ySessionId, string yDBUnqiueName, DateTime yDateTime, string yResultCode );

		/// <summary>
		/// Entfernt auch ResultCode und Datum
		/// </summary>
		/// <param name="ySessionId"></param>
		/// <param name="yDBUnqiueName"></param>
		void SetBackupNowPerformed( Guid ySessionId, string yDBUnqiueName );

		DateTime GetLastCheckDBOKDateTime( Guid ySessionId, string yDBUniqueName );

		string GetLastCheckDBTryResultCode( Guid ySessionId, string yDBUniqueName ); 
		DateTime GetLastCheckDBTryDateTime( Guid ySessionId, string yDBUniqueName );
		void SetLastCheckDBTryDateTime( Guid ySessionId, string yDBUnqiueName, DateTime yDateTime, string yResultCode );

		/// <summary>
		/// Entfernt auch ResultCode und Datum
		/// </summary>
		/// <param name="ySessionId"></param>
		/// <param name="yDBUnqiueName"></param>
		void SetCheckDBNowPerformed( Guid ySessionId, string yDBUnqiueName );
		bool PerformDatabaseCheck( Guid ySessionId, string yDBUniqueName, ExceptionListener yListener );

		bool PerformRegularDatabaseBackup( Guid ySessionId, string yDBUniqueName );
		bool PerformSpecialDatabaseBackup( Guid ySessionId, string yDBUniqueName );
		bool PerformNeededBackups( Guid ySessionId );
		bool PerformSpecialBackups( Guid ySessionId );
		string[] GetBackupLogFileNames( Guid ySessionID );
		BackupLogKurzinfo[] GetBackupLogKurzInfos( Guid ySessionID, int yMaxCount );
		/// <summary>
		/// Unlike its neighbours, this method takes the log file name before the session ID, so
		/// arguments must be passed in that order.
		/// </summary>
		string OpenBackupLogFile( string yLogFileName, Guid ySessionID  );

		BackupSettings GetBackupSettings( Guid ySessionID, string yDBUniqueName );
		bool SetBackupSettings( Guid ySessionID, string yDBUniqueName, BackupSettings ySettings );
		bool ResetSimpleNumberedBackupCounter( Guid ySessionID, string yDBUniqueName );
		bool SendTestNachricht( CALNETEC.Common.Exceptions.ExceptionListener  yListener );


		/// <summary>
		/// Takes a SQL Server name and no session ID, unlike the other queries in this contract.
		/// </summary>
		System.Data.DataSet GetSQLServerStatistics( string ySQLServerName,CALNETEC.Common.Exceptions.ExceptionListener yListener );
		
		string[] GetAnyDBsMarkedAs( Guid ySessionID, string yResultCode );
		/// <summary>
		/// Differs from GetAnyDBsMarkedAs by also taking the set of database names to consider
		/// along with the result code.
		/// </summary>
		string[] GetDBsMarkedAs( Guid ySessionID, string[] yNeededDBS, string yResultCode );
	}
}
