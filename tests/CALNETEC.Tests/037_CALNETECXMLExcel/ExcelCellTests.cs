/*
 * Tests ExcelCell's DataValue on a cell of a fresh workbook from ExcelTestDocument. Each .NET type
 * sets a DataType and is written in the spreadsheet's text form, then read back. Text that does
 * not parse gives a default, null or an exception depending on the reader. A null DataValueZ
 * removes the Data element.
 */
using System;
using System.Xml;
using CALNETEC.XML.Excel;
using Xunit;

namespace CALNETEC.Tests.XmlExcel
{
	public class ExcelCellTests
	{
		private static ExcelCell NewCell()
		{
			// Each call builds a new workbook, so no value set in one test shows up in another.
			return ExcelTestDocument.Create().Worksheets[0].Rows[1].Cells[1];
		}

		private static string DataText(ExcelCell yCell)
		{
			// The cell's first child is its Data element, whose inner text is what the file
			// stores.
			return yCell.Node.FirstChild.InnerText;
		}

		[Fact]
		public void DataValueWritesEachTypeInTheSpreadsheetFormatAndReadsItBack()
		{
			ExcelCell cell = NewCell();

			cell.DataValue = 1.5;
			Assert.Equal(ExcelDataType.Number, cell.DataType);
			// A double is written with sixteen significant digits and a three-digit exponent, so
			// 1.5 becomes 1.500000000000000E+000.
			Assert.Equal("1.500000000000000E+000", DataText(cell));
			Assert.Equal(1.5, cell.DataValue);

			cell.DataValue = 1.23456m;
			// A decimal is written rounded to four places, so 1.23456 becomes 1.2346.
			Assert.Equal("1.2346", DataText(cell));

			DateTime date = new DateTime(2020, 1, 2, 3, 4, 5, 6);
			cell.DataValue = date;
			Assert.Equal("2020-01-02T03:04:05.006", DataText(cell));
			Assert.Equal(date, cell.DataValue);

			cell.DataValue = true;
			// true is stored as the text 1.
			Assert.Equal("1", DataText(cell));
			Assert.Equal(true, cell.DataValue);

			cell.DataValue = "Text";
			Assert.Equal(ExcelDataType.String, cell.DataType);
			Assert.Equal("Text", cell.DataValue);
			Assert.Equal("String", ExcelTestDocument.Attr(cell.Node.FirstChild, "ss:Type"));
		}

		[Fact]
		public void TypedReadersFallBackOnTextThatDoesNotParse()
		{
			ExcelCell cell = NewCell();

			cell.DataValue = true;
			cell.Node.FirstChild.InnerText = "true";
			// The text true is not the stored form of true, and the boolean reader gives false for
			// it rather than failing.
			Assert.Equal(false, cell.DataValue);

			cell.DataType = ExcelDataType.DateTime;
			// Under the DateTime type, the same unparsable text reads as DateTime.MinValue.
			Assert.Equal(DateTime.MinValue, cell.DataValue);

			cell.DataType = ExcelDataType.Number;
			// The number readers differ on bad text: DataValue throws, GetDoubleDataValue gives
			// 0.0, GetDoubleDataValueZ gives null, and DataValueZ returns the raw text.
			Assert.Throws<FormatException>(() => cell.DataValue);
			Assert.Equal(0.0, cell.GetDoubleDataValue());
			Assert.Null(cell.GetDoubleDataValueZ());
			Assert.Equal("true", cell.DataValueZ);

			cell.DataValue = 2.6;
			// GetInt64DataValue rounds rather than truncates: 2.6 gives 3.
			Assert.Equal(3L, cell.GetInt64DataValue());
		}

		[Fact]
		public void NullDataValueZRemovesTheDataElement()
		{
			ExcelCell cell = NewCell();
			cell.DataValue = 7;

			cell.DataValueZ = null;

			Assert.Null(cell.Node.FirstChild);
			Assert.Null(cell.DataValueZ);
			// Without a Data element, DataValueZ is null while DataValue gives an empty string.
			Assert.Equal("", cell.DataValue);
		}
	}
}
