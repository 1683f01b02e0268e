/*
 * Tests ODSTools.LoadODSFile on zip archives built in memory. A content.xml entry is parsed into
 * worksheets, rows and cells. An archive without that entry, or a stream that is not a zip, gives
 * null.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using CALNETEC.XML.Excel.ODS;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace CALNETEC.Tests.XmlExcel
{
	public class ODSToolsTests
	{
		/// <summary>
		/// Writes a zip holding one entry of the given UTF-8 text. IsStreamOwner false keeps the
		/// MemoryStream open when the ZipOutputStream is disposed, and resetting Position lets the
		/// loader read from the archive's start.
		/// </summary>
		private static MemoryStream Zip(string yEntryName, string yText)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipOutputStream zos = new ZipOutputStream(ms) { IsStreamOwner = false })
			{
				zos.PutNextEntry(new ZipEntry(yEntryName));
				byte[] bytes = Encoding.UTF8.GetBytes(yText);
				zos.Write(bytes, 0, bytes.Length);
			}
			ms.Position = 0;
			return ms;
		}

		[Fact]
		public void LoadODSFileReadsSheetsRowsAndRepeatedCells()
		{
			string content = "<office:document-content xmlns:office=\"" + ODSTools.XMLNS_Office + "\" xmlns:table=\"" + ODSTools.XMLNS_Table
				+ "\" xmlns:text=\"" + ODSTools.XMLNS_Text + "\"><office:body><office:spreadsheet><table:table table:name=\"Blatt1\"><table:table-row>"
				+ "<table:table-cell><text:p>a</text:p><text:p>b</text:p></table:table-cell>"
				+ "<table:table-cell table:number-columns-repeated=\"3\"><text:p>x</text:p></table:table-cell>"
				+ "</table:table-row></table:table></office:spreadsheet></office:body></office:document-content>";

			ODSFile file = ODSTools.LoadODSFile(Zip("content.xml", content));

			ODSWorkSheet sheet = file.WorkSheets.Single();
			Assert.Equal("Blatt1", sheet.Name);
			ODSRow row = sheet.GetRows().Single();
			// The row counts four cells, not two, because the cell repeated three times yields
			// three cells; the last of them, Cells[3], still carries the repeat count 3 and the
			// text x.
			Assert.Equal(4, row.Cells.Count);
			// The cell's two text:p paragraphs are joined with the environment's newline.
			Assert.Equal("a" + System.Environment.NewLine + "b", row.Cells[0].Wert);
			Assert.Equal(3, row.Cells[3].NumberColumnsRepeated);
			Assert.Equal("x", row.Cells[3].Wert);
		}

		[Fact]
		public void LoadODSFileGivesNullWithoutContentOrForNoZip()
		{
			Assert.Null(ODSTools.LoadODSFile(Zip("mimetype", "application/vnd.oasis.opendocument.spreadsheet")));
			Assert.Null(ODSTools.LoadODSFile(new MemoryStream(Encoding.ASCII.GetBytes("no zip"))));
		}
	}
}
