/*
 * Holds a worksheet's Column elements as ExcelColumn objects in ascending position. A column
 * without ss:Index follows the last position spanned by the previous column. The constructor
 * assigns those implicit positions, the indexer finds or creates the column covering a position,
 * and CleanUpBeforeSave keeps ss:Index only after gaps.
 */
using System.Xml;

namespace CALNETEC.XML.Excel
{
	public class ExcelColumnCollection : XmlNodeBasedCollectionBase
	{

		public ExcelColumnCollection(XmlNode yParentNode)
			: base(yParentNode)
		{
			int nIndex = 1;
			foreach (ExcelColumn column in List)
			{
				if (column.Index < 0)
				{
					column.Index = nIndex;
				}
				else
				{
					nIndex = column.Index;
				}
				if (column.Span > 0)
				{
					nIndex += column.Span;
				}
				++nIndex;
			}
		}

		public ExcelColumn this[int yExcelColumnIndex]
		{
			get
			{
				for (int i = 0; i < List.Count; ++i)
				{
					ExcelColumn c = List[i] as ExcelColumn;
					// A column covers Index through Index + Span, so Index 3 with Span 2 answers
					// for 3, 4 and 5.
					if ((c.Index <= yExcelColumnIndex) && (yExcelColumnIndex <= c.Index + c.Span))
					{
						return c;
					}
					else if (c.Index > yExcelColumnIndex)
					{
						// The position is set in memory only; ss:Index is written once
						// IndexExplicite is set, as CleanUpBeforeSave does for a column after a
						// gap.
						ExcelColumn n = InsertNew(i) as ExcelColumn;
						n.Index = yExcelColumnIndex;
						return n;
					}
				}
				ExcelColumn nn = AddNew() as ExcelColumn;
				nn.Index = yExcelColumnIndex;
				return nn;
			}
		}

		#region abstract Overrides

		protected override string NodeLocalName
		{
			get
			{
				return "Column";
			}
		}
		protected override string NodeNamespaceURI
		{
			get
			{
				return "urn:schemas-microsoft-com:office:spreadsheet";
			}
		}

		protected override bool NewObjectNodeShouldBeAfter(XmlNode yNodeBefore)
		{
			return false;
		}

		protected override IXMLNodeBasedObject CreateNew(XmlNode yNode)
		{
			return new ExcelColumn(yNode);
		}

		#endregion

		public override void CleanUpBeforeSave()
		{
			base.CleanUpBeforeSave();
			int nIndex = 1;
			// Same normalisation as for cells, with Span in place of MergeAcross.
			foreach (ExcelColumn column in List)
			{
				if (column.Index != nIndex)
				{
					if (column.Index < nIndex)
					{
						column.Index = nIndex;
						column.IndexExplicite = false;
					}
					else
					{
						column.IndexExplicite = true;
						nIndex = column.Index;
					}
				}
				else
				{
					column.IndexExplicite = false;
				}
				if (column.Span > 0)
				{
					nIndex += column.Span;
				}
				++nIndex;
			}
		}
	}
}
