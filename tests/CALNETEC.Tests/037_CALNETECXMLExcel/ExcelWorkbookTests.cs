/*
 * Tests the ExcelWorkbook wrapper over an XML spreadsheet. Each test builds its own document
 * through ExcelTestDocument, works on it through the wrapper's collections, indexers and
 * properties, and then asserts on the underlying XmlNodes and attributes. Several tests call
 * CleanUpBeforeSave and inspect the nodes afterwards, because that step writes index attributes,
 * makes style names distinct, adds a sheet to an empty book and puts elements in schema order.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using CALNETEC.XML.Excel;
using Xunit;

namespace CALNETEC.Tests.XmlExcel
{
	public class ExcelWorkbookTests
	{
		/// <summary>
		/// Returns the local names of the direct children in document order, so assertions compare
		/// element order without namespace prefixes.
		/// </summary>
		private static string[] ChildNames(XmlNode yNode)
		{
			return yNode.ChildNodes.Cast<XmlNode>().Select(n => n.LocalName).ToArray();
		}

		/// <summary>
		/// Rows are fetched as 3 then 1, and cells as 5, 1, 2. This shows the indexers insert each
		/// new node at its ascending position, whatever the order of access.
		/// </summary>
		[Fact]
		public void IndexersKeepRowsAndCellsAscendingAndSaveWritesIndexOnlyAfterAGap()
		{
			ExcelWorkbook book = ExcelTestDocument.Create();
			ExcelWorkSheet sheet = book.Worksheets[0];
			ExcelRow row3 = sheet.Rows[3];
			ExcelRow row1 = sheet.Rows[1];
			ExcelCell cell5 = row1.Cells[5];
			ExcelCell cell1 = row1.Cells[1];
			ExcelCell cell2 = row1.Cells[2];
			// Cell 1 now spans columns 1 and 2, so the cell that follows it starts at column 3.
			cell1.MergeAcross = 1;

			Assert.Same(row1.Node, row3.Node.PreviousSibling);
			Assert.Same(cell2.Node, cell5.Node.PreviousSibling);

			// After this call, ss:Index is kept only where a node does not directly follow the
			// previous one. Row 3 follows row 1, leaving a gap, so it gets "3". Cell 2, now at 3,
			// directly follows the merge ending at 2, so it gets none. Cell 5 follows column 3, so
			// it gets "5".
			book.CleanUpBeforeSave();

			Assert.Null(ExcelTestDocument.Attr(row1.Node, "ss:Index"));
			Assert.Equal("3", ExcelTestDocument.Attr(row3.Node, "ss:Index"));
			Assert.Null(ExcelTestDocument.Attr(cell1.Node, "ss:Index"));
			// Cell 2 lies under the merge of cell 1 and is pushed to column 3.
			Assert.Equal(3, cell2.Index);
			Assert.Null(ExcelTestDocument.Attr(cell2.Node, "ss:Index"));
			Assert.Equal("5", ExcelTestDocument.Attr(cell5.Node, "ss:Index"));
		}

		/// <summary>
		/// Add through IList appends after the existing cell, and Insert(0) places the new node
		/// before it.
		/// </summary>
		[Fact]
		public void CellsAddedOrInsertedThroughTheListTakeTheirPlaceInTheRow()
		{
			ExcelRow row = ExcelTestDocument.Create().Worksheets[0].Rows[1];
			ExcelCell first = row.Cells[1];
			XmlDocument doc = row.Node.OwnerDocument;
			ExcelCell added = new ExcelCell(doc.CreateElement("Cell", ExcelTestDocument.NSSpreadsheet));
			ExcelCell inserted = new ExcelCell(doc.CreateElement("Cell", ExcelTestDocument.NSSpreadsheet));

			((IList)row.Cells).Add(added);
			((IList)row.Cells).Insert(0, inserted);

			Assert.Equal(new[] { inserted.Node, first.Node, added.Node }, row.Node.ChildNodes.Cast<XmlNode>().ToArray());
		}

		/// <summary>
		/// Checks that a Local-kind date survives the round trip through the document property
		/// unchanged.
		/// </summary>
		[Fact]
		public void ADocumentDateReadsBackAsItWasSet()
		{
			ExcelWorkbook book = ExcelTestDocument.Create();
			DateTime created = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Local);

			book.DocProperties.Created = created;

			Assert.Equal(created, book.DocProperties.Created);
		}

		/// <summary>
		/// The first Row spans two rows, so it starts at 1. The explicit Row 5 follows, and the
		/// plain Row after it becomes 6. The Column with Index 2 and Span 1 covers columns 2 and 3,
		/// so Columns[3] has width 48.75. Single shows that this lookup added no column.
		/// </summary>
		[Fact]
		public void LoadedRowsAndColumnsKeepTheirPositions()
		{
			ExcelWorkSheet sheet = ExcelTestDocument.Create("<Worksheet><Table>"
				+ "<Column ss:Index=\"2\" ss:Span=\"1\" ss:Width=\"48.75\"/>"
				+ "<Row ss:Span=\"2\"/><Row ss:Index=\"5\" ss:Height=\"12.5\"/><Row/></Table></Worksheet>").Worksheets[0];

			Assert.Equal(new[] { 1, 5, 6 }, sheet.Rows.Cast<ExcelRow>().Select(r => r.Index).ToArray());
			Assert.Equal(12.5, sheet.Rows[5].Height);
			Assert.Equal(48.75, sheet.Columns[3].Width);
			Assert.Single(sheet.Columns);
		}

		[Fact]
		public void LoadedHiddenColumnsStayHidden()
		{
			ExcelWorkSheet sheet = ExcelTestDocument.Create("<Worksheet><Table>"
				+ "<Column ss:Hidden=\"1\"/></Table></Worksheet>").Worksheets[0];

			Assert.True(sheet.Columns[1].Hidden);
		}

		/// <summary>
		/// AddNewStyle(head) copies the prototype's font, as Bold shows. Lookup by the lower-cased
		/// ID finds the style, so ID lookup ignores case. On save, "TITEL" collides with "Titel"
		/// under case-insensitive comparison and gets the suffix 1.
		/// </summary>
		[Fact]
		public void StylesGetFreshIdsCopyTheirPrototypeAndGetDistinctNamesOnSave()
		{
			ExcelWorkbook book = ExcelTestDocument.Create();
			ExcelStyle head = book.Styles.AddNewStyle();
			head.FontDef.Bold = true;
			head.Name = "Titel";
			ExcelStyle copy = book.Styles.AddNewStyle(head);
			copy.Name = "TITEL";

			Assert.StartsWith("ID", head.ID);
			Assert.Equal(ExcelStyleCollection.MaxLengthID, head.ID.Length);
			Assert.NotEqual(head.ID, copy.ID);
			Assert.True(copy.FontDef.Bold);
			Assert.Same(copy, book.Styles[copy.ID.ToLowerInvariant()]);

			book.CleanUpBeforeSave();

			Assert.Equal("Titel", head.Name);
			Assert.Equal("TITEL1", copy.Name);
		}

		/// <summary>
		/// Saving puts Styles before Worksheet, Table before WorksheetOptions, and Column before
		/// Row, and it removes ss:ExpandedColumnCount.
		/// </summary>
		[Fact]
		public void SaveAddsASheetToAnEmptyBookAndPutsElementsInSchemaOrder()
		{
			ExcelWorkbook empty = ExcelTestDocument.Create();
			empty.CleanUpBeforeSave();
			Assert.Equal("Tabelle1", empty.Worksheets[0].Name);

			ExcelWorkbook book = ExcelTestDocument.Create("<Worksheet ss:Name=\"A\"><WorksheetOptions xmlns=\"urn:schemas-microsoft-com:office:excel\"/>"
				+ "<Table ss:ExpandedColumnCount=\"4\"><Row/><Column/></Table></Worksheet><Styles/>");
			book.CleanUpBeforeSave();

			XmlNode xnBook = ((IXMLNodeBasedObject)book).Node;
			Assert.Equal(new[] { "Styles", "Worksheet" }, ChildNames(xnBook));
			XmlNode xnSheet = xnBook.LastChild;
			Assert.Equal(new[] { "Table", "WorksheetOptions" }, ChildNames(xnSheet));
			Assert.Equal(new[] { "Column", "Row" }, ChildNames(xnSheet.FirstChild));
			Assert.Null(ExcelTestDocument.Attr(xnSheet.FirstChild, "ss:ExpandedColumnCount"));
		}

		/// <summary>
		/// Reading index 2 of an empty collection fills the collection up to three sheets. The name
		/// indexer creates a missing sheet under that name.
		/// </summary>
		[Fact]
		public void SheetIndexersAddMissingSheets()
		{
			ExcelWorkSheetCollection sheets = ExcelTestDocument.Create().Worksheets;

			Assert.Equal("Unbenannt", sheets[2].Name);
			Assert.Equal(3, sheets.Count);
			Assert.False(sheets.WorksheetExists("Daten"));
			Assert.Equal("Daten", sheets["Daten"].Name);
			Assert.True(sheets.WorksheetExists("Daten"));
		}

		/// <summary>
		/// Setting the Automatic default removes ss:Horizontal instead of writing it. A rotation of
		/// 135 reads back as -45, which is 135 minus 180. Setting 180 leaves no ss:Rotate
		/// attribute.
		/// </summary>
		[Fact]
		public void StyleAlignmentDefaultsAreStoredByRemovingTheAttribute()
		{
			ExcelStyle style = ExcelTestDocument.Create().Styles.AddNewStyle();
			style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
			Assert.Equal("Right", ExcelTestDocument.Attr(style.Node.FirstChild, "ss:Horizontal"));
			Assert.Equal(ExcelHorizontalAlignment.Right, style.HorizontalAlignment);
			style.HorizontalAlignment = ExcelHorizontalAlignment.Automatic;
			Assert.Null(ExcelTestDocument.Attr(style.Node.FirstChild, "ss:Horizontal"));

			style.RotateDegree = 135;
			Assert.Equal(-45.0, style.RotateDegree);
			style.RotateDegree = 180;
			Assert.Null(ExcelTestDocument.Attr(style.Node.FirstChild, "ss:Rotate"));
		}

		/// <summary>
		/// The three header areas are rebuilt into one x:Data string in the order left, center,
		/// right, whatever order they were set in. A scale of 500 is capped at 400, and ZoomPercent
		/// stays at 100.
		/// </summary>
		[Fact]
		public void PageSetupRebuildsHeaderAreasAndKeepsFractionalMargins()
		{
			ExcelWorkSheetOptions options = ExcelTestDocument.Create().Worksheets[0].Options;
			ExcelPageSetup setup = options.PageSetup;

			setup.HeaderLeft = "A";
			setup.HeaderRight = "B";
			setup.HeaderCenter = "X";
			Assert.Equal("&LA&CX&RB", ExcelTestDocument.Attr(setup.Node.FirstChild, "x:Data"));
			Assert.Equal("B", setup.HeaderRight);

			setup.PageMarginLeft = 0.75;
			Assert.Equal(0.75, setup.PageMarginLeft);

			options.PrintSetup.Scale = 500;
			Assert.Equal(400, options.PrintSetup.Scale);
			Assert.Equal(100, options.ZoomPercent);
		}

		/// <summary>
		/// Setting a break twice keeps one entry, and setting it to false removes the entry.
		/// </summary>
		[Fact]
		public void PageBreaksAreSetOnceAndRemoved()
		{
			ExcelRowBreakCollection breaks = ExcelTestDocument.Create().Worksheets[0].PageBreaks.RowBreaks;

			breaks[5] = true;
			breaks[5] = true;
			Assert.Single(breaks);
			Assert.True(breaks[5]);
			Assert.False(breaks[6]);

			breaks[5] = false;
			Assert.Empty(breaks);
		}
	}
}
