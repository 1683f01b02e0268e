/*
 * Declares the contracts this file space is built on: a readable directory tree with named
 * subdirectories and files opened as read streams, a writable tree that ensures subdirectories and
 * creates files for writing, and a source of SQL Server connection data for the main database or
 * one picked by DBUN or alias.
 */
namespace CALNETEC.Common.SQL.FileSpace {
  public interface IDirectorySource {
    string Name { get; }

    IDirectorySource[] GetSubDirectories();

    IFileSource[] GetFiles();
  }

  public interface IFileSource {
    string Name { get; }

    System.IO.Stream OpenRead();
  }

  public interface IDirectorySink {
    IDirectorySink EnsureSubDirectoryExists(string yName);

    System.IO.Stream CreateFileAndOpenWrite(string yFileName);
  }

  public interface ISQLFileSpaceFactorySqlConnectionDataProvider {
    SqlServerConnectionData GetMainDBConnectionData();

    SqlServerConnectionData GetConnectionDataByDbunOrAlias(string yDBUNOrAlias);
  }
}
