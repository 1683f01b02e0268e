/*
 * Handles the page-break part of a worksheet in the Excel namespace. ExcelPageBreaks finds or
 * creates the ColBreaks and RowBreaks child elements on first use and wraps each in a collection.
 * Each collection holds one break object per ColBreak or RowBreak element, and the column or row
 * number is kept as the text of a child element. A collection's boolean indexer tests whether a
 * break exists at an index; assigning to it adds or removes that break, and SetBreak adds a break
 * only if none exists at that index yet.
 */
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.XML.Excel
{
	public class ExcelPageBreaks : IXMLNodeBasedObject
	{
		private XmlNode _xnPageBreaks;
		/// <summary>
		/// Built on first access and then reused, so later reads share one wrapper and its list.
		/// </summary>
		private ExcelColBreakCollection _colBreaks;
		private ExcelRowBreakCollection _rowBreaks;

		public ExcelPageBreaks(XmlNode yPageBreaksNode)
		{
			_xnPageBreaks = yPageBreaksNode;
		}

		public ExcelColBreakCollection ColBreaks
		{
			get
			{
				if(_colBreaks==null)
				{
					// The owner document is passed so the ColBreaks child can be created when
					// absent; merely reading ColBreaks can therefore add the element.
					XmlNode xnColBreaks = XmlHelper.EnsureSubNodeWithNamespace("ColBreaks", "urn:schemas-microsoft-com:office:excel", _xnPageBreaks, _xnPageBreaks.OwnerDocument);
					_colBreaks = new ExcelColBreakCollection(xnColBreaks);
				}
				return _colBreaks;
			}
		}

		public ExcelRowBreakCollection RowBreaks
		{
			get
			{
				if(_rowBreaks==null)
				{
					// Same lazy lookup as ColBreaks, for the RowBreaks child.
					XmlNode xnRowBreaks = XmlHelper.EnsureSubNodeWithNamespace("RowBreaks", "urn:schemas-microsoft-com:office:excel", _xnPageBreaks, _xnPageBreaks.OwnerDocument);
					_rowBreaks = new ExcelRowBreakCollection(xnRowBreaks);
				}
				return _rowBreaks;
			}
		}

		public XmlNode Node { get { return _xnPageBreaks; } }

		public void CleanUpBeforeSave()
		{
		}
	}

	public class ExcelColBreak : IXMLNodeBasedObject
	{
		private XmlNode _xnColBreak;

		public ExcelColBreak(XmlNode yNode)
		{
			_xnColBreak = yNode;
		}

		public int Column
		{
			get
			{
				// A ColBreak without a Column child reads as column 0.
				return XmlHelper.GetSubNodeContentWithNamespace("Column", "urn:schemas-microsoft-com:office:excel", Node, 0);
			}
			set
			{
				XmlHelper.SetSubNodeContentWithNamespace("Column", "urn:schemas-microsoft-com:office:excel", value, Node, Node.OwnerDocument);
			}
		}

		public XmlNode Node { get { return _xnColBreak; } }

		public void CleanUpBeforeSave()
		{
		}
	}

	public class ExcelColBreakCollection : XmlNodeBasedCollectionBase
	{
		public ExcelColBreakCollection(XmlNode yNode) : base(yNode)
		{
		}

		public bool this[int yColumnIndex]
		{
			get
			{
				// Linear search through every break; a column that appears twice in loaded XML
				// still just answers true.
				foreach (ExcelColBreak l_ExcelColBreak in List)
				{
					if(l_ExcelColBreak.Column==yColumnIndex)
						return true;
				}
				return false;
			}
			set
			{
				// Assigning true goes through SetBreak's duplicate check, so repeating it is
				// harmless. Assigning false removes only the first matching break.
				if(value==true)
					SetBreak(yColumnIndex);
				else
					RemoveBreak(yColumnIndex);
			}
		}


		public void SetBreak(int yColumnIndex)
		{
			ExcelColBreak l_ColBreak = null;
			foreach (ExcelColBreak l_ExcelColBreak in List)
			{
				if(l_ExcelColBreak.Column==yColumnIndex)
				{
					l_ColBreak = l_ExcelColBreak;
					break;
				}
			}
			// Adds a break only when no break has this column yet. For example, calling
			// SetBreak(5) twice leaves one ColBreak with Column 5.
			if(l_ColBreak==null)
			{
				ExcelColBreak cb = AddNew() as ExcelColBreak;
				// The new node is appended first and gets its Column child afterwards.
				cb.Column = yColumnIndex;
			}
		}


		public void RemoveBreak(int yColumnIndex)
		{
			ExcelColBreak l_ColBreak = null;
			foreach (ExcelColBreak l_ExcelColBreak in List)
			{
				if(l_ExcelColBreak.Column==yColumnIndex)
				{
					l_ColBreak = l_ExcelColBreak;
					break;
				}
			}
			// A column with no break leaves the list unchanged.
			if(l_ColBreak!=null)
				List.Remove(l_ColBreak);
		}


		protected override bool NewObjectNodeShouldBeAfter(XmlNode yNodeBefore)
		{
			return false;
		}

		protected override IXMLNodeBasedObject CreateNew(XmlNode yNode)
		{
			return new ExcelColBreak(yNode);
		}

		protected override string NodeLocalName { get { return "ColBreak"; } }

		protected override string NodeNamespaceURI {get { return "urn:schemas-microsoft-com:office:excel"; } }
	}

	public class ExcelRowBreak : IXMLNodeBasedObject
	{
		private XmlNode _xnRowBreak;

		public ExcelRowBreak(XmlNode yNode)
		{
			_xnRowBreak = yNode;
		}

		public int Row
		{
			get
			{
				// A RowBreak without a Row child reads as row 0.
				return XmlHelper.GetSubNodeContentWithNamespace("Row", "urn:schemas-microsoft-com:office:excel", Node, 0);
			}
			set
			{
				XmlHelper.SetSubNodeContentWithNamespace("Row", "urn:schemas-microsoft-com:office:excel", value, Node, Node.OwnerDocument);
			}
		}

		public XmlNode Node { get { return _xnRowBreak; } }

		public void CleanUpBeforeSave()
		{
		}
	}

	public class ExcelRowBreakCollection : XmlNodeBasedCollectionBase
	{
		public ExcelRowBreakCollection(XmlNode yNode) : base(yNode)
		{
		}

		public bool this[int yRowIndex]
		{
			get
			{
				foreach (ExcelRowBreak l_ExcelRowBreak in List)
				{
					if(l_ExcelRowBreak.Row==yRowIndex)
						return true;
				}
				return false;
			}
			set
			{
				// Works like the column indexer: true adds the break once, false removes the first
				// match.
				if(value==true)
					SetBreak(yRowIndex);
				else
					RemoveBreak(yRowIndex);
			}
		}


		public void SetBreak(int yRowIndex)
		{
			ExcelRowBreak l_RowBreak = null;
			foreach (ExcelRowBreak l_ExcelRowBreak in List)
			{
				if(l_ExcelRowBreak.Row==yRowIndex)
				{
					l_RowBreak = l_ExcelRowBreak;
					break;
				}
			}
			// Appends a RowBreak only when the row has none yet, so the row numbers stay unique.
			if(l_RowBreak==null)
			{
				ExcelRowBreak rb = AddNew() as ExcelRowBreak;
				rb.Row = yRowIndex;
			}
		}

		public void RemoveBreak(int yRowIndex)
		{
			ExcelRowBreak l_RowBreak = null;
			foreach (ExcelRowBreak l_ExcelRowBreak in List)
			{
				if(l_ExcelRowBreak.Row==yRowIndex)
				{
					l_RowBreak = l_ExcelRowBreak;
					break;
				}
			}
			// An unknown row leaves the list unchanged.
			if(l_RowBreak!=null)
				List.Remove(l_RowBreak);
		}


		protected override bool NewObjectNodeShouldBeAfter(XmlNode yNodeBefore)
		{
			return false;
		}

		protected override IXMLNodeBasedObject CreateNew(XmlNode yNode)
		{
			return new ExcelRowBreak(yNode);
		}

		protected override string NodeLocalName { get { return "RowBreak"; } }

		protected override string NodeNamespaceURI {get { return "urn:schemas-microsoft-com:office:excel"; } }
	}
}
