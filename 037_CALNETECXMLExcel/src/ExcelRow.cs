/*
 * Wraps worksheet Row elements and keeps their ss:Index attributes consistent. ExcelRow reads
 * ss:Index once into a cache and writes the index back only while IndexExplicite is set. On
 * construction, ExcelRowCollection numbers every row without an index by counting on from the
 * previous row and its Span. Its indexer finds a row by index or inserts one in order. Before
 * saving, CleanUpBeforeSave keeps ss:Index only on rows that do not directly follow the row before
 * them.
 */
using System;
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.XML.Excel
{
	public class ExcelRow : IXMLNodeBasedObject
	{
		private XmlNode _xnNode;
		private bool _indexExplicite;
		/// <summary>
		/// -1 means the index has not yet been taken from the node; the Index getter fills it in.
		/// </summary>
		private int _index = -1;
		/// <summary>
		/// Created on first use over this row's own node.
		/// </summary>
		private ExcelCellCollection _cells;

		public ExcelRow(XmlNode yNode)
		{
			_xnNode = yNode;
		}


		public ExcelCellCollection Cells
		{
			get 
			{ 
				if(_cells==null)
					_cells = new ExcelCellCollection(Node);
				return _cells; 
			}
		}


		public bool IndexExplicite
		{
			get
			{ 
				return _indexExplicite; 
			}
			set
			{
				_indexExplicite = value;
				// Setting true writes the cached index as ss:Index, through the Index setter.
				// Setting false removes the attribute but keeps the index in memory.
				if(_indexExplicite)
					Index = Index;
				else
					XmlHelper.DeleteAttribute("ss:Index", Node);
			}
		}

		public int Index
		{
			get
			{
				if(_index<0)
				{
					// A row without ss:Index stays at -1, so it is read again on the next access.
					_index = XmlHelper.GetAttributeValue("ss:Index", -1, Node);
					if(_index>0)
						_indexExplicite = true;
				}
				return _index;
			}
			set
			{
				// Reading the stored ss:Index first marks a loaded row as explicit.
				if(_index<0)
					_index = Index;
				_index = value;
				// Without the explicit flag, the new index stays in memory only.
				if(_indexExplicite)
					XmlHelper.SetAttributeValue("ss:Index", _index, Node, Node.OwnerDocument);
			}
		}


		public bool AutoFitHeight
		{
			get
			{
				// The attribute is read as an int; only 1 counts as true, and the setter writes 0
				// rather than removing it.
				if(XmlHelper.GetAttributeValue("ss:AutoFitHeight", 0, Node)==1)
					return true;
				else
					return false;
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:AutoFitHeight", value?1:0, Node, Node.OwnerDocument);
			}
		}

		public bool Hidden
		{
			get
			{
				if(XmlHelper.GetAttributeValue("ss:Hidden", 0, Node)==1)
					return true;
				else
					return false;
			}
			set
			{
				XmlHelper.SetAttributeValue("ss:Hidden", value?1:0, Node, Node.OwnerDocument);
			}
		}

		public int Span
		{
			get 
			{ 
				return XmlHelper.GetAttributeValue("ss:Span", 0, Node);
			}
			set 
			{ 
				// Zero or a negative span removes ss:Span, and an absent span reads as 0.
				if(value<=0)
					XmlHelper.DeleteAttribute("ss:Span", Node);
				else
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
				// An empty ID removes ss:StyleID rather than storing "".
				if(value=="")
					XmlHelper.DeleteAttribute("ss:StyleID", Node);
				else
					XmlHelper.SetAttributeValue("ss:StyleID", value, Node, Node.OwnerDocument);
			}
		}

		public double Height
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:Height", 0.0, Node);
			}
			set
			{
				// Zero or a negative height removes ss:Height, so the row reads as 0.0 again.
				if(value<=0)
					XmlHelper.DeleteAttribute("ss:Height", Node);
				else
					XmlHelper.SetAttributeValue("ss:Height", value, Node, Node.OwnerDocument);
			}
		}


		public XmlNode Node { get { return _xnNode; } }


		public void CleanUpBeforeSave()
		{
			// Reading Cells here creates the cell collection if it does not exist yet.
			Cells.CleanUpBeforeSave();
		}
	}

	public class ExcelRowCollection : XmlNodeBasedCollectionBase
	{
		public ExcelRowCollection(XmlNode yParentNode) : base(yParentNode)
		{
			// Each row without ss:Index gets the next number after the previous row and its span.
			// For example, a row at Index 3 with Span 1 followed by a row without an index: the
			// count becomes 3, then 4, then 5, so the second row gets 5. These numbers stay in
			// memory only.
			int nFolgeIndex = 1;
			foreach (ExcelRow er in List)
			{
				if(er.Index<0)
					er.Index = nFolgeIndex;
				else
					nFolgeIndex = er.Index;

				if(er.Span>0)
					nFolgeIndex += er.Span;
				nFolgeIndex++;
			}

		}

		public ExcelRow this[int yExcelRowIndex]
		{
			get
			{
				// The linear scan assumes the rows are in ascending Index order. The first row
				// past the wanted index marks where a new row is inserted; for rows 1, 2 and 5,
				// asking for 3 inserts it at position 2.
				for(int i=0; i<Count; i++)
				{
					ExcelRow er = List[i] as ExcelRow;
					if(er.Index==yExcelRowIndex)
						return er;
					else if(er.Index>yExcelRowIndex)
					{
						// kann nicht angelegt werden an der Stelle von 'i' weil dort schon eine Zeile steht, die aber mehr als yExcelRowIndex ist.
						// Daher: neuen Row hier direkt hinzufügen
						ExcelRow n = InsertNew(i) as ExcelRow;
						// The index is set before IndexExplicite is switched on, so that switching
						// it writes the requested value.
						n.Index = yExcelRowIndex;
						n.IndexExplicite = true;
						return n;
					}
				}
				// Kein Index gefunden, der größer oder gleich wäre, daher hinten anfügen
				ExcelRow o = AddNew() as ExcelRow;
				// No row has this index or a larger one, so a new row was appended. Reading the
				// indexer always yields a row and can grow the sheet.
				o.Index = yExcelRowIndex;
				o.IndexExplicite = true;
				return o;
			}
		}


		public ExcelRow AddNewRow()
		{
			// One past the last row's Index, without adding its Span; an empty collection starts
			// at 1.
			int nNewRowIndex = 1;
			if(List.Count>0)
				nNewRowIndex = (List[List.Count-1] as ExcelRow).Index + 1;

			ExcelRow newRow = AddNew() as ExcelRow;
			newRow.Index = nNewRowIndex;
			newRow.IndexExplicite = true;
			return newRow;
		}


		protected override string NodeLocalName { get { return "Row"; } }

		protected override string NodeNamespaceURI {get { return "urn:schemas-microsoft-com:office:spreadsheet"; } }

		protected override IXMLNodeBasedObject CreateNew(XmlNode yNode)
		{
			return new ExcelRow(yNode);
		}

		protected override bool NewObjectNodeShouldBeAfter(XmlNode yNodeBefore)
		{
			// Answers true only for a Column element of the spreadsheet namespace.
			if(yNodeBefore.LocalName == "Column" && yNodeBefore.NamespaceURI == "urn:schemas-microsoft-com:office:spreadsheet")
				return true;
			return false;
		}

		// Korrigiert alle automatisch zugewiesenen Index-Attribute, 
		// die nicht mehr korrekt sind.
		public override void CleanUpBeforeSave()
		{
			// The base cleanup runs before the indexes are renumbered.
			base.CleanUpBeforeSave();

			int nFolgeIndex = 1;
			foreach (ExcelRow er in List)
			{
				// For example, rows with indexes 1, 2 and 5 and no spans: rows 1 and 2 match the
				// running count and lose ss:Index. Row 5 jumps ahead, so it is written explicitly
				// and the count continues from 6.
				if(er.Index!=nFolgeIndex)
				{
					// A row whose index lags behind the count, such as a duplicate, is moved up to
					// the count and made implicit.
					if(er.Index<nFolgeIndex)
					{
						er.Index = nFolgeIndex;
						er.IndexExplicite = false;
					}
					else
					{
						er.IndexExplicite = true;
						nFolgeIndex = er.Index;
					}
				}
				else
					er.IndexExplicite = false;

				if(er.Span>0)
					nFolgeIndex += er.Span;
				nFolgeIndex++;
			}
		}
	}
}
