/*
 * Builds ExcelWorkbook objects over an in-memory Excel 2003 XML document. Its Workbook root
 * declares the spreadsheet, office and excel namespaces, with both the default and the ss prefix
 * on the spreadsheet namespace. Attributes are read by qualified name.
 */
using System.Xml;
using CALNETEC.XML.Excel;

namespace CALNETEC.Tests.XmlExcel
{
	/// <summary>A workbook on an Excel 2003 XML document of the given inner elements.</summary>
	internal static class ExcelTestDocument
	{
		public const string NSSpreadsheet = "urn:schemas-microsoft-com:office:spreadsheet";

		public static ExcelWorkbook Create(string yInnerXml = "")
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:o=\"urn:schemas-microsoft-com:office:office\""
				+ " xmlns:x=\"urn:schemas-microsoft-com:office:excel\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">"
				+ yInnerXml + "</Workbook>");
			return new ExcelWorkbook(doc.DocumentElement);
		}

		public static string Attr(XmlNode yNode, string yName)
		{
			// A missing attribute gives null instead of throwing.
			return yNode.Attributes[yName]?.Value;
		}
	}
}
