/*
 * Entry points that each build sample output by hand and save it to fixed paths on drive C. Main
 * writes a two-run paragraph, then fills a table cell from an XML file through
 * HTMLDocumentFromXML. xxxMain writes a header row and two data rows with HTMLExcelWriter.
 * xxssxMain builds a numbered 30 by 15 table and a data table of DateTime values.
 */
using System;
using System.Collections;
using CALNETEC.HTML.Data;
using CALNETEC.HTML.Excel;

namespace CALNETEC.HTML
{
	public class TestForHTMLFile
	{
		/// <summary>
		/// The first document is saved before the XML converter starts; the two outputs are
		/// independent.
		/// </summary>
		private static void Main()
		{
			HTMLDocument doc = new HTMLDocument();
			
			HTMLParagraph paragraph = new HTMLParagraph();
			doc.Body.AddObject(paragraph);

			HTMLRun run = new HTMLRun("OTTO");
			paragraph.AddObject(run);
			run.Font.Bold = true;
			
			// AddRun appends a second run to the same paragraph, after the bold "OTTO".
			run = paragraph.AddRun("Super");
			
			doc.Save("C:\\test.htm");

			// The converter's own HTMLDoc gets its font, title, heading and description first, so
			// these come before the table the XML content goes into.
			HTMLDocumentFromXML xmlConverter = new HTMLDocumentFromXML();
			xmlConverter.ShowNamespaces = false;
			xmlConverter.TableWidthText = "100%";
			xmlConverter.HTMLDoc.Font.FontName = "Tahoma";
			xmlConverter.HTMLDoc.Head.Title = "Supertolles XML2HTML Document";
			xmlConverter.HTMLDoc.Body.AddH1("TestÜberschrift1");
			xmlConverter.HTMLDoc.Body.AddP("Testbeschreibung für das was unten steht.");

			HTMLTable table = new HTMLTable();
			xmlConverter.HTMLDoc.Body.Objects.Add(table);
			HTMLCell cell = table.AddRow().AddCell();
			// The table's single cell is passed as HTMLContentTagToFill before the XML is loaded
			// and GenerateHTML runs.
			xmlConverter.HTMLContentTagToFill = cell;

			xmlConverter.LoadXmlDocument("C:\\test.xml");
			xmlConverter.GenerateHTML();
			xmlConverter.SaveHTMLDocument("c:\\test.html");
		}

  public static void xxxMain()
  {
   // The using block disposes the writer once the rows are written.
   using (CALNETEC.HTML.Excel.HTMLExcelWriter wtr = new CALNETEC.HTML.Excel.HTMLExcelWriter("c:\\otto.xls"))
   {
    wtr.WriteColumnHeaders(new string[]{"Text", "Datum", "Zeit", "DatumZeit", "Zahl"});               
    wtr.StartNewRow();
    
    wtr.WriteText("Otto");
    wtr.WriteDate(System.DateTime.Now);
    wtr.WriteDateTime(System.DateTime.Now);
    wtr.WriteTime(System.DateTime.Now);
    wtr.WriteWert(12.33M);

    // One row is written from mixed values: a string, a decimal, an int and a DateTime.
    wtr.WriteRow(new object[]{"Berta", 17M, 43, System.DateTime.Now});
   }
  }
		
		public static void xxssxMain()
		{
			HTMLDocument doc = new HTMLDocument();
			doc.Head.Title = "Supertest";

			doc.Body.AddH1("Head>>>ertext1Überschrddd<<<iftßßßäääÄÄööÜÜ");
			
			HTMLTable table = new HTMLTable();
			doc.Body.AddObject(table);
			
			int colCount = 15;
			int rowCount = 30;
			
			table.SetColumnName(0, "Nummer");
			table.SetColumnName(5, "Name");
			// Only columns 0 and 5 have names; they are written into row 0, so the data loop
			// starts at row 1.
			table.AddColumnNamesToFirstRow(true);

			for (int rowIndex = 1; rowIndex <= rowCount; rowIndex++)
				for (int colIndex = 0; colIndex < colCount;colIndex++)
				{
					// Each cell holds row times column number. Example: row 3, column index 2
					// gives 3 * 3 = 9.
					HTMLRun run = table[rowIndex, colIndex].AddRun((rowIndex * (colIndex + 1)).ToString());
          run.Font.Size = 1;
					table[rowIndex, colIndex].ContentAlignment = HTMLAlignment.Right;

					// Cells in column index 2 also get a nested "Test" run at font size 10.
					if (colIndex == 2) run.AddRun("Test").Font.Size = 10;
				}
			
			ArrayList dataSource = new ArrayList();
			for (int i = 0; i < 100; i++) dataSource.Add(DateTime.Now);

			// 100 DateTime.Now values feed a data table with six columns named after DateTime
			// properties.
			HTMLDataTable dataTable = new HTMLDataTable(new HTMLDataTableDataSource(dataSource.ToArray(), new string[]{"Year", "Month", "Day", "Hour", "Minute", "Second"} ) );
			doc.Body.AddObject(dataTable);


			// The font is set on the document after all content has been added.
			doc.Font.FontName = "Tahoma";

			doc.Save("C:\\otto.html");


		}
	}
}
