using System;

using CALNETEC.Common;

namespace CALNETEC.XML.Excel
{
	/// <summary>
	/// Collection der ExcelStyle-Objecte (Styles repräsentierend)
	/// </summary>
	public class ExcelStyleCollection:XmlNodeBasedCollectionBase
	{

		/// <summary>
		/// Maximale Länge der automatisch erzeugten ID für ein Zellformat
		/// (zulässig wären bis zu 253 Zeichen)
		/// </summary>
		public const int MaxLengthID = 12;

		/// <summary>
		/// Generiert eine neue Instanz der ExcelStyleCollection-Klasse mit Kopplung des
		/// Datenobjekts an den angegebenen XmlNode
		/// </summary>
		/// <param name="yStylesNode">XmlNode &lt;Styles>, an den das Datenobjekt gekoppelt wird</param>
		public ExcelStyleCollection(System.Xml.XmlNode yStylesNode):base(yStylesNode)
		{
		}


		/// <summary>
		/// Findet das ExcelStyle-Objekt anhand des XML-Attribut ID
		/// erstellt ein Neues, wenn die ID nicht auf dem Blatt vorkommt
		/// </summary>
		public ExcelStyle this[string yStyleID]
		{
			get
			{
				foreach (ExcelStyle style in this.List)
				{
					// The ID match ignores case; if nothing matches, a new style with this ID is
					// added, so the indexer never returns null.
					if (string.Compare(style.ID,yStyleID,true)==0)
					{
						return style;
					}
				}
				ExcelStyle loStyle = this.AddNew() as ExcelStyle;
				loStyle.ID = yStyleID;
				return loStyle;
			}
		}


		/// <summary>
		/// Legt ein neue Style-Objekt an, dessen Wert für das Attribut ID
		/// über GetNewStyleID eindeutig bestimmt wird.
		/// </summary>
		/// <returns>ExcelStyle-Objekt, ID wurde bereits festgelegt</returns>
		public ExcelStyle AddNewStyle()
		{
			string loID = this.GetNewStyleID();
			ExcelStyle loStyle = this.AddNew() as ExcelStyle;
			loStyle.ID = loID;
			return loStyle;
		}

		/// <summary>
		/// Fügt ein neues Format (Kopie des angegebenen Formates)
		/// </summary>
		/// <param name="yPrototype">Format welches kopiert werden soll</param>
		/// <returns></returns>
		public ExcelStyle AddNewStyle(ExcelStyle yPrototype)
		{
			string loID = this.GetNewStyleID();
			// The deep copy keeps every child of the prototype, and only the ID is replaced so the
			// copy does not clash with the original.
			System.Xml.XmlNode loNeuerNode = yPrototype.Node.CloneNode(true);
			ExcelStyle loStyle = this.AddNew(loNeuerNode) as ExcelStyle;
			loStyle.ID = loID;
			return loStyle;
		}

		/// <summary>
		/// Liefert eine neue ID für ein Style-Element. Dabei liegt das Augenmerk auf einer einmaligen,
		/// Eindeutigen Bezeichnung
		/// </summary>
		/// <returns></returns>
		public string GetNewStyleID()
		{
			string loStyleID="";
			bool lbNochmalVersuchen = true;
			// neue StyleID bestimmen
			while (lbNochmalVersuchen)
			{
				// "ID" plus the 32 hex digits of a GUID is cut to 12 characters, which leaves 10
				// random hex digits.
				loStyleID = "ID" + Guid.NewGuid().ToString("N");
				if (loStyleID.Length > MaxLengthID)
				{loStyleID = loStyleID.Substring(0,MaxLengthID);}
				lbNochmalVersuchen = false;
				foreach (ExcelStyle loStyleObject in this.List)
				{
					// The uniqueness check is case-sensitive, unlike the indexer lookup.
					if (loStyleObject.ID == loStyleID) 
					{lbNochmalVersuchen=true; break;}
				}
			}
			return loStyleID;
		}


		/// <summary>
		/// Liefert den Namen aller in dieser Collection enthaltenen Nodes
		/// </summary>
		protected override string NodeLocalName
		{
			get
			{
				return "Style";
			}
		}

		/// <summary>
		/// Liefert den Namespace der Node-Objekte dieser Collection zurück
		/// </summary>
		protected override string NodeNamespaceURI
		{
			get
			{
				return "urn:schemas-microsoft-com:office:spreadsheet";
			}
		}

		/// <summary>
		/// Erstellt ein neues ExcelStyle-Objekt
		/// </summary>
		/// <param name="yNode">der von dieser Instanz gehaltene XmlNode</param>
		/// <returns>ExcelStyle-Objekt</returns>
		protected override IXMLNodeBasedObject CreateNew(System.Xml.XmlNode yNode)
		{
			return new ExcelStyle(yNode);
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
			// A new Style node goes after these elements, which keeps the workbook order used by
			// the sort in ExcelWorkbook.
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
			return false;
		}


		#region  Daten bereinigen vor dem Schreiben
		/// <summary>
		/// Hier kann die Unterklasse Bereinigungsmaßnahmen zum Schreibe
		///  vornehmen
		/// </summary>
		public override void CleanUpBeforeSave()
		{
			base.CleanUpBeforeSave();
			System.Collections.Hashtable loNamenTabelle = new System.Collections.Hashtable();
			foreach (ExcelStyle loStyle in this.List)
			{
				// Names that differ only in case or in surrounding spaces count as duplicates;
				// later ones get a number appended, e.g. a second "Titel" becomes "Titel1".
				string loName = loStyle.Name.Trim();
				if (loName != "")
				{
					string loNameUC = loName.ToUpper();
					int lnSufix = 1;
					while (loNamenTabelle.ContainsKey(loNameUC))
					{
						// The suffix is appended to the untrimmed name, and it keeps counting up
						// until the upper-case form is free.
						loName = loStyle.Name + lnSufix.ToString();
						loNameUC = loName.ToUpper();
						lnSufix++;
					}
					loStyle.Name = loName;
					loNamenTabelle[loNameUC]=loName; 
				}
			}
		}
		#endregion	
	}
}
