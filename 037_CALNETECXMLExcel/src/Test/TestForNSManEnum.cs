/*
 * Builds a workbook, writes text, a decimal, the current time, a Boolean, a formula and a
 * 110-by-99 grid of products into its first worksheet, then saves it.
 */
using System;



namespace CALNETEC.XML.Excel.Test
{
	public class TestForNSManEnum
	{
		// ----------------
		public static void Main()
		{
			ExcelDocument ex = new ExcelDocument();

			ExcelWorkSheet xw = ex.WorkBook.Worksheets[0];

			xw.Name = "Supertolles Worksheet";

			xw.Rows[1].Cells[1].DataValue = "Hallo Welt";
			
			xw.Rows[7].Cells[11].DataValue = 0.325432M;
			xw.Rows[17].Cells[11].DataValue = DateTime.Now;
			xw.Rows[7].Cells[12].DataValue = true;

			xw.Rows[5].Cells[3].Formula = "=R7C11*34";


			for (int i = 10; i < 120; i++)
			{
				for (int u = 1; u < 100; u++)
				{
					xw.Rows[i].Cells[u].DataValue = i * u;
				}
			}


			ex.Save(@"C:\sample.xml");
		}
	}
}
