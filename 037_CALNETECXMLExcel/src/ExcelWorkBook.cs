using System;

using CALNETEC.Common;
using CALNETEC.XML.Office;

namespace CALNETEC.XML.Excel
{
	/// <summary>
	/// Stellt eine Excel-Arbeitsmappe (Office2003-XML) dar.
	/// </summary>
	public class ExcelWorkbook:IXMLNodeBasedObject
	{
		/// <summary>
		/// XmlNode, die den Workbook enthält
		/// </summary>
		private System.Xml.XmlNode _xnWorkBook;
		/// <summary>Referenz auf Objekt für Dokumenten-Eigenschaften (Office2003-XML)</summary>
		private DocumentProperties _docProps;
		/// <summary>Referenz auf Collection für Worksheets</summary>
		private ExcelWorkSheetCollection _worksheetCollection;
		/// <summary>Referenz auf Collection für Styles</summary>
		private ExcelStyleCollection _styles;
		/// <summary>Referenz auf Objekt für Excel-Eigenschaften (Office2003-XML)</summary>
		private ExcelWorkBookProperties _workBookProperties;

		/// <summary>
		/// Generiert eine neue Instanz der ExcelWorkbook-Klasse mit Kopplung des
		/// Datenobjekts an den angegebenen XmlNode und legt den neuen Namespace an
		/// </summary>
		/// <param name="yWorkBookNode">XmlNode &lt;Workbook&gt;, an den das Datenobjekt 
		/// gekoppelt wird und der dieses ausfüllt</param>
		public ExcelWorkbook(System.Xml.XmlNode yWorkBookNode)
		{
			_xnWorkBook = yWorkBookNode;
			// NOde einrichten, dass der NamespaceURI eingestellt wird
			XmlHelper.SetAttributeValue("xmlns","urn:schemas-microsoft-com:office:spreadsheet",_xnWorkBook,_xnWorkBook.OwnerDocument);
		}

		/// <summary>
		/// Referenz auf Objekt für Dokumenten-Eigenschaften (Office2003-XML)
		/// </summary>
		public DocumentProperties DocProperties
		{
			get
			{
				if (_docProps==null)
				{
					// Both property elements are created together, because DocumentProperties is
					// built from the two nodes.
					System.Xml.XmlNode loDocPropsNode = XmlHelper.EnsureSubNodeWithNamespace("DocumentProperties","urn:schemas-microsoft-com:office:office",_xnWorkBook,_xnWorkBook.OwnerDocument);
					System.Xml.XmlNode loCustomDocPropsNode = XmlHelper.EnsureSubNodeWithNamespace("CustomDocumentProperties","urn:schemas-microsoft-com:office:office",_xnWorkBook,_xnWorkBook.OwnerDocument);
					_docProps = new DocumentProperties(loDocPropsNode,loCustomDocPropsNode);
				}
				return _docProps;
			}
		}

		/// <summary>
		/// Referenz auf Objekt für Excel-Eigenschaften (Office2003-XML)
		/// </summary>
		public ExcelWorkBookProperties ExcelWorkBookProperties
		{
			get
			{
				if (_workBookProperties==null)
				{
					System.Xml.XmlNode loExcelWorkbookNode = XmlHelper.EnsureSubNodeWithNamespace("ExcelWorkbook","urn:schemas-microsoft-com:office:excel",_xnWorkBook,_xnWorkBook.OwnerDocument);
					_workBookProperties = new ExcelWorkBookProperties(loExcelWorkbookNode);
				}
				return _workBookProperties;
			}
		}



		/// <summary>
		/// Referenz auf Collection für Worksheets
		/// </summary>
		public ExcelWorkSheetCollection Worksheets
		{
			get
			{
				if (_worksheetCollection==null)
				{
					_worksheetCollection = new ExcelWorkSheetCollection(_xnWorkBook);
				}
				return _worksheetCollection;
			}
		}

		/// <summary>
		/// Referenz auf Collection für Styles
		/// </summary>
		public ExcelStyleCollection Styles
		{
			get
			{
				if (_styles==null)
				{
					System.Xml.XmlNode loStylesNode = XmlHelper.EnsureSubNodeWithNamespace("Styles","urn:schemas-microsoft-com:office:spreadsheet",_xnWorkBook,_xnWorkBook.OwnerDocument);
					_styles = new ExcelStyleCollection(loStylesNode);
				}
				return _styles;
			}
		}

		#region IXMLNodeBasedObject-Member
		/// <summary>
		/// Implementation von IXMLNodeBasedObject.Node
		/// </summary>	
		System.Xml.XmlNode IXMLNodeBasedObject.Node
		{
			get{return _xnWorkBook;}
		}
		#endregion

		#region  Daten bereinigen vor dem Schreiben
		/// <summary>
		/// Hier erledigt Basisklasse die Kaskade nach unten
		/// Erstellt mindestens ein Worksheet, wenn keines vorhanden ist
		/// </summary>
		public void CleanUpBeforeSave()
		{
			// Styles are only cleaned when the collection was accessed, since duplicate names can
			// only come through it.
			if (this._styles!=null)
			{
				_styles.CleanUpBeforeSave();
			}
			// Saving always leaves at least one worksheet; an empty workbook gets one named
			// "Tabelle1".
			if (Worksheets.Count<1)
			{
				Worksheets.AddNew("Tabelle1");
			}
			Worksheets.CleanUpBeforeSave();
			// OfficeDocumentSettings wird nicht unterstützt (Okt 2005)
			ExcelElementHelper.SortElementsByList(_xnWorkBook,new string[]{"SmartTagType","DocumentProperties","CustomDocumentProperties","OfficeDocumentSettings","ExcelWorkbook","Styles","Names","Worksheet","PivotCache","Name","MapInfo","Binding","ComponentOptions"});
		}
		#endregion
	}
}
