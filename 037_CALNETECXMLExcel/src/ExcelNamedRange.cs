/*
 * Wraps NamedRange elements of the spreadsheet namespace. ExcelNamedRange reads and writes the
 * ss:Name and ss:RefersTo attributes of one node. ExcelNamedRangeCollection builds these wrappers
 * through the base class's CreateNew hook and finds them by name.
 */
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.XML.Excel
{
	public class ExcelNamedRange : IXMLNodeBasedObject
	{
		private XmlNode _xnNameRange;

		public ExcelNamedRange(XmlNode yNode)
		{
			_xnNameRange = yNode;
		}


		public string Name
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:Name", "", Node);
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:Name", value, Node, Node.OwnerDocument);
			}
		}


		public string RefersTo
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:RefersTo", "", Node);
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:RefersTo", value, Node, Node.OwnerDocument);
			}
		}


		public XmlNode Node {get { return _xnNameRange; } }
		public void CleanUpBeforeSave(){
		}
	}

	public class ExcelNamedRangeCollection : XmlNodeBasedCollectionBase
	{
		public ExcelNamedRangeCollection(XmlNode yNode) : base(yNode)
		{
		}

		protected override IXMLNodeBasedObject CreateNew(XmlNode yNode)
		{
			return new ExcelNamedRange(yNode);
		}


		public ExcelNamedRange this[string yName]
		{
			get
			{
				foreach (ExcelNamedRange l_NamedRange in List)
				{
					// Names compare case-insensitively, so "Print_Area" matches "print_area". A
					// range with no name reads as "" and matches only an empty yName.
					if(string.Compare(l_NamedRange.Name, yName, true)==0)
						return l_NamedRange;
				}
				// nicht gefunden!

				// Neuen Anlegen
				ExcelNamedRange nr = AddNew() as ExcelNamedRange;
				// The lookup never returns null: an unknown name appends a new NamedRange and
				// names it, so even reading through this indexer changes the XML.
				nr.Name = yName;
				return nr;
			}
		}

		protected override string NodeLocalName { get { return "NamedRange"; } }

		protected override string NodeNamespaceURI {get { return "urn:schemas-microsoft-com:office:spreadsheet"; } }

		protected override bool NewObjectNodeShouldBeAfter(XmlNode yNodeBefore)
		{
			return false;
		}
	}
}
