/*
 * Times PDF/A conformance and PDF version detection over a fixed list of files, printing each
 * file's result and the total elapsed milliseconds.
 */
using System;
using System.IO;
using CALNETEC.Common.PDF;

namespace CALNETEC.Common.Test
{
	class TestForPDFA
	{
		public static void Main()
		{


			DateTime vBeginn = DateTime.Now;
			string[] files = new string[] {
				"y:\\BenutzerhandbuchV3_15.pdf",
				"y:\\BenutzerhandbuchV3_PDFA2016.pdf",
				"y:\\BenutzerhandbuchV3_PDFA2019.pdf",
                "y:\\BenutzerhandbuchV3_2.pdf"
            };
			Console.WriteLine("Beginn Prüfung: {0:dd.MM.yyyy HH:mm:ss.fff}", vBeginn);
			foreach (string filename in files)
			{
				// A missing file makes File.OpenRead throw, which ends the run before the end time
				// and duration are printed.
				using (FileStream fs = File.OpenRead(filename))
				{
					Boolean vPDFA = PDFHelpers.GetPDFAConformance(fs);
					Version vPDFVersion = PDFHelpers.GetPDFVersion(fs);
					Console.WriteLine("Dokument {0}: {1}, Version: {2}", filename, vPDFA ? "Ist PDF/A" : "Kein PDF/A", vPDFVersion);
				}
			}
			DateTime vEnde = DateTime.Now;
			Console.WriteLine("Ende Prüfung: {0:dd.MM.yyyy HH:mm:ss.fff}", vEnde);
			TimeSpan vZeit = vEnde.Subtract(vBeginn);
			Console.WriteLine("Dauer: {0:0.0000}ms", vZeit.TotalMilliseconds);
			// Waits for Enter so the console output stays visible.
			Console.ReadLine();

		}
	}
}
