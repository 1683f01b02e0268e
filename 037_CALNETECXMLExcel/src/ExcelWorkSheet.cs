using System;
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.XML.Excel
{
	/// <summary>
	/// Stellt ein einzelnes Worksheet einer Arbeitsmappe dar
	/// </summary>
	public class ExcelWorkSheet : IXMLNodeBasedObject
	{
		/// <summary>
		/// XmlNode, die das einzelne Worksheet enthält
		/// </summary>
		private XmlNode _xnWorkSheet;
		/// <summary>Referenz auf Objekt für Spalten</summary>
		private ExcelColumnCollection _columns;
		/// <summary>Referenz auf Objekt für Zeilen</summary>
		private ExcelRowCollection _rows;
		/// <summary>Referenz auf Objekt für Excel-Blatt-Optionen</summary>
		private ExcelWorkSheetOptions _options;
		/// <summary>Referenz auf Objekt für Seitenumbrüche</summary>
		private ExcelPageBreaks _pageBreaks;
		/// <summary>Referenz auf Objekt für Namen</summary>
		private ExcelNamedRangeCollection _names;
		

		/// <summary>
		/// Generiert eine neue Instanz der ExcelWorkSheet-Klasse mit Kopplung des
		/// Datenobjekts an den angegebenen XmlNode
		/// </summary>
		/// <param name="yWorkSheetNode">XmlNode &lt;Worksheet&gt;, an den das Datenobjekt 
		/// gekoppelt wird und der dieses ausfüllt</param>
		public ExcelWorkSheet(XmlNode yWorkSheetNode)
		{
			_xnWorkSheet = yWorkSheetNode;
		}

		/// <summary>
		/// Entspricht Eigenschaft ss:Name(urn:schemas-microsoft-com:office:spreadsheet) der Worksheet
		/// ist maximal 31 Zeichen lang, darf Leerzeichen enthalten.
		/// Die Zeichen :\/?*[und] dürfen nich vorkommen.
		/// Default ist Unbenannt
		/// </summary>
		public string Name
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:Name","Unbenannt",this.XnWorkSheet);
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:Name",value,this.XnWorkSheet,this.XnWorkSheet.OwnerDocument);
			}
		}

		/// <summary>
		/// Zugriff auf den gesamnte Node des Worksheet
		/// </summary>
		internal XmlNode XnWorkSheet
		{
			get
			{
				return this._xnWorkSheet;
			}
		}

		/// <summary>
		/// Zugriff auf den Table-Node des Worksheet
		/// </summary>
		internal XmlNode XnTable
		{
			get
			{
				// Each read creates the Table element if it is not there, so the getter can change
				// the document.
				return XmlHelper.EnsureSubNodeWithNamespace("Table","urn:schemas-microsoft-com:office:spreadsheet",this.XnWorkSheet, this.XnWorkSheet.OwnerDocument);
			}
		}

		/// <summary>
		/// Zugriff auf das Objekt, welches die Eigenschaften der Zeilen repräsentiert
		/// </summary>
		public ExcelRowCollection Rows
		{
			get
			{
				if (_rows==null)
				{
					// Rows and columns share the same Table node, and their order there is fixed
					// in CleanUpBeforeSave.
					_rows = new ExcelRowCollection(this.XnTable);
				}
				return _rows;
			}
		}

		/// <summary>
		/// Zugriff auf das Objekt, welches die Eigenschaften der Spalten repräsentiert
		/// </summary>
		public ExcelColumnCollection Columns
		{
			get
			{
				if (_columns==null)
				{
					_columns = new ExcelColumnCollection(this.XnTable);
				}
				return _columns;
			}
		}

		/// <summary>
		/// Zugriff auf das Objekt, welches die Optionen eines Excel-Blatt 
		/// repräsentiert
		/// </summary>
		public ExcelWorkSheetOptions Options
		{
			get
			{
				if (_options==null)
				{					
					XmlNode loXnOptions = XmlHelper.EnsureSubNodeWithNamespace("WorksheetOptions","urn:schemas-microsoft-com:office:excel",this._xnWorkSheet,this._xnWorkSheet.OwnerDocument);
					_options = new ExcelWorkSheetOptions(loXnOptions);
				}
				return _options;
			}
		}

		/// <summary>
		/// Enthält Informationen zu den horizontalen und vertikalen Seitenumbrüchen 
		/// eines Excel-Arbeitsblatts.
		/// </summary>
		public ExcelPageBreaks PageBreaks
		{
			get
			{
				if (this._pageBreaks==null)
				{
					XmlNode loXnPageBreaks = XmlHelper.EnsureSubNodeWithNamespace("PageBreaks", "urn:schemas-microsoft-com:office:excel", this._xnWorkSheet, this._xnWorkSheet.OwnerDocument);
					this._pageBreaks = new ExcelPageBreaks(loXnPageBreaks);
				}
				return this._pageBreaks;
			}
		}

		/// <summary>
		/// Zugriff auf die Definition von Namen (Named Ranges) für das Excel-Worksheet
		/// </summary>
		public ExcelNamedRangeCollection Names
		{
			get
			{
				if (_names==null)
				{					
					XmlNode loXn = XmlHelper.EnsureSubNodeWithNamespace("Names","urn:schemas-microsoft-com:office:spreadsheet",_xnWorkSheet,_xnWorkSheet.OwnerDocument);
					_names = new ExcelNamedRangeCollection(loXn);
				}
				return _names;
			}
		}



		/// <summary>
		/// Liefert die Anzahl der, im Tabellenblatt enthaltenen, Spalten
		/// oder stellt diese ein. Wird im neuen Dokument nicht
		/// Schreibend gesetzt, Excel ermittelt diese selber.
		/// Wert 0 löscht das Attribut
		/// </summary>
		public int ExpandedColumnCount
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:ExpandedColumnCount",0, this.XnTable);
			}
			set
			{
				// 0 removes the attribute, and a missing attribute also reads back as 0.
				if (value==0)
				{					
					XmlHelper.DeleteAttribute("ss:ExpandedColumnCount",this.XnTable);
				} else
				{
					XmlHelper.SetAttributeValue("ss:ExpandedColumnCount",value,this.XnTable,this.XnTable.OwnerDocument);
				}
			}
		}

		
		/// <summary>
		/// Liefert die Anzahl der, im Tabellenblatt enthaltenen, Zeilen
		/// oder stellt diese ein. Wird im neuen Dokument nicht
		/// Schreibend gesetzt, Excel ermittelt diese selber.
		/// Wert 0 löscht das Attribut
		/// </summary>
		public int ExpandedRowCount
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:ExpandedRowCount",0, this.XnTable);
			}
			set
			{
				if (value==0)
				{					
					XmlHelper.DeleteAttribute("ss:ExpandedRowCount",this.XnTable);
				} else
				{
					XmlHelper.SetAttributeValue("ss:ExpandedRowCount",value,this.XnTable,this.XnTable.OwnerDocument);
				}
			}
		}

		/// <summary>
		/// Durch das Setzen des Attributs 'ss:Protected' der Worksheet wird
		/// das Worksheet geschützt. 0 ist Standard.
		/// </summary>
		public bool Protected
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:Protected","0",_xnWorkSheet)=="1";
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:Protected",value? "1":"0",_xnWorkSheet,_xnWorkSheet.OwnerDocument);
			}
		}

		#region IXMLNodeBasedObject-Member
		/// <summary>
		/// Implementation von IXMLNodeBasedObject.Node
		/// </summary>	
		System.Xml.XmlNode IXMLNodeBasedObject.Node
		{
			get{return _xnWorkSheet;}
		}
		#endregion
		#region  Daten bereinigen vor dem Schreiben


		/// <summary>
		/// Rufe eine Methode zum Bereinigen in dieser Objekt und den untergeordneten Collections auf
		/// </summary>
		public void CleanUpBeforeSave()
		{
			/* Folgende Sortierung muss beachtet werden bei Office2003-XML:
			   _xnWorkSheet:  Names Table WorksheetOptions   Watches  DataTable PageBreaks ...
			   _xnTable:	  Column Row
			*/
			if (_rows!=null) {_rows.CleanUpBeforeSave();}
			if (_options!=null) {_options.CleanUpBeforeSave();}
			if (_pageBreaks!=null) {_pageBreaks.CleanUpBeforeSave();}
			if (_names!=null) {_names.CleanUpBeforeSave();}
			if (_columns!=null) {_columns.CleanUpBeforeSave();}

			// Column elements must come before Row elements inside Table.
			ExcelElementHelper.SortElementsByList(this.XnTable,new string[]{"Column","Row"});
			// Sorting comes after the child cleanups, because those cleanups may add or change
			// elements.
			ExcelElementHelper.SortElementsByList(_xnWorkSheet,new string[]{"Names", "Table", "WorksheetOptions", "Watches", "DataTable", "PageBreaks", "PivotTable", "DataValidation", "AutoFilter", "ConditionalFormatting", "Sorting", "worksheetoptions", "QueryTable"});
			// Einstellung von ExpandedColumnCount und ExpandedRowCount löscht
			// die Attribute aus dem Node
			ExpandedColumnCount =0;
			ExpandedRowCount=0;

		}
		#endregion
	}
}
