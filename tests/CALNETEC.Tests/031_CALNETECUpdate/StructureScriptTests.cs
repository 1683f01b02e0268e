using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Update.SQLSchema;
using Xunit;

namespace CALNETEC.Tests.Update
{
	public class StructureScriptTests
	{
		/// <summary>
		/// Without the Name column this gives the older state of Kasse, and with it the target
		/// state.
		/// </summary>
		private static SQLDatabaseInfo Kasse(bool yWithName)
		{
			SQLDatabaseInfo db = new SQLDatabaseInfo("Kasse");
			SQLRowSetInfo table = db.Tables.AddTable("Kunde");
			table.Columns.Add("ID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
			if (yWithName)
				table.Columns.Add("Name", SQLTypes.sqlVarchar, 50);
			table.Keys.SetPrimaryKey(new string[] { "ID" });
			return db;
		}

		private static string Script(SQLDatabaseInfo yIst)
		{
			SqlGetDifferences diff = new SqlGetDifferences();
			// The target is always the full Kasse, so the script holds only what the target has
			// beyond yIst.
			diff.CheckStructureDifferences(yIst, Kasse(true));
			ExceptionListener listener = new ExceptionListener("Script");
			string script = new SQLUtil().CreateSQLStringFromDataBaseInfoObjekt(diff.Differences, listener);
			// Any exception caught while the script is built fails the test.
			Assert.False(listener.HasCatchedExceptions);
			return script;
		}

		[Fact]
		public void OnlyWhatTheTargetHasMoreGoesIntoTheUpdateScript()
		{
			string missingTable = Script(new SQLDatabaseInfo("Kasse"));
			Assert.Contains("CREATE TABLE [Kunde] ( [ID] uniqueidentifier NOT NULL", missingTable);
			Assert.Contains("ADD CONSTRAINT [PK_Kunde] PRIMARY KEY CLUSTERED (  [ID] )", missingTable);

			string missingColumn = Script(Kasse(false));
			Assert.Contains("ALTER TABLE [Kunde] ADD [Name] varchar (50)", missingColumn);
			// The ID column already exists and must not show up again.
			Assert.DoesNotContain("[ID]", missingColumn);

			// Identical structures give no statement about Kunde.
			Assert.DoesNotContain("[Kunde]", Script(Kasse(true)));
		}
	}
}
