/*
 * Holds the Cell elements of one row as ExcelCell objects and tracks their column positions. A
 * cell without ss:Index sits right after the previous cell plus its MergeAcross. The constructor
 * fills in those implicit positions, the indexer finds or inserts a cell by position, and
 * CleanUpBeforeSave rewrites ss:Index only where a gap needs it.
 */
using System.Xml;

namespace CALNETEC.XML.Excel
{
	public class ExcelCellCollection : XmlNodeBasedCollectionBase
	{

		public ExcelCellCollection(XmlNode yParentNode)
			: base(yParentNode)
		{
			// Example: a cell without index, one with Index 5 and MergeAcross 2, then one without
			// index get positions 1, 5 and 8.
			int nIndex = 1;
			foreach (ExcelCell cell in List)
			{
				if (cell.Index < 0)
				{
					cell.Index = nIndex;
				}
				else
				{
					nIndex = cell.Index;
				}
				if (cell.MergeAcross > 0)
				{
					nIndex += cell.MergeAcross;
				}
				++nIndex;
			}
		}

		public ExcelCell this[int yExcelCellIndex]
		{
			get
			{
				// Relies on ascending positions: a new explicit cell is inserted before the first
				// cell with a higher position, or appended at the end.
				for (int i = 0; i < Count; ++i)
				{
					ExcelCell c = List[i] as ExcelCell;
					if (c.Index == yExcelCellIndex)
					{
						return c;
					}
					else if (c.Index > yExcelCellIndex)
					{
						ExcelCell n = InsertNew(i) as ExcelCell;
						n.Index = yExcelCellIndex;
						n.IndexExplicite = true;
						return n;
					}
				}
				ExcelCell nn = AddNew() as ExcelCell;
				nn.Index = yExcelCellIndex;
				nn.IndexExplicite = true;
				return nn;
			}
		}

		#region abstract Overrides

		protected override string NodeLocalName
		{
			get
			{
				return "Cell";
			}
		}
		protected override string NodeNamespaceURI
		{
			get
			{
				return "urn:schemas-microsoft-com:office:spreadsheet";
			}
		}

		protected override IXMLNodeBasedObject CreateNew(XmlNode yNode)
		{
			return new ExcelCell(yNode);
		}

		protected override bool NewObjectNodeShouldBeAfter(XmlNode yNodeBefore)
		{
			return false;
		}

		#endregion

		public override void CleanUpBeforeSave()
		{
			base.CleanUpBeforeSave();
			int nIndex = 1;
			// A cell at the expected position drops ss:Index. One further on keeps it and restarts
			// the count. One lower than expected moves to the expected position, so indexes 1, 3,
			// 3 become 1, 3 (explicit), 4.
			foreach (ExcelCell cell in List)
			{
				if (cell.Index != nIndex)
				{
					if (cell.Index < nIndex)
					{
						cell.Index = nIndex;
						cell.IndexExplicite = false;
					}
					else
					{
						cell.IndexExplicite = true;
						nIndex = cell.Index;
					}
				}
				else
				{
					cell.IndexExplicite = false;
				}
				if (cell.MergeAcross > 0)
				{
					nIndex += cell.MergeAcross;
				}
				++nIndex;
			}
		}

		public ExcelCell AddNewCell()
		{
			int nIndex = 1;
			if (List.Count > 0)
			{
				// The new cell follows the last cell's Index by one and gets an explicit ss:Index.
				nIndex = (List[List.Count - 1] as ExcelCell).Index + 1;
			}
			ExcelCell cNew = AddNew() as ExcelCell;
			cNew.Index = nIndex;
			cNew.IndexExplicite = true;
			return cNew;
		}
	}
}
