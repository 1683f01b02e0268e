using System;
using System.Xml;

namespace CALNETEC.XML.Office
{
	/// <summary>
	/// Provides Namespace strings and an XmlNamespaceManager instance configured with said namespaces.
	/// </summary>
	public class OfficeNS
	{
		/// <summary>
		/// This is built lazily on first use of NSManager and then shared by all callers for the
		/// rest of the process.
		/// </summary>
		private static XmlNamespaceManager _nsMan;
		//Namespace URIs
		/// <summary>Namespace for the Word 2003 XML format (Schema http://schemas.microsoft.com/office/word/2003/wordml)
		/// </summary>
		public const string NSURIWordML = "http://schemas.microsoft.com/office/word/2003/wordml";
		/// <summary>The shared Office namespace holding the DocumentProperties (Schema urn:schemas-microsoft-com:office:office)
		///</summary>
		public const string NSURIOffice = "urn:schemas-microsoft-com:office:office";
		/// <summary>Namespace for auxiliary Word 2003 information for printing and styles. (Schema http://schemas.microsoft.com/office/word/2003/auxHint)
		///</summary>
		public const string NSURIWord2003   = "http://schemas.microsoft.com/office/word/2003/auxHint";
		/// <summary>Namespace for VML (Vector Markup Language) (Schema urn:schemas-microsoft-com:vml)
		/// </summary>
		public const string NSURIVectorML = "urn:schemas-microsoft-com:vml";
		/// <summary>Microsoft namespace for Office 2003 elements (Schema urn:schemas-microsoft-com:office:word)
		/// </summary>
		public const string NSURIW10        = "urn:schemas-microsoft-com:office:word";
		/// <summary>
		/// Namespace for the Library Schema (Library.xsd) that defines schema library structure. (Schema: http://schemas.microsoft.com/schemaLibrary/2003/core)
		/// </summary>
		public const string NSURISchemaLib  = "http://schemas.microsoft.com/schemaLibrary/2003/core";
		/// <summary>
		/// Namespace for the Annotation Markup Language. (Schema: http://schemas.microsoft.com/aml/2001/core)
		/// </summary>
		public const string NSURIAnnotationML = "http://schemas.microsoft.com/aml/2001/core";
		/// <summary>
		/// Microsoft's Data Types (dt:) extension to W3C XML Schema's datatypes.
		/// </summary>
		public const string NSURIDataType  = "uuid:C2F41010-65B3-11d1-A29F-00AA00C14882";
		/// <summary>
		/// Namespace Excel 2000 schema(Schema: urn:schemas-microsoft-com:office:excel)
		/// </summary>
		public const string NSURISS2000    = "urn:schemas-microsoft-com:office:excel";
		/// <summary>
		/// Namespace for the Worksheet in SpreadsheetML (Excel 2002) (Schema: urn:schemas-microsoft-com:office:spreadsheet)
		/// </summary>
		public const string NSURISS2002    = "urn:schemas-microsoft-com:office:spreadsheet";
		/// <summary>
		/// Namespace for Worksheet data in SpreadsheetML (Excel 2003) (Schema: http://schemas.microsoft.com/office/excel/2003/xml)
		/// </summary>
		public const string NSURISS2003    = "http://schemas.microsoft.com/office/excel/2003/xml";
		/// <summary>
		/// Namespace for rowsets in XML documents. (Schema urn:schemas-microsoft-com:rowset)
		/// </summary>
		public const string NSURIRowSet    = "urn:schemas-microsoft-com:rowset";
		/// <summary>
		/// Namespace for rowset schema definitions in XML documents. (Schema: uuid:BDC6E3F0-6DA3-11d1-A2A3-00AA00C14882)
		/// </summary>
		public const string NSURIRowSetDef = "uuid:BDC6E3F0-6DA3-11d1-A2A3-00AA00C14882";
		/// <summary>
		/// Namespace for rowsets with large schemas (namespace of reference specified with z:Row).
		/// </summary>
		public const string NSURIModelRow   = "#RowsetSchema";
		/// <summary>
		/// UniversalDataConnection file (http://schemas.microsoft.com/data/udc)
		/// </summary>
		public const string NSURIUniversalDataConnection = "http://schemas.microsoft.com/data/udc";
		/// <summary>
		/// Universal Data Connection SOAP files (http://schemas.microsoft.com/data/udc/soap)
		/// </summary>
		public const string NSURIUDCSOAP = "http://schemas.microsoft.com/data/udc/soap";
		/// <summary>
		/// Universal Data Connection XML files (http://schemas.microsoft.com/data/udc/xmlfile)
		/// </summary>
		public const string NSURIUDCXMLFile = "http://schemas.microsoft.com/data/udc/xmlfile";
		/// <summary>
		/// Namespace for Office Web Components (Schema: urn:schemas-microsoft-com:office:component:spreadsheet)
		/// </summary>
		public const string NSURIOfficeWebComponentSS = "urn:schemas-microsoft-com:office:component:spreadsheet";

		/// <summary>
		/// Returns a configured XmlNamespaceManager.
		/// </summary>
		public static XmlNamespaceManager NSManager
		{
			get
			{
				// Until the first access there is no manager. After it, the same instance with the
				// same prefix set is always returned.
				if (OfficeNS._nsMan == null)
				{
					// The manager gets its own NameTable, so it does not share atomized names with
					// any XmlDocument it is used against.
					_nsMan = new XmlNamespaceManager(new NameTable());
					_nsMan.AddNamespace("w", NSURIWordML);
					_nsMan.AddNamespace("wx", NSURIWord2003);
					// The prefix "o" is the one used for DocumentProperties lookups through this
					// manager.
					_nsMan.AddNamespace("o", NSURIOffice);
					_nsMan.AddNamespace("aml", NSURIAnnotationML);
					_nsMan.AddNamespace("dt", NSURIDataType);
					_nsMan.AddNamespace("sl", NSURISchemaLib);
					_nsMan.AddNamespace("vml", NSURIVectorML);
					_nsMan.AddNamespace("w10", NSURIW10);
                    // Each URI gets its own prefix (x, ss, x2), so the three spreadsheet
                    // namespaces can be told apart in XPath expressions.
                    _nsMan.AddNamespace("x", NSURISS2000);
                    _nsMan.AddNamespace("ss", NSURISS2002);
                    _nsMan.AddNamespace("x2", NSURISS2003);
                    _nsMan.AddNamespace("rs", NSURIRowSet);
                    _nsMan.AddNamespace("s", NSURIRowSetDef);
                    // This URI is the relative reference "#RowsetSchema", not an absolute URI. It
                    // is registered like the others so that "z" resolves.
                    _nsMan.AddNamespace("z", NSURIModelRow);
					_nsMan.AddNamespace("udc", NSURIUniversalDataConnection);
					_nsMan.AddNamespace("udcs", NSURIUDCSOAP);
					_nsMan.AddNamespace("udcxf", NSURIUDCXMLFile);
					_nsMan.AddNamespace("c", NSURIOfficeWebComponentSS);
				}
				return OfficeNS._nsMan;
			}
		}

		/// <summary>
		/// Returns the Namespace prefix for a given Namespace URI.
		/// </summary>
		/// <param name="yNamespaceURI">The namespace URI to look up.</param>
		/// <returns>Prefix String or null.</returns>
		public static string Prefix(string yNamespaceURI)
		{
			// Returns null when the URI is not one of those registered above. The URI must match
			// the constant exactly, including case.
			return OfficeNS.NSManager.LookupPrefix(yNamespaceURI);
		}
	}
}
