/*
 * Builds a fixed set of column-header menu items once, then adjusts them each time the menu pops
 * up. When the menu opens, it finds the column header under the mouse and stores it in
 * _currentHeader. Before the popup, XAbleMenuBase uses that header and the parent list control's
 * capability checks and settings to show, hide, enable, check and relabel the items.
 * SetColumnsVisible then rebuilds the column-visibility submenu from the list view's headers.
 * _parentListControl and _currentHeader are the only state these steps share, and the bi*
 * properties find every item again through the same key constants.
 */
namespace CALNETEC.Windows.Forms.ListControls
{
	using Images;
	using ListViews;
	using Menus;
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	/// <summary>
	/// This menu implements the standard functionality for a header context menu for all list controls.
	/// </summary>
	public class PELMETRAListControlHeaderContextMenu : PELMETRAContextMenuStrip
	{
	    /// <summary>
	    /// Each constant is both the item key passed to PELMETRAAddItem and the indexer key used by
	    /// the bi* properties, so renaming one changes both lookups; they must stay unique within
	    /// this menu.
	    /// </summary>
	    public const string NAME_COLUMNS_MENU			= "COLUMNSMENU";
	    public const string NAME_SORTUP					= "SORTUP";
		public const string NAME_SORTDOWN				= "SORTDOWN";
		public const string NAME_AUTOSIZE				= "AUTOSIZE";
		public const string NAME_SIZETOHEADER			= "SZETOHEADER";
		public const string NAME_SIZETOCONTENT			= "SIZETOCONTENT";
		public	const string NAME_HIDECOLUMN			= "HIDECOLUMN";
		public const string NAME_GRIDLINES				= "GRIDLINES";
		public const string NAME_SHOWZEBRA              = "SHOWZEBRA";
		public const string NAME_GROUPING				= "GROUPING";
		/// <summary>
		/// This key is not added in the constructor. SetColumnsVisible adds it to the columns
		/// submenu after the per-column entries, each time it rebuilds that submenu, and no bi*
		/// property reads it.
		/// </summary>
		public const string NAME_COLUMNS_ALLVISIBLE	    = "ALLCOLUMNSVISIBLE";
		public const string NAME_CUSTOMIZE_DIALOG		= "CUSTOMIZEDIALOG";
		public const string NAME_EXPANDALL				= "EXPANDALL";
		public const string NAME_COLLAPSEALL			= "COLLAPSEALL";

        /// <summary>
        /// NAME_DETAILS is a top-level item; the bottom, right, off and settings keys are added as
        /// entries in its drop-down through PELMETRAAddItemTo.
        /// </summary>
        public const string NAME_DETAILS                = "DETAILS";
        public const string NAME_DETAILS_RIGHT         = "DETAILSRIGHT";
		public const string NAME_DETAILS_BOTTOM         = "DETAILSBOTTOM";
        public const string NAME_DETAILS_OFF           = "DETAILSOFF";
		public const string NAME_DETAILS_SETTINGS      = "DETAILS_SETTINGS";
		public const string NAME_CALC_COLUMN            = "CALCCOLUMN";
		public const string NAME_GET_DISTINCT           = "GETDISTINCT";
		public const string NAME_EXPORT_COLUMNS         = "EXPORTCOLUMNS";
		public const string NAME_COPY_IDS               = "COPYIDS";
		public const string NAME_REDUCE_TO_DUPLICATES   = "REDUCE_TO_DUPLICATES";
		public const string NAME_REDUCE_TO_CHECKED      = "REDUCE_TO_CHECKED";
		public const string NAME_REDUCE_TO_SELECTED     = "REDUCE_TO_SELECTED";
		public	const string NAME_SHOW_MISSING          = "NAME_SHOW_MISSING";
		public	const string NAME_EXPORT_HTML           = "EXPORT_HTML";
		public	const string NAME_SEARCHTEXT            = "SEARCHTEXT";
		/// <summary>
		/// Set by the constructor or SetParentListControl and cleared in Dispose. OnOpening and
		/// OnPELMETRABeforePopup both skip their list-control work while it is null.
		/// </summary>
		private IE2KListControl	_parentListControl	    = null;
		/// <summary>
		/// The header the menu was last opened on, or null when the mouse was outside the header
		/// row or no list view was available. XAbleMenuBase reads it to choose between the
		/// per-column item states and hiding them all.
		/// </summary>
		private PELMETRAListViewColumnHeader _currentHeader  = null;


		protected IE2KListControl ParentListControl { get { return _parentListControl; } }
		/// <summary>
		/// Replaces the parent after construction. The change shows on the next opening, when
		/// OnOpening and OnPELMETRABeforePopup read the field again.
		/// </summary>
		internal void SetParentListControl(IE2KListControl yParentListControl) {
		  _parentListControl = yParentListControl;
		}

		/// <summary>
		/// Lets outside code read which column the menu was opened on; null has the same meaning as
		/// for the field.
		/// </summary>
		public PELMETRAListViewColumnHeader CurrentHeader { get { return _currentHeader; } }


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="yParentListControl">Parentcontrol must be an IE2KListControl (e. g. PELMETRAListView)</param>
		/// <param name="yContainer">Container with referene to an IImageListManager, e. g. PELMETRAMainForm</param>
		public PELMETRAListControlHeaderContextMenu(IE2KListControl yParentListControl, IContainer yContainer) : base(yContainer, "LISTCONTROLHEADER","Spalten") 
		{
			_parentListControl	= yParentListControl;
			// Items appear in the order they are added here. Each key passed must match the
			// constant its bi* property reads back, or that property finds nothing.
			PELMETRAAddItem(NAME_COLUMNS_MENU, "Spalten", Shortcut.None, PELMETRAImageNames.LISTVIEW.AddColumn, PELMETRASeparator.No,"");
			PELMETRAAddItem(NAME_HIDECOLUMN, "Diese Spalte ausblenden", Shortcut.None, PELMETRAImageNames.LISTVIEW.DeleteColumn, PELMETRASeparator.No,"");
			PELMETRAAddItem(NAME_SORTUP, "Aufsteigend sortieren", Shortcut.None,PELMETRAImageNames.ARROWS.SortUp,PELMETRASeparator.Yes,"");
			PELMETRAAddItem(NAME_SORTDOWN, "Absteigend sortieren", Shortcut.None,PELMETRAImageNames.ARROWS.SortDown,PELMETRASeparator.No,"");
			PELMETRAAddItem(NAME_AUTOSIZE, "Breite automatisch an Liste anpassen", Shortcut.None,PELMETRAImageNames.LISTVIEW.AdjustColumn,PELMETRASeparator.Yes,"");
			PELMETRAAddItem(NAME_SIZETOHEADER, "an Spaltenkopf anpassen", Shortcut.None,"",PELMETRASeparator.No,"");
			PELMETRAAddItem(NAME_SIZETOCONTENT, "an Inhalt anpassen", Shortcut.None,"",PELMETRASeparator.No,"");
			PELMETRAAddItem(NAME_EXPANDALL, "Alle Zeilen aufklappen", Shortcut.None,PELMETRAImageNames.VIEW.DetailsPlus,PELMETRASeparator.Yes,"");
			PELMETRAAddItem(NAME_COLLAPSEALL, "Alle Zeilen zuklappen", Shortcut.None,PELMETRAImageNames.VIEW.DetailsMinus,PELMETRASeparator.No,"");
			PELMETRAAddItem(NAME_GRIDLINES, "Rasterlinien einblenden", Shortcut.None,"",PELMETRASeparator.Yes,"");
			PELMETRAAddItem(NAME_SHOWZEBRA, "Zebralinien einblenden", Shortcut.None,"",PELMETRASeparator.No,"");
			PELMETRAAddItem(NAME_GROUPING, "Gruppieren", Shortcut.None,"Ansicht.Gruppieren",PELMETRASeparator.Yes,"");
			// This is the only item given a keyboard shortcut. The last argument carries text
			// split over two lines with \r\n.
			PELMETRAAddItem(NAME_SEARCHTEXT, "Suche Text", Shortcut.CtrlF,PELMETRAImageNames.LISTVIEW.Lookup,PELMETRASeparator.Yes,"Suche nach Text in allen\r\nsichtbaren Spalten der Liste");
			PELMETRAAddItem(NAME_GET_DISTINCT, "Spaltenwerte vereinzeln...", Shortcut.None,PELMETRAImageNames.TABLE.InsertRight,PELMETRASeparator.Yes,"Erstellt eine vereinzelte Liste der\r\nSpaltenwerte (=DISTINCT) dieser Spalte.");
			PELMETRAAddItem(NAME_CALC_COLUMN, "Berechne Spaltenwerte...", Shortcut.None,PELMETRAImageNames.TABLE.CalcColumn,PELMETRASeparator.No,"");
			PELMETRAAddItem(NAME_EXPORT_COLUMNS, "Exportiere Spaltenwerte...", Shortcut.None,PELMETRAImageNames.TABLE.ExportTXT,PELMETRASeparator.No,"");
			PELMETRAAddItem(NAME_REDUCE_TO_SELECTED, "Nur Selektierte anzeigen...", Shortcut.None,PELMETRAImageNames.VIEW.FilterSelected,PELMETRASeparator.No,"Liste auf selektierte/markierte Zeilen reduzieren");
			PELMETRAAddItem(NAME_REDUCE_TO_DUPLICATES, "Nur Doppelte anzeigen...", Shortcut.None,PELMETRAImageNames.VIEW.GroupingOff,PELMETRASeparator.No,"Liste auf doppelte(mehrfache) Zeilen reduzieren");
			PELMETRAAddItem(NAME_REDUCE_TO_CHECKED, "Nur Angekreuzte anzeigen...", Shortcut.None,PELMETRAImageNames.LISTVIEW.CheckedLight,PELMETRASeparator.No,"Liste auf angekreuzte Zeilen in dieser Spalte reduzieren");
			PELMETRAAddItem(NAME_SHOW_MISSING, "Lücken finden...", Shortcut.None,PELMETRAImageNames.TABLE.DevideCells,PELMETRASeparator.No,"");
			PELMETRAAddItem(NAME_EXPORT_HTML, "Exportiere in HTML-Datei", Shortcut.None, PELMETRAImageNames.FILE.ExportXML, PELMETRASeparator.Yes, "");
			PELMETRAAddItem(NAME_COPY_IDS, "IDs kopieren", Shortcut.None,PELMETRAImageNames.CONTROLS.CheckedList,PELMETRASeparator.No,"IDs in die Zwischenablage kopieren");

			PELMETRAAddItem(NAME_DETAILS, "Detailbereich", Shortcut.None,PELMETRAImageNames.VIEW.Details,PELMETRASeparator.Yes,"");
				// NAME_DETAILS is added just above, so its key exists before these sub-items name
				// it as their parent. Bottom is added before Right and is listed first.
				PELMETRAAddItemTo(NAME_DETAILS, NAME_DETAILS_BOTTOM, "&Unten", Shortcut.None,PELMETRAImageNames.VIEW.DetailsBottom,PELMETRASeparator.No,"");
				PELMETRAAddItemTo(NAME_DETAILS, NAME_DETAILS_RIGHT, "&Rechts", Shortcut.None,PELMETRAImageNames.VIEW.DetailsRight,PELMETRASeparator.No,"");
				PELMETRAAddItemTo(NAME_DETAILS, NAME_DETAILS_OFF, "&Aus", Shortcut.None,PELMETRAImageNames.VIEW.DetailsOff,PELMETRASeparator.Yes,"");
				PELMETRAAddItemTo(NAME_DETAILS, NAME_DETAILS_SETTINGS, "&Einstellungen", Shortcut.None,PELMETRAImageNames.COMMON.Properties,PELMETRASeparator.Yes,"Zeigt einen Dialog zur Konfiguration\r\ndes Vorschaubereichs an.");

			PELMETRAAddItem(NAME_CUSTOMIZE_DIALOG, "Ansicht anpassen...", Shortcut.None,"",PELMETRASeparator.Yes,"");
		}

		protected override void Dispose(bool disposing) {
		  // Clearing the reference first makes any later OnOpening or before-popup call skip the
		  // list-control work, because both check this field for null.
		  _parentListControl = null;
		  base.Dispose(disposing);
		}

		/// <summary>
		/// Each accessor looks up the item by key on every call, so it returns whatever item holds
		/// that key at that moment.
		/// </summary>
		public PELMETRAMenuItem pbiColumnsMenu	{ get { return this[NAME_COLUMNS_MENU];}}
		public PELMETRAMenuItem biSortUp			{ get { return this[NAME_SORTUP];}}
		public PELMETRAMenuItem biSortDown		{ get { return this[NAME_SORTDOWN];}}
		public PELMETRAMenuItem biAutoSize		{ get { return this[NAME_AUTOSIZE];}}
		public PELMETRAMenuItem biHideColumn		{ get { return this[NAME_HIDECOLUMN];}}
		public PELMETRAMenuItem biGridlines		{ get { return this[NAME_GRIDLINES];}}
		public PELMETRAMenuItem biShowZebra       { get { return this[NAME_SHOWZEBRA]; } }
		public PELMETRAMenuItem biGrouping		{ get { return this[NAME_GROUPING];}}

		public PELMETRAMenuItem biCustomizeDialog { get { return this[NAME_CUSTOMIZE_DIALOG]; } }
		public PELMETRAMenuItem biSizeToHeader    { get { return this[NAME_SIZETOHEADER]; } }
		public PELMETRAMenuItem biSizeToContent   { get { return this[NAME_SIZETOCONTENT]; } }
		public PELMETRAMenuItem biExpandAll			{ get { return this[NAME_EXPANDALL]; } }
		public PELMETRAMenuItem biCollapseAll		{ get { return this[NAME_COLLAPSEALL]; } }

		public PELMETRAMenuItem pbiDetails           { get{ return this[NAME_DETAILS];}}
		public PELMETRAMenuItem biDetailsRight       { get{ return this[NAME_DETAILS_RIGHT];}}
		public PELMETRAMenuItem biDetailsBottom     { get{ return this[NAME_DETAILS_BOTTOM];}}
        public PELMETRAMenuItem biDetailsOff        { get{ return this[NAME_DETAILS_OFF];}}
		public PELMETRAMenuItem biDetailsSettings   { get{ return this[NAME_DETAILS_SETTINGS];}}
		public PELMETRAMenuItem biCalcColumn			{ get { return this[NAME_CALC_COLUMN];}}
		public PELMETRAMenuItem biGetDistinct         { get { return this[NAME_GET_DISTINCT]; } }
		public PELMETRAMenuItem biReduceToDuplicates  { get { return this[NAME_REDUCE_TO_DUPLICATES]; } }
		public PELMETRAMenuItem biReduceToChecked     { get { return this[NAME_REDUCE_TO_CHECKED]; } }
		public PELMETRAMenuItem biReduceToSelected    { get { return this[NAME_REDUCE_TO_SELECTED]; } }
		public PELMETRAMenuItem biExportColumns       { get { return this[NAME_EXPORT_COLUMNS]; } }
		public PELMETRAMenuItem biCopyIDs             { get { return this[NAME_COPY_IDS]; } }
		public PELMETRAMenuItem biShowMissing         { get { return this[NAME_SHOW_MISSING]; } }
		public PELMETRAMenuItem biExportHTML   { get { return this[NAME_EXPORT_HTML]; } }
		public PELMETRAMenuItem biSearchText          { get { return this[NAME_SEARCHTEXT]; } }

		/// <summary>
		/// The capability checks go to the control passed in, but the per-column part uses
		/// _currentHeader from this menu's last opening. The two should therefore refer to the same
		/// list.
		/// </summary>
		public void XAbleMenuBase(IE2KListControl yLCB) {
			// Prozesse, die das Basismenu verändern, aber durch die derivierten
			// Klassen nicht automatisch bedient werden können.
			// Also das gesamte Standard-ContextMenu.
			this.pbiColumnsMenu.Available		= yLCB.PELMETRACanCustomizeColumns();
			biCustomizeDialog.Available			= yLCB.PELMETRACanShowCustomizeDialog();
			biGridlines.Available				= yLCB.PELMETRACanShowGridlines();
			biShowZebra.Available				= yLCB.PELMETRACanShowZebra();

			// The Details parent item needs both the show and the customize check to pass. Its
			// sub-items get their own availability from separate checks.
			this.pbiDetails.Available			= yLCB.PELMETRACanShowDetails() && yLCB.PELMETRACanCustomizeDetails();
			this.biDetailsBottom.Available		= yLCB.PELMETRACanShowDetailsBottom();
			this.biDetailsRight.Available		= yLCB.PELMETRACanShowDetailsRight();
            this.biDetailsSettings.Available    = yLCB.PELMETRAConfig.Details.SettingsDialogAvailable;

			// DetailStyle holds a single value, so at most one of these three is checked; for
			// example, Right checks only biDetailsRight.
			biDetailsRight.Checked              = yLCB.PELMETRASettings.Preview.DetailStyle == PELMETRAListControlDetailsStyle.Right;
			biDetailsBottom.Checked             = yLCB.PELMETRASettings.Preview.DetailStyle == PELMETRAListControlDetailsStyle.Bottom;
			biDetailsOff.Checked				= yLCB.PELMETRASettings.Preview.DetailStyle == PELMETRAListControlDetailsStyle.Off;

			if (_currentHeader != null) {
				this.biSortUp.Available		= _currentHeader.Sortable;
				this.biSortDown.Available	= _currentHeader.Sortable;
				// The direction already in effect is disabled and checked. With Ascending, SortUp
				// is disabled and checked while SortDown stays enabled and unchecked; with None,
				// both are enabled and unchecked.
				this.biSortUp.Enabled			= _currentHeader.SortOrder != System.Windows.Forms.SortOrder.Ascending;
				this.biSortDown.Enabled		= _currentHeader.SortOrder != System.Windows.Forms.SortOrder.Descending;
				biSortUp.Checked			= (_currentHeader.SortOrder == System.Windows.Forms.SortOrder.Ascending);
				biSortDown.Checked			= (_currentHeader.SortOrder == System.Windows.Forms.SortOrder.Descending);
				// The column at Index 0 never gets the hide item. A header with empty text falls
				// back to the generic label instead of producing an empty quoted name.
				biHideColumn.Available		= _currentHeader.Index > 0;
				if (_currentHeader.Text != "") {
					biHideColumn.Text			= "Spalte: '"+_currentHeader.Text+"' ausblenden";
				}
				else {
					biHideColumn.Text			= "Diese Spalte ausblenden";
				}
				this.biAutoSize.Available	= true;
				biAutoSize.Checked			= _currentHeader.AutoSize == PELMETRAListAutoSizeType.ListView;
				this.biSizeToHeader.Available	= true;
				this.biSizeToContent.Available = true;
				// Expand and collapse are offered only for the tree list style, and only when it
				// has at least one item.
				this.biExpandAll.Available	= yLCB.ListStyle == PELMETRAListViewStyle.TreeListView && yLCB.ItemCount > 0;
				this.biCollapseAll.Available	= yLCB.ListStyle == PELMETRAListViewStyle.TreeListView && yLCB.ItemCount > 0;
				// Holding Shift offers the calculation even when the column data type is
				// Undefined.
				this.biCalcColumn.Available	    = IsColumnDataTypDefined() || E2KGUIManager.IsShiftPressed;
				// Every item in this family needs at least one row. The HTML export check or a
				// held Shift key then decides; with ItemCount 0 they stay hidden even with Shift.
				bool enableExport               = yLCB.ItemCount > 0 && (yLCB.PELMETRACanExportHTML() || E2KGUIManager.IsShiftPressed);
				this.biGetDistinct.Available    = enableExport;
				this.biExportColumns.Available	= enableExport;
				this.biExportHTML.Available		= enableExport;
				this.biCopyIDs.Available        = enableExport;
				// Some items add a further condition: reduce-to-selected needs a selection,
				// reduce-to-checked needs a CheckBox column, and show-missing needs an Integer
				// data type.
				this.biReduceToSelected.Available= enableExport && yLCB.SelectedCount > 0;
				this.biReduceToDuplicates.Available= enableExport;
				this.biReduceToChecked.Available= enableExport && this._currentHeader.ColumnTyp == PELMETRAListViewColumnType.CheckBox;
				biShowMissing.Available			= enableExport && _currentHeader.ColumnDataTyp == PELMETRAListViewColumnDataType.Integer;
				// Search stays visible for any header and is only disabled on an empty list,
				// unlike the export items, which are hidden.
				this.biSearchText.Available     = true;
				this.biSearchText.Enabled       = yLCB.ItemCount > 0;
			}
			else {
				// With no header under the mouse, every column-specific item is hidden. Their
				// Checked and Enabled states from an earlier opening are left as they were.
				this.biSortUp.Available		= false;
				this.biSortDown.Available	= false;
				this.biHideColumn.Available	= false;
				this.biAutoSize.Available	= false;
				this.biSizeToHeader.Available	= false;
				this.biSizeToContent.Available	= false;
				this.biExpandAll.Available	= false;
				this.biCollapseAll.Available= false;
				this.biCalcColumn.Available	= false;
				this.biGetDistinct.Available= false;
				this.biExportColumns.Available= false;
				biExportHTML.Available		= false;
				this.biCopyIDs.Available    = false;
				this.biReduceToSelected.Available= false;
				this.biReduceToDuplicates.Available= false;
				this.biReduceToChecked.Available= false;
				biShowMissing.Available     = false;
				this.biSearchText.Available = false;
			}
			// The check mark follows the setting, and the label switches to the hide wording when
			// gridlines are on, so the text names what a click will change.
			if (yLCB.PELMETRASettings.Gridlines) {
				biGridlines.Checked = true;
				biGridlines.Text = "Rasterlinien ausblenden";
			}
			else {
				biGridlines.Checked = false;
				biGridlines.Text = "Rasterlinien einblenden";
			}
			if (yLCB.PELMETRASettings.ShowZebra) {
				biShowZebra.Checked	= true;
				biShowZebra.Text			= "Zebralinien ausblenden";
			}
			else {
				biShowZebra.Checked	= false;
				biShowZebra.Text			= "Zebralinien einblenden";
			}

			// Grouping depends only on the control, never on the current header.
			biGrouping.Available		= yLCB.PELMETRACanGrouping();

		}

		/// <summary>
		/// This dereferences _currentHeader without a check, so it is only called inside
		/// XAbleMenuBase's non-null header branch.
		/// </summary>
		private bool IsColumnDataTypDefined() {
			return _currentHeader.ColumnDataTyp != PELMETRAListViewColumnDataType.Undefined;
		}

		/// <summary>
		/// The header is resolved only when the mouse is inside the header row; otherwise
		/// columnIndex stays -1 and the header becomes null. Exceptions are logged and swallowed so
		/// base.OnOpening still runs. If the throw happens before an assignment, _currentHeader
		/// keeps its value from the previous opening.
		/// </summary>
		protected override void OnOpening(System.ComponentModel.CancelEventArgs e) {
			try {
				if (_parentListControl != null && _parentListControl.ListView != null) {
					_parentListControl.ListView.HideHeaderToolTip();
					int columnIndex = -1;
					// Nur wenn die Mausposition im Header ist
					if (_parentListControl.ListView.IsMousePositionInHeader) {
						columnIndex = _parentListControl.ListView.GetColumnAtMousePosition();
					}
					if (columnIndex >= 0) {
						_currentHeader = _parentListControl.ListView.PELMETRAColumnHeaders.GetPELMETRAHeaderByEffectiveColumnIndex(columnIndex);
					}
					else {
						_currentHeader = null;
					}
				}
				else {
					_currentHeader = null;
				}
			}
			catch(Exception ex) {
				Common.DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(ex));
			}
			base.OnOpening(e);
		}


		public override void OnPELMETRABeforePopup(CancelEventArgs e) 	
		{
		  try {
			// Layout is suspended while many item properties change. The finally block resumes it
			// even when the base call or XAbleMenuBase throws.
			this.SuspendLayout();
			
			// The base handler runs first, so the item states set below are the ones in force when
			// the menu shows.
			base.OnPELMETRABeforePopup (e);
			if (_parentListControl != null) {
				XAbleMenuBase(_parentListControl);
				SetColumnsVisible();
			}
		  }
		  finally {
			 this.ResumeLayout();
		  }
		}

	    /// <summary>
	    /// Rebuilds the columns submenu from scratch on each call. It reads
	    /// _parentListControl.ListView without a null check and relies on the before-popup caller
	    /// having checked _parentListControl.
	    /// </summary>
	    public void SetColumnsVisible()
	    {
	        // Columnsmenu erstellen
	        pbiColumnsMenu.DropDownItems.Clear();
	        // With more than 50 headers, the submenu is disabled and left empty, because the Clear
	        // above has already removed its entries.
	        if (_parentListControl.ListView.PELMETRAColumnHeaders.Count > 50)
	        {
	            pbiColumnsMenu.Enabled = false;
	            return;
	        }
	        int col = 0;
	        var isColsHidden = false;
	        // Entries follow display order, not column index. Each one is keyed "COL:" plus the
	        // header name.
	        foreach (PELMETRAListViewColumnHeader header in _parentListControl.ListView.PELMETRAColumnHeaders.GetHeadersByDisplayIndex())
	        {
	            if (header != null)
	            {
	                PELMETRAMenuItem itemCol = pbiColumnsMenu.PELMETRAAddItem("COL:" + header.Name, header.GetTextFormatted(), Shortcut.None, "", PELMETRASeparator.No, "");
	                itemCol.ImageKeyPath = header.GetColumnDataTypeImageKeyPath();
	                itemCol.ToolTipText = header.Description;
	                itemCol.Checked = header.Visible;
	                // col counts only non-null headers, so the first non-null header in display
	                // order gets a disabled entry. With three headers where the second is hidden,
	                // the entries are enabled false, true, true.
	                itemCol.Enabled = col > 0;
	                if (!header.Visible) { isColsHidden = true; }
	                col++;
	            }
	        }
	        // "Show all" is enabled only when at least one listed header was not visible.
	        var mi = pbiColumnsMenu.PELMETRAAddItem(NAME_COLUMNS_ALLVISIBLE, "Alle einblenden", Shortcut.None, "", PELMETRASeparator.Yes, "");
	        mi.Enabled = isColsHidden;
	    }

	}
}
