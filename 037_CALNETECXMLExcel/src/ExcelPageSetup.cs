/*
 * Wraps a worksheet page-setup element and exposes its Layout, Header, Footer and PageMargins
 * children in the Excel namespace as typed properties. Each private XN accessor looks its child up
 * again on every use and passes the owner document so a missing child can be created; reading a
 * property can therefore add elements. Header and footer text each sit in one x:Data attribute,
 * divided into left, center and right parts by the codes &L, &C and &R. The six text properties
 * parse that string, change one part and write the whole string back.
 */
using System;
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.XML.Excel
{
	public class ExcelPageSetup : IXMLNodeBasedObject
	{
		private XmlNode _xnPageSetup;

		public ExcelPageSetup(XmlNode yPageSetupNode)
		{
			_xnPageSetup = yPageSetupNode;
		}


		/// <summary>
		/// Not cached: every property access resolves the Layout child again, and a setter may
		/// resolve it twice, once for the node and once for its document.
		/// </summary>
		private XmlNode XNLayout
		{
			get{ return XmlHelper.EnsureSubNodeWithNamespace("Layout", "urn:schemas-microsoft-com:office:excel", Node, Node.OwnerDocument); }
		}

		private XmlNode XNHeader
		{
			get{ return XmlHelper.EnsureSubNodeWithNamespace("Header", "urn:schemas-microsoft-com:office:excel", Node, Node.OwnerDocument); }
		}

		private XmlNode XNFooter
		{
			get { return XmlHelper.EnsureSubNodeWithNamespace("Footer", "urn:schemas-microsoft-com:office:excel", Node, Node.OwnerDocument); }
		}

		private XmlNode XNPageMargins
		{
			get { return XmlHelper.EnsureSubNodeWithNamespace("PageMargins", "urn:schemas-microsoft-com:office:excel", Node, Node.OwnerDocument); }
		}


		public ExcelLayoutOrientationType LayoutOrientation
		{
			get 
			{ 
				// A missing x:Orientation reads as Portrait, which is also the result for text the
				// table does not know.
				return (ExcelLayoutOrientationType)ExcelAttributeHelper.GetEnumFromAttributWert(XmlHelper.GetAttributeValue("x:Orientation", "Portrait", XNLayout),
					ExcelAttributeHelper.HTAttributeValueByExcelLayoutOrientationType, ExcelLayoutOrientationType.Portrait);
			}
			set 
			{ 
				string sAttributeValue = ExcelAttributeHelper.GetAttributWertFromEnum(value, ExcelAttributeHelper.HTAttributeValueByExcelLayoutOrientationType, "Portrait");
				XmlHelper.SetAttributeValue("x:Orientation", sAttributeValue, XNLayout, XNLayout.OwnerDocument);
			}
		}
        
		public bool CenterHorizontal
		{
			// Only the exact text "1" counts as centered.
			get { return "1" == XmlHelper.GetAttributeValue("x:CenterHorizontal", "0", XNLayout); }
			set { XmlHelper.SetAttributeValue("x:CenterHorizontal", value?"1":"0", XNLayout, XNLayout.OwnerDocument); }
		}
        
		public bool CenterVertical
		{
			get { return "1" == XmlHelper.GetAttributeValue("x:CenterVertical", "0", XNLayout); }
			set { XmlHelper.SetAttributeValue("x:CenterVertical", value?"1":"0", XNLayout, XNLayout.OwnerDocument); }
		}
        
		public int StartPageNumber
		{
			// When x:StartPageNumber is absent, the page number reads as 1.
			get { return XmlHelper.GetAttributeValue("x:StartPageNumber", 1, XNLayout); }
			set { XmlHelper.SetAttributeValue("x:StartPageNumber", value, XNLayout, XNLayout.OwnerDocument); }
		}


		public double HeaderMargin
		{
			// Header and footer keep separate x:Margin attributes on their own elements.
			get { return XmlHelper.GetAttributeValue("x:Margin", 0.0, XNHeader); }
			set { XmlHelper.SetAttributeValue("x:Margin", value, XNHeader, XNHeader.OwnerDocument); }
		}

		public string HeaderLeft
		{
			get 
			{ 
				string sHeaderText = XmlHelper.GetAttributeValue("x:Data", "", XNHeader);
				return GetLeftCenterRightArea(sHeaderText)[0];
			}
			set 
			{
				// Read-modify-write: all three parts are parsed and rebuilt, so only text behind
				// the codes survives. For example, with areas {"A","",""} the stored value becomes
				// "&LA&C&R", and any text before the first code is dropped.
				string sHeaderText = XmlHelper.GetAttributeValue("x:Data", "", XNHeader);
				string[] sAreas = GetLeftCenterRightArea(sHeaderText);
				sAreas[0] = value;
				sHeaderText = SetLeftCenterRightArea(sAreas);
				XmlHelper.SetAttributeValue("x:Data", sHeaderText, XNHeader, XNHeader.OwnerDocument);
			}
		}

		public string HeaderCenter
		{
			get 
			{ 
				string sHeaderText = XmlHelper.GetAttributeValue("x:Data", "", XNHeader);
				return GetLeftCenterRightArea(sHeaderText)[1];
			}
			set 
			{
				string sHeaderText = XmlHelper.GetAttributeValue("x:Data", "", XNHeader);
				string[] sAreas = GetLeftCenterRightArea(sHeaderText);
				sAreas[1] = value;
				sHeaderText = SetLeftCenterRightArea(sAreas);
				XmlHelper.SetAttributeValue("x:Data", sHeaderText, XNHeader, XNHeader.OwnerDocument);
			}
		}

		public string HeaderRight
		{
			get 
			{ 
				string sHeaderText = XmlHelper.GetAttributeValue("x:Data", "", XNHeader);
				return GetLeftCenterRightArea(sHeaderText)[2];
			}
			set 
			{
				string sHeaderText = XmlHelper.GetAttributeValue("x:Data", "", XNHeader);
				string[] sAreas = GetLeftCenterRightArea(sHeaderText);
				sAreas[2] = value;
				sHeaderText = SetLeftCenterRightArea(sAreas);
				XmlHelper.SetAttributeValue("x:Data", sHeaderText, XNHeader, XNHeader.OwnerDocument);
			}
		}


		public double FooterMargin
		{
			get { return XmlHelper.GetAttributeValue("x:Margin", 0.0, XNFooter); }
			set { XmlHelper.SetAttributeValue("x:Margin", value, XNFooter, XNFooter.OwnerDocument); }
		}

		public string FooterLeft
		{
			get 
			{ 
				string sFooterText = XmlHelper.GetAttributeValue("x:Data", "", XNFooter);
				return GetLeftCenterRightArea(sFooterText)[0];
			}
			set 
			{
				// The footer follows the same rebuild as the header, on the Footer element's own
				// x:Data.
				string sFooterText = XmlHelper.GetAttributeValue("x:Data", "", XNFooter);
				string[] sAreas = GetLeftCenterRightArea(sFooterText);
				sAreas[0] = value;
				sFooterText = SetLeftCenterRightArea(sAreas);
				XmlHelper.SetAttributeValue("x:Data", sFooterText, XNFooter, XNFooter.OwnerDocument);
			}
		}

		public string FooterCenter
		{
			get 
			{ 
				string sFooterText = XmlHelper.GetAttributeValue("x:Data", "", XNFooter);
				return GetLeftCenterRightArea(sFooterText)[1];
			}
			set 
			{
				string sFooterText = XmlHelper.GetAttributeValue("x:Data", "", XNFooter);
				string[] sAreas = GetLeftCenterRightArea(sFooterText);
				sAreas[1] = value;
				sFooterText = SetLeftCenterRightArea(sAreas);
				XmlHelper.SetAttributeValue("x:Data", sFooterText, XNFooter, XNFooter.OwnerDocument);
			}
		}

		public string FooterRight
		{
			get 
			{ 
				string sFooterText = XmlHelper.GetAttributeValue("x:Data", "", XNFooter);
				return GetLeftCenterRightArea(sFooterText)[2];
			}
			set 
			{
				string sFooterText = XmlHelper.GetAttributeValue("x:Data", "", XNFooter);
				string[] sAreas = GetLeftCenterRightArea(sFooterText);
				sAreas[2] = value;
				sFooterText = SetLeftCenterRightArea(sAreas);
				XmlHelper.SetAttributeValue("x:Data", sFooterText, XNFooter, XNFooter.OwnerDocument);
			}
		}


		public double PageMarginLeft
		{
			get { return XmlHelper.GetAttributeValue("x:Left", 0.0, XNPageMargins); }
			set { XmlHelper.SetAttributeValue("x:Left", value, XNPageMargins, XNPageMargins.OwnerDocument); }
		}

		public double PageMarginRight
		{
			get { return XmlHelper.GetAttributeValue("x:Right", 0.0, XNPageMargins); }
			set { XmlHelper.SetAttributeValue("x:Right", value, XNPageMargins, XNPageMargins.OwnerDocument); }
		}

		public double PageMarginTop
		{
			get { return XmlHelper.GetAttributeValue("x:Top", 0.0, XNPageMargins); }
			set { XmlHelper.SetAttributeValue("x:Top", value, XNPageMargins, XNPageMargins.OwnerDocument); }
		}

		public double PageMarginBottom
		{
			get { return XmlHelper.GetAttributeValue("x:Bottom", 0.0, XNPageMargins); }
			set { XmlHelper.SetAttributeValue("x:Bottom", value, XNPageMargins, XNPageMargins.OwnerDocument); }
		}


		/// <summary>
		/// Always returns exactly three strings, in the order left, center, right, and each area
		/// ends at the next of the three codes. For example, "&amp;LPage&amp;CTitle" gives {"Page",
		/// "Title", ""}.
		/// </summary>
		public string[] GetLeftCenterRightArea(string yText)
		{
			// Immer 3 Bereiche
			System.Collections.ArrayList l = new System.Collections.ArrayList();

			// Left
			l.Add(CutOff(yText, "&L", "&L", "&C", "&R"));

			// Center
			l.Add(CutOff(yText, "&C", "&L", "&C", "&R"));

			//Right
			l.Add(CutOff(yText, "&R", "&L", "&C", "&R"));

			return l.ToArray(typeof(string)) as string[];
		}


		/// <summary>
		/// Puts &amp;L, &amp;C and &amp;R in front of the first three entries, in that order, and
		/// ignores any further entries. No entries give "". For example, {"A", "", "B"} gives
		/// "&amp;LA&amp;C&amp;RB".
		/// </summary>
		public string SetLeftCenterRightArea(params string[] yTexte)
		{
			string s = "";
			for(int i=0; i<yTexte.Length; i++)
			{
				if(i==0)
					s+=string.Format("&L{0}", yTexte[i]);
				else if(i==1)
					s+=string.Format("&C{0}", yTexte[i]);
				else if(i==2)
					s+=string.Format("&R{0}", yTexte[i]);
			}
			return s;
		}


		/// <summary>
		/// Returns the text after the first occurrence of yLeftDelimiter, up to the nearest right
		/// delimiter or the end of the string. The result is "" when the left code is missing or
		/// nothing follows it. A null yText throws.
		/// </summary>
		public string CutOff(string yText, string yLeftDelimiter, params string[] yRightDelimiters)
		{
			// Left
			int nLeftIndex = yText.IndexOf(yLeftDelimiter);
			if(nLeftIndex<0)
				return "";
			string sResult = yText.Substring(nLeftIndex);
			if(sResult.Length<=yLeftDelimiter.Length)
				return "";
			sResult = sResult.Substring(yLeftDelimiter.Length);

			// Right
			int nRightIndex = Int32.MaxValue;  // maximum index anpassen je nach Ergebnis der folgenden Schleife
			foreach (string sRightDelimiter in yRightDelimiters)
			{
				int n = sResult.IndexOf(sRightDelimiter);
				// Keeps the smallest position found. If no delimiter occurs, Int32.MaxValue
				// remains and the substring step below is skipped, so the rest of the text is
				// returned whole.
				if(n>=0 && n < nRightIndex)
					nRightIndex = n;
			}
			if(sResult.Length>nRightIndex)
				sResult = sResult.Substring(0, nRightIndex);

			// Den gesamten Ausschnitt zurückgeben
			return sResult;
		}


		public XmlNode Node {get { return _xnPageSetup; } }

		
		public void CleanUpBeforeSave()
		{
		}


	}
}
