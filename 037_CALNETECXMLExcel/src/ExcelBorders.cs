/*
 * Holds the Border child elements of a Borders node as ExcelBorder objects, while the base
 * collection manages the list and creates nodes. The position indexer finds or creates the border
 * for a side. Every Set method goes through it, so setting a property on a side that has no border
 * yet adds one.
 */
using System.Xml;

namespace CALNETEC.XML.Excel
{
	public class ExcelBorders:XmlNodeBasedCollectionBase
	{
		/// <summary>
		/// The four outer sides, in the order the SetRect methods apply them.
		/// </summary>
		public static ExcelBorderPosition[] RectBorders= {ExcelBorderPosition.Left, ExcelBorderPosition.Top, ExcelBorderPosition.Right, ExcelBorderPosition.Bottom};

		public ExcelBorders(XmlNode yXNBorders):base(yXNBorders)
		{}

		/// <summary>
		/// Returns the first border whose Position equals yPosition; when none exists it calls
		/// AddNew and sets the position, so even a plain read never returns null and can add a
		/// node.
		/// </summary>
		public ExcelBorder this[ExcelBorderPosition yPosition]
		{
			get
			{
				foreach (ExcelBorder border in List)
				{
					if(border.Position==yPosition)
						return border;
				}
				ExcelBorder result = AddNew() as ExcelBorder;
				result.Position=yPosition;
				return result;
			}
		}

		public void SetBordersColor(string yColor, params ExcelBorderPosition[] yPositions)
		{
			foreach (ExcelBorderPosition yPosition in yPositions)
			{
				this[yPosition].Color=yColor;
			}
		}

		public void SetBordersLineStyle(ExcelLineStyle yLineStyle, params ExcelBorderPosition[] yPositions)
		{
			foreach (ExcelBorderPosition yPosition in yPositions)
			{
				this[yPosition].LineStyle=yLineStyle;
			}
		}

		public void SetBorders(ExcelLineStyle yLineStyle, double yWeight, string yColor, params ExcelBorderPosition[] yPositions)
		{
			foreach (ExcelBorderPosition yPosition in yPositions)
			{
				ExcelBorder border = this[yPosition];
				border.LineStyle=yLineStyle;
				// Weight goes through ExcelBorder's clamp, so a yWeight of 4 is stored as 3.5.
				border.Weight=yWeight;
				border.Color=yColor;
			}
		}

		public void SetBordersWeight(double yWeight, params ExcelBorderPosition[] yPositions)
		{
			foreach (ExcelBorderPosition yPosition in yPositions)
			{
				this[yPosition].Weight=yWeight;
			}
		}

		public void SetRectBordersColor(string yColor)
		{
			SetBordersColor(yColor, RectBorders);
		}

		public void SetRectBordersLineStyle(ExcelLineStyle yLineStyle)
		{
			SetBordersLineStyle(yLineStyle, RectBorders);
		}

		public void SetRectBordersWeight(double yWeight)
		{
			SetBordersWeight(yWeight, RectBorders);
		}

		protected override IXMLNodeBasedObject CreateNew(XmlNode yNode)
		{
			return new ExcelBorder(yNode);
		}

		protected override string NodeLocalName
		{
			get { return "Border"; }
		}

		protected override string NodeNamespaceURI
		{
			get { return "urn:schemas-microsoft-com:office:spreadsheet"; }
		}

		protected override bool NewObjectNodeShouldBeAfter(XmlNode yNodeBefore)
		{
			return false;
		}
	}
}
