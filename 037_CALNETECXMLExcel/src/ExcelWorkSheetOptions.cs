/*
 * Wraps a worksheet-options element in the urn:schemas-microsoft-com:office:excel namespace and
 * exposes its child elements as typed properties that read and write the XML directly, keeping no
 * copy of the values. Boolean options are encoded purely by whether an empty child element exists,
 * numeric options by the content of a child element with a default when it is absent. Page and
 * print setup are wrapped lazily in cached child objects. CleanUpBeforeSave lets those children
 * tidy their nodes before this element's own children are put into a fixed order.
 */
using System.Xml;
using CALNETEC.Common;


namespace CALNETEC.XML.Excel
{
	/// <summary>
	/// ExcelWorkSheetOptions represents the element "WorkSheetOptions" in
	/// the XML-Namespace xmlns="urn:schemas-microsoft-com:office:excel".
	/// </summary>
	// ---------------------------------------
	public class ExcelWorkSheetOptions : IXMLNodeBasedObject
	{
		/// <summary>
		/// The wrapped element; every property below reads and writes its children, so changes land
		/// in the owning document immediately.
		/// </summary>
		private XmlNode _xnWorkSheetOptions; // ExcelSheetOptions
		private ExcelPageSetup _pageSetup;
		private ExcelSheetPrintSetup _printSetup;


		#region Konstruktoren

		// -----------------------------------
		public ExcelWorkSheetOptions(XmlNode yWorkSheetOptionsNode)
		{
			_xnWorkSheetOptions = yWorkSheetOptionsNode;
		}

		#endregion


		#region "visible" properties

		// -----------------------
		public bool FitToPage
		{
			// True whenever the child element exists; its content is never looked at.
			get
			{
				return (XmlHelper.GetSubNodeWithNamespace("FitToPage", "urn:schemas-microsoft-com:office:excel", Node) != null);
			}
			set
			{
				// Setting true adds an empty child only if it is missing, setting false deletes
				// it, so repeated sets leave a single element or none.
				if (value)
				{
					XmlHelper.EnsureSubNodeWithNamespace("FitToPage", "urn:schemas-microsoft-com:office:excel", Node, Node.OwnerDocument);
				}
				else
				{
					XmlHelper.DeleteSubNodeWithNamespace("FitToPage", "urn:schemas-microsoft-com:office:excel", Node);
				}

			}
		}

		// ------------------------------
		public bool DoNotDisplayColHeaders
		{
			get
			{
				return (XmlHelper.GetSubNodeWithNamespace("DoNotDisplayColHeaders", "urn:schemas-microsoft-com:office:excel", Node) != null);
			}
			set
			{
				if (value)
				{
					XmlHelper.EnsureSubNodeWithNamespace("DoNotDisplayColHeaders", "urn:schemas-microsoft-com:office:excel", Node, Node.OwnerDocument);
				}
				else
				{
					XmlHelper.DeleteSubNodeWithNamespace("DoNotDisplayColHeaders", "urn:schemas-microsoft-com:office:excel", Node);
				}

			}
		}

		// ------------------------------
		public bool DoNotDisplayRowHeaders
		{
			get
			{
				return (XmlHelper.GetSubNodeWithNamespace("DoNotDisplayRowHeaders", "urn:schemas-microsoft-com:office:excel", Node) != null);
			}
			set
			{
				if (value)
				{
					XmlHelper.EnsureSubNodeWithNamespace("DoNotDisplayRowHeaders", "urn:schemas-microsoft-com:office:excel", Node, Node.OwnerDocument);
				}
				else
				{
					XmlHelper.DeleteSubNodeWithNamespace("DoNotDisplayRowHeaders", "urn:schemas-microsoft-com:office:excel", Node);
				}

			}
		}

		// ---------------------------
		public bool DisplayPageBreak
		{
			get
			{
				return (XmlHelper.GetSubNodeWithNamespace("DisplayPageBreak", "urn:schemas-microsoft-com:office:excel", Node) != null);
			}
			set
			{
				if (value)
				{
					XmlHelper.EnsureSubNodeWithNamespace("DisplayPageBreak", "urn:schemas-microsoft-com:office:excel", Node, Node.OwnerDocument);
				}
				else
				{
					XmlHelper.DeleteSubNodeWithNamespace("DisplayPageBreak", "urn:schemas-microsoft-com:office:excel", Node);
				}

			}
		}

		// ---------------------
		public int ZoomPercent
		{
			get
			{
				// Default von Excel = 100
				return XmlHelper.GetSubNodeContentWithNamespace("Zoom", "urn:schemas-microsoft-com:office:excel", Node, 100);
			}
			set
			{
				// Clamped to 10..400 before writing: 5 is stored as 10, 550 as 400, 75 stays 75.
				// The getter does not clamp, so a loaded file may still report values outside this
				// range.
				int k = value;
				if (k < 10) k = 10; // geschaetzt!
				if (k > 400) k = 400; // geschaetzt!


				XmlHelper.SetSubNodeContentWithNamespace("Zoom", "urn:schemas-microsoft-com:office:excel", k, Node, Node.OwnerDocument);
			}
		}

		// -------------------------------
		public int PageBreakZoomPercent
		{
			get
			{
				return XmlHelper.GetSubNodeContentWithNamespace("PageBreakZoom", "urn:schemas-microsoft-com:office:excel", Node, 100);
			}
			set
			{
				// Same 10..400 clamp as ZoomPercent; the getter likewise falls back to 100 when
				// the element is missing.
				int k = value;
				if (k < 10) k = 10; // geschaetzt!
				if (k > 400) k = 400; // geschaetzt!


				XmlHelper.SetSubNodeContentWithNamespace("PageBreakZoom", "urn:schemas-microsoft-com:office:excel", k, Node, Node.OwnerDocument);
			}
		}

		// ------------------------------
		public bool ShowPageBreakZoom
		{
			get
			{
				return (XmlHelper.GetSubNodeWithNamespace("ShowPageBreakZoom", "urn:schemas-microsoft-com:office:excel", Node) != null);
			}
			set
			{
				if (value)
				{
					XmlHelper.EnsureSubNodeWithNamespace("ShowPageBreakZoom", "urn:schemas-microsoft-com:office:excel", Node, Node.OwnerDocument);
				}
				else
				{
					XmlHelper.DeleteSubNodeWithNamespace("ShowPageBreakZoom", "urn:schemas-microsoft-com:office:excel", Node);
				}

			}
		}

		// ---------------------------
		public int StandardWidth
		{
			get
			{
				// Returns 14 when the StandardWidth child is absent; the setter writes the value
				// without any range check.
				return XmlHelper.GetSubNodeContentWithNamespace("StandardWidth", "urn:schemas-microsoft-com:office:excel", Node, 14);
			}
			set
			{
				XmlHelper.SetSubNodeContentWithNamespace("StandardWidth", "urn:schemas-microsoft-com:office:excel", value, Node, Node.OwnerDocument);
			}
		}

		// ------------------------
		public ExcelPageSetup PageSetup
		{
			get
			{
				// Even a read creates the PageSetup child if it is missing, so touching this
				// property alters the document; the wrapper is cached so later calls and
				// CleanUpBeforeSave share one instance.
				if (_pageSetup == null)
				{
					XmlNode xn = XmlHelper.EnsureSubNodeWithNamespace("PageSetup", "urn:schemas-microsoft-com:office:excel", Node, Node.OwnerDocument);
					_pageSetup = new ExcelPageSetup(xn);
				}
				return _pageSetup;
			}
		}

		// ---------------------------
		public ExcelSheetPrintSetup PrintSetup
		{
			get
			{
				if (_printSetup == null)
				{

					// As with PageSetup, first access creates the Print child and caches its
					// wrapper.
					XmlNode xn = XmlHelper.EnsureSubNodeWithNamespace("Print", "urn:schemas-microsoft-com:office:excel", Node, Node.OwnerDocument);
					_printSetup = new ExcelSheetPrintSetup(xn);
				}
				return _printSetup;

			}
		}

		// -----------------------
		public bool AllowSizeCols
		{
			get
			{
				return (XmlHelper.GetSubNodeWithNamespace("AllowSizeCols", "urn:schemas-microsoft-com:office:excel", Node) != null);
			}
			set
			{
				// Unlike the flags above, the node is looked up first, so an existing
				// AllowSizeCols child is left untouched when setting true and removal goes through
				// Node.RemoveChild directly.
				XmlNode xn = XmlHelper.GetSubNodeWithNamespace("AllowSizeCols", "urn:schemas-microsoft-com:office:excel", Node);
				if (value && xn == null)
				{
					XmlHelper.EnsureSubNodeWithNamespace("AllowSizeCols", "urn:schemas-microsoft-com:office:excel", Node, Node.OwnerDocument);
				}
				else if (!value && xn != null)
				{
					Node.RemoveChild(xn);
				}

			}
		}

		// -----------------------
		public bool AllowSizeRows
		{
			get
			{
				return (XmlHelper.GetSubNodeWithNamespace("AllowSizeRows", "urn:schemas-microsoft-com:office:excel", Node) != null);
			}
			set
			{
				// Same lookup-then-add-or-remove pattern as AllowSizeCols.
				XmlNode xn = XmlHelper.GetSubNodeWithNamespace("AllowSizeRows", "urn:schemas-microsoft-com:office:excel", Node);
				if (value && xn == null)
				{
					XmlHelper.EnsureSubNodeWithNamespace("AllowSizeRows", "urn:schemas-microsoft-com:office:excel", Node, Node.OwnerDocument);
				}
				else if (!value && xn != null)
				{
					Node.RemoveChild(xn);
				}

			}
		}


		#endregion



		// -------------------
		public XmlNode Node
		{
			get
			{
				return _xnWorkSheetOptions;
			}
		}


		// ---------------------------
		public void CleanUpBeforeSave()
		{
			// Only wrappers already created through PageSetup or PrintSetup are cleaned; child
			// elements never accessed have no wrapper here.
			if (_pageSetup != null)
				_pageSetup.CleanUpBeforeSave();

			if (_printSetup != null)
				_printSetup.CleanUpBeforeSave();



			// Runs after the children's cleanup so the reorder sees their final state; the list
			// fixes the order of these child elements.
			ExcelElementHelper.SortElementsByList(_xnWorkSheetOptions, new string[]
				  {
					  "PageSetup",
					  "Unsynced",
					  "Print",
					  "PageBreakZoom",
					  "Selected",
					  "Panes",
					  "ProtectObjects",
					  "ProtectScenarios",
					  "AllowSizeCols",
					  "AllowSizeRows"
				  }
			);


		}

	}
}
