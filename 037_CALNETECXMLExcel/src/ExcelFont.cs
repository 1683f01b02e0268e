/*
 * Wraps one font element and exposes its ss: attributes as typed properties. Each property reads
 * or writes the node through XmlHelper on every call, so nothing is cached and changes reach the
 * owning XmlDocument at once. Flags are stored as the text "1" or "0". Underline and
 * vertical-align values are translated through ExcelAttributeHelper tables. ImportFromOther copies
 * another font's attributes onto this node.
 */
using System;
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.XML.Excel
{
	public class ExcelFont : IXMLNodeBasedObject
	{
		/// <summary>
		/// The wrapped font element. The constructor does not check it, and the setters use its
		/// OwnerDocument to create attributes.
		/// </summary>
		private XmlNode _xnFont;

		public ExcelFont(XmlNode yFontNode)
		{
			_xnFont = yFontNode;
		}

		public bool Bold
		{
			get
			{
				// Only the exact text "1" counts as true. A missing attribute gets the default
				// "0", and any other text, such as "true", also reads as false.
				if(XmlHelper.GetAttributeValue("ss:Bold", "0", _xnFont)=="1")
					return true;
				else
					return false;
			}
			set
			{
				// False is written as "0" rather than removing the attribute.
				XmlHelper.SetAttributeValue("ss:Bold", value?"1":"0", _xnFont, _xnFont.OwnerDocument);
			}
		}

		public string Color
		{                
			get 
			{ 
				return XmlHelper.GetAttributeValue("ss:Color", "Automatic", _xnFont);
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:Color", value, _xnFont, _xnFont.OwnerDocument);
			}
		}


		public string FontName
		{
			get 
			{ 
				return XmlHelper.GetAttributeValue("ss:FontName", "Arial", _xnFont);
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:FontName", value, _xnFont, _xnFont.OwnerDocument);
			}
		}

		public ExcelUnderlineStyle UnderLineStyle
		{
			get 
			{ 
				// The raw attribute text is looked up in the underline table. None serves both as
				// the default for a missing attribute and as the result when the text has no table
				// entry.
				return (ExcelUnderlineStyle)ExcelAttributeHelper.GetEnumFromAttributWert(XmlHelper.GetAttributeValue("ss:Underline", "None", _xnFont),
					ExcelAttributeHelper.HTAttributeValueByExcelUnderlineStyle, ExcelUnderlineStyle.None);
			}
			set 
			{ 
				// Translates the enum back into attribute text, falling back to "None" when the
				// table has no entry for the value.
				string sAttributeValue = ExcelAttributeHelper.GetAttributWertFromEnum(value, ExcelAttributeHelper.HTAttributeValueByExcelUnderlineStyle, "None");
				XmlHelper.SetAttributeValue("ss:Underline", sAttributeValue, _xnFont, _xnFont.OwnerDocument);
			}
		}

		public ExcelTextVerticalAlignType VerticalAlign
		{
			get 
			{ 
				// Same lookup as UnderLineStyle, but against the vertical-align table, with None
				// as both default and fallback.
				return (ExcelTextVerticalAlignType)ExcelAttributeHelper.GetEnumFromAttributWert(XmlHelper.GetAttributeValue("ss:VerticalAlign", "None", _xnFont),
					ExcelAttributeHelper.HTAttributeValueByExcelTextVerticalAlignType, ExcelTextVerticalAlignType.None);
			}
			set 
			{ 
				string sAttributeValue = ExcelAttributeHelper.GetAttributWertFromEnum(value, ExcelAttributeHelper.HTAttributeValueByExcelTextVerticalAlignType, "None");
				XmlHelper.SetAttributeValue("ss:VerticalAlign", sAttributeValue, _xnFont, _xnFont.OwnerDocument);
			}
		}

		public bool Italic
		{
			get
			{
				if(XmlHelper.GetAttributeValue("ss:Italic", "0", _xnFont)=="1")
					return true;
				else
					return false;
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:Italic", value?"1":"0", _xnFont, _xnFont.OwnerDocument);
			}
		}

		public bool Outline
		{
			get
			{
				if(XmlHelper.GetAttributeValue("ss:Outline", "0", _xnFont)=="1")
					return true;
				else
					return false;
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:Outline", value?"1":"0", _xnFont, _xnFont.OwnerDocument);
			}
		}


		public bool Shadow
		{
			get
			{
				if(XmlHelper.GetAttributeValue("ss:Shadow", "0", _xnFont)=="1")
					return true;
				else
					return false;
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:Shadow", value?"1":"0", _xnFont, _xnFont.OwnerDocument);
			}
		}

		public bool StrikeThrough
		{
			get
			{
				if(XmlHelper.GetAttributeValue("ss:StrikeThrough", "0", _xnFont)=="1")
					return true;
				else
					return false;
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:StrikeThrough", value?"1":"0", _xnFont, _xnFont.OwnerDocument);
			}
		}

		public double Size
		{
			get 
			{ 
				// A font without ss:Size reads as 0.0.
				return XmlHelper.GetAttributeValue("ss:Size", 0.0, _xnFont);
			}
			set 
			{ 
				// Zero removes ss:Size instead of storing 0, so the getter reports 0.0 through its
				// default again. Negative values are still written.
				if(value == 0.0)
					XmlHelper.DeleteAttribute("ss:Size", _xnFont);
				else
					XmlHelper.SetAttributeValue("ss:Size", value, _xnFont, _xnFont.OwnerDocument);
			}
		}


		public XmlNode Node { get { return _xnFont; } }
    
		public void CleanUpBeforeSave()
		{
		}

		/// <summary>
		/// Clones each attribute of yFont onto this node; an attribute of the same name already
		/// here is replaced, as XmlAttributeCollection.Append does. The clones belong to yFont's
		/// document, so both fonts must share one XmlDocument for Append to accept them.
		/// </summary>
		public void ImportFromOther(ExcelFont yFont)
		{
			// Alle Attribute vom Original importieren
			foreach (XmlAttribute xaOwnSourceAttribute in yFont.Node.Attributes)
			{
				// CloneNode returns XmlNode, so the result is cast back to XmlAttribute before
				// appending.
				XmlAttribute xaClonedAttribute = xaOwnSourceAttribute.CloneNode(true) as XmlAttribute;
				if (xaClonedAttribute != null)
					_xnFont.Attributes.Append(xaClonedAttribute);
			}
		}
	}
}
