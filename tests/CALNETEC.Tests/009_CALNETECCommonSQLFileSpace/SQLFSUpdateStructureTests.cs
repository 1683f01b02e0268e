/*
 * Runs the file-store schema builder on an empty SQLDatabaseInfo and checks the result: four
 * tables, a bigint file size, an image data column, and the literal default text stored for
 * RepositoryID.
 */
using CALNETEC.Common.SQL.FileSpace.Updates;
using CALNETEC.Common.SQL.Schema;
using Xunit;

namespace CALNETEC.Tests.SQLFileSpace
{
	public class SQLFSUpdateStructureTests
	{
		[Fact]
		public void FileStoreSchemaHasItsFourTablesWithLargeFileSizesAndEmptyRepositoryDefaults()
		{
			SQLDatabaseInfo db = new SQLDatabaseInfo("Test");
			SQLFSUpdateStructureProvider.InsertStructuresForSQLFS(db);

			// The comparison is ordered, so the order in which the provider adds the tables is
			// part of what is checked.
			Assert.Equal(new[] { "SqlFSDirectory", "SqlFSFile", "SqlFSFileData", "Repository" }, db.Tables.Names);
			Assert.Equal(SQLTypes.sqlBigint, db.Tables["SqlFSFile"].Columns["FileSize"].ColumnTyp);
			Assert.Equal(SQLTypes.sqlImage, db.Tables["SqlFSFileData"].Columns["Data"].ColumnTyp);
			Assert.Equal("('{00000000-0000-0000-0000-000000000000}')", db.Tables["SqlFSFile"].Columns["RepositoryID"].ColumnDefaultWert);
		}
	}
}
