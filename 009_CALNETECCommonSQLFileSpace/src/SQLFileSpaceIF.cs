using System;
using System.IO;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Repositories;

namespace CALNETEC.Common.SQL.FileSpace
{
	/// <summary>
	/// Zugriffsarten auf den Stream einer Datei.(Entsprechend denen von SQL Server)
	/// </summary>
	[Serializable]
	public enum SqlFSFileAccess
	{
		/// <summary>
		/// Lesezugriff
		/// </summary>
		Read,
		/// <summary>
		/// Schreibzugriff
		/// </summary>
		Write
	}

	/// <summary>
	/// Entweder der Transaktions-Index-Provider (Performance) oder die Datenbankverbindung angeben
	/// </summary>
	public interface ISqlFileSpace
	{
		/// <summary>
		/// When false, the database is not set up as a file store; callers check this before using
		/// the other members.
		/// </summary>
		bool FileSpaceEnabled { get; }
		/// <summary>
		/// Top of the folder tree; every path-based lookup and EnsureDirectoryExists resolves
		/// against it.
		/// </summary>
		SqlFSDirectory RootDirectory { get; }

		/// <summary>
		/// Ermittelt Art und Umfang der Verwendung eines Repositories
		/// </summary>
		/// <param name="yRepositoryID">ID des Repositories</param>
		/// <param name="yListener">Exceptionlistener</param>
		/// <returns>Verwendungsart und Umfang</returns>
		RepositoryUsage DetermineRepositoryUsage(Guid yRepositoryID, ExceptionListener yListener);

		/// <summary>
		/// Informationen unter der aktuellen Verbindung abrufen
		/// </summary>
		/// <returns>Informationen zur aktuellen Verbindung und gelisteten Datenbank</returns>
		SqlFSInfo GetSqlFSInfo(ExceptionListener yListener);
		/// <summary>
		/// Informationen unter der übergebenen Datenbankverbindung/-Transaktion abrufen
		/// </summary>
		/// <param name="yProvider">Contextprovider oder Datenbankverbindung</param>
		/// <returns>Informationen zur aktuellen Verbindung und gelisteten Datenbank</returns>
		SqlFSInfo GetSqlFSInfo(TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Overloads without a TransactionProvider run on the instance's own connection; those with
		/// one join the caller's connection or transaction, so counts then include uncommitted
		/// changes of that transaction.
		/// </summary>
		long CountDirectories(Guid yDirectoryID, ExceptionListener yListener);
		long CountDirectories(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// The lock hint lets a caller force an exclusive lock before a later insert, or read
		/// without locks when an approximate count is enough.
		/// </summary>
		long CountDirectories(Guid yDirectoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Path-less overloads without a parent create below the root directory; overloads without
		/// a repository ID leave the choice of storage location to the implementation.
		/// </summary>
		SqlFSDirectory CreateDirectory(string yDirectoryName, ExceptionListener yListener);
		SqlFSDirectory CreateDirectory(string yDirectoryName, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSDirectory CreateDirectory(string yDirectoryName, Guid yDefaultRepositoryID, ExceptionListener yListener);
		SqlFSDirectory CreateDirectory(string yDirectoryName, Guid yDefaultRepositoryID, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSDirectory CreateDirectory(Guid yParentID, string yDirectoryName, ExceptionListener yListener);
		SqlFSDirectory CreateDirectory(Guid yParentID, string yDirectoryName, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSDirectory CreateDirectory(Guid yParentID, string yDirectoryName, Guid yDefaultRepositoryID, ExceptionListener yListener);
		/// <summary>
		/// The default repository is where files created in this directory are stored unless a file
		/// names its own repository.
		/// </summary>
		SqlFSDirectory CreateDirectory(Guid yParentID, string yDirectoryName, Guid yDefaultRepositoryID, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// DeleteDirectory removes a single directory; DeleteDirectoryStructure removes the
		/// directory together with everything beneath it.
		/// </summary>
		bool DeleteDirectory(Guid yDirectoryID, ExceptionListener yListener);
		bool DeleteDirectory(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);

		bool DeleteDirectoryStructure(Guid yDirectoryID, ExceptionListener yListener);
		bool DeleteDirectoryStructure(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// The name is looked up only among the direct children of the given parent, not in the
		/// whole tree.
		/// </summary>
		bool DirectoryExists(Guid yParentID, string yDirectoryName, ExceptionListener yListener);
		bool DirectoryExists(Guid yParentID, string yDirectoryName, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Use EnsureXLock when the result decides whether a directory is created next in the same
		/// transaction, so a second caller cannot insert the same name in between.
		/// </summary>
		bool DirectoryExists(Guid yParentID, string yDirectoryName, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Creates every missing level of the full path and returns the last one; levels that
		/// already exist are reused, so repeated calls with the same path are harmless.
		/// </summary>
		SqlFSDirectory EnsureDirectoryExists(string yDirectoryFullPath, Guid yDefaultRepositoryID, ExceptionListener yListener);
		SqlFSDirectory EnsureDirectoryExists(string yDirectoryFullPath, Guid yDefaultRepositoryID, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSDirectory EnsureDirectoryExists(string yDirectoryFullPath, ExceptionListener yListener);
		SqlFSDirectory EnsureDirectoryExists(string yDirectoryFullPath, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Like EnsureDirectoryExists, but the final directory is to carry the given ID, so the
		/// same folder can be rebuilt under the same key in another database.
		/// </summary>
		SqlFSDirectory EnsureDirectoryExistsWithID(Guid yDirectoryID, string yDirectoryFullPath, ExceptionListener yListener);
		SqlFSDirectory EnsureDirectoryExistsWithID(Guid yDirectoryID, string yDirectoryFullPath, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSDirectory EnsureDirectoryExistsWithID(Guid yDirectoryID, string yDirectoryFullPath, Guid yDefaultRepositoryID, ExceptionListener yListener);
		SqlFSDirectory EnsureDirectoryExistsWithID(Guid yDirectoryID, string yDirectoryFullPath, Guid yDefaultRepositoryID, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Lookups by path and by ID return the same kind of object; a directory that is not found
		/// shows up as the result and not as a new entry.
		/// </summary>
		SqlFSDirectory GetDirectory(string yDirectoryPath, ExceptionListener yListener);
		SqlFSDirectory GetDirectory(string yDirectoryPath, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSDirectory GetDirectory(string yDirectoryPath, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSDirectory GetDirectory(Guid yDirectoryID, ExceptionListener yListener);
		SqlFSDirectory GetDirectory(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSDirectory GetDirectory(Guid yDirectoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener);

		SqlFSDirectory GetDirectoryOfFile(Guid yFileID, ExceptionListener yListener);
		SqlFSDirectory GetDirectoryOfFile(Guid yFileID, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// GetSubDirectories returns only the direct children; GetVeryAllSubDirectories returns the
		/// whole subtree as a flat list.
		/// </summary>
		SqlFSDirectory[] GetSubDirectories(string yDirectoryPath, ExceptionListener yListener);
		SqlFSDirectory[] GetSubDirectories(string yDirectoryPath, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSDirectory[] GetSubDirectories(Guid yDirectoryID, ExceptionListener yListener);
		SqlFSDirectory[] GetSubDirectories(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSDirectory[] GetVeryAllSubDirectories(Guid yDirectoryID, ExceptionListener yListener);
		SqlFSDirectory[] GetVeryAllSubDirectories(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Same subtree as GetVeryAllSubDirectories, but nested so that each entry keeps its
		/// children.
		/// </summary>
		SqlFSDirectoryTree[] GetSubDirectoriesTree(Guid yDirectoryID, ExceptionListener yListener);
		SqlFSDirectoryTree[] GetSubDirectoriesTree(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Verschiebt ein übergebenes Verzeichnis in ein anderes übergebenes Verzeichnis.
		/// </summary>
		/// <param name="yDirectoryID">Verzeichnis, das verschoben wird</param>
		/// <param name="yToDirectoryID">Verzeichnis, in welches verschoben wird</param>
		/// <returns>Erfolgreich oder nicht</returns>
		bool MoveDirectory(Guid yDirectoryID, Guid yToDirectoryID, ExceptionListener yListener);
		/// <summary>
		/// Verschiebt ein übergebenes Verzeichnis in ein anderes übergebenes Verzeichnis.
		/// </summary>
		/// <param name="yDirectoryID">Verzeichnis, das verschoben wird</param>
		/// <param name="yToDirectoryID">Verzeichnis, in welches verschoben wird</param>
		/// <returns>Erfolgreich oder nicht</returns>
		bool MoveDirectory(Guid yDirectoryID, Guid yToDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Besides moving the file entry, this moves the stored contents to the target directory's
		/// default repository; MoveFile only changes the parent directory.
		/// </summary>
		bool MoveAndRepositionFile(Guid yFileID, Guid yToDirectoryID, ExceptionListener yListener);
		bool MoveAndRepositionFile(Guid yFileID, Guid yToDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);
		bool MoveAndRepositionFile(Guid yFileID, SqlFSDirectory yToDirectory, ExceptionListener yListener);
		bool MoveAndRepositionFile(Guid yFileID, SqlFSDirectory yToDirectory, TransactionProvider yProvider, ExceptionListener yListener);

		bool RenameDirectory(Guid yDirectoryID, string yNewDirectoryName, ExceptionListener yListener);
		bool RenameDirectory(Guid yDirectoryID, string yNewDirectoryName, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Changes where new files of this directory go; files already stored stay where they are
		/// until RepositionFile moves them.
		/// </summary>
		bool ChangeDirectoryDefaultRepository(Guid yDirectoryID, Guid yNewDefaultRepositoryID, ExceptionListener yListener);
		bool ChangeDirectoryDefaultRepository(Guid yDirectoryID, Guid yNewDefaultRepositoryID, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Korrigiert die Fehler in Directory und alle Subverzeichnisse (Spezialmethode, die einen Constraint im Moment noch nicht einhalten kann)
		/// </summary>
		/// <param name="ySink">Progresssink</param>
		/// <param name="yProgress">Fortschrittsanzeige</param>
		/// <param name="yListener">Fehlerhandler</param>
		bool SpecialCorrectDirectoryStructure(IProgressSink ySink, Progress yProgress, ExceptionListener yListener);

		/// <summary>
		/// Counts only the files placed directly in this directory, not those of subdirectories.
		/// </summary>
		long CountFiles(Guid yDirectoryID, ExceptionListener yListener);
		long CountFiles(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);
		long CountFiles(Guid yDirectoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Erstellt einen Eintrag in der Übersicht für eine neue Datei in der herkömmlichen Datenbank.
		/// </summary>
		/// <param name="yDirectoryID">ID des Verzeichnisses, in dem die Datei erstellt werden soll</param>
		/// <param name="yFileName">Dateiname (Eindeutig für Verzeichnis)</param>
		/// <param name="yEnsuredNew">Datei muss neu sein</param>
		/// <param name="yRepositoryID">ID des Repositories in dem die Datei gelagert werden soll (wird von sich aus beschrieben)</param>
		/// <returns>ID der neu erstellten Datei</returns>
		SqlFSFile CreateFile(Guid yDirectoryID, string yFileName, bool yEnsuredNew, Guid yRepositoryID, ExceptionListener yListener);
		/// <summary>
		/// Erstellt einen Eintrag in der Übersicht für eine neue Datei in der herkömmlichen Datenbank.
		/// </summary>
		/// <param name="yDirectoryID">ID des Verzeichnisses, in dem die Datei erstellt werden soll</param>
		/// <param name="yFileName">Dateiname (Eindeutig für Verzeichnis)</param>
		/// <param name="yEnsuredNew">Datei muss neu sein</param>
		/// <param name="yRepositoryID">ID des Repositories in dem die Datei gelagert werden soll (wird von sich aus beschrieben)</param>
		/// <returns>ID der neu erstellten Datei</returns>
		SqlFSFile CreateFile(Guid yDirectoryID, string yFileName, bool yEnsuredNew, Guid yRepositoryID, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Path-based overloads resolve the directory first and take no repository ID, so the
		/// storage location comes from that directory.
		/// </summary>
		SqlFSFile CreateFile(string yDirectoryPath, string yFileName, bool yEnsuredNew, ExceptionListener yListener);
		SqlFSFile CreateFile(string yDirectoryPath, string yFileName, bool yEnsuredNew, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Erstellt einen Eintrag in der Übersicht für eine neue Datei in der herkömmlichen Datenbank.
		/// ACHTUNG: OHNE VORHERIGE SICHERHEITSCHECKS!
		/// </summary>
		/// <param name="yNewFileID">Gewünschte ID der neuen Datei (THROW-Exception bei Duplikat)</param>
		/// <param name="yDirectoryID">ID des Verzeichnisses, in dem die Datei erstellt werden soll</param>
		/// <param name="yFileName">Dateiname (Eindeutig für Verzeichnis)</param>
		/// <param name="yEnsuredNew">Datei muss neu sein</param>
		/// <param name="yCompressed">Datei ist von Anfang an komprimiert abgelegt (bzw. wurde komprimiert erstellt)</param>
		/// <param name="yRepositoryID">ID des Repositories in dem die Datei gelagert werden soll (wird von sich aus beschrieben)</param>
		/// <param name="yListener">Listener für Exceptions</param>
		/// <returns>Index der neu erstellten Datei</returns>
		SqlFSFile CreateFileWithGivenID(
			Guid yNewFileID, Guid yDirectoryID, string yFileName, bool yEnsuredNew, bool yCompressed, Guid yRepositoryID,
			TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Erstellt einen Eintrag in der Übersicht für eine neue Datei in der herkömmlichen Datenbank (Es ist dieselbe Methode wie die
		/// CreateFile, nur werden hier die Daten automatisch komprimiert übertragen.)
		/// </summary>
		/// <param name="yDirectoryID">ID des Verzeichnisses, in dem die Datei erstellt werden soll</param>
		/// <param name="yFileName">Dateiname (Eindeutig für Verzeichnis)</param>
		/// <param name="yEnsuredNew">Datei muss neu sein</param>
		/// <param name="yRepositoryID">ID des Repositories in dem die Datei gelagert werden soll (wird von sich aus beschrieben)</param>
		/// <returns>ID der neu erstellten Datei</returns>
		SqlFSFile CreateCompressedFile(Guid yDirectoryID, string yFileName, bool yEnsuredNew, Guid yRepositoryID, ExceptionListener yListener);
		/// <summary>
		/// Erstellt einen Eintrag in der Übersicht für eine neue Datei in der herkömmlichen Datenbank (Es ist dieselbe Methode wie die
		/// CreateFile, nur werden hier die Daten automatisch komprimiert übertragen.)
		/// </summary>
		/// <param name="yDirectoryID">ID des Verzeichnisses, in dem die Datei erstellt werden soll</param>
		/// <param name="yFileName">Dateiname (Eindeutig für Verzeichnis)</param>
		/// <param name="yEnsuredNew">Datei muss neu sein</param>
		/// <param name="yRepositoryID">ID des Repositories in dem die Datei gelagert werden soll (wird von sich aus beschrieben)</param>
		/// <returns>ID der neu erstellten Datei</returns>
		SqlFSFile CreateCompressedFile(Guid yDirectoryID, string yFileName, bool yEnsuredNew, Guid yRepositoryID, 
			TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Same as the path-based CreateFile, except the contents are compressed when transferred.
		/// </summary>
		SqlFSFile CreateCompressedFile(string yDirectoryPath, string yFileName, bool yEnsuredNew, ExceptionListener yListener);
		SqlFSFile CreateCompressedFile(string yDirectoryPath, string yFileName, bool yEnsuredNew, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// A full name holds the directory path together with the file name; the Guid overloads
		/// need no path resolution.
		/// </summary>
		bool DeleteFile(string yFileFullName, ExceptionListener yListener);
		bool DeleteFile(string yFileFullName, TransactionProvider yProvider, ExceptionListener yListener);
		bool DeleteFile(Guid yFileID, ExceptionListener yListener);
		bool DeleteFile(Guid yFileID, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Removes the files of this directory only; subdirectories and their files remain.
		/// </summary>
		bool DeleteAllFilesInDirectory(Guid yDirectoryID, ExceptionListener yListener);
		bool DeleteAllFilesInDirectory(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Erstellt eine Duplikat einer Datei durch das Kopieren des Inhalts
		/// </summary>
		/// <param name="yFileID">ID der zu kopierenden Datei</param>
		/// <param name="yDuplicateFileName">Voller Name des Duplikats</param>
		/// <param name="yListener">Listener, der Fehler ablegt</param>
		/// <returns>Datei-Objekt der Kopie</returns>
		SqlFSFile DuplicateFile(Guid yFileID, string yDuplicateFileName, ExceptionListener yListener);
		/// <summary>
		/// Erstellt eine Duplikat einer Datei durch das Kopieren des Inhalts
		/// </summary>
		/// <param name="yFileID">ID der zu kopierenden Datei</param>
		/// <param name="yDuplicateFileName">Voller Name des Duplikats</param>
		/// <param name="yProvider">Providerobjekt für Transaktionen</param>
		/// <param name="yListener">Listener, der Fehler ablegt</param>
		/// <returns>Datei-Objekt der Kopie</returns>
		SqlFSFile DuplicateFile(Guid yFileID, string yDuplicateFileName, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Checks by name inside one directory or by ID anywhere; the lock-hint overloads follow
		/// the same rules as DirectoryExists.
		/// </summary>
		bool FileExists(Guid yDirectoryID, string yFileName, ExceptionListener yListener);
		bool FileExists(Guid yDirectoryID, string yFileName, TransactionProvider yProvider, ExceptionListener yListener);
		bool FileExists(Guid yDirectoryID, string yFileName, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener);
		bool FileExists(Guid yFileID, ExceptionListener yListener);
		bool FileExists(Guid yFileID, TransactionProvider yProvider, ExceptionListener yListener);
		bool FileExists(Guid yFileID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Berechnet die Größe eines Verzeichnisses (und ggf. -baumes auf die Kosten der Übersicht
		/// </summary>
		long GetDirectorySize(Guid yDirectoryID, bool yRecursive, ExceptionListener yListener);
		/// <summary>
		/// Berechnet die Größe eines Verzeichnisses (und ggf. -baumes auf die Kosten der Übersicht
		/// </summary>
		long GetDirectorySize(Guid yDirectoryID, bool yRecursive, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// With yLockHint set to EnsureXLock the returned entry is locked until the surrounding
		/// transaction ends, so it can be changed safely afterwards.
		/// </summary>
		SqlFSFile GetFile(Guid yDirectoryID, string yFileName, ExceptionListener yListener);
		SqlFSFile GetFile(Guid yDirectoryID, string yFileName, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSFile GetFile(Guid yDirectoryID, string yFileName, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSFile GetFile(Guid yFileID, ExceptionListener yListener);
		SqlFSFile GetFile(Guid yFileID, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSFile GetFile(Guid yFileID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Returns only files placed directly in the directory.
		/// </summary>
		SqlFSFile[] GetFiles(Guid yDirectoryID, ExceptionListener yListener);
		SqlFSFile[] GetFiles(Guid yDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);
		SqlFSFile[] GetFiles(Guid yDirectoryID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Reads only the stored size from the overview and does not open the contents, which makes
		/// it cheaper than downloading.
		/// </summary>
		long PeekFileSize(Guid yFileID, ExceptionListener yListener);
		long PeekFileSize(Guid yFileID, TransactionProvider yProvider, ExceptionListener yListener);
		long PeekFileSize(Guid yFileID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Changes only the parent directory; the contents stay in their repository.
		/// </summary>
		bool MoveFile(Guid yFileID, Guid yToDirectoryID, ExceptionListener yListener);
		bool MoveFile(Guid yFileID, Guid yToDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);
		bool RenameFile(Guid yFileID, string yNewFileName, ExceptionListener yListener);
		bool RenameFile(Guid yFileID, string yNewFileName, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// The flag says whether the stored bytes are compressed; downloads that decompress
		/// automatically depend on it being correct.
		/// </summary>
		bool IsFileCompressed(Guid yFileID, ExceptionListener yListener);
		bool IsFileCompressed(Guid yFileID, TransactionProvider yProvider, ExceptionListener yListener);
		bool IsFileCompressed(Guid yFileID, SqlFSLockHint yLockHint, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Changes only the flag, not the stored bytes, so it must match how the contents were
		/// actually written or later reads return wrong data.
		/// </summary>
		bool SetFileCompressed(Guid yFileID, bool yCompressed, ExceptionListener yListener);
		bool SetFileCompressed(Guid yFileID, bool yCompressed, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Kept only for existing callers; GetFileDownloadStream is the replacement and also
		/// decides about decompression.
		/// </summary>
		[Obsolete("Bitte GetFileDownloadStream verwenden!")]
		System.IO.Stream GetDownloadStream(Guid yFileID, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Returns a worker for a background download of the named files into a local folder;
		/// nothing happens until the worker is started.
		/// </summary>
		SqlFSDownloadWorker GetDownloadWorkerThread(Guid yDirectoryID, string[] yFileNames, string yLocalDirectoryName);
		/// <summary>
		/// Like GetDownloadWorkerThread, but for the whole subtree, rebuilding the folder structure
		/// locally.
		/// </summary>
		SqlFSDownloadWorker GetDownloadStructureWorkerThread(Guid yDirectoryID, string yLocalDirectoryName);

		/// <summary>
		/// Kept only for existing callers; UploadFileFromStream is the replacement and also decides
		/// about compression.
		/// </summary>
		[Obsolete("Bitte UploadFileFromStream verwenden!")]
		System.IO.Stream GetUploadStream(Guid yFileID, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Uploads the listed local files into the directory, storing them in the given repository.
		/// </summary>
		SqlFSUploadWorker GetUploadWorkerThread(Guid yDirectoryID, Guid yRepositoryID, string[] yLocalFullNames);
		/// <summary>
		/// Uploads a whole local folder tree into the directory, creating subdirectories as needed.
		/// </summary>
		SqlFSUploadWorker GetUploadStructureWorkerThread(Guid yDirectoryID, Guid yRepositoryID, string yLocalDirectoryName);

		/// <summary>
		/// Erhalte den Downloadstream einer Datei (grundsätzlich unkomprimiert)
		/// </summary>
		/// <param name="yFileID">ID der Datei</param>
		/// <param name="yProvider">Transaktionsprovider, Connectionobjekt oder null</param>
		/// <param name="yListener">Exceptionlistener für Fehlerhandling</param>
		/// <returns>Stream oder null</returns>
		Stream GetFileDownloadStream(Guid yFileID, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Erhalte den Downloadstream einer Datei
		/// </summary>
		/// <param name="yFileID">ID der Datei</param>
		/// <param name="yNoUnzip">Keine automatische Dekomprimierung</param>
		/// <param name="yProvider">Transaktionsprovider, Connectionobjekt oder null</param>
		/// <param name="yListener">Exceptionlistener für Fehlerhandling</param>
		/// <returns>Stream oder null</returns>
		Stream GetFileDownloadStream(Guid yFileID, bool yNoUnzip, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Hochladen einer Datei aus einem Stream
		/// </summary>
		/// <param name="yFileID">ID der Datei</param>
		/// <param name="yStream">Quellstream</param>
		/// <param name="yListener">Exceptionlistener für Fehlerhandling</param>
		/// <returns>okay oder nicht</returns>
		bool UploadFileFromStream(Guid yFileID, Stream yStream, ExceptionListener yListener);
		/// <summary>
		/// Hochladen einer Datei aus einem Stream
		/// </summary>
		/// <param name="yFileID">ID der Datei</param>
		/// <param name="yStream">Quellstream</param>
		/// <param name="yProvider">Transaktionsprovider, Connectionobjekt oder null</param>
		/// <param name="yListener">Exceptionlistener für Fehlerhandling</param>
		/// <returns>okay oder nicht</returns>
		bool UploadFileFromStream(Guid yFileID, Stream yStream, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Hochladen einer Datei aus einem Stream
		/// </summary>
		/// <param name="yFileID">ID der Datei</param>
		/// <param name="yStream">Quellstream</param>
		/// <param name="yNoZip">Keine Komprimierung</param>
		/// <param name="yListener">Exceptionlistener für Fehlerhandling</param>
		/// <returns>okay oder nicht</returns>
		bool UploadFileFromStream(Guid yFileID, Stream yStream, bool yNoZip, ExceptionListener yListener);
		/// <summary>
		/// Hochladen einer Datei aus einem Stream
		/// </summary>
		/// <param name="yFileID">ID der Datei</param>
		/// <param name="yStream">Quellstream</param>
		/// <param name="yNoZip">Keine Komprimierung</param>
		/// <param name="yProvider">Transaktionsprovider, Connectionobjekt oder null</param>
		/// <param name="yListener">Exceptionlistener für Fehlerhandling</param>
		/// <returns>okay oder nicht</returns>
		bool UploadFileFromStream(Guid yFileID, Stream yStream, bool yNoZip, TransactionProvider yProvider, ExceptionListener yListener);

		/// <summary>
		/// Datei für das angegebene Verzeichnis anlegen, falls sie noch nicht vorhanden ist und danach zurück geben
		/// </summary>
		/// <param name="yDirectoryID">ID des Verzeichnisses</param>
		/// <param name="yFileName">Name der Datei innerhalb des Verzeichnisses</param>
		/// <param name="yRepositoryID">ID des bevorzugten Ablageortes (bzw. des tats. Ortes der Datei wenn sie bereits existiert)</param>
		/// <param name="yListener">Exceptionlistener für Fehlerhandling</param>
		/// <returns>Datei</returns>
		SqlFSFile EnsureFileExists(Guid yDirectoryID, string yFileName, Guid yRepositoryID, ExceptionListener yListener);
		/// <summary>
		/// Datei für das angegebene Verzeichnis anlegen, falls sie noch nicht vorhanden ist und danach zurück geben
		/// </summary>
		/// <param name="yDirectoryID">ID des Verzeichnisses</param>
		/// <param name="yFileName">Name der Datei innerhalb des Verzeichnisses</param>
		/// <param name="yRepositoryID">ID des bevorzugten Ablageortes (bzw. des tats. Ortes der Datei wenn sie bereits existiert)</param>
		/// <param name="yProvider">Transaktionsprovider, Connectionobjekt oder null</param>
		/// <param name="yListener">Exceptionlistener für Fehlerhandling</param>
		/// <returns>Datei</returns>
		SqlFSFile EnsureFileExists(Guid yDirectoryID, string yFileName, Guid yRepositoryID, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Datei für das angegebene Verzeichnis anlegen, falls sie noch nicht vorhanden ist und danach zurück geben
		/// </summary>
		/// <param name="ySqlFSFile">Datei</param>
		/// <param name="yProvider">Transaktionsprovider, Connectionobjekt oder null</param>
		/// <param name="yPreventRepository">Lasse die Dateiinstanz unverändert (gilt nur wenn sie bereits existiert)</param>
		/// <param name="yListener">Exceptionlistener für Fehlerhandling</param>
		/// <returns>Datei</returns>
		bool EnsureFileExists(SqlFSFile ySqlFSFile, bool yPreventRepository, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Datei für das angegebene Verzeichnis anlegen, falls sie noch nicht vorhanden ist und danach zurück geben
		/// </summary>
		/// <param name="ySqlFSFile">Datei</param>
		/// <param name="yProvider">Transaktionsprovider, Connectionobjekt oder null</param>
		/// <param name="yPreventRepository">Lasse die Dateiinstanz unverändert (gilt nur wenn sie bereits existiert)</param>
		/// <param name="yListener">Exceptionlistener für Fehlerhandling</param>
		/// <returns>Datei</returns>
		bool EnsureFileExists(SqlFSFile ySqlFSFile, bool yPreventRepository, bool yCheckDirectory, Guid yDirDefaultRepoID, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Datei für das angegebene Verzeichnis anlegen, falls sie noch nicht vorhanden ist und danach zurück geben
		/// </summary>
		/// <param name="ySqlFSFile">Datei</param>
		/// <param name="yPreventRepository">Lasse die Dateiinstanz unverändert (gilt nur wenn sie bereits existiert)</param>
		/// <param name="yListener">Exceptionlistener für Fehlerhandling</param>
		/// <returns>Datei</returns>
		bool EnsureFileExists(SqlFSFile ySqlFSFile, bool yPreventRepository, ExceptionListener yListener);
		/// <summary>
		/// Datei für das angegebene Verzeichnis anlegen, falls sie noch nicht vorhanden ist und danach zurück geben
		/// </summary>
		/// <param name="ySqlFSFile">Datei</param>
		/// <param name="yPreventRepository">Lasse die Dateiinstanz unverändert (gilt nur wenn sie bereits existiert)</param>
		/// <param name="yListener">Exceptionlistener für Fehlerhandling</param>
		/// <returns>Datei</returns>
		bool EnsureFileExists(SqlFSFile ySqlFSFile, bool yPreventRepository, bool yCheckDirectory, Guid yDirDefaultRepoID, ExceptionListener yListener);

		/// <summary>
		/// Copies a tree from an IDirectorySource into the database below the destination; with a
		/// provider, everything happens in that transaction.
		/// </summary>
		bool UploadDirectory(IDirectorySource ySourceDirectory, Guid yDestinationDirectoryID, ExceptionListener yListener);
		bool UploadDirectory(IDirectorySource ySourceDirectory, Guid yDestinationDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Writes the tree below the source directory into an IDirectorySink.
		/// </summary>
		bool DownloadDirectory(IDirectorySink yDestinationDirectory, Guid ySourceDirectoryID, ExceptionListener yListener);
		bool DownloadDirectory(IDirectorySink yDestinationDirectory, Guid ySourceDirectoryID, TransactionProvider yProvider, ExceptionListener yListener);
		/// <summary>
		/// Without yNoUnzip the stream receives the decompressed contents; with it, the bytes as
		/// stored.
		/// </summary>
		bool DownloadFileToStream(Guid ySqlFSFileID, Stream yDestinationStream, ExceptionListener yListener);
		bool DownloadFileToStream(Guid ySqlFSFileID, Stream yDestinationStream, bool yNoUnzip, ExceptionListener yListener);

		/// <summary>
		/// Verschiebt die Datei vom Ursprungsrepository in das Zielrepository
		/// 
		/// </summary>
		/// <param name="yFile">Datei, die verschoben werden soll (kann aus der gerade in Arbeit gebrachten Transaktion stammen und diese nutzen - aber auch völlig ohne Transaktionskontext auf dem vor dem Aufruf liegenden Datenstand funktionieren)</param>
		/// <param name="yNewRepositoryID">ID des Zielrepositories</param>
		/// <param name="yUseDefault">Das Default-Repository wird verwendet, falls angegeben</param>
		/// <param name="yListener">Fehlerhandler</param>
		/// <returns>okay oder nicht</returns>
		bool RepositionFile(SqlFSFile yFile, Guid yNewRepositoryID, bool yUseDefault, ExceptionListener yListener);
	}

	/// <summary>
	/// Serializable so a hint can cross remoting or serialization boundaries together with the call
	/// that takes it.
	/// </summary>
	[Serializable]
	public enum SqlFSLockHint
	{
		/// <summary>
		/// Die Methode selbst bestimmt die benötigte Sperre
		/// </summary>
		NoHint,
		/// <summary>
		/// Die Methode bellt nach einer X-Lock bei TestTables
		/// </summary>
		EnsureXLock,
		/// <summary>
		/// Die Methode bellt nach einer NoLock-Bedingung bei TestTables
		/// </summary>
		UseNoLock
	}
}
