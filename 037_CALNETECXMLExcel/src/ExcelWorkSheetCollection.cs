using System;
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.XML.Excel
{
	/// <summary>
	/// Collection der Worksheets einer Arbeitsmappe.
	/// </summary>
	public class ExcelWorkSheetCollection :XmlNodeBasedCollectionBase
	{
		/// <summary>
		/// Generiert eine neue Instanz der ExcelWorkSheetCollection-Klasse mit Kopplung des
		/// Datenobjekts an den angegebenen XmlNode
		/// </summary>
		/// <param name="yParentNode">XmlNode Eltern-Node, an den das Datenobjekt gekoppelt wird</param>
		public ExcelWorkSheetCollection(XmlNode yParentNode):base(yParentNode)
		{
		}
		#region Auflistung von Namen

		/// <summary>
		/// Prüft, ob es Worksheet mit dem angegebenen Namen gibt
		/// </summary>
		/// <param name="yName"></param>
		/// <returns>gefunden</returns>
		public bool WorksheetExists(string yName)
		{
			foreach (ExcelWorkSheet wo in this.List)
			{
				// The name comparison is exact and case-sensitive.
				if (wo.Name==yName) {return true;}
			}
			return false;
		}

		/// <summary>
		/// Stellt den Zugriff auf eine bestimme Arbeitsmappe in der Collection her
		/// </summary>
		public ExcelWorkSheet this[string yName]
		{
			get
			{
				foreach (ExcelWorkSheet wo in this.List)
				{
					if (wo.Name==yName)
					{return wo;}
				}
				// An unknown name adds a new worksheet with that name, so the indexer never
				// returns null.
				return AddNew(yName);
			}
		}



		/// <summary>
		/// Stellt den Zugriff auf eine bestimme Arbeitsmappe in der Collection her,
		/// ausgehend von der Position.Wenn noch nicht vorhanden, werden bis zur angegeben Position
		/// Worksheets angelegt.
		/// </summary>
		public ExcelWorkSheet this[int yIndex]
		{
			get
			{
				// Indexes past the end fill up with worksheets named "Unbenannt", e.g. index 3 on
				// an empty collection adds four sheets; a negative index adds none and fails in
				// the list access.
				while (this.Count-1 < yIndex)
				{
					this.AddNew("Unbenannt");
				}
				return this.List[yIndex] as ExcelWorkSheet;
			}
		}


		/// <summary>
		/// Eine neue Arbeitsmappe am angegebenen Index einfügen
		/// </summary>
		/// <param name="yIndex">Index an der Position, an der die neueArbeitsmappe eingefügt werden soll</param>
		/// <param name="yName">Name der neuen Arbeitsmappe</param>
		/// <returns>Neue Arbeitsmappe</returns>
		public ExcelWorkSheet InsertNew(int yIndex, string yName)
		{
			// The base method places the node; only the name is set here.
			ExcelWorkSheet loWS = InsertNew(yIndex) as ExcelWorkSheet;
			loWS.Name = yName;
			return loWS;
		}


		/// <summary>
		/// Eine neue Arbeitsmappe an das Ende der Collection einfügen
		/// </summary>
		/// <param name="yName">Name der neuen Arbeitsmappe</param>
		/// <returns>Neue Arbeitsmappe</returns>
		public ExcelWorkSheet AddNew(string yName)
		{
			ExcelWorkSheet loWS = AddNew() as ExcelWorkSheet;
			loWS.Name = yName;
			return loWS;
		}

		#endregion

		/// <summary>
		/// Entfernen einer Arbeitsmappe (derzeit ohne Funktion)
		/// </summary>
		/// <param name="yWS"></param>
		public void Remove(ExcelWorkSheet yWS)
		{
		}

	
		/// <summary>
		/// Erstellt ein neues ExcelWorkSheet-Objekt <see cref="CALNETEC.XML.Excel.ExcelWorkSheet"/>
		/// </summary>
		/// <param name="yNode">der von diesem Objekt gehaltene XmlNode</param>
		/// <returns>ExcelWorkSheet-Objekt</returns>
		protected override IXMLNodeBasedObject CreateNew(System.Xml.XmlNode yNode)
		{
			return new ExcelWorkSheet(yNode);
		}

		/// <summary>
		/// Führt den Namen des Nodes an, welche zu dieser Collection gehören
		/// (ohne Namespace)
		/// </summary>
		protected override string NodeLocalName
		{
			get
			{
				return "Worksheet";
			}
		}

		/// <summary>
		/// Führt den Namespace der Nodes an, welche zu dieser Collection gehören
		/// </summary>
		protected override string NodeNamespaceURI
		{
			get
			{
				return "urn:schemas-microsoft-com:office:spreadsheet";
			}
		}

		/// <summary>
		/// Stellt fest, ob der neue Node hier einsortiert wird, wenn
		/// der Parameter yNodeBefore in der ChildNodes-Collection ein
		/// Element davor ist
		/// </summary>
		/// <param name="yNodeBefore">erstes neues NOde in der Collection für Childnode</param>
		/// <returns>Zieht diese Collection nach?</returns>
		protected override bool NewObjectNodeShouldBeAfter(System.Xml.XmlNode yNodeBefore)
		{
			// A new Worksheet goes after all workbook-level elements up to Names, which matches
			// the save order in ExcelWorkbook.
			if (yNodeBefore.LocalName =="SmartTagType" && 
				yNodeBefore.NamespaceURI == "urn:schemas-microsoft-com:office:office")
			{return true;}
			if (yNodeBefore.LocalName =="DocumentProperties" && 
				yNodeBefore.NamespaceURI == "urn:schemas-microsoft-com:office:office")
			{return true;}
			if (yNodeBefore.LocalName =="CustomDocumentProperties" && 
				yNodeBefore.NamespaceURI == "urn:schemas-microsoft-com:office:office")
			{return true;}
			if (yNodeBefore.LocalName =="ExcelWorkbook" && 
				yNodeBefore.NamespaceURI == "urn:schemas-microsoft-com:office:excel")
			{return true;}
			if (yNodeBefore.LocalName =="Styles" && 
				yNodeBefore.NamespaceURI == "urn:schemas-microsoft-com:office:spreadsheet")
			{return true;}
			if (yNodeBefore.LocalName =="Names" && 
				yNodeBefore.NamespaceURI == "urn:schemas-microsoft-com:office:spreadsheet")
			{return true;}
			return false;
		}

	}
}
