using System;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.XML.Excel
{
	/// <summary>
	/// Excel-spezifische Eigenschaften einer Arbeitsmappe (&lt;ExcelWorkbook&gt;).
	/// </summary>
	public class ExcelWorkBookProperties : IXMLNodeBasedObject
	{
		/// <summary>
		/// XmlNode, die den Excel-Arbeitsmappen-Eigenschaften enthält
		/// </summary>
		private XmlNode _xnExcelWorkBook;

		/// <summary>
		/// Generiert eine neue Instanz der ExcelWorkBookProperties-Klasse mit Kopplung des
		/// Datenobjekts an den angegebenen XmlNode
		/// </summary>
		/// <param name="yExcelWorkBookNode">XmlNode &lt;ExcelWorkbook&gt;, an den das Datenobjekt 
		/// gekoppelt wird und der dieses ausfüllt</param>
		public ExcelWorkBookProperties(XmlNode yExcelWorkBookNode)
		{
			_xnExcelWorkBook = yExcelWorkBookNode;
		}

		/// <summary>
		/// Ob die Struktur der Arbeitsmappe geschützt ist
		/// (liefert True, solange nicht ausdrücklich False eingetragen ist)
		/// </summary>
		public bool ProtectStructure
		{
			get
			{
				// Only stored text "false", in any case, gives false; a missing element or empty
				// text reads as true.
				if (XmlHelper.GetSubNodeContent("ProtectStructure", _xnExcelWorkBook,"").ToLowerInvariant()=="false")
				{
					return false;
				} else
				{
					return true;
				}
			}
			set
			{
				// The setter always writes an explicit True or False element, creating it if
				// needed.
				XmlNode loXn = XmlHelper.EnsureSubNodeWithNamespace("ProtectStructure","urn:schemas-microsoft-com:office:excel",this.Node,this.Node.OwnerDocument);
				if (value) 
				{
					XmlHelper.SetNodeContent("True",loXn,loXn.OwnerDocument);
				} else
				{
					XmlHelper.SetNodeContent("False",loXn,loXn.OwnerDocument);
				}
			}
		}

		/// <summary>
		/// Ob die Fenster der Arbeitsmappe geschützt sind
		/// (liefert True, solange nicht ausdrücklich False eingetragen ist)
		/// </summary>
		public bool ProtectWindows
		{
			get
			{
				// As with ProtectStructure, a missing element reads as protected.
				if (XmlHelper.GetSubNodeContent("ProtectWindows", _xnExcelWorkBook,"").ToLowerInvariant()=="false")
				{
					return false;
				} else
				{
					return true;
				}
			}
			set
			{
				XmlNode loXn = XmlHelper.EnsureSubNodeWithNamespace("ProtectWindows","urn:schemas-microsoft-com:office:excel",this.Node,this.Node.OwnerDocument);
				if (value) 
				{
					XmlHelper.SetNodeContent("True",loXn,loXn.OwnerDocument);
				} else
				{
					XmlHelper.SetNodeContent("False",loXn,loXn.OwnerDocument);
				}
			}
		}


		#region IXMLNodeBasedObject Member

		/// <summary>
		/// XmlNode, die diese Excel-Arbeitsmappen-Eigenschaften repräsentiert
		/// </summary>
		public XmlNode Node
		{
			get{return _xnExcelWorkBook;}
		}

		#endregion
		#region  Daten bereinigen vor dem Schreiben
		/// <summary>
		/// Für die Arbeitsmappen-Eigenschaften ist keine Bereinigung erforderlich
		/// </summary>
		public void CleanUpBeforeSave()
		{
		}
		#endregion

	}
}
