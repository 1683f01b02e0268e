using System;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.XML.Excel
{
	/// <summary>
	/// Zell-Format (Style) einer Excel-Arbeitsmappe.
	/// </summary>
	public class ExcelStyle : IXMLNodeBasedObject
	{
		/// <summary>Austellung für &lt;Style&gt;</summary>
		private XmlNode _xnStyleNode;
		/// <summary>Austellung für &lt;Alignment&gt;</summary>
		private XmlNode _xnAlignmentNode = null;
		/// <summary>Austellung für &lt;NumberFormat&gt;</summary>
		private XmlNode _xnNumberFormatNode = null;
		/// <summary>Austellung für &lt;Protection&gt;</summary>
		private XmlNode _xnProtectionNode = null;
		/// <summary>Austellung für &lt;Interior&gt;</summary>
		private XmlNode _xnInterior = null;
		/// <summary>Austellung für &lt;Borders&gt;</summary>
		private ExcelBorders _borders= null;
		/// <summary>Austellung für &lt;Font&gt;</summary>
		private ExcelFont _fontDef = null;

		/// <summary>
		/// Generiert eine neue Instanz der ExcelStyle-Klasse mit Kopplung des
		/// Datenobjekts an den angegebenen XmlNode
		/// </summary>
		/// <param name="yNode">XmlNode, an den das Datenobjekt gekoppelt wird</param>
		public ExcelStyle(XmlNode yNode)
		{
			// The style node is kept as given; child elements such as Alignment or Font are only
			// created when a property that needs them is first read or written.
			_xnStyleNode = yNode;
		}

		/// <summary>
		/// Austellung für &lt;Alignment&gt;, Zugriff aus diversen Attributen
		/// </summary>
		private XmlNode XNAlignment
		{
			get 
			{
				// The child node is looked up or created once and then cached, so even reading a
				// property adds an empty Alignment element to the style.
				if (_xnAlignmentNode == null)
				{
					_xnAlignmentNode = XmlHelper.EnsureSubNodeWithNamespace("Alignment","urn:schemas-microsoft-com:office:spreadsheet",_xnStyleNode,_xnStyleNode.OwnerDocument);
				}
				return _xnAlignmentNode; 
			}
		}

		/// <summary>
		/// Austellung für &lt;NumberFormat&gt;, Zugriff aus diversen Attributen
		/// </summary>
		private XmlNode XNNumberFormat
		{
			get 
			{
				if (_xnNumberFormatNode == null)
				{
					_xnNumberFormatNode = XmlHelper.EnsureSubNodeWithNamespace("NumberFormat","urn:schemas-microsoft-com:office:spreadsheet",_xnStyleNode,_xnStyleNode.OwnerDocument);
				}
				return _xnNumberFormatNode; 
			}
		}
		
		/// <summary>
		/// Austellung für &lt;Protection&gt;, Zugriff aus diversen Attributen
		/// </summary>
		private XmlNode XNProtection
		{
			get 
			{
				if (_xnProtectionNode == null)
				{
					_xnProtectionNode = XmlHelper.EnsureSubNodeWithNamespace("Protection","urn:schemas-microsoft-com:office:spreadsheet",_xnStyleNode,_xnStyleNode.OwnerDocument);
				}
				return _xnProtectionNode; 
			}
		}

		/// <summary>
		/// Austellung für &lt;Interior&gt;, Zugriff aus diversen Attributen
		/// </summary>
		private XmlNode XNInterior
		{
			get 
			{
				if (_xnInterior == null)
				{
					_xnInterior = XmlHelper.EnsureSubNodeWithNamespace("Interior","urn:schemas-microsoft-com:office:spreadsheet",_xnStyleNode,_xnStyleNode.OwnerDocument);
				}
				return _xnInterior; 
			}
		}
		
		/// <summary>
		/// Optionale eindeutige Kennzeichnung des Zell-Formates (wird von
		/// anderen Zell-Formaten referenziert).<BR>
		/// Die ID darf 253 Zeichen lang werden. Über AddNewStyle der
		/// Collection wird eine gekürzte RandomGuid vergeben
		/// </summary>
		public string ID
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:ID","",_xnStyleNode);
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:ID",value,_xnStyleNode,_xnStyleNode.OwnerDocument);
			}
		}

		/// <summary>
		/// Name des Format wie er in den 'Format/Zellen'-Detaildialogen
		/// angezeigt wird
		/// </summary>
		public string Name
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:Name","",_xnStyleNode);
			}
			set
			{
				// An empty string removes the attribute, so the getter then returns "" again; null
				// is not treated this way.
				if (value=="")
				{
					XmlHelper.DeleteAttribute("ss:Name",_xnStyleNode);
				} else
				{
					XmlHelper.SetAttributeValue("ss:Name",value,_xnStyleNode,_xnStyleNode.OwnerDocument);
				}
			}
		}


		/// <summary>
		/// ID des Zell-Format, aus dem dieses Zell-Format abgeleitet werden
		/// soll<BR>
		/// Diese ID sollte bereits für ein vorhandenes Zell-Format vergeben sein.<BR>
		/// In der Regel wird der Wert 'Default' verwendet
		/// </summary>
		public string ParentStyleID
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:Parent","",_xnStyleNode);
			}
			set
			{
				if (value=="")
				{
					XmlHelper.DeleteAttribute("ss:Parent",_xnStyleNode);
				} else
				{
					XmlHelper.SetAttributeValue("ss:Parent",value,_xnStyleNode,_xnStyleNode.OwnerDocument);
				}
			}
		}

		/// <summary>
		/// Horizontale Ausrichtung des Inhalts einer Zelle
		/// </summary>
		public ExcelHorizontalAlignment HorizontalAlignment
		{
			get
			{
				string strVal =XmlHelper.GetAttributeValue("ss:Horizontal","Automatic",XNAlignment);
				return (ExcelHorizontalAlignment)ExcelAttributeHelper.GetEnumFromAttributWert(
					strVal,
					ExcelAttributeHelper.HTAttributeValueByExcelHorizontalAlignment,
					ExcelHorizontalAlignment.Automatic);
			}
			set
			{
				// Automatic is the getter's default, so it is stored by removing the attribute
				// instead of writing it.
				if (value == ExcelHorizontalAlignment.Automatic)
				{
					XmlHelper.DeleteAttribute("ss:Horizontal",XNAlignment);
				} else
				{
					string strVal = ExcelAttributeHelper.GetAttributWertFromEnum(value,
						ExcelAttributeHelper.HTAttributeValueByExcelHorizontalAlignment, "Automatic");
					XmlHelper.SetAttributeValue("ss:Horizontal",strVal,XNAlignment,XNAlignment.OwnerDocument);
				}
			}
		}

		/// <summary>
		/// Vertikale Ausrichtung des Inhalts einer Zelle
		/// </summary>
		public ExcelVerticalAlignment VerticalAlignment
		{
			get
			{
				string strVal =XmlHelper.GetAttributeValue("ss:Vertical","Automatic",XNAlignment);
				return (ExcelVerticalAlignment)ExcelAttributeHelper.GetEnumFromAttributWert(
					strVal,
					ExcelAttributeHelper.HTAttributeValueByExcelVerticalAlignment,
					ExcelVerticalAlignment.Automatic);
			}
			set
			{
				if (value == ExcelVerticalAlignment.Automatic)
				{
					XmlHelper.DeleteAttribute("ss:Vertical",XNAlignment);
				} else
				{
					string strVal = ExcelAttributeHelper.GetAttributWertFromEnum(value,
						ExcelAttributeHelper.HTAttributeValueByExcelVerticalAlignment, "Automatic");
					XmlHelper.SetAttributeValue("ss:Vertical",strVal,XNAlignment,XNAlignment.OwnerDocument);
				}

			}
		}

		/// <summary>
		/// Drehung des Zellen-Inhalts um einen Winkel in Grad
		/// </summary>
		public double RotateDegree
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:Rotate",0.0,XNAlignment);
			}
			set
			{
				double winkel = value;
				// Folds any angle into the range -90 to 90 by steps of 180, e.g. 135 becomes -45
				// and -200 becomes -20.
				while (winkel > 90) {winkel-=180;}
				while (winkel <- 90) {winkel+=180;}
				
				// A folded angle of 0 removes the attribute rather than writing "0", so 180 and
				// 360 also leave no Rotate attribute.
				if (winkel==0.0)
				{
					XmlHelper.DeleteAttribute("ss:Rotate",XNAlignment);
				} else
				{
					XmlHelper.SetAttributeValue("ss:Rotate",winkel,XNAlignment,XNAlignment.OwnerDocument);
				}
			}
		}

		/// <summary>
		/// Die Zeichen müssen in den Zellenbreite passen.<BR>
		/// Die Zeichengröße wird reduziert. Die Eigenschaft kann mit WrapText
		/// gemeinsam verwendet werden (Dann aber auf False setzen)
		/// </summary>
		public bool ShrinkToFit
		{
			get
			{
				// Only the exact value "1" counts as true; any other stored text reads as false.
				return  XmlHelper.GetAttributeValue("ss:ShrinkToFit","0",XNAlignment)=="1";
			}
			set
			{
				// The setter always writes "0" or "1", so setting false leaves an explicit "0"
				// rather than removing the attribute.
				XmlHelper.SetAttributeValue("ss:ShrinkToFit",value? "1":"0",XNAlignment,XNAlignment.OwnerDocument);
			}
		}

		/// <summary>
		/// Der Zellen-Inhalt wird vertikal (Zeichen untereinander) dargestellt.
		/// </summary>
		public bool VerticalText
		{
			get
			{
				return  XmlHelper.GetAttributeValue("ss:VerticalText","0",XNAlignment)=="1";
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:VerticalText",value? "1":"0",XNAlignment, XNAlignment.OwnerDocument);
			}
		}


		/// <summary>
		/// Einen Zeilenumbruch sollen eingefügt werden, wenn der Zellen-Inhalt nicht
		/// in die Spalte passt.
		/// </summary>
		public bool WrapText
		{
			get
			{
				return  XmlHelper.GetAttributeValue("ss:WrapText","0",XNAlignment)=="1";
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:WrapText",value? "1":"0",XNAlignment, XNAlignment.OwnerDocument);
			}
		}

		/// <summary>
		/// Format des Zellen-Inhaltes nach dem Speichern
		/// </summary>
		public string NumberFormat
		{
			get
			{
				// Reading returns "General" when no format is stored, but still creates an empty
				// NumberFormat element.
				return XmlHelper.GetAttributeValue("ss:Format","General",XNNumberFormat);
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:Format", value, XNNumberFormat, XNNumberFormat.OwnerDocument);
			}
		}


		/// <summary>
		/// Zugriff auf das Border-Object
		/// </summary>
		public ExcelBorders Borders
		{
			get
			{
				if (_borders==null)
				{
					XmlNode loNode = XmlHelper.EnsureSubNodeWithNamespace("Borders","urn:schemas-microsoft-com:office:spreadsheet",_xnStyleNode,_xnStyleNode.OwnerDocument);
					_borders = new ExcelBorders(loNode);
				}
				return _borders;
			}
		}

		/// <summary>
		/// Zugriff auf Font-Object für Inhalts-und Überschriftstexte
		/// </summary>
		public ExcelFont FontDef
		{
			get
			{
				if (_fontDef==null)
				{
					XmlNode loNode = XmlHelper.EnsureSubNodeWithNamespace("Font","urn:schemas-microsoft-com:office:spreadsheet",_xnStyleNode,_xnStyleNode.OwnerDocument);
					_fontDef = new ExcelFont(loNode);
				}
				return _fontDef;
			}
		}

		
		/// <summary>
		/// Löscht die Font-Defintition wieder (Font-Settings werden dann aus Default-Stil
		/// übernommen
		/// </summary>
		public void ClearFontDef()
		{
			// Only a font created or read through FontDef in this instance is removed; a Font
			// element already in the node but never touched stays in place.
			if (_fontDef!=null)
			{
				_xnStyleNode.RemoveChild(_fontDef.Node);
				_fontDef = null;
			}
		}

		/// <summary>
		/// False, wenn eine Definition im Default-Format übernommen wird
		/// </summary>
		public bool FontDefExists
		{
			// Reflects only whether FontDef was used on this instance, not whether a Font element
			// exists in the XML.
			get{return _fontDef!=null;}
		}

		
		/// <summary>
		/// Dieses Format sperren (nur im geschützten Blatt wirksam)
		/// </summary>
		public bool Protected
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:Protected","0",XNProtection)=="1";
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:Protected",value? "1":"0",XNProtection,XNProtection.OwnerDocument);
			}
		}
		
		/// <summary>
		/// Die Formeln für Zellen, die dieses Format aufweisen,
		/// werden versteckt und nicht angezeigt wenn das Tabellenblatt
		/// geschützt ist
		/// </summary>
		public bool HideFormula
		{
			get
			{
				// Uses the x: prefix, unlike the other ss: attributes of the Protection element.
				return XmlHelper.GetAttributeValue("x:HideFormula","0",XNProtection)=="1";
			}
			set
			{
				XmlHelper.SetAttributeValue("x:HideFormula",value? "1":"0",XNProtection,XNProtection.OwnerDocument);
			}
		}
		
		/// <summary>
		/// Farbe (im HTML-Format) für die Hintergrundfarbe der Zelle
		/// </summary>
		public string InteriorFillColor
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:Color","Automatic",XNInterior);
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:Color",value,XNInterior,XNInterior.OwnerDocument);
			}
		}


		/// <summary>
		/// Ausfüllmuster für die Zellenhintergrund mit Farbverläufen
		/// </summary>
		public ExcelPatternType InteriorPattern
		{
			get
			{
				string strVal =XmlHelper.GetAttributeValue("ss:Pattern","None",XNInterior);
				return (ExcelPatternType)ExcelAttributeHelper.GetEnumFromAttributWert(
					strVal,
					ExcelAttributeHelper.HTAttributeValueByExcelPatternType,
					ExcelPatternType.None);
			}
			set
			{
				// None is the getter's default and is stored by removing the attribute.
				if (value == ExcelPatternType.None)
				{
					XmlHelper.DeleteAttribute("ss:Pattern",XNInterior);
				} else
				{
					string strVal = ExcelAttributeHelper.GetAttributWertFromEnum(value,
						ExcelAttributeHelper.HTAttributeValueByExcelPatternType, "None");
					XmlHelper.SetAttributeValue("ss:Pattern",strVal,XNInterior,XNInterior.OwnerDocument);
				}

			}
		}

		/// <summary>
		/// Farbe (im HTML-Format) Muster für die Zellenhintergrund
		/// </summary>
		public string InteriorPatternColor
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:PatternColor","Automatic",XNInterior);
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:PatternColor",value,XNInterior,XNInterior.OwnerDocument);
			}
		}

		#region IXMLNodeBasedObject Member

		/// <summary>
		/// XmlNode, die den Inhalt des Zell-Formates enthält
		/// </summary>
		public XmlNode Node
		{
			get {return _xnStyleNode;}
		}
		#endregion

		#region  Daten bereinigen vor dem Schreiben
		/// <summary>
		/// Für das Zell-Format ist keine Bereinigung erforderlich
		/// </summary>
		public void CleanUpBeforeSave()
		{
		}
		#endregion

	}
}
