/*
 * Wraps a worksheet's print element and exposes the fit-to-page counts and the scale factor as
 * integers. Each value is stored as the text of a child element in the Excel namespace and read or
 * written through XmlHelper on every access.
 */
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.XML.Excel
{
	public class ExcelSheetPrintSetup : IXMLNodeBasedObject
	{
		private XmlNode _xnPrintNode;

		public ExcelSheetPrintSetup(XmlNode yPrintNode)
		{
			_xnPrintNode = yPrintNode;
		}

		public int PrintFitWidthPages
		{
			get 
			{ 
				// A missing FitWidth child reads as 0, and FitHeight does the same below.
				return XmlHelper.GetSubNodeContentWithNamespace("FitWidth", "urn:schemas-microsoft-com:office:excel", Node, 0);
			}
			set 
			{ 
				XmlHelper.SetSubNodeContentWithNamespace("FitWidth", "urn:schemas-microsoft-com:office:excel", value, Node, Node.OwnerDocument);
			}
		}

		public int PrintFitHeightPages
		{
			get 
			{ 
				return XmlHelper.GetSubNodeContentWithNamespace("FitHeight", "urn:schemas-microsoft-com:office:excel", Node, 0);
			}
			set 
			{ 
				XmlHelper.SetSubNodeContentWithNamespace("FitHeight", "urn:schemas-microsoft-com:office:excel", value, Node, Node.OwnerDocument);
			}
		}

		public int Scale
		{
			get 
			{ 
				return XmlHelper.GetSubNodeContentWithNamespace("Scale", "urn:schemas-microsoft-com:office:excel", Node, 0);
			}
			set 
			{ 
				// Values are clamped before writing; 5 is stored as 10 and 500 as 400. The getter
				// still returns 0 while no Scale child exists.
				int nFactor = value;
				if(nFactor<10) 
					nFactor = 10;   // 10%
				if(nFactor>400) 
					nFactor = 400;  // 400%
				XmlHelper.SetSubNodeContentWithNamespace("Scale", "urn:schemas-microsoft-com:office:excel", nFactor, Node, Node.OwnerDocument);
			}
		}


		public XmlNode Node {get { return _xnPrintNode; } }

		
		public void CleanUpBeforeSave()
		{
		}
	}
}
