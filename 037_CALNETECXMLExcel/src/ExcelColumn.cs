/*
 * Reads and writes the ss: attributes of one spreadsheet Column element directly in the DOM, using
 * the same Index scheme as ExcelCell. ss:Index is cached in _index and written only while
 * IndexExplicite is true. ExcelColumnCollection supplies implicit positions and decides before
 * saving which columns keep the attribute.
 */
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.XML.Excel
{
	/// <summary>
	/// Wraps one Column element.
	/// </summary>
	public class ExcelColumn : IXMLNodeBasedObject
	{

		private XmlNode _xnNode = null;

		public ExcelColumn(XmlNode yColumnNode)
		{
			_xnNode = yColumnNode;
		}

		private bool _indexExplicite = false;

		#region Attrs

		/// <summary>
		/// -1 means ss:Index has not been read yet; the getter keeps rereading until a value is
		/// assigned.
		/// </summary>
		private int _index = -1;
		/// <summary>
		/// Enabling writes the current position back through the Index setter; disabling removes
		/// ss:Index.
		/// </summary>
		public bool IndexExplicite
		{
			get { return _indexExplicite; }
			set
			{
				_indexExplicite = value;
				if (_indexExplicite)
				{
					Index = Index;
				}
				else
				{
					XmlHelper.DeleteAttribute("ss:Index", Node);
				}
			}
		}

		/// <summary>
		/// A positive stored ss:Index marks the column explicit on first read.
		/// </summary>
		public int Index
		{
			get
			{
				if (_index < 0)
				{
					_index = XmlHelper.GetAttributeValue("ss:Index", -1, Node);
					if (_index > 0)
					{
						_indexExplicite = true;
					}
				}
				return _index;
			}
			set
			{
				if (_index < 0)
				{
					// Reading the stored ss:Index first marks a loaded column as explicit.
					_index = Index;
				}
				_index = value;
				if (_indexExplicite)
				{
					XmlHelper.SetAttributeValue("ss:Index", _index, Node, Node.OwnerDocument);
				}
			}
		}

		/// <summary>
		/// The flags are stored as 1 or 0; only an exact 1 reads as true, and absence reads as
		/// false.
		/// </summary>
		public bool AutoFitWidth
		{
			get
			{
				if (XmlHelper.GetAttributeValue("ss:AutoFitWidth", 0, Node) != 1)
				{
					return false;
				}
				return true;
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:AutoFitWidth", value ? 1 : 0, Node, Node.OwnerDocument);
			}
		}

		public bool Hidden
		{
			get
			{
				if (XmlHelper.GetAttributeValue("ss:Hidden", 0, Node) != 1)
				{
					return false;
				}
				return true;
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:Hidden", value ? 1 : 0, Node, Node.OwnerDocument);
			}
		}

		/// <summary>
		/// Span counts the columns this element covers beyond its own; 0 or less removes the
		/// attribute.
		/// </summary>
		public int Span
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:Span", 0, Node);
			}
			set
			{
				if (value <= 0)
				{
					XmlHelper.DeleteAttribute("ss:Span", Node);
					return;
				}
				XmlHelper.SetAttributeValue("ss:Span", value, Node, Node.OwnerDocument);
			}
		}

		public string StyleID
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:StyleID", "", Node);
			}
			set
			{
				if (value == "")
				{
					XmlHelper.DeleteAttribute("ss:StyleID", Node);
					return;
				}
				XmlHelper.SetAttributeValue("ss:StyleID", value, Node, Node.OwnerDocument);
			}
		}

		/// <summary>
		/// Reads 0.0 when absent; 0 or any negative value removes the attribute.
		/// </summary>
		public double Width
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:Width", 0.0, Node);
			}
			set
			{
				if (value <= 0.0)
				{
					XmlHelper.DeleteAttribute("ss:Width", Node);
					return;
				}
				XmlHelper.SetAttributeValue("ss:Width", value, Node, Node.OwnerDocument);
			}
		}

		#endregion

		#region IXMLNodeBasedObject Member

		public XmlNode Node
		{
			get { return _xnNode; }
		}

		#endregion

		#region IXMLNodeBasedObject Member

		/// <summary>
		/// Nothing to tidy per column; the collection handles ss:Index.
		/// </summary>
		public void CleanUpBeforeSave()
		{
		}

		#endregion
	}
}
