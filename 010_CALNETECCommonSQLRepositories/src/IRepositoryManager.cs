/*
 * Defines the repository contract: enums for how a repository is used, which kind of store backs
 * it and how thoroughly its path is checked, plus an interface for querying, caching, saving,
 * renaming, creating and removing repositories. Most members come in pairs, one taking only an
 * ExceptionListener and one also taking a TransactionProvider, so a caller already inside a
 * transaction can pass it along.
 */
using System;
using CALNETEC.Common.Exceptions;
namespace CALNETEC.Common.SQL.Repositories
{
	[Serializable]
	public enum RepositoryUsage:int
	{
		/// <summary>
		/// The German-named members are the base values, and every English name below is an alias
		/// of one of them, so NotUsed, RepositoryNotAttachedToFileSpaceDirectories and
		/// NichtVerwendet are all 0 and compare equal. A switch can list only one name per value,
		/// because two case labels with the same constant don't compile.
		/// </summary>
		NichtVerwendet=0,
		NurDefault=1,
		Verwendet=2,
		// Namen, unter denen die Aufrufer dieselben Werte verwenden; Undefined meldet eine fehlgeschlagene Prüfung.
		Undefined=-1,
		NotUsed=NichtVerwendet,
		UsedAsDefaultRepository=NurDefault,
		UsedByFileVersion=Verwendet,
		RepositoryNotAttachedToFileSpaceDirectories=NichtVerwendet,
		RepositoryAttachedToFileSpaceDirectories=NurDefault,
		RepositoryUsedByDistributionFiles=Verwendet,
	}
	[Serializable]
	public enum RepositoryType
	{
		/// <summary>
		/// FileSystem and SQLFileSpace are aliases of 1 and 2, so values compare equal whichever
		/// name is used.
		/// </summary>
		FileSystemRepository=1,
		SQLFSRepository=2,
		FileSystem=FileSystemRepository,
		SQLFileSpace=SQLFSRepository
	}
	[Serializable]
	public enum RepositoryCheckPathMethod
	{
		NurAufExistenz=1,
		VollePruefung=2,
		CheckIfExists=NurAufExistenz,
		AlsoCreateAndCheck=VollePruefung
	}
	

	public interface IRepositoryManager
	{
    bool DatabaseHasRepositoriesEnabled(ExceptionListener yListener);
    bool DatabaseHasRepositoriesEnabled(TransactionProvider yTProvider, ExceptionListener yListener);
    bool DatabaseHasRepositoriesEnabledCached(ExceptionListener yListener);
    bool DatabaseHasRepositoriesEnabledCached(TransactionProvider yProvider, ExceptionListener yListener);
		
    Repository[] GetRepositories(ExceptionListener yListener);
    Repository[] GetRepositories(TransactionProvider yTProvider, ExceptionListener yListener);

    Repository GetRepositoryCached(Guid yRepositoryID, ExceptionListener yListener);
    Repository GetRepositoryCached(Guid yRepositoryID, TransactionProvider yTProvider, ExceptionListener yListener);

    Repository GetRepositoryNotCached(Guid yRepositoryID, ExceptionListener yListener);
    Repository GetRepositoryNotCached(Guid yRepositoryID, TransactionProvider yTProvider, ExceptionListener yListener);
    /// <summary>
    /// Only this overload takes yUseXLock; the shorter overloads give the caller no lock choice.
    /// </summary>
    Repository GetRepositoryNotCached(Guid yRepositoryID, bool yUseXLock, TransactionProvider yTProvider, ExceptionListener yListener);

    bool SetRepository(Repository yRepository, ExceptionListener yListener);
    bool SetRepository(Repository yRepository, TransactionProvider yTProvider, ExceptionListener yListener);

    bool RemoveRepository(Guid yRepositoryID, ExceptionListener yListener);
    bool RemoveRepository(Guid yRepositoryID, TransactionProvider yTProvider, ExceptionListener yListener);
		
    bool CheckRepositoryPath(Repository yRepository, RepositoryCheckPathMethod yMethod, ExceptionListener yListener);


    bool RenameRepository(Guid yRepoID, string yNewName, ExceptionListener yListener);
    bool RenameRepository(Guid yRepoID, string yNewName, TransactionProvider yTProvider, ExceptionListener yListener);

    ///<summary>Gibt leeres GUID zurück, falls etwas nicht passt.</summary>
    Guid CreateNewRepository(string yNewNameHint, ExceptionListener yListener);
    Guid CreateNewRepository(string yNewNameHint, TransactionProvider yTProvider, ExceptionListener yListener);


		RepositoryUsage XCheckDetermineRepositoryUsage(Guid yRepositoryID, ExceptionListener yListener);
    RepositoryUsage XCheckDetermineRepositoryUsage(Guid yRepositoryID, TransactionProvider yProvider, ExceptionListener yListener);
	}
	

}
