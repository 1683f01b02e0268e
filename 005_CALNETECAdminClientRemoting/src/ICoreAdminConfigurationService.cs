/*
 * Declares the remoting contract through which the admin client configures and inspects the
 * central admin service and its cores: static and dynamic configuration, full-text catalogs and
 * connection checks, update downloads, event log queries and cleanup, workstation and thread
 * information, log files, repositories and the SQL file system. Most calls are scoped by a session
 * ID, database calls by a database unique name, and many report errors through an
 * ExceptionListener while returning a bool. Some getters take no session ID while their matching
 * setters do.
 */
using System;

using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Net;
using CALNETEC.Common.Security;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;

using CALNETEC.Environment.Data.Internet;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Common.SQL.FileSpace;

using CALNETEC.Environment.Data.Admin.Locking;
using CALNETEC.Environment.Data.Admin.EventLog;

using CALNETEC.Environment.Data.Configuration.Dynamic;

using CALNETEC.Update.Shared;

using CALNETEC.Environment.Data.Configuration;

namespace CALNETEC.AdminClient.Remoting
{
	/// <summary>
	/// Summary description for ICoreAdminConfigurationService.
	/// </summary>
	public interface ICoreAdminConfigurationService : IRemoteManager
	{
		CoreAdminStaticConfiguration GetCoreAdminStaticConfiguration( Guid ySessionID );
		CoreAdminDynamicConfiguration GetCoreAdminDynamicConfiguration( Guid ySessionId );
		bool SetCoreAdminDynamicConfiguration( Guid ySessionId, CoreAdminDynamicConfiguration yCADynConfig );


		/// <summary>
		/// Reads by core name, while SetCoreDynamicConfiguration takes only the configuration
		/// object, so the object itself has to identify its core; RemoveCoreDynamicConfiguration
		/// needs no session ID and returns no result.
		/// </summary>
		CoreDynamicConfiguration GetCoreDynamicConfiguration( Guid ySessionId, string yCoreName );
		bool SetCoreDynamicConfiguration( Guid ySessionId, CoreDynamicConfiguration yCoreConfig );
		void RemoveCoreDynamicConfiguration( string yCoreName );

		/// <summary>
		/// The three full-text catalog calls take explicit connection data rather than a database
		/// unique name like the repository calls below.
		/// </summary>
		bool FTCatalogStartIncrementalBuild( Guid ySessionID, SqlServerConnectionData yConnectionData, ExceptionListener yListener );
		bool FTCatalogCheckChangeTracking( Guid ySessionID, SqlServerConnectionData yConnectionData, ExceptionListener yListener ); 
		bool FTCatalogGetActive( Guid ySessionID, SqlServerConnectionData yConnectionData, ExceptionListener yListener ); 

		CheckConnectionResult CheckDBConnection(Guid ySessionId, SqlServerConnectionData yConnectionData, ExceptionListener yListener );


		string[] GetAllCoreNames( Guid ySessionId );
		
		/// <summary>
		/// Two independent flags select server and client plug-ins; no session ID is passed.
		/// </summary>
		PlugInDefinitionAttribute[] GetAvailablePlugIns( bool yOnlyServerPlugIns, bool yClientPlugIns );
		long GCTotalMemoryKBytes();
		void DoGCCollectNow();

		bool SetEMailNotificationSettings( Guid ySessionID, EMailNotificationSettings ySettings );
		EMailNotificationSettings GetEMailNotificationSettings();


		bool SetAutoSubmitIPAdress( Guid ySessionID, bool yAutoSubmit );
		bool GetAutoSubmitIPAdress( Guid ySessionID );


		bool SetEffectiveCurrentVersionURL( Guid ySessionID, string yCurrentVersionUrl );
		string GetEffectiveCurrentVersionURL( Guid ySessionID );

		/// <summary>
		/// könnte man auch in den InternetFileDownloadService verlegen, wie auch die Statusfunktionen unten
		/// </summary>
		/// <param name="ySessionID"></param>
		/// <param name="ySettings"></param>
		/// <returns></returns>
		bool SetUpdateAutoDownloadSettings( Guid ySessionID, UpdateAutoDownloadSettings ySettings );
		UpdateAutoDownloadSettings GetUpdateAutoDownloadSettings();

		void StartUpdateAutoDownload( Guid ySessionID );
		/// <summary>
		/// Takes a progress sink, unlike CheckForUpdatesNow; both return arrays of
		/// UpdatePackageDownloadInfo.
		/// </summary>
		UpdatePackageDownloadInfo[] DoCheckAndDownloadUpdatesNow( Guid ySessionID, IProgressSink yProgressSink );
		UpdatePackageDownloadInfo[] CheckForUpdatesNow( Guid ySessionID );
		/// <summary>
		/// These three return DateTime, a value type, so a time is returned even when no check or
		/// download has happened yet.
		/// </summary>
		DateTime GetLastCheckForDownloads( Guid ySessionID );
		DateTime GetLastDownloadedFile( Guid ySessionID );
		DateTime GetLastCheckOK( Guid ySessionID );
		



		CAEventLogEntry[] GetEventLogEntries( CAEventSourceType yType, string ySourceName, string yCategory, DateTime yVon, DateTime yBis, int yMaxCount );
		/// <summary>
		/// The overload with CAEventLogTextSucheArgs adds a text search to the same source,
		/// category, date and count filter; GetEventLogCategories below follows the same pattern.
		/// </summary>
		CAEventLogEntry[] GetEventLogEntries( CAEventSourceType yType, string ySourceName, string yCategory, DateTime yVon, DateTime yBis, int yMaxCount, CAEventLogTextSucheArgs yArgs );
		
		string[] GetEventLogSourceNames( CAEventSourceType ySourceType );
		string[] GetEventLogCategories( CAEventSourceType ySourceType, string ySourceName );
		string[] GetEventLogCategories( CAEventSourceType ySourceType, string ySourceName, CAEventLogTextSucheArgs yArgs );

		bool CleanupSessionLogEntries( DateTime yClearOlderThanOrEqual, IProgressSink yPSink, ExceptionListener yListener );
		bool CleanupEventLogEntries( DateTime yClearOlderThanOrEqual, IProgressSink yPSink, ExceptionListener yListener );
		bool CleanupEventLogEntries( DateTime yClearOlderThanOrEqual, CAEventSourceType ySourceTyp, string ySource, string yCategory, IProgressSink yPSink, ExceptionListener yListener );
		/// <summary>
		/// Takes the same cutoff and filters as the filtered CleanupEventLogEntries overload but no
		/// progress sink, and returns CAEventLogStats instead of a bool.
		/// </summary>
		CAEventLogStats CountEventLogEntries( DateTime yClearOlderThanOrEqual, CAEventSourceType ySourceTyp, string ySource, string yCategory, ExceptionListener yListener );



		/// <summary>
		/// Stellt eine Liste mit Informationen zu den Clients bereit.
		/// </summary>
		/// <returns>Array von WorkstationInfos oder null</returns>
		WorkstationInfo[] GetWorkstationInfos();

		/// <summary>
		/// Liefert die WorkstationInfo (C/S Programminformationen) die mit dieser ID verbunden ist.
		/// </summary>
		/// <param name="yWSId">die ID der WorkstationInfo</param>
		/// <returns>die WorkstationInfo oder null wenn sie nicht existiert.</returns>
		WorkstationInfo GetWorkstationInfoFromId( Guid yWSId);

		bool WriteCompressedCoreAdminLogFiles( System.IO.Stream yStream, ExceptionListener yListener );

		bool WriteCoreAdminStaticConfig( ExceptionListener yListener );
		/// <summary>
		/// Returns a DBUNCheckResult, whose CheckOK is true only when both its name flag and its
		/// connection flag are set.
		/// </summary>
		DBUNCheckResult CheckDBUN( Guid ySessionId, string yDBUN );


		/// <summary>
		/// Exportiert das Wsdl der EW Login Weboberfläche.
		/// </summary>
		/// <param name="yFileSink"></param>
		/// <param name="yWsdlFileName"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		bool ExportLoginWebServiceMetaData( IAdminClientFileSink yFileSink, string yWsdlFileName, ExceptionListener yListener );


		EngineThreadInfo[] GetCurrentRunningThreads();
		/// <summary>
		/// Identifies a thread by its managed thread ID.
		/// </summary>
		EngineThreadInfo GetDetailedThreadInfo( int yManagedThreadId );

		void ReloadCertPageCertificates();


		LockManagerStats GetLockManagerStats();
		void ResetLockManagerCounters();

		
		string CheckCoreWebServiceInfo( Guid ySessionID, WebServiceInfo yWSI );


		string RefreshCriticalState();

		/// <summary>
		/// Paired with ClearExternalReasonNotPossible, which takes only the session ID.
		/// </summary>
		void SetExternalReasonNotPossible( Guid ySessionID, string yReason );
		void ClearExternalReasonNotPossible( Guid ySessionID );

		AdminLogFileInfo[] ListLogFiles( Guid ySessionID, ExceptionListener yListener );
		/// <summary>
		/// Same listing and download pair that ICoreManagementService offers, but without a core
		/// name.
		/// </summary>
		TransferStreamHolder DownloadLogFile( Guid ySessionID, string yFileName, ExceptionListener yListener );

		//
		// Repositories verwalten
		//
		bool GetDBRepositoriesEnabled( string yDBUN );
		/// <summary>
		/// Repository calls are keyed by the database unique name and, for single repositories, by
		/// a repository Guid; none of them takes a session ID.
		/// </summary>
		Repository[] GetDBRepositories( string yDBUN, ExceptionListener yListener );
		RepositoryUsage GetDBRepositoryUsage( string yDBUN, Guid yRepoID, ExceptionListener yListener );
		Repository GetDBSingleRepository( string yDBUN, Guid yRepoID, ExceptionListener yListener );
		bool RemoveDBRepository( string yDBUN, Guid yRepoID, ExceptionListener yListener );
		bool SetDBRepository( string yDBUN, Repository yRepository, ExceptionListener yListener );
		bool CheckDBRepositoryPathInformation( string yDBUN, Repository yRepository, RepositoryCheckPathMethod yMethod, ExceptionListener yListener );
		/// <summary>
		/// 
		/// </summary>
		/// <param name="yDBUN"></param>
		/// <param name="yRepositoryID"></param>
		/// <param name="yNewName"></param>
		/// <param name="yListener"></param>
		/// <returns>true wenn mind. ein Datensatz geändert wurde.</returns>
		bool RenameRepository( string yDBUN, Guid yRepositoryID, string yNewName, ExceptionListener yListener );
		/// <summary>
		/// Returns a Guid, the same key type that the single-repository calls above accept.
		/// </summary>
		Guid CreateNewRepository( string yDBUN, string yNewHint, ExceptionListener yListener );

		//
		// SQL-Filesystem
		//
		bool GetDBSQLFSEnabled( string yDBUN );
		/// <summary>
		/// Navigation starts at the root directory; subdirectories and files are then listed from a
		/// directory object, while single lookups use a directory or file Guid.
		/// </summary>
		SqlFSDirectory GetDBSQLFSRootDirectory( string yDBUN, ExceptionListener yListener );
		SqlFSDirectory[] GetDBSQLFSSubDirectories( string yDBUN, SqlFSDirectory yFSDir, ExceptionListener yListener );
		SqlFSFile[] GetDBSQLFSFiles( string yDBUN, SqlFSDirectory yFSDir, ExceptionListener yListener );
		SqlFSDirectory GetDBSQLFSSingleDirectory( string yDBUN, Guid yDirectoryID, ExceptionListener yListener );
		SqlFSFile GetDBSQLFSSingleFile( string yDBUN, Guid yFileID, ExceptionListener yListener );
		bool ChangeDBSQLFSSubDirectoryDefaultRepository( string yDBUN, Guid yDirectoryID, Guid yNewDefaultRepositoryID, ExceptionListener yListener );
		bool DBSQLFSPerformRepositionFile( string yDBUN, Guid yFileID, Guid yNewRepositoryID, bool yUseDirectoryDefault, ExceptionListener yListener );

		/// <summary>
		/// Takes a caller-supplied stream for the file content and reports success as a bool.
		/// </summary>
		bool DBSQLFSDownloadFile( string yDBUN, Guid yFileID, System.IO.Stream yStream, ExceptionListener yListener);

		/// <summary>
		/// Takes both a progress sink and a Progress object, unlike the other calls in this
		/// contract.
		/// </summary>
		bool DBSQLFSSpecialCorrectDirectoryStructure( string yDBUN, IProgressSink ySink, Progress yProgress, ExceptionListener yListener );

	}
}
