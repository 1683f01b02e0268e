/*
 * Adds the schema of the SQL file space to a passed SQLDatabaseInfo: two stored procedures loaded
 * from resources by name, then four tables. The tables hold directories linked to a parent, files
 * linked to a directory, file content by ID, and repositories. The public static entry point
 * creates a throwaway provider, registers the procedures and then the tables.
 */
using System;

namespace CALNETEC.Common.SQL.FileSpace.Updates {

  [Serializable]
  public class SQLFSUpdateStructureProvider {
    /// <summary>
    /// Procedures are added before tables. The database info receives all six definitions in one
    /// call.
    /// </summary>
    public static void InsertStructuresForSQLFS(CALNETEC.Common.SQL.Schema.SQLDatabaseInfo yDatabaseInfo) {
      SQLFSUpdateStructureProvider lProvider = new SQLFSUpdateStructureProvider();
      lProvider.InsertAllStoredProcedures(yDatabaseInfo);
      lProvider.InsertAllTables(yDatabaseInfo);
    }

    /// <summary>
    /// Procedure bodies come from resource files looked up under these names.
    /// </summary>
    private void InsertAllStoredProcedures(CALNETEC.Common.SQL.Schema.SQLDatabaseInfo yDatabaseInfo) {
      yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("SqlFSGetDirectoryFullName");
      yDatabaseInfo.Procedures.AddStoredProcedureFromResourceFile("SqlFSGetDirectoryIDFromFullName");
    }

    /// <summary>
    /// Adds the tables in a fixed order: directory, file, file data, repository.
    /// </summary>
    private void InsertAllTables(CALNETEC.Common.SQL.Schema.SQLDatabaseInfo yDatabaseInfo) {
      InsertTableSqlFSDirectory(yDatabaseInfo);
      InsertTableSqlFSFile(yDatabaseInfo);
      InsertTableSqlFSFileData(yDatabaseInfo);
      InsertTableRepository(yDatabaseInfo);
    }

    private void InsertTableSqlFSDirectory(CALNETEC.Common.SQL.Schema.SQLDatabaseInfo yDatabaseInfo) {
      CALNETEC.Common.SQL.Schema.SQLRowSetInfo lBasicBki = yDatabaseInfo.Tables.AddTable("SqlFSDirectory");
      lBasicBki.Columns.Add("ID", CALNETEC.Common.SQL.Schema.SQLTypes.sqlUniqueidentifier, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      // Nullable, so a directory row may have no parent. The ParentID indexes below cover lookups
      // of children.
      lBasicBki.Columns.Add("ParentID", CALNETEC.Common.SQL.Schema.SQLTypes.sqlUniqueidentifier, CALNETEC.Common.SQL.Schema.SQLColumnNullable.Nullable);
      // Names are capped at 255 Unicode characters; this holds for files as well.
      lBasicBki.Columns.Add("Name", CALNETEC.Common.SQL.Schema.SQLTypes.sqlNvarchar, 255, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      lBasicBki.Columns.Add("CreateDate", CALNETEC.Common.SQL.Schema.SQLTypes.sqlDatetime, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      lBasicBki.Columns.Add("WriteProtected", CALNETEC.Common.SQL.Schema.SQLTypes.sqlBit, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      lBasicBki.Columns.Add("DefaultRepositoryID", CALNETEC.Common.SQL.Schema.SQLTypes.sqlUniqueidentifier, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
      lBasicBki.Keys.SetPrimaryKey("ID");
      // Supports looking up a child directory by name within its parent; the index is Nonclustered, not
      // unique, so duplicate names under one parent are not blocked here.
      lBasicBki.Keys.AddNonPrimaryKey("IX_SqlFSDirectory_ParentIDName", CALNETEC.Common.SQL.Schema.IndexAttributes.Nonclustered, "ParentID", "Name");
      lBasicBki.Keys.AddNonPrimaryKey("IX_SqlFSDirectoryDefaultRepositoryID", CALNETEC.Common.SQL.Schema.IndexAttributes.Nonclustered, "DefaultRepositoryID");
      lBasicBki.Keys.AddNonPrimaryKey("IX_SqlFSDirectoryParentID", CALNETEC.Common.SQL.Schema.IndexAttributes.Nonclustered, "ParentID");
    }

    private void InsertTableSqlFSFile(CALNETEC.Common.SQL.Schema.SQLDatabaseInfo yDatabaseInfo) {
      CALNETEC.Common.SQL.Schema.SQLRowSetInfo lBasicBki = yDatabaseInfo.Tables.AddTable("SqlFSFile");
      lBasicBki.Columns.Add("ID", CALNETEC.Common.SQL.Schema.SQLTypes.sqlUniqueidentifier, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      lBasicBki.Columns.Add("DirectoryID", CALNETEC.Common.SQL.Schema.SQLTypes.sqlUniqueidentifier, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      lBasicBki.Columns.Add("Name", CALNETEC.Common.SQL.Schema.SQLTypes.sqlNvarchar, 255, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      // A bigint holds 64-bit sizes, so files past 2 GB fit.
      lBasicBki.Columns.Add("FileSize", CALNETEC.Common.SQL.Schema.SQLTypes.sqlBigint, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      lBasicBki.Columns.Add("CreateDate", CALNETEC.Common.SQL.Schema.SQLTypes.sqlDatetime, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      lBasicBki.Columns.Add("ModifiedDate", CALNETEC.Common.SQL.Schema.SQLTypes.sqlDatetime, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      lBasicBki.Columns.Add("LastAccessDate", CALNETEC.Common.SQL.Schema.SQLTypes.sqlDatetime, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      lBasicBki.Columns.Add("WriteProtected", CALNETEC.Common.SQL.Schema.SQLTypes.sqlBit, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      lBasicBki.Columns.Add("Compressed", CALNETEC.Common.SQL.Schema.SQLTypes.sqlBit, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      lBasicBki.Columns.Add("RepositoryID", CALNETEC.Common.SQL.Schema.SQLTypes.sqlUniqueidentifier, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable).ColumnDefaultWert = "('{00000000-0000-0000-0000-000000000000}')";
      lBasicBki.Keys.SetPrimaryKey("ID");
      lBasicBki.Keys.AddNonPrimaryKey("IX_SqlFSFile_Compressed", CALNETEC.Common.SQL.Schema.IndexAttributes.Nonclustered, "Compressed");
      lBasicBki.Keys.AddNonPrimaryKey("IX_SqlFSFile_DirIDFileName", CALNETEC.Common.SQL.Schema.IndexAttributes.Nonclustered, "DirectoryID", "Name");
      // Besides the per-directory index, this one serves searches by file name across all
      // directories.
      lBasicBki.Keys.AddNonPrimaryKey("IX_SqlFSFile_Name", CALNETEC.Common.SQL.Schema.IndexAttributes.Nonclustered, "Name");
      lBasicBki.Keys.AddNonPrimaryKey("IX_SqlFSFileDirectoryID", CALNETEC.Common.SQL.Schema.IndexAttributes.Nonclustered, "DirectoryID");
      lBasicBki.Keys.AddNonPrimaryKey("IX_SqlFSFileRepositoryID", CALNETEC.Common.SQL.Schema.IndexAttributes.Nonclustered, "RepositoryID");
    }

    private void InsertTableSqlFSFileData(CALNETEC.Common.SQL.Schema.SQLDatabaseInfo yDatabaseInfo) {
      CALNETEC.Common.SQL.Schema.SQLRowSetInfo lBasicBki = yDatabaseInfo.Tables.AddTable("SqlFSFileData");
      lBasicBki.Columns.Add("ID", CALNETEC.Common.SQL.Schema.SQLTypes.sqlUniqueidentifier, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      // SQL Server's image type stores binary data up to 2^31−1 bytes. The table has no directory
      // or name column, so content is found only by ID.
      lBasicBki.Columns.Add("Data", CALNETEC.Common.SQL.Schema.SQLTypes.sqlImage, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      lBasicBki.Keys.SetPrimaryKey("ID");
    }

    private void InsertTableRepository(CALNETEC.Common.SQL.Schema.SQLDatabaseInfo yDatabaseInfo) {
      CALNETEC.Common.SQL.Schema.SQLRowSetInfo lBasicBki = yDatabaseInfo.Tables.AddTable("Repository");
      lBasicBki.Columns.Add("ID", CALNETEC.Common.SQL.Schema.SQLTypes.sqlUniqueidentifier, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable);
      // char(50) is fixed-length, so SQL Server pads shorter names with trailing spaces.
      lBasicBki.Columns.Add("Name", CALNETEC.Common.SQL.Schema.SQLTypes.sqlChar, 50, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
      lBasicBki.Columns.Add("XmlContent", CALNETEC.Common.SQL.Schema.SQLTypes.sqlText, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable).ColumnDefaultWert = "('')";
      lBasicBki.Columns.Add("LastChanged", CALNETEC.Common.SQL.Schema.SQLTypes.sqlDatetime, CALNETEC.Common.SQL.Schema.SQLColumnNullable.NotNullable).ColumnDefaultWert = "('01.01.1753')";
      lBasicBki.Keys.SetPrimaryKey("ID");
      lBasicBki.Keys.AddNonPrimaryKey("IX_RepositoryName", CALNETEC.Common.SQL.Schema.IndexAttributes.Nonclustered, "Name");
    }
  }
}
