using System.Reflection;
using System.IO;


namespace CALNETEC.XML.Excel.Resources
{
	public class RMan 
	{
		// -----------------------------
		public static string RManNamespace
		{ 
			get 
			{
				return typeof(RMan).Namespace;
			}
		}


		// ---------------------------------------
		public static Stream GetExcelDocumentLeerStream()
		{
			// This Method works OK
			// GetManifestResourceStream is case sensitive!! resource identifiers are Case Sensitive.

			return Assembly.GetExecutingAssembly().GetManifestResourceStream(RManNamespace + ".ExcelDocumentLeer.xml");
		}


	}
}
