/*
 * Checks the update script built from the difference between an actual and a target database
 * description. Only tables, columns, column changes and functions that the target has beyond, or
 * differently from, the actual description may go into the script. Kasse builds a one-table
 * description with an ID primary key and, optionally, a Name column. Script compares against
 * Kasse(true) unless given a target, and fails if building the script reported an exception.
 */
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Update.SQLSchema;
using Xunit;

namespace CALNETEC.Tests.Update
{
	public class StructureScriptTests
	{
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

		private static string Script(SQLDatabaseInfo yIst, SQLDatabaseInfo ySoll = null)
		{
			SqlGetDifferences diff = new SqlGetDifferences();
			// The first argument is the actual structure and the second the target; the
			// differences are what the target needs added or changed.
			diff.CheckStructureDifferences(yIst, ySoll ?? Kasse(true));
			ExceptionListener listener = new ExceptionListener("Script");
			string script = new SQLUtil().CreateSQLStringFromDataBaseInfoObjekt(diff.Differences, listener);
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
			// The ID column already exists, so only the missing Name column is added.
			Assert.DoesNotContain("[ID]", missingColumn);

			// Identical structures give a script that never mentions the table.
			Assert.DoesNotContain("[Kunde]", Script(Kasse(true)));
		}

		[Fact]
		public void DecimalColumnsAreAlteredWithPrecisionAndScale()
		{
			SQLDatabaseInfo ist = Kasse(true);
			ist.Tables["Kunde"].Columns.Add("Betrag", SQLTypes.sqlDecimal, 10, 4);
			SQLDatabaseInfo soll = Kasse(true);
			soll.Tables["Kunde"].Columns.Add("Betrag", SQLTypes.sqlDecimal, 18, 4);

			// Precision goes from 10 to 18 with scale 4 kept, and the ALTER COLUMN carries both
			// values.
			Assert.Contains("ALTER COLUMN [Betrag] decimal (18,4)", Script(ist, soll));
		}

		[Fact]
		public void AFunctionIsDroppedBeforeItsCreateAlsoWhenItIsTableValued()
		{
			SQLDatabaseInfo soll = Kasse(true);
			soll.UserDefinedFunctions.AddUDF("Kunden", "CREATE FUNCTION [Kunden] () RETURNS TABLE AS RETURN (SELECT ID FROM Kunde)");

			// The drop guard also tests IsTableFunction, so a table-valued function is dropped
			// before it is created again, just like a scalar one.
			Assert.Contains("OBJECTPROPERTY(id, N'IsTableFunction') = 1)) drop function [Kunden]", Script(Kasse(true), soll));
		}
	}
}
