/*
 * Writes EDT tables into a string with EDTDataWriter, or supplies hand-written XML, and reads them
 * back with EDTDataReader to pin down how manipulation contexts group tables and how field values
 * keep their types. The reader moves to the next context with NextManipulationContext and to the
 * next table of the current context with ReadNextTable, which returns false at each context's end.
 * Table builds the test tables and Reader wraps a string for the reader.
 */
using System;
using System.IO;
using CALNETEC.DataTransfer.Actors;
using CALNETEC.DataTransfer.Primitives;
using Xunit;

namespace CALNETEC.Tests.DataTransfer
{
	public class EDTPackageTests
	{
		/// <summary>
		/// Each value in yIdValues becomes its own row holding that value in field "ID", so
		/// Table("Auftrag", 1, 2) gives two rows.
		/// </summary>
		private static EDTDataTable Table(string yName, params object[] yIdValues)
		{
			EDTDataTable table = new EDTDataTable();
			table.TableName = yName;
			foreach (object id in yIdValues)
			{
				EDTDataRow row = new EDTDataRow();
				row.Fields["ID"] = id;
				table.Rows.Add(row);
			}
			return table;
		}

		private static EDTDataReader Reader(string yXml)
		{
			return new EDTDataReader(new StringReader(yXml), true);
		}

		[Fact]
		public void WrittenPackageReadsBackContextByContextWithTheValueTypes()
		{
			Guid id = Guid.NewGuid();
			EDTDataTable kunde = Table("Kunde", id);
			// The fields hold an int, a string with XML-special characters, a byte array and null,
			// so reading back checks each value's type as well as its text.
			kunde.Rows[0].Fields["Nr"] = 42;
			kunde.Rows[0].Fields["Name"] = "Müller & Söhne";
			kunde.Rows[0].Fields["Bild"] = new byte[] { 1, 2, 3 };
			kunde.Rows[0].Fields["Bemerkung"] = null;

			StringWriter text = new StringWriter();
			EDTDataWriter writer = new EDTDataWriter(text);
			writer.StartManipulationContext(EDTManipulationType.UpdateOrInsert);
			writer.WriteTable(kunde);
			writer.WriteTable(Table("Auftrag", 1, 2));
			writer.StartManipulationContext(EDTManipulationType.ActionDelete);
			writer.WriteTable(Table("Log", 7L));
			writer.EndWrite();

			EDTDataReader reader = Reader(text.ToString());
			// On a fresh reader the first ReadNextTable enters the first context by itself, with
			// no NextManipulationContext call before it.
			Assert.True(reader.ReadNextTable());
			Assert.Equal(EDTManipulationType.UpdateOrInsert, reader.ManipulationContext.Type);
			EDTDataRow row = reader.DataTable.Rows[0];
			Assert.Equal("Kunde", reader.DataTable.TableName);
			// Field lookup ignores case: "id" finds the value written under "ID".
			Assert.Equal(id, row.Fields["id"]);
			Assert.Equal(42, row.Fields["Nr"]);
			Assert.Equal("Müller & Söhne", row.Fields["Name"]);
			Assert.Equal(new byte[] { 1, 2, 3 }, row.Fields["Bild"]);
			Assert.Null(row.Fields["Bemerkung"]);

			Assert.True(reader.ReadNextTable());
			Assert.Equal("Auftrag", reader.DataTable.TableName);
			Assert.Equal(2, reader.DataTable.Rows.Count);
			// The end of a context ends the tables until the next context is read.
			Assert.False(reader.ReadNextTable());
			Assert.True(reader.NextManipulationContext());
			Assert.Equal(EDTManipulationType.ActionDelete, reader.ManipulationContext.Type);
			Assert.True(reader.ReadNextTable());
			// 7L comes back as a long and not as an int, so the written value's type decides the
			// type read.
			Assert.Equal(7L, reader.DataTable.Rows[0].Fields["ID"]);
			Assert.False(reader.ReadNextTable());
			Assert.False(reader.NextManipulationContext());
		}

		[Fact]
		public void TablesWrittenWithoutContextStandInAnUndefinedOne()
		{
			StringWriter text = new StringWriter();
			using (EDTDataWriter writer = new EDTDataWriter(text))
			{
				// No StartManipulationContext is called, and only disposal at the end of the using
				// block ends the writer; the output still reads back.
				writer.WriteTable(Table("Kunde", 1));
			}

			EDTDataReader reader = Reader(text.ToString());
			Assert.True(reader.ReadNextTable());
			Assert.Equal(EDTManipulationType.Undefined, reader.ManipulationContext.Type);
			Assert.Equal(1, reader.DataTable.Rows[0].Fields["ID"]);
		}

		[Fact]
		public void ContextTypeIsReadByNameAndAMissingTypeIsUndefined()
		{
			// The xsi:type of xsd:int makes the field read back as the int 5.
			string table = "<edt:Table Name='T'><edt:Row><edt:Field Name='ID'><edt:Value xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xsi:type='xsd:int'>5</edt:Value></edt:Field></edt:Row></edt:Table>";
			EDTDataReader reader = Reader("<edt:Transfer xmlns:edt='" + EDTXml.Namespace + "'>"
				+ "<edt:Manipulation edt:Other='x' edt:Type='doNotUpdateIfExistent'>" + table + "</edt:Manipulation>"
				+ "<edt:Manipulation>" + table + "</edt:Manipulation></edt:Transfer>");

			Assert.True(reader.NextManipulationContext());
			Assert.Equal(EDTManipulationType.DoNotUpdateIfExistent, reader.ManipulationContext.Type);
			Assert.True(reader.ReadNextTable());
			Assert.Equal(5, reader.DataTable.Rows[0].Fields["ID"]);
			Assert.False(reader.ReadNextTable());
			Assert.True(reader.NextManipulationContext());
			Assert.Equal(EDTManipulationType.Undefined, reader.ManipulationContext.Type);
			Assert.True(reader.ReadNextTable());
		}
	}
}
