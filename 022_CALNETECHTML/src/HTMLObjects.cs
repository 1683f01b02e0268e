/*
 * Builds an HTML object model in memory and writes it out as markup. It also renders a loaded
 * XmlDocument as an indented two-column HTML table. Tags keep their attributes in
 * HTMLAttributeCollection, which mirrors its list in a name-keyed Hashtable through the
 * CollectionBase completion hooks, and cells added through HTMLCellCollection also go into the
 * row's object collection. HTMLDocument owns the head and body, escapes text through a shared
 * static XmlText under a lock, and writes a doctype before its own tag. HTMLDocumentFromXML is
 * used by loading XML, calling GenerateHTML and then saving, and each GenerateHTML call appends
 * another table to the target tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.HTML
{
	/// <summary>
	/// Represents an attribute like 'name = "value"' in a HTML tag.
	/// </summary>
	[Serializable]
	public class HTMLAttribute : HTMLObject
	{
		#region Variables
		/// <summary>
		/// When true, only the name is written, as for a bare nowrap attribute, and the value part
		/// is skipped entirely.
		/// </summary>
		private bool _noValue;
		/// <summary>
		/// Name and value are held as text objects so they render through their own
		/// WriteHTMLContent and receive this attribute's Document in OnDocumentChanged.
		/// </summary>
		private HTMLText _nameText = new HTMLText();
		private HTMLValueText _valueText = new HTMLValueText();
		#endregion

		#region Constructors
		public HTMLAttribute()
		{
		}

		public HTMLAttribute(string yName, object yValue): this()
		{
			_nameText.Value = yName;
			_valueText.Value = yValue;
		}
		#endregion

		/// <summary>
		/// The name is written first, then, unless NoValue is set, an equals sign, an opening
		/// quote, the value text and a closing quote.
		/// </summary>
		protected override void WriteInnerText(TextWriter yWriter)
		{
			_nameText.WriteHTMLContent(yWriter);
			if (!_noValue)
			{
				yWriter.Write("=\"");
				_valueText.WriteHTMLContent(yWriter);
				yWriter.Write("\"");
			}
		}

		#region Properties

		public string Name
		{
			get { return _nameText.Value; }
			set { _nameText.Value = value; }
		}

		public object Value
		{
			get { return _valueText.Value; }
			set { _valueText.Value = value; }
		}

		public string ValueText
		{
			get { return _valueText.ValueText; }
			set { _valueText.ValueText = value; }
		}

		/// <summary>
		/// Hands the new document to both text parts before the base handling, so they render
		/// against the same document as the attribute.
		/// </summary>
		protected override void OnDocumentChanged(object sender, HTMLObjectEventArgs e)
		{
			_nameText.Document = this.Document;
			_valueText.Document = this.Document;
			base.OnDocumentChanged(sender, e);
		}

		public bool NoValue
		{
			get { return _noValue; }
			set { _noValue = value; }
		}

		#endregion
	}

	/// <summary>
	/// A collection of attributes, including acces methods by name.
	/// This collection is used in HTMLTag.
	/// </summary>
	[Serializable]
	public class HTMLAttributeCollection: CollectionBase
	{
	
		#region Variables

		/// <summary>
		/// Owning tag; its Document is given to attributes added through Add, the indexer and
		/// SetAttributeValue.
		/// </summary>
		private HTMLTag _parent;
		/// <summary>
		/// Name-to-attribute index kept in step with the list by the On...Complete overrides; every
		/// lookup by name goes through it, and a later insert of the same name overwrites the
		/// entry.
		/// </summary>
		private Hashtable _htAttributesByName = new Hashtable();

		#endregion
	
		#region Constructors
		public HTMLAttributeCollection(HTMLTag yParent)
		{
			_parent = yParent;
		}
		#endregion

		#region Adding objects
		/// <summary>
		/// Replaces any attribute of the same name by removing the old one first, so the list keeps
		/// one entry per name; the new attribute then takes the parent's document if it differs.
		/// </summary>
		public void Add(HTMLAttribute yAttribute)
		{
			HTMLAttribute lOldAttribute = _htAttributesByName[yAttribute.Name] as HTMLAttribute;
			if (lOldAttribute != null) List.Remove(lOldAttribute);
            List.Add(yAttribute);
			if (_parent != null && yAttribute.Document != _parent.Document)
				yAttribute.Document = _parent.Document;
		}
		#endregion

		#region Acces methods - General
		/// <summary>
		/// Returns the existing attribute, or creates one with an empty string value and adds it;
		/// repeated calls with one name return the same object.
		/// </summary>
		public HTMLAttribute Ensure(string yName)
		{
			HTMLAttribute lAttribute = _htAttributesByName[yName] as HTMLAttribute;
			if (!Exists(yName))
			{
				lAttribute = new HTMLAttribute(yName, "");
				Add(lAttribute);
			}
			return lAttribute;
		}

		/// <summary>
		/// Marks the attribute as valueless even if it already existed with a value, so afterwards
		/// only its name is written.
		/// </summary>
		public HTMLAttribute EnsureWithNoValue(string yName)
		{
			HTMLAttribute lAttribute = Ensure(yName);
			lAttribute.NoValue = true;
			return lAttribute;
		}
		#endregion

		#region Acces methods - Value text
		/// <summary>
		/// Returns yDefault only when the attribute is absent; an attribute that exists with an
		/// empty value yields "" instead.
		/// </summary>
		public string this[string yName, string yDefault]
		{
			get
			{
				HTMLAttribute lAttribute = _htAttributesByName[yName] as HTMLAttribute;
				if (lAttribute != null)
					return lAttribute.ValueText;
				else
					return yDefault;
			}
		}

		/// <summary>
		/// An absent attribute reads as "", so this cannot tell absent from empty; Exists does
		/// that.
		/// </summary>
		public string this[string yName]
		{
			get
			{
				HTMLAttribute lAttribute = _htAttributesByName[yName] as HTMLAttribute;
				if (lAttribute != null)
					return lAttribute.ValueText;
				else
					return "";
			}
			set
			{
				// Assigning null deletes the attribute; any other string updates the existing one
				// or creates it.
				if (value == null)
				{
					Remove(yName);
				}
				else
				{
					HTMLAttribute lAttribute = _htAttributesByName[yName] as HTMLAttribute;
					if (lAttribute == null)
					{
						lAttribute = new HTMLAttribute(yName, value);
						// New attributes go straight into the list, where OnInsertComplete indexes
						// them, and receive the parent's document right after.
						List.Add(lAttribute);
						lAttribute.Document = _parent.Document;
					}
					else
						lAttribute.Value = value;
				}
			}
		}
		#endregion

		#region Acces methods - Value
		/// <summary>
		/// Returns the stored value object rather than its text, or null when no attribute has that
		/// name.
		/// </summary>
		public object GetAttributeValue(string yName)
		{
			HTMLAttribute lAttribute = GetAttribute(yName);
			if (lAttribute != null)
				return lAttribute.Value;
			return null;
		}

		/// <summary>
		/// Same create-or-update path as the string indexer but takes any object; a null value is
		/// stored rather than removing the attribute.
		/// </summary>
		public void SetAttributeValue(string yName, object yValue)
		{
			HTMLAttribute lAttribute = _htAttributesByName[yName] as HTMLAttribute;
			if (lAttribute == null)
			{
				lAttribute = new HTMLAttribute(yName, yValue);
				List.Add(lAttribute);
				lAttribute.Document = _parent.Document;
			}
			else
				lAttribute.Value = yValue;
		}
		#endregion

		#region Acces methods - Attribute
		public HTMLAttribute GetAttribute(string yName)
		{
			return _htAttributesByName[yName] as HTMLAttribute;
		}
		#endregion

		#region Acces methods - Remove, Exists

		/// <summary>
		/// Unknown names are ignored; the removal hook drops the index entry.
		/// </summary>
		public void Remove(string yName)
		{
			HTMLAttribute lAttribute = _htAttributesByName[yName] as HTMLAttribute;
			if (lAttribute != null) List.Remove(lAttribute);
		}

		public bool Exists(string yName)
		{
			return _htAttributesByName.ContainsKey(yName);
		}
		#endregion
	
		#region Protected methods

		/// <summary>
		/// Clear does not raise per-item removal hooks, so the name index is emptied here to stay
		/// in step with the list.
		/// </summary>
		protected override void OnClearComplete()
		{
			_htAttributesByName.Clear();
			base.OnClearComplete ();
		}

		/// <summary>
		/// Indexes by the name the attribute has at insertion time.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			HTMLAttribute lAttribute = value as HTMLAttribute;
			_htAttributesByName[lAttribute.Name] = lAttribute;
			base.OnInsertComplete (index, value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			HTMLAttribute lAttribute = value as HTMLAttribute;
			if (_htAttributesByName.ContainsKey(lAttribute.Name))
				_htAttributesByName.Remove(lAttribute.Name);

			base.OnRemoveComplete (index, value);
		}

		/// <summary>
		/// Replacing an item by position re-keys the index: the old name is dropped and the new
		/// attribute is stored under its own name.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			HTMLAttribute lOldAttribute = oldValue as HTMLAttribute;
			if (lOldAttribute != null && _htAttributesByName.ContainsKey(lOldAttribute.Name))
				_htAttributesByName.Remove(lOldAttribute.Name);

			HTMLAttribute lNewAttribute = newValue as HTMLAttribute;
			_htAttributesByName[lNewAttribute.Name] = lNewAttribute;

			base.OnSetComplete (index, oldValue, newValue);
		}
		#endregion

		#region Internal methods


		/// <summary>
		/// Called when the owning tag moves to another document so each attribute follows it.
		/// </summary>
		internal void HandleParentDocumentChanged()
		{
			foreach (HTMLAttribute lAttribute in this)
			{
				lAttribute.Document = _parent.Document;
			}
		}
		#endregion
	}

	/// <summary>
	/// Represents a HTML &lt;br&gt; tag.
	/// </summary>
	[Serializable]
	public class HTMLBreak: HTMLObject
	{
		public HTMLBreak()
		{
		}

		/// <summary>
		/// Always emits the self-closing form, whether or not the document is XHTML.
		/// </summary>
		protected override void WriteInnerText(TextWriter yWriter)
		{
			yWriter.Write("<br/>");
		}
	}

	/// <summary>
	/// Represents a HTML &lt;td&gt; tag.
	/// </summary>
	[Serializable]
	public class HTMLCell: HTMLTag
	{
		#region Constructors
		/// <summary>
		/// Every cell is a td tag; the other constructors add one child, a text run or a link.
		/// </summary>
		public HTMLCell(): base("td")
		{
		}
		public HTMLCell(string yText): this()
		{
			this.Objects.Add(new HTMLRun(yText));
		}
		public HTMLCell(string yText, string yUrl): this()
		{
			HTMLLink lLink = new HTMLLink(yText);
			lLink.HRef = yUrl;
			this.Objects.Add(lLink);
		}
		#endregion

		#region Properties
		/// <summary>
		/// These pass through the string indexer, so an absent attribute reads as "" and assigning
		/// null removes it.
		/// </summary>
		public string Width
		{
			get { return Attributes["width"]; }
			set { Attributes["width"] = value; }
		}
		public string ColSpan
		{
			get { return Attributes["colspan"]; }
			set { Attributes["colspan"] = value; }
		}
		public string RowSpan
		{
			get { return Attributes["rowspan"]; }
			set { Attributes["rowspan"] = value; }
		}
		/// <summary>
		/// nowrap is written without a value; only its presence decides the result.
		/// </summary>
		public bool NoWrap
		{
			get { return this.Attributes.Exists("nowrap"); }
			set
			{
				if (value)
					this.Attributes.EnsureWithNoValue("nowrap");
				else
					this.Attributes.Remove("nowrap");
			}
		}
		public HTMLAlignment ContentAlignment
		{
			get
			{
				// An absent or empty align reads as Left; any other text is mapped to an
				// HTMLAlignment member by name through EnumWalker.
				string alignment = Attributes["align"];
				if (alignment == String.Empty)
					return HTMLAlignment.Left;
				else
					return (HTMLAlignment) new EnumWalker(typeof(HTMLAlignment)).GetValueFromName(alignment);
			}
			set
			{
				string alignment = value.ToString();
				// Setting undefined stores an empty align attribute rather than removing it, and
				// reading that back gives Left.
				if (value == HTMLAlignment.undefined)
					alignment = "";
				Attributes["align"] = alignment;
			}
		}

		/// <summary>
		/// Unlike ContentAlignment, an absent valign reads as undefined, and setting undefined
		/// removes the attribute.
		/// </summary>
		public HTMLCellVAlign VAlign
		{
			get
			{
				string lAlignment = Attributes["valign"];
				if (lAlignment == String.Empty)
					return HTMLCellVAlign.undefined;
				else
					return (HTMLCellVAlign) new EnumWalker(typeof(HTMLCellVAlign)).GetValueFromName(lAlignment);
			}
			set
			{
				string lAlignment = value.ToString();
				if (value == HTMLCellVAlign.undefined)
				{
					Attributes.Remove("valign");
				}
				else
					Attributes["valign"] = lAlignment;
			}
		}
		#endregion
	}

	/// <summary>
	/// A collection of HTML table cells. 
	/// </summary>
	[Serializable]
	public class HTMLCellCollection: CollectionBase
	{
		#region Variables
		private HTMLRow _parent;
		/// <summary>
		/// The row's general child collection; each cell is also added there, alongside this typed
		/// list.
		/// </summary>
		private HTMLObjectCollection _baseObjects;
		#endregion

		#region Constructors
		public HTMLCellCollection(HTMLRow yParent, HTMLObjectCollection yBaseObjects)
		{
			_parent = yParent;
			_baseObjects = yBaseObjects;
		}
		#endregion

		#region Adding objects
		/// <summary>
		/// The cell goes into both collections, then gets a level one deeper than the row, the
		/// row's document and the row as parent.
		/// </summary>
		public void Add(HTMLCell yCell)
		{
            List.Add(yCell);
			_baseObjects.Add(yCell);
			yCell.Level = _parent.Level + 1;
			yCell.Document = _parent.Document;
			yCell.ParentObject = _parent;
		}
		#endregion


		#region Array access method
		public HTMLCell this[int yColumn]
		{
			get
			{
				// Reading past the end grows the row: with 2 cells, this[4] adds 4 + 1 - 2 = 3
				// empty cells and returns the last of them. A negative index adds nothing and the
				// list lookup throws.
				int lMissingColumnCount = yColumn + 1 - this.List.Count;
				if (lMissingColumnCount > 0)
				{
					for (int i = 0; i < lMissingColumnCount; i++)
						this.Add(new HTMLCell());
				}
				return this.List[yColumn] as HTMLCell;
			}
		}
		#endregion



		/// <summary>
		/// Called when the owning row moves to another document so each cell follows it.
		/// </summary>
		internal void HandleParentDocumentChanged()
		{
			foreach (HTMLCell lCell in this)
			{
				lCell.Document = _parent.Document;
			}
		}
	}

	/// <summary>
	/// Represents &lt;input type="checkbox" ...&gt; tag.
	/// </summary>
	public class HTMLCheckBox : HTMLInputBase
	{
		public HTMLCheckBox(string yID) : base(yID, "checkbox")
		{
		}

		public bool Checked
		{
			// Presence of the checked attribute alone decides the result; when set, its value is
			// the text "Checked".
			get { return this.Attributes.Exists("checked"); }
			set
			{
				if (value == true)
					this.Attributes.Ensure("checked").Value = "Checked";
				else
					this.Attributes.Remove("checked");
			}
		}
	}

	/// <summary>
	/// Enthält Funktionen zur Umsetzung von Color-Objekten in Strings die HTML-fähig sind.
	/// Alle Funktionen dieser Klasse sind statisch.
	/// </summary>
	public static class HTMLColor
	{
		/// <summary>
		/// Prüft, ob eine Farbe vom Typ Transparent oder Empty ist. In diesem Fall
		/// wird keine bzw. eine leere Farbe für die HTML-Tags erzeugt..
		/// </summary>
		public static bool IsEmptyColor(System.Drawing.Color yColor)
		{
			// System.Drawing compares name and state as well as ARGB, so only these exact two
			// values count as empty and give an empty string.
			if (yColor == System.Drawing.Color.Transparent || yColor == System.Drawing.Color.Empty)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Wandelt ein Color-Objekt in einen HTML-Farbstring.
		/// </summary>
		public static string GetColorString(System.Drawing.Color yColor)
		{
			if (HTMLColor.IsEmptyColor(yColor))
			{
				return "";
			}
			else if (yColor.IsNamedColor)
			{
				return yColor.Name;
			}
			else
			{
				// Alpha is dropped: Color.FromArgb(128, 255, 10, 0) becomes "#FF0A00".
				return string.Format("#{0:X2}{1:X2}{2:X2}", yColor.R, yColor.G, yColor.B);
			}
		}
	}

	/// <summary>
	/// Represents a HTML document with its &lt;html&gt; tag, containing the head and the body.
	/// </summary>
	[Serializable]
    public class HTMLDocument: HTMLFullNewLineTag
	{
		#region Variables
		private HTMLHead _head = new HTMLHead();
		/// <summary>
		/// Head and body are added as the document's two children in the constructor, head first,
		/// so they are written in that order.
		/// </summary>
		private HTMLTag _body = new HTMLFullNewLineTag("body");
		private bool _isXHTML;
		#endregion

		#region Static variables
		/// <summary>
		/// One shared text node is used for escaping; it is mutated on each call, so every use
		/// holds _syncRoot.
		/// </summary>
		static XmlDocument _xmlDocument = null;
		static XmlText _xmlText = null;
		static object _syncRoot = new Object();
		#endregion

		#region Static constructor
		static HTMLDocument()
		{
			lock (_syncRoot)
			{
				_xmlDocument = new XmlDocument();
				_xmlText = (XmlText) _xmlDocument.CreateNode(XmlNodeType.Text, "N", "N");
			}
		}
		#endregion

		#region Static methods
		/// <summary>
		/// XmlText.OuterXml escapes the markup characters, so "a&lt;b &amp; c" becomes "a&amp;lt;b
		/// &amp;amp; c" before the replacements below.
		/// </summary>
		public static string EncodeHTMLText(string yText)
		{
			if (yText == null || yText == "")
				return "";
			string lXmlText;
			lock (_syncRoot)
			{
				_xmlText.Value = yText;
				lXmlText = _xmlText.OuterXml;
			}
			// These German letters are replaced by named entities, so they do not depend on the
			// output encoding.
			lXmlText = lXmlText.Replace("ß", "&szlig;");
			lXmlText = lXmlText.Replace("ä", "&auml;");
			lXmlText = lXmlText.Replace("ö", "&ouml;");
			lXmlText = lXmlText.Replace("ü", "&uuml;");
			lXmlText = lXmlText.Replace("Ä", "&Auml;");
			lXmlText = lXmlText.Replace("Ö", "&Ouml;");
			lXmlText = lXmlText.Replace("Ü", "&Uuml;");
			// Line breaks are normalized in this order: CRLF to CR, LF to CR, then each CR to
			// <br/>, so "a\r\nb\nc" becomes "a<br/>b<br/>c"; doing CRLF first keeps it from
			// yielding two breaks.
			lXmlText = lXmlText.Replace("\r\n", "\r");
			lXmlText = lXmlText.Replace("\n", "\r");
			lXmlText = lXmlText.Replace("\r", "<br/>");
			return lXmlText;
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Chains to the parameterless constructor first, so head and body exist before xmlns is
		/// set.
		/// </summary>
		public HTMLDocument(bool yIsXHTML): this()
        {
			_isXHTML = yIsXHTML;
			if (_isXHTML)
			{
				// that's required for wellformed HTML
				this.Attributes["xmlns"] = "http://www.w3.org/1999/xhtml";
			}
        }
		public HTMLDocument()
            : base("html")
        {
            this.Objects.Add(_head);
            this.Objects.Add(_body);
            this.Document = this;
        }
		#endregion

		#region Properties
		public HTMLHead Head
		{
			get { return _head; }
		}

		public HTMLTag Body
		{
			get { return _body; }
		}
		#endregion

		#region Public methods
		public void Save(TextWriter yWriter)
		{
			this.WriteHTMLContent(yWriter);
			yWriter.Flush();
		}

		/// <summary>
		/// The StreamWriter uses the Encoding held in the head; it is flushed but not closed, so
		/// the caller's stream stays open.
		/// </summary>
		public void Save(Stream yStream)
		{
			//
			// note: the Encoding has to be set before Save is called
			//
			StreamWriter lWriter = new StreamWriter(yStream, this.Encoding);
            this.Save(lWriter);
			lWriter.Flush();
		}

		public void Save(string yPath)
		{
			// File.Create creates or overwrites the file at yPath.
			Stream lStream = File.Create(yPath);
            this.Save(lStream);
			lStream.Close();
		}


		/// <summary>
		/// Stored on the head element, and read by Save(Stream) when the writer is created.
		/// </summary>
		public Encoding Encoding
		{
			get { return Head.ContentEncoding; }
			set { Head.ContentEncoding = value; }
		}

		/// <summary>
		/// Do not set this property for the HTMLDocument object.
		/// </summary>
		public override HTMLDocument Document
		{
			// The document is always its own Document; assignments, including the one in the
			// constructor, are ignored.
			get { return this; }
			set { }
		}

		/// <summary>
		/// Do not set this property for the HTMLDocument object.
		/// </summary>
		public override HTMLContainer ParentObject
		{
			// The root has no parent; assignments are ignored.
			get { return null; }
			set { }
		}

		/// <summary>
		/// Instance hook that defaults to the static EncodeHTMLText; derived documents can override
		/// it.
		/// </summary>
		public virtual string EncodeText(string yText)
		{
			return EncodeHTMLText(yText);
		}

		/// <summary>
		/// After the base disposal, head and body are disposed and set to null, so Head and Body
		/// return null afterwards.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			if (_head != null) _head.Dispose();
			_head = null;
			if (_body != null) _body.Dispose();
			_body = null;
		}
		#endregion

		#region Protected methods

		protected override void WriteHeaderContent(TextWriter yWriter)
		{
			// The doctype precedes the html tag written by the base class; the XML declaration is
			// added only for XHTML.
			if (WriteDocTypeLiteral())
			{
				if (this.IsXHTML)
				{
					yWriter.Write("<?xml version=\"1.0\" ?>\r\n");
					yWriter.Write("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" >\r\n");
				}
				else
				{
					yWriter.Write("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">\r\n");
				}
			}
			base.WriteHeaderContent(yWriter);
		}

		/// <summary>
		/// Derived documents can return false to write no declaration or doctype.
		/// </summary>
		protected virtual bool WriteDocTypeLiteral()
		{
			return true;
		}

		#endregion

		#region Public properties
		public bool IsXHTML { get { return _isXHTML; } }
		#endregion
	}


	/// <summary>
	/// As a MarshalByRefObject, an instance can be used across application domains by reference.
	/// </summary>
	public class HTMLDocumentFromXML: MarshalByRefObject
	{
		#region Variables
		private HTMLTag _htmlContentTagToFill;
		private XmlDocument _xmlDoc = new XmlDocument();
		private HTMLDocument _htmlDoc = new HTMLDocument();
		private Dictionary<XmlNode, FormatXMLToHTMLState> _dictStatesByNode = new Dictionary<XmlNode, FormatXMLToHTMLState>();
		/// <summary>
		/// Width for the main table; an empty string leaves the table's width unset.
		/// </summary>
		private string _tableWidthText = "";
		private bool _showNamespaces = true;
		private bool _showComments = true;
		#endregion

		#region Constructors
		public HTMLDocumentFromXML()
		{
		}
		#endregion

		#region Public methods
		public void LoadXmlDocument(string yFilePath)
		{
			_xmlDoc.Load(yFilePath);
		}
		public void LoadXmlDocument(Stream yStream)
		{
			_xmlDoc.Load(yStream);
		}
		public void LoadXmlDocument(TextReader yReader)
		{
			_xmlDoc.Load(yReader);
		}

		public void SaveHTMLDocument(string yFilePath)
		{
			_htmlDoc.Save(yFilePath);
		}
		public void SaveHTMLDocument(Stream yStream)
		{
			_htmlDoc.Save(yStream);
		}
		public void SaveHTMLDocument(TextWriter yWriter)
		{
			_htmlDoc.Save(yWriter);
		}

		/// <summary>
		/// Only comments, when ShowComments is set, and elements at document level are rendered,
		/// each at indent 0; declarations and processing instructions are skipped.
		/// </summary>
		public void GenerateHTML()
		{
			HTMLTable lMainTable = new HTMLTable();
			if (_tableWidthText != "")
				lMainTable.Width = _tableWidthText;

			// Appended on every call, so calling GenerateHTML twice puts two tables into the
			// target tag.
			this.HTMLContentTagToFill.Objects.Add(lMainTable);
			
			foreach (XmlNode lNode in _xmlDoc.ChildNodes)
			{
				if (lNode is XmlComment && ShowComments)
					WriteXMLComment(0, lNode as XmlComment, lMainTable, _xmlDoc.NamespaceURI);
				else if (lNode is XmlElement)
					WriteXMLElement(0, lNode as XmlElement, lMainTable, _xmlDoc.NamespaceURI);
			}
		}

		private void CrawlNodesForState(XmlNode yNode, XmlNode yParent)
		{
			if (yNode is XmlElement || yNode is XmlDocument)
			{
				FormatXMLToHTMLState lCurrentState = null;
				if (_dictStatesByNode.ContainsKey(yNode))
					lCurrentState = _dictStatesByNode[yNode];

				FormatXMLToHTMLState lNewState = new FormatXMLToHTMLState(lCurrentState);

				foreach (XmlAttribute lAttribute in yNode.Attributes)
				{
					if (lAttribute.Name.StartsWith("xmlns"))
					{
						string lNamespace = lAttribute.Value;
						string lPrefix = "";
						int lIndex = lAttribute.Name.IndexOf(":");
						if (lIndex >= 0) lPrefix = lAttribute.Name.Substring(lIndex + 1);
						lNewState.AddNamespace(lPrefix, lNamespace);
					}
				}

				_dictStatesByNode[yNode] = lNewState;

				if (yParent != null)
				{
					// Wenn man sich nicht am Wurzelelement befindet, die eingehenden Namespaces (nach Prefix aufgeschlüsselt) vergleichen
					if (lCurrentState != null)
						lNewState.CalcDifferences(lCurrentState);
				}

				if (yNode.HasChildNodes)
				{
					foreach (XmlNode lChildNode in yNode.ChildNodes)
					{
						CrawlNodesForState(lChildNode, yNode);
					}
				}
			}
		}

		/// <summary>
		/// Row layout: indented bold label, with the namespace in parentheses when it is non-empty,
		/// differs from the element's and ShowNamespaces is on; the second cell holds the quoted
		/// value or an italic placeholder.
		/// </summary>
		private void WriteXMLAttribute(int yIndent, XmlAttribute yAttribute, HTMLTable yTable, string yLastNamespace)
		{
			HTMLRow lRow = yTable.AddRow();
			string lNamespaceURI = yAttribute.NamespaceURI;

			HTMLCell lCell1 = lRow.AddCell();
			string lIndention = this.GetIndention(yIndent);
			lCell1.AddLiteral(lIndention);
			HTMLRun lLabelRun;
			if (lNamespaceURI != "" && lNamespaceURI != yLastNamespace && ShowNamespaces)
			{
				lLabelRun = lCell1.AddRun(
					string.Format("{0} ({1}): ", yAttribute.LocalName, yAttribute.NamespaceURI));
			}
			else
			{
				lLabelRun = lCell1.AddRun(string.Format("{0}: ",
					yAttribute.LocalName));
			}
			lLabelRun.Font.Bold = true;
			lCell1 = lRow.AddCell();
			if (StringHelpers.IsNullOrEmpty(yAttribute.Value))
				lCell1.AddRun("<nicht ausgefüllt>").Font.Italic = true;
			else
				lCell1.AddRun(string.Format("\"{0}\"", yAttribute.Value));
		}

		/// <summary>
		/// The comment text takes one italic row whose single cell spans both columns.
		/// </summary>
		private void WriteXMLComment(int yIndent, XmlComment yNode, HTMLTable yTable, string yLastNamespace)
		{
			string lIndention = this.GetIndention(yIndent);
			HTMLRow lRow = yTable.AddRow();
			lRow.Font.Italic = true;
			lRow.AddCell(yNode.Data).ColSpan = "2";
		}

		/// <summary>
		/// For &lt;a x="1"&gt;&lt;b&gt;t&lt;/b&gt;&lt;/a&gt; the rows are "a (Beginn)", then an
		/// indented "x:" with "1" in quotes, then "b:" with "t" in quotes, then "(Ende von a)".
		/// </summary>
		private void WriteXMLElement(int yIndent, XmlElement yNode, HTMLTable yTable, string yLastNamespace)
		{
			string lIndention = this.GetIndention(yIndent);
			string lNamespaceURI = yNode.NamespaceURI;

			List<XmlNode> lChildElementNodes = new List<XmlNode>();
			List<XmlAttribute> lChildAttributeNodes = new List<XmlAttribute>();

			foreach (XmlNode lChildNode in yNode.ChildNodes)
			{
				if (lChildNode is XmlElement || (lChildNode is XmlComment && ShowComments))
					lChildElementNodes.Add(lChildNode);
			}

			foreach (XmlAttribute lAttribute in yNode.Attributes)
			{
				// Namespace declarations and the two named local names are left out of the
				// attribute rows.
				if (lAttribute.LocalName != "XmlNamespace" && lAttribute.LocalName != "DefaultNamespaceName" && !lAttribute.Name.StartsWith("xmlns"))
					lChildAttributeNodes.Add(lAttribute);
			}

			// Ist das Element nicht leer, muss danach auch noch ein leerer endtag erscheinen
			bool lIsNotEmptyElement = false;
			if (lChildAttributeNodes.Count > 0)
				lIsNotEmptyElement = true;
			if (lChildElementNodes.Count > 0)
				lIsNotEmptyElement = true;

			// Elements with attributes or child nodes get a start row; the second cell shows the
			// namespace only when it differs from the parent's.
			if (lIsNotEmptyElement)
			{
				HTMLRow lRow = yTable.AddRow();
				HTMLCell lCell1 = lRow.AddCell();
				lCell1.AddLiteral(lIndention);
				lCell1.AddRun(string.Format("{0} (Beginn)", yNode.LocalName)).Font.Bold = true;
				if (lNamespaceURI != yLastNamespace && ShowNamespaces)
				{
					HTMLCell lCell2 = lRow.AddCell();
					lCell2.Font.Italic = true;
					lCell2.AddRun(string.Format("{0}", lNamespaceURI));
				}
				else
					lRow.AddCell();
			}

			if (lChildAttributeNodes.Count > 0)
			{
				foreach (XmlAttribute lAttribute in lChildAttributeNodes)
				{
					WriteXMLAttribute(yIndent + 1, lAttribute, yTable, lNamespaceURI);
				}
			}

			// Without child elements: an element with attributes gets an "Inhalt:" row only when
			// it has text, while a bare leaf always gets one label row.
			if (lChildElementNodes.Count <= 0)
			{
				HTMLRow lDataRow = null;
				if (lIsNotEmptyElement && !StringHelpers.IsNullOrEmpty(yNode.InnerText))
				{
					lDataRow = yTable.AddRow();
				}
				else if (!lIsNotEmptyElement)
				{
					lDataRow = yTable.AddRow();
				}
				if (lDataRow != null)
				{
					if (lIsNotEmptyElement)
					{
						HTMLCell lCell1 = lDataRow.AddCell();
						string lIndention1 = this.GetIndention(yIndent + 1);
						lCell1.AddLiteral(lIndention1);
						lCell1.AddRun("Inhalt:").Font.Bold = true;
					}
					else
					{
						HTMLCell lCell1 = lDataRow.AddCell();
						lCell1.AddLiteral(lIndention);
						HTMLRun lLabelRun;
						if (lNamespaceURI != "" && lNamespaceURI != yLastNamespace && ShowNamespaces)
						{
							lLabelRun = lCell1.AddRun(
								string.Format("{0} ({1}): ", yNode.LocalName, yNode.NamespaceURI));
						}
						else
						{
							lLabelRun = lCell1.AddRun(string.Format("{0}: ",
								yNode.LocalName));
						}
						lLabelRun.Font.Bold = true;
					}
					HTMLCell lCell2 = lDataRow.AddCell();
					if (StringHelpers.IsNullOrEmpty(yNode.InnerText))
						lCell2.AddRun("<nicht ausgefüllt>").Font.Italic = true;
					else
					{
						// Only direct XmlText children are joined; CDATA and whitespace nodes are
						// not included.
						string lXMLText = this.GetXMLText(yNode);
						lCell2.AddRun(string.Format("\"{0}\"", lXMLText));
					}
				}
			}

			// Children are rendered one level deeper, with this element's namespace passed as the
			// last one.
			if (lChildElementNodes.Count > 0)
			{
				foreach (XmlNode lNode in lChildElementNodes)
				{
					if (lNode is XmlElement)
						WriteXMLElement(yIndent + 1, lNode as XmlElement, yTable, lNamespaceURI);
					else if (lNode is XmlComment)
						WriteXMLComment(yIndent + 1, lNode as XmlComment, yTable, lNamespaceURI);
				}
			}

			// Closing row, matching the start row written for non-empty elements.
			if (lIsNotEmptyElement)
			{
				HTMLRow lRow = yTable.AddRow();
				HTMLCell lCell1 = lRow.AddCell();
				lCell1.AddLiteral(lIndention);
				lCell1.AddRun(string.Format("(Ende von {0})", yNode.LocalName)).Font.Bold = true;
				lCell1.Font.Italic = true;
				lRow.AddCell();
			}
		}

		private string GetXMLText(XmlElement yElement)
		{
			StringBuilder lStringBuilder = new StringBuilder();
			foreach (XmlNode lNode in yElement.ChildNodes)
			{
				XmlText lXmlText = lNode as XmlText;
				if (lXmlText != null)
					lStringBuilder.Append(lXmlText.Value);
			}
			return lStringBuilder.ToString();
		}

		private string GetIndention(int yIndent)
		{
			StringBuilder lStringBuilder = new StringBuilder();
			// Each level adds four non-breaking spaces. Example: level 2 gives 8 "&nbsp;".
			for (int i = 0; i < yIndent * 4; i++)
				lStringBuilder.Append("&nbsp;");
			return lStringBuilder.ToString();
		}
		#endregion

		#region Public properties
		public XmlDocument XmlDoc
		{
			get { return _xmlDoc; }
			set { _xmlDoc = value; }
		}
		public HTMLDocument HTMLDoc
		{
			get { return _htmlDoc; }
			// Resetting the content tag makes the getter fall back to the new document's body.
			set
			{
				_htmlDoc = value;
				_htmlContentTagToFill = null;
			}
		}
		/// <summary>
		/// Falls back to the current HTMLDoc's Body on first use; set another tag to place the
		/// table elsewhere.
		/// </summary>
		public HTMLTag HTMLContentTagToFill
		{
			get
			{
				if (_htmlContentTagToFill == null)
					_htmlContentTagToFill = _htmlDoc.Body;
				return _htmlContentTagToFill;
			}
			set { _htmlContentTagToFill = value; }
		}
		public string TableWidthText
		{
			get { return _tableWidthText; }
			set { _tableWidthText = value; }
		}
		public bool ShowNamespaces
		{
			get { return _showNamespaces; }
			set { _showNamespaces = value; }
		}
		public bool ShowComments
		{
			get { return _showComments; }
			set { _showComments = value; }
		}
		#endregion

		#region Helper classes

		/// <summary>
		/// Namespace scope per node: a prefix table, a parent state used for lookups, and prefix
		/// lists computed against an earlier state.
		/// </summary>
		private class FormatXMLToHTMLState
		{
			private FormatXMLToHTMLState _parentState;
			/// <summary>
			/// Keys are prefixes and values are namespace URIs; the default namespace uses "" as
			/// its prefix.
			/// </summary>
			private Hashtable _htNamespacesByURI = new Hashtable();

			private string[] _removedPrefixes = new string[0];
			private string[] _addedPrefixes = new string[0];
			private string[] _changedPrefixes = new string[0];

			public FormatXMLToHTMLState(FormatXMLToHTMLState yParentState)
			{
				_parentState = yParentState;
			}

			public void ClearNamespaces()
			{
				_htNamespacesByURI.Clear();
			}

			public void AddNamespace(string yPrefix, string yNamespaceURI)
			{
				_htNamespacesByURI[yPrefix] = yNamespaceURI;
			}

			/// <summary>
			/// Vergleicht den aktuellen Status mit einem anderen und berechnet welche Namespaces enfernt, hinzugefügt oder geändert wurden
			/// </summary>
			public void CalcDifferences(FormatXMLToHTMLState yStateBefore)
			{
				// Prefixes from both states are merged and sorted, then each is resolved through
				// the parent chains. Example: before {p: A}, now {p: B, q: C} gives changed [p]
				// and added [q].
				Hashtable htAllPrefixes = new Hashtable();
				foreach (string lPrefix in yStateBefore._htNamespacesByURI.Keys) htAllPrefixes[lPrefix] = null;
				foreach (string lPrefix in this._htNamespacesByURI.Keys) htAllPrefixes[lPrefix] = null;
				ArrayList lKeys = new ArrayList(htAllPrefixes.Keys);
				lKeys.Sort();

				List<string> lRemovedPrefixes = new List<string>();
				List<string> lAddedPrefixes = new List<string>();
				List<string> lChangedPrefixes = new List<string>();

				foreach (string lPrefix in lKeys)
				{
					string lOldNamespace = yStateBefore.GetNamespace(lPrefix);
					string lNewNamespace = this.GetNamespace(lPrefix);
					if (lOldNamespace != null || lNewNamespace != null)
					{
						if (lOldNamespace == null)
							lAddedPrefixes.Add(lPrefix);
						else if (lNewNamespace == null)
							lRemovedPrefixes.Add(lPrefix);
						else if (lOldNamespace != lNewNamespace)
							lChangedPrefixes.Add(lPrefix);
					}
                }
				_changedPrefixes = lChangedPrefixes.ToArray();
				_removedPrefixes = lRemovedPrefixes.ToArray();
				_addedPrefixes = lAddedPrefixes.ToArray();
			}

			public string[] RemovedPrefixes
			{
				get { return _removedPrefixes; }
			}

			public string[] AddedPrefixes
			{
				get { return _addedPrefixes; }
			}

			public string[] ChangedPrefixes
			{
				get { return _changedPrefixes; }
			}

			public string GetNamespace(string yPrefix)
			{
				// Looks in this state's own table, then up through the parent states; null when
				// none of them has the prefix.
				string lNamespace = _htNamespacesByURI[yPrefix] as string;
				if (lNamespace == null && _parentState != null)
					lNamespace = _parentState.GetNamespace(yPrefix);
				return lNamespace;
			}
		}
		#endregion
	}
}
