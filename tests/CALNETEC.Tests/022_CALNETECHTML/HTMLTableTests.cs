/*
 * Tests the HTML table model and its converters, taking markup from HTMLDocumentTests.Render. It
 * covers indexers that grow rows and cells, column names and captions, and per-row render events.
 * It also covers progress reporting, the align and valign attributes, and data sources built from
 * objects or a DataTable. The last two tests convert XML into an indented table and a PELMETRA
 * document into tab-sized spans.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CALNETEC.Common.Document;
using CALNETEC.HTML;
using CALNETEC.HTML.Data;
using Xunit;

namespace CALNETEC.Tests.HTML
{
	public class HTMLTableTests
	{
		private static string CellText(HTMLCell yCell)
		{
			// Assumes the cell's first child is a run, which holds for cells filled by
			// AddColumnNamesToFirstRow.
			return ((HTMLRun)yCell.Objects[0]).Value;
		}

		[Fact]
		public void IndexersPadRowsAndCellsAndColumnNamesFillTheFirstRow()
		{
			HTMLTable table = new HTMLTable();
			// Only column 2 is named. Columns 0 and 1 get the generated captions Spalte0 and
			// Spalte1 in the first row.
			table.SetColumnName(2, "nr", "Nummer");
			table.AddColumnNamesToFirstRow(false);

			Assert.Equal(new[] { "Spalte0", "Spalte1", "Nummer" },
				new[] { CellText(table[0, 0]), CellText(table[0, 1]), CellText(table[0, 2]) });

			// The column name is found ignoring case, and indexing row 3 grows the table to four
			// rows.
			Assert.Same(table.Rows[3].Cells[2], table[3, "NR"]);
			Assert.Equal(4, table.Rows.Count);
			// An unknown column name falls back to column 0.
			Assert.Same(table[1, 0], table[1, "unknown"]);
		}

		[Fact]
		public void AfterRowRenderHandlersReplaceTheRowHTML()
		{
			HTMLTable table = new HTMLTable();
			table.AddRowWithCellsWithText("a", "b");
			table.AddRowWithCellsWithText("c");
			List<int> before = new List<int>();
			table.BeforeRowRender += (s, e) => { before.Add(e.Index); return null; };
			// Only row 0's HTML is replaced. Row 1 keeps what it rendered.
			table.AfterRowRender += (s, e) => { e.RenderedHTML = e.Index == 0 ? "<tr>X</tr>" : e.RenderedHTML; return null; };

			string html = HTMLDocumentTests.Render(table);
			// The replaced row carries no line break, while the untouched row keeps its "\r\n".
			Assert.Contains("><tr>X</tr><tr><td>c</td></tr>\r\n</table>", html);
			Assert.Equal(new[] { 0, 1 }, before);
		}

		[Fact]
		public void TableProgressEndsAtFullAlsoWithChildrenThatAreNoRows()
		{
			// Each DateTime becomes one row, with its Year and Month members as the two columns.
			HTMLDataTable table = new HTMLDataTable(new HTMLDataTableDataSource(
				new object[] { new DateTime(2000, 1, 2), new DateTime(2001, 3, 4) }, "year", "Month"));
			// A literal child is not a row, yet progress must still finish at 100.
			table.AddLiteral("<!-- x -->");
			List<int> percents = new List<int>();
			table.HandleProgress += (s, p) => percents.Add(p.PercentInt);

			string html = HTMLDocumentTests.Render(table);
			// For 2001-03-04 the member values are 2001 and 3.
			Assert.Contains("<tr><td align=\"Left\">2001</td><td align=\"Left\">3</td></tr>", html);
			Assert.Equal(100, percents[percents.Count - 1]);
		}

		[Fact]
		public void CellAlignmentWritesTheEnumNameAndUndefinedClearsIt()
		{
			HTMLCell cell = new HTMLCell();
			cell.ContentAlignment = HTMLAlignment.Right;
			Assert.Equal("Right", cell.Attributes["align"]);
			Assert.Equal(HTMLAlignment.Right, cell.ContentAlignment);
			// Undefined keeps the align attribute present but reads back as Left. For valign,
			// undefined removes the attribute.
			cell.ContentAlignment = HTMLAlignment.undefined;
			Assert.True(cell.Attributes.Exists("align"));
			Assert.Equal(HTMLAlignment.Left, cell.ContentAlignment);

			cell.VAlign = HTMLCellVAlign.top;
			Assert.Equal("top", cell.Attributes["valign"]);
			cell.VAlign = HTMLCellVAlign.undefined;
			Assert.False(cell.Attributes.Exists("valign"));
		}

		[Fact]
		public void DataTablesGetABoldHeaderRowAndOneRowPerRecord()
		{
			DataTable data = new DataTable();
			data.Columns.Add("A");
			data.Columns.Add("B");
			// The "<2>" value checks that cell text is HTML-escaped.
			data.Rows.Add("1", "<2>");
			HTMLDataTable table = new HTMLDataTable(new HTMLDataTableDataSource(data));

			string html = HTMLDocumentTests.Render(table);
			// The header row is wrapped in bold tags at both row and cell level, followed by one
			// left-aligned row per record.
			Assert.Contains("<tr><b><td><b><b>A</b></b></td><td><b><b>B</b></b></td></b></tr>\r\n"
				+ "<tr><td align=\"Left\">1</td><td align=\"Left\">&lt;2&gt;</td></tr>\r\n</table>", html);
		}

		[Fact]
		public void DataSourcesReadMembersWithoutCaseAndGiveEmptyTextOutOfRange()
		{
			// "YEAR" is matched to the Year member ignoring case, while "nothing" matches no
			// member and gives empty text. Row 1 and column 2 lie out of range and also give empty
			// text.
			HTMLDataTableDataSource source = new HTMLDataTableDataSource(new object[] { new DateTime(2003, 4, 5) }, "YEAR", "nothing");
			Assert.Equal("2003", source.GetValue(0, 0));
			Assert.Equal("", source.GetValue(0, 1));
			Assert.Equal("", source.GetValue(1, 0));
			Assert.Equal("", source.GetValue(0, 2));
			Assert.Equal(HTMLAlignment.Left, source.GetAlignment(0, 0));
			Assert.Null(source.GetFont(0, 0));
		}

		[Fact]
		public void XmlIsShownAsIndentedRowsWithStartAndEndOfElements()
		{
			HTMLDocumentFromXML converter = new HTMLDocumentFromXML();
			converter.XmlDoc.LoadXml("<r xmlns='urn:a'><a k='v'>t</a><b/></r>");
			// With namespaces hidden, element names appear bare. Each nesting level adds four
			// &nbsp;, attributes appear as "k: " with the quoted value, and text appears as
			// Inhalt.
			converter.ShowNamespaces = false;
			converter.GenerateHTML();

			string html = HTMLDocumentTests.Render(converter.HTMLDoc.Body);
			Assert.Contains("<tr><td><b>r (Beginn)</b></td><td/></tr>\r\n"
				+ "<tr><td>&nbsp;&nbsp;&nbsp;&nbsp;<b>a (Beginn)</b></td><td/></tr>\r\n"
				+ "<tr><td>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<b>k: </b></td><td>\"v\"</td></tr>\r\n"
				+ "<tr><td>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<b>Inhalt:</b></td><td>\"t\"</td></tr>\r\n", html);
			// The empty element b gets the "nicht ausgefüllt" placeholder, and r closes with an
			// italic end row.
			Assert.Contains("<b>b: </b></td><td><i>&lt;nicht ausgef&uuml;llt&gt;</i></td></tr>\r\n<tr><td><i><b><i>(Ende von r)</i></b></i></td><td/></tr>", html);
		}

		[Fact]
		public void DocumentImportPutsTabbedRunsIntoSpansSizedByTheTabulators()
		{
			PELMETRADocument document = new PELMETRADocument();
			PELMETRADocParagraph paragraph = new PELMETRADocParagraph();
			document.Paragraphs.Add(paragraph);
			// Span widths come from tab distances. A before the first tab spans 30mm, and B from
			// the left tab at 30 to the next at 50 spans 20mm. C at the right tab spans back 50mm,
			// right-aligned.
			paragraph.Tabulators.Add(30, PELMETRADocParagraphTabulatorType.Left);
			paragraph.Tabulators.Add(50, PELMETRADocParagraphTabulatorType.Right);
			paragraph.TextRuns.Add(new PELMETRADocTextRun("A"));
			PELMETRADocTextRun run = new PELMETRADocTextRun("B");
			run.StartAtNextTabPosition = true;
			paragraph.TextRuns.Add(run);
			run = new PELMETRADocTextRun("C");
			run.StartAtNextTabPosition = true;
			paragraph.TextRuns.Add(run);

			HTMLDocument html = new HTMLDocument();
			html.Body.ImportFrom(document);
			Assert.Contains("<span style=\"width:30mm;\">A</span><span style=\"width:20mm;\">B</span>"
				+ "<span style=\"margin-left:-50mm;width:50mm;text-align:right;\">C</span></p>",
				HTMLDocumentTests.Render(html.Body));
		}
	}
}
