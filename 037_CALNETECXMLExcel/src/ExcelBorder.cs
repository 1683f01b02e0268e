/*
 * Wraps one Border XML element and exposes its ss:Position, ss:Color, ss:LineStyle and ss:Weight
 * attributes as typed properties, reading and writing the node directly through XmlHelper.
 * Position and LineStyle go through the ExcelAttributeHelper tables, and Position is also cached
 * in an int field.
 */
using System.Xml;

namespace CALNETEC.XML.Excel
{
	public class ExcelBorder:IXMLNodeBasedObject
	{
		private XmlNode _xnBorder;
		/// <summary>
		/// -1 means the position has not been read yet; the first Position get parses the attribute
		/// and stores the enum as an int, and later gets use that cache.
		/// </summary>
		private int _positionType=-1;
		
		public ExcelBorder(XmlNode yBorderNode)
		{
			_xnBorder = yBorderNode;
		}

		public ExcelBorderPosition Position
		{
			get
			{
				if(_positionType<0)
				{
					ExcelBorderPosition position = (ExcelBorderPosition) ExcelAttributeHelper.GetEnumFromAttributWert(CALNETEC.Common.XmlHelper.GetAttributeValue("ss:Position", "", Node),ExcelAttributeHelper.HTAttributeValueByExcelBorderPosition, ExcelBorderPosition.Left);
					_positionType = (int) position;
				}
				return (ExcelBorderPosition) _positionType;
			}
			set
			{
				_positionType=(int) value;
				string attributeWert = ExcelAttributeHelper.GetAttributWertFromEnum(value, ExcelAttributeHelper.HTAttributeValueByExcelBorderPosition, "Left");
				CALNETEC.Common.XmlHelper.SetAttributeValue("ss:Position", attributeWert, Node, Node.OwnerDocument);
			}
		}

		public string Color
		{
			get
			{
				return CALNETEC.Common.XmlHelper.GetAttributeValue("ss:Color", "Automatic", _xnBorder);
			}
			set
			{
				CALNETEC.Common.XmlHelper.SetAttributeValue("ss:Color", value, _xnBorder, _xnBorder.OwnerDocument);
			}
		}
		
		public ExcelLineStyle LineStyle
		{
			get
			{
				// When ss:LineStyle is missing, the fallback text "Continous" matches no table
				// entry, so the enum default Continuous is what is returned.
				return (ExcelLineStyle) ExcelAttributeHelper.GetEnumFromAttributWert(CALNETEC.Common.XmlHelper.GetAttributeValue("ss:LineStyle", "Continous", Node),ExcelAttributeHelper.HTAttributeValueByExcelLineStyle, ExcelLineStyle.Continuous);
			}
			set
			{
				string attributeWert = ExcelAttributeHelper.GetAttributWertFromEnum(value, ExcelAttributeHelper.HTAttributeValueByExcelLineStyle, "Continous");
				CALNETEC.Common.XmlHelper.SetAttributeValue("ss:LineStyle", attributeWert, Node, Node.OwnerDocument);
			}
		}

		public double Weight
		{
			get
			{
				return CALNETEC.Common.XmlHelper.GetAttributeValue("ss:Weight", 0.0, _xnBorder);
			}
			set
			{
				// Clamped to 0..3.5 before writing: 5.0 is stored as 3.5 and -1.0 as 0.
				double weight = value;
				if(weight<0.0)
					weight = 0.0;
				if(weight>3.5)
					weight = 3.5;
				CALNETEC.Common.XmlHelper.SetAttributeValue("ss:Weight", weight, _xnBorder, _xnBorder.OwnerDocument);
			}
		}
		
		public XmlNode Node
		{
			get { return _xnBorder; }
		}

		public void CleanUpBeforeSave()
		{}
	}
}
