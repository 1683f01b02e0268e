/*
 * A Windows Forms list view built on ListViewEx that keeps its own column header collection,
 * style-dependent state images, selection colours taken from the current layout set, and a large
 * set of events stored in the control's Events list. Most public helpers first check
 * InvokeRequired and re-run themselves on the UI thread through Invoke, then read Items or
 * SelectedItems and return either an item or the ID carried by an item's Tag when that Tag is an
 * IIDTaintedObject. Count changes reach subscribers through handlers on the Items events that the
 * constructor attaches. For add, insert and remove, these handlers raise PELMETRAListCountChanged
 * only while _uiUpdating is enabled. Sorting starts from a header: the header is mapped to its
 * effective column index, and base.Sort then runs inside a _uiEvents section. The special-column
 * map, UseOwnerDraw and AllowGraphicColumns together decide the base OwnerDraw flag, and
 * AutoSelectItemID holds a row ID that SelectAutoSelectItem selects later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.TreeViews;

namespace CALNETEC.Windows.Forms.ListViews
{
	// Präfix "PELMETRA" im Methodennamen vorne: Zugriff auf Eigenschaft des PELMETRAListView Objekt

	public partial class PELMETRAListView : ListViewEx, IE2KGUILayoutSetAwareControl	, IE2KListViewBase
	{
		#region fields

		/// <summary>
		/// A fresh Guid per instance, exposed read-only through ID; it never changes after
		/// construction.
		/// </summary>
		private Guid _ID = Guid.NewGuid();
		/// <summary>
		/// In this file, sections opened with PushPopSection wrap handle creation, base.Sort and
		/// ClearSort. The stack itself is exposed through UIEvents.
		/// </summary>
		private StatusStack _uiEvents = new StatusStack();
		/// <summary>
		/// When a special column type is registered, this value becomes the OwnerDraw flag. Its
		/// setter also writes OwnerDraw directly.
		/// </summary>
		private bool _allowGraphicColumns = true;
		private PELMETRAListViewNoElementsInformation _noElements = new PELMETRAListViewNoElementsInformation();
		private PELMETRAListViewNoElementsInformation _inProgress = new PELMETRAListViewNoElementsInformation();
		private int _currentHeader = -1;

		///<summary>
		/// Hashtable to store the ColumnType of special ListViewColumns (other than Text)
		///<para>Hashtable with ColumnIndex (Item key) as ColumnType as value</para>
		///</summary>
		private HashtableEx<int, PELMETRAListViewColumnType> _htxSpecialColumns = new HashtableEx<int, PELMETRAListViewColumnType>();

		private HashtableEx<string, Image> _htxImagesByName = new HashtableEx<string, Image>();

		/// <summary>
		/// Guid.Empty means no target, and SelectAutoSelectItem then does nothing.
		/// </summary>
		private Guid _autoselectItemID = Guid.Empty;

		/// <summary>
		/// Guards every access to _htFonts in ClearFontsCache, so disposing the cached fonts and
		/// dropping the table happen as one step.
		/// </summary>
		private object _lockObjectFonts = new object();

		/// <summary>
		/// Defaults to true; it is only stored and exposed through ShowColumnToolTips.
		/// </summary>
		private bool _showColumnToolTips = true;

		/// <summary>
		/// for DragDrop Highlighting
		/// </summary>
        private PELMETRAColorPair _dragDropHoverItemColor = new PELMETRAColorPair(SystemColors.HighlightText, SystemColors.Highlight);

		/// <summary>
		/// for ListView items select : fore and back color of the selected item with focus of the listview
		/// </summary>
        private PELMETRAColorPair _selectedFocusedColor =
            new PELMETRAColorPair(SystemColors.HighlightText, SystemColors.Highlight);

		/// <summary>
		/// for listview items select : fore and back color of the selected item without focus of the listview
		/// </summary>
        private PELMETRAColorPair _selectedNoFocusColor =
            new PELMETRAColorPair(SystemColors.WindowText, SystemColors.Control);

        private PELMETRAColorPair _lastDragOverItemColor = PELMETRAColorPair.Empty;

		/// <summary>
		/// Milliseconds. The DragDropAutoExpandDelay setter copies the value into
		/// timerDragging.Interval.
		/// </summary>
		private int _dragDropAutoExpandDelay = 1000; // 1 sec

		/// <summary>
		/// The default search column is exposed as DefaultSearchColumn and is stored as given, with
		/// no check that such a column exists.
		/// </summary>
		private string _searchItemsText = "";
		private string _defaultSearchColumn = "";

		private string _lastMouseMoveDebugMessage = "";

		private List<Guid> _listItemIDsMouseOver = new List<Guid>();

		private int _lastWidthForResize = -1;

		/// <summary>
		/// Created in the constructor with this control as owner. Its Enabled flag decides whether
		/// add, insert and remove raise PELMETRAListCountChanged.
		/// </summary>
		private UpdatingStack _uiUpdating;
		/// <summary>
		/// Owned by the control. PELMETRAResetColumnHeaders disposes it and replaces it with a new
		/// collection, so holding an old reference from PELMETRAColumnHeaders after a reset points
		/// at a disposed collection.
		/// </summary>
		private PELMETRAListViewColumnHeaderCollection _headers;
		/// <summary>
		/// Created in the constructor and disposed in Dispose.
		/// </summary>
		private ToolTip _toolTip;
		/// <summary>
		/// Owned state image list, refilled by PELMETRAChangeListStyle and assigned to
		/// StateImageList for tree and checked styles. For tree lists its order must match
		/// TV_STATEIMAGE.
		/// </summary>
		private ImageList _stateImages;
		/// <summary>
		/// Created lazily by EnsureImageCacheJIT. While it exists, its CachedImageList is the
		/// SmallImageList.
		/// </summary>
		private PELMETRAImageCache _imageCacheJIT;
		/// <summary>
		/// Fonts keyed only by FontStyle. The table is disposed and set to null on font change and
		/// on Dispose, always under _lockObjectFonts.
		/// </summary>
		private HashtableEx<FontStyle, Font> _htFonts;
		private PELMETRAListViewItemSorter _listViewItemSorter;

		/// <summary>
		/// Only timerDragging is created in the constructor. The other two timers are stopped and
		/// disposed in Dispose only when they are non-null.
		/// </summary>
		private Timer timerDragging;
		private Timer timerMouseInHeader;
		private Timer timerSearchList;

		/// <summary>
		/// Starts as Undefined, so PELMETRAChangeListStyle loads no state images until ListStyle is
		/// set.
		/// </summary>
		private PELMETRAListViewStyle _listStyle = PELMETRAListViewStyle.Undefined;
		private PELMETRAListViewDoubleClickExpandBehaviour _expandOnDoubleClick = PELMETRAListViewDoubleClickExpandBehaviour.Never;
		private bool _showZebraLines;
		private bool _oldZebraLines;
		private bool _selectOnCheckboxClick;
		private bool _selectOnItemExpand;
		private bool _selectOnItemCollapse;
		private bool _isInLabelEdit;
		/// <summary>
		/// Remembers the requested owner-draw state so that PELMETRAClearSpecialColumns can return
		/// OwnerDraw to it after special columns had set it from AllowGraphicColumns.
		/// </summary>
		private bool _useOwnerDraw;
		private bool _suppressIndexChange;
		/// <summary>
		/// Read only when PELMETRAChangeListStyle runs for a checked list. Set it before ListStyle,
		/// because changing it later does not reload the images.
		/// </summary>
		private bool _useBigCheckBoxItems;
		private bool _trapRefreshItem;
		private bool _isDiagnosticList;
		private bool _useImageCache;
		/// <summary>
		/// Becomes true once a MouseOverImage column is registered. Only
		/// PELMETRAClearSpecialColumns sets it back to false.
		/// </summary>
		private bool _useMouseOverStateColumns;

		/// <summary>
		/// tree row under the mouse, whose expand glyph is shown "hot"
		/// </summary>
		private PELMETRAListViewItem _lastOverItem;

		// Drag N Drop
		private bool _dragDropAutoHoverItem = false;
		/// <summary>
		/// None is the default. It is exposed and designer-visible through DragDropHoverMode.
		/// </summary>
		private PELMETRAListViewDragDropHoverMode _dragDropHoverMode = PELMETRAListViewDragDropHoverMode.None;
		private bool _dragDropAutoFocus = false;
		private bool _dragDropAutoExpand = false;
		/// <summary>
		/// Read-only outside the control, through DragDropHoveredItem.
		/// </summary>
		private PELMETRAListViewItem _dragDropHoveredItem;
		private PELMETRAListViewItem _lastDragOverItem;
		private PELMETRAListViewItem _lastDragOverExpandedItem;
		private ListViewItem _focusedItemBeforeDrag;
		private ArrayList _alSelectedListViewItemsBeforeDrag;

		// ListViewItem.SetItemIndex (non-public), looked up once by reflection
		private Type _reflectedTypeListViewItem;
		private System.Reflection.MethodInfo _reflectedMISetItemIndex;

		/// <summary>
		/// Index of the state images of a tree row (order of the images in PELMETRAChangeListStyle).
		/// </summary>
		private enum TV_STATEIMAGE
		{
			/// <summary>
			/// NONE (-1) means no state image. Values 0 to 3 are positions in _stateImages, which
			/// PELMETRAChangeListStyle fills in exactly this order for a tree list: expanded,
			/// collapsed, hot expanded, hot collapsed. Reordering either side breaks the glyph
			/// mapping.
			/// </summary>
			NONE = -1,
			EXPANDED = 0,
			COLLAPSED = 1,
			HOT_EXPANDED = 2,
			HOT_COLLAPSED = 3
		}

		/// <summary>
		/// Win32 GetScrollPos returns the scroll box position of bar nBar for the window handle.
		/// ScrollPosition uses it.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern int GetScrollPos(IntPtr hWnd, int nBar);

		#endregion fields

		#region Constructor

		/// <summary>
		/// Resets the sorted column first, so no column counts as sorted before anything else is
		/// set up. Then it creates the update stack, headers, tooltip, state image list and drag
		/// timer, hooks the item collection events, and finally applies the layout set, which only
		/// takes effect while E2KGUILayoutSetEnabled is true (the default).
		/// </summary>
		public PELMETRAListView()
		{
			// bring the non-public internal ColumnSort-state back to good old default: (MSDN: If the SortColumn e.Column is set to -1, 
			// the items are displayed in the order in which they were added to the control.)

			InternResetSortedColumnForPELMETRAListView();

			// Must exist before the Items handlers below can fire, because three of them read
			// _uiUpdating.Enabled.
			_uiUpdating = new UpdatingStack(this);
			_headers = new PELMETRAListViewColumnHeaderCollection(this);
			_toolTip = new ToolTip();
			_stateImages = new ImageList();
			// With FullRowSelect, a click anywhere in a row selects it. With HideSelection off,
			// selected rows stay highlighted when the control loses focus, which is the case the
			// no-focus colour pair covers.
			base.FullRowSelect = true;
			base.HideSelection = false;

			// The Tick handler is attached here once. Its interval is only set through
			// DragDropAutoExpandDelay.
			this.timerDragging = new Timer();
			this.timerDragging.Tick += new EventHandler(timerDragging_Tick);

			// ListViewItems Class as now .NET ListViewItems in their own Tag (IMPORTANT): The listview only use the ListViewItems collection
			// so, we use the Items-Events to count the items (countchanged)
			this.Items.ItemAdded += new ListViewExEventHandler(Items_ItemAdded);
			// The Items events feed the count-changed event. They are attached to this control's
			// own collection, so they last as long as the control.
			this.Items.ItemInserted += new ListViewExEventHandler(Items_ItemInserted);
			this.Items.ItemRemoved += new ListViewExEventHandler(Items_ItemRemoved);
			this.Items.ItemsCleared += new ListViewExEventHandler(Items_ItemsCleared);

			// Runs the layout hook at construction with the InitializeComponent refresh type,
			// copying the focused and unfocused selection colours from the current layout set.
			PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
		}

		/// <summary>
		/// Raises the count event without checking _uiUpdating.Enabled, unlike the add, insert and
		/// remove handlers. A clear is reported even during a suppressed update.
		/// </summary>
		private void Items_ItemsCleared(object sender, ListViewExEventArgs e)
		{
			RaisePELMETRAListCountChanged(this, new PELMETRAIntSelectedEventArgs(this.ItemCount));
		}

		private void Items_ItemRemoved(object sender, ListViewExEventArgs e)
		{
			// Raises only when _uiUpdating.Enabled is true. While it is false, adding, inserting
			// or removing items raises nothing, so a subscriber sees no per-item counts during a
			// bulk change.
			if (_uiUpdating.Enabled)
				RaisePELMETRAListCountChanged(this, new PELMETRAIntSelectedEventArgs(this.ItemCount));
		}

		private void Items_ItemInserted(object sender, ListViewExEventArgs e)
		{
			if (_uiUpdating.Enabled)
				RaisePELMETRAListCountChanged(this, new PELMETRAIntSelectedEventArgs(this.ItemCount));
		}

		private void Items_ItemAdded(object sender, ListViewExEventArgs e)
		{
			if (_uiUpdating.Enabled)
				RaisePELMETRAListCountChanged(this, new PELMETRAIntSelectedEventArgs(this.ItemCount));
		}

		/// <summary>
		/// No column counts as sorted, so the items keep the order in which they were added.
		/// </summary>
		private void InternResetSortedColumnForPELMETRAListView()
		{
			base.SetSortedColumn(-1);
		}

		/// <summary>
		/// Current horizontal (X) and vertical (Y) scroll position.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point ScrollPosition
		{
			// Reading Handle forces the window handle to be created if it does not exist yet. X is
			// the horizontal bar position and Y the vertical one, both in the units the scroll
			// bars use.
			get { return new Point(GetScrollPos(this.Handle, 0 /*SB_HORZ*/), GetScrollPos(this.Handle, 1 /*SB_VERT*/)); }
		}

		/// <summary>
		/// Detaches the three image list properties first, so the control no longer refers to lists
		/// that are disposed just below. Then it disposes the owned state images, image cache,
		/// tooltip and timers, empties the font cache, and calls the base class last.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// SmallImageList may be the image cache's list, and StateImageList may be
			// _stateImages; both are disposed next.
			this.SmallImageList = null;
			this.LargeImageList = null;
			this.StateImageList = null;

			if (_stateImages != null)
			{
				_stateImages.Dispose();
				_stateImages = null;
			}

			if (_imageCacheJIT != null)
			{
				_imageCacheJIT.Dispose();
				_imageCacheJIT = null;
			}

			if (_toolTip != null)
			{
				_toolTip.Dispose();
				_toolTip = null;
			}

			// Each timer is stopped before disposal so that no further Tick is raised. Each field
			// is set to null whether or not it was already null.
			if (timerMouseInHeader != null)
			{
				timerMouseInHeader.Stop();
				timerMouseInHeader.Dispose();
			}
			timerMouseInHeader = null;

			if (timerDragging != null)
			{
				timerDragging.Stop();
				timerDragging.Dispose();
			}
			timerDragging = null;

			if (timerSearchList != null)
			{
				timerSearchList.Stop();
				timerSearchList.Dispose();
			}
			timerSearchList = null;

			// Disposes every cached Font object, not just the table.
			ClearFontsCache();

			base.Dispose(disposing);
		}

		/// <summary>
		/// The base handler runs first. The font cache is then emptied because its keys are only
		/// FontStyle values and do not encode the control's Font.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			ClearFontsCache();
		}

		/// <summary>
		/// Works on a snapshot from ValuesToArray, so the fonts are disposed before the table is
		/// cleared and dropped. Calling it with no cache (null) does nothing, so repeated calls
		/// from OnFontChanged and Dispose are harmless.
		/// </summary>
		private void ClearFontsCache()
		{
			lock (_lockObjectFonts)
			{
				if (_htFonts != null)
				{
					foreach (Font font in _htFonts.ValuesToArray())
						font.Dispose();

					_htFonts.Clear();
					_htFonts = null;
				}
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			// The base handle creation runs inside a _uiEvents section. The section closes even if
			// the base call throws.
			using (_uiEvents.PushPopSection())
			{
				base.OnHandleCreated(e);
				// Diagnostic lists skip the log entry. When no form contains the control yet, a
				// fixed placeholder text is logged in place of the form name.
				if (!this.IsDiagnosticList)
				{
					E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViews", "ONHANDLECREATED PELMETRAListView : {0} in {1} ++++++++++++++++++++++++++++++",
						this.Name, (this.FindForm() != null) ? this.FindForm().Name : "Parent noch null");
				}
			}
		}

		#endregion Constructor

		#region Item Mannipulation

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Guid ID
		{
			get { return _ID; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StatusStack UIEvents
		{
			get { return _uiEvents; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UpdatingStack UIUpdating
		{
			get { return _uiUpdating; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAListViewColumnHeaderCollection PELMETRAColumnHeaders
		{
			get { return _headers; }
		}

		/// <summary>
		/// Replaces the collection instead of clearing it. The old one is disposed first, and the
		/// new one is bound to this control.
		/// </summary>
		public void PELMETRAResetColumnHeaders()
		{
			// Dont clear, because after resetting the header are only empty
			// use header.Dispose()

			if (_headers != null)
				_headers.Dispose();
			_headers = new PELMETRAListViewColumnHeaderCollection(this);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAListViewStyle ListStyle
		{
			// The setter always reapplies the style, even when the value is unchanged, so
			// assigning the same style again reloads the state images.
			get { return _listStyle; }
			set
			{
				_listStyle = value;
				PELMETRAChangeListStyle();
			}
		}

		/// <summary>
		/// Returns a copy taken at call time, so callers can change Items while they enumerate it.
		/// Every item is cast to PELMETRAListViewItem, so any other item type throws
		/// InvalidCastException.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEnumerable<PELMETRAListViewItem> PELMETRAItemsEnumerable
		{
			// For example, with rows A, B and C, the result holds A, B and C even if Items changes
			// while the caller enumerates the result.
			get 
			{
				List<PELMETRAListViewItem> rList = new List<PELMETRAListViewItem>();
				foreach(PELMETRAListViewItem e in this.Items)
					rList.Add(e);

				return rList;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ItemCount
		{
			// Same value as GetActiveListViewCount, including its thread marshalling.
			get { return GetActiveListViewCount(); }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedCount
		{
			get { return GetActiveListViewSelectedCount(); }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedCountSafe
		{
			get { return GetActiveListViewSelectedCountSafe(); }
		}

		/// <summary>
		/// returns the effective count of the current listView (VirtualMode or common ListView)
		/// </summary>
		/// <returns></returns>
		public int GetActiveListViewCount()
		{
			// Marshals to the UI thread only in normal mode. In VirtualMode it reads
			// VirtualItems.Count directly on the calling thread. Otherwise it returns Items.Count.
			// For example, a virtual list with 500 virtual items returns 500 from any thread.
			if (!this.VirtualMode)
			{
				if (this.InvokeRequired == true)
					return (int)this.Invoke(new IntGetterDelegate(this.GetActiveListViewCount));
			}

			int count = 0;
			if (this.VirtualMode == true)
				count = this.VirtualItems.Count;
			else
				count = this.Items.Count;

			return count;
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ItemCountRecursive
		{
			get { return GetActiveListViewCountRecursive(); }
		}

		/// <summary>
		/// returns the effective count of the current listView (VirtualMode or common ListView)
		/// </summary>
		/// <returns></returns>
		public int GetActiveListViewCountRecursive()
		{
			// Marshals to the UI thread only in normal mode. It then walks Items, never
			// VirtualItems. Only rows with IndentCount 0 are counted, each as itself plus its
			// ItemsCountRecursive, so child rows that are also in Items are not counted twice.
			// Example: two top rows with 3 descendants each give 2 + 3 + 2 + 3... that is, (1 + 3)
			// + (1 + 3) = 8. Every row is cast to PELMETRAListViewItem.
			if (!this.VirtualMode)
			{
				if (this.InvokeRequired == true)
					return (int)this.Invoke(new IntGetterDelegate(this.GetActiveListViewCountRecursive));
			}

			int count = 0;
			foreach(PELMETRAListViewItem item in this.Items)
			{
				if (item.IndentCount == 0)
				{
					count = count + 1 + item.ItemsCountRecursive;
				}
			}

			return count;
		}

		/// <summary>
		/// returns the effective selected count of the current listView (VirtualMode or common ListView)
		/// </summary>
		/// <returns></returns>
		public int GetActiveListViewSelectedCount()
		{
			// Like GetActiveListViewCount, it marshals only in normal mode. In VirtualMode,
			// SelectedIndices is read on the calling thread.
			if (!this.VirtualMode)
			{
				if (this.InvokeRequired == true)
					return (int)this.Invoke(new IntGetterDelegate(this.GetActiveListViewSelectedCount));
			}

			return this.SelectedIndices.Count;
								
		}

		/// <summary>
		/// returns the effective selected count of the current listView (VirtualMode or common ListView)
		/// </summary>
		/// <returns></returns>
		public int GetActiveListViewSelectedCountSafe()
		{
			// Unlike GetActiveListViewSelectedCount, this always marshals to the UI thread, also
			// in VirtualMode.
			if (this.InvokeRequired == true)
				return (int)this.Invoke(new IntGetterDelegate(this.GetActiveListViewSelectedCountSafe));

			return this.SelectedIndices.Count;

		}

		#endregion Item Mannipulation

		#region OwnerDraw - Graphic Columns, Change ListStyle

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowZebraLines
		{
			get { return _showZebraLines; }
			set { _showZebraLines = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAListViewDoubleClickExpandBehaviour ExpandOnDoubleClick
		{
			get { return _expandOnDoubleClick; }
			set { _expandOnDoubleClick = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectOnCheckboxClick
		{
			get { return _selectOnCheckboxClick; }
			set { _selectOnCheckboxClick = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAListViewNoElementsInformation NoElements
		{
			get { return _noElements; }
			set { _noElements = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAListViewNoElementsInformation InProgress
		{
			get { return _inProgress; }
			set { _inProgress = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectOnItemExpand
		{
			get { return _selectOnItemExpand; }
			set { _selectOnItemExpand = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectOnItemCollapse
		{
			get { return _selectOnItemCollapse; }
			set { _selectOnItemCollapse = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowColumnToolTips
		{
			get { return _showColumnToolTips; }
			set { _showColumnToolTips = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsInLabelEdit
		{
			get { return _isInLabelEdit; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseOwnerDraw
		{
			// Stores the flag and sets OwnerDraw to the same value. AllowGraphicColumns writes
			// OwnerDraw as well, so whichever setter runs last decides it.
			get { return _useOwnerDraw; }
			set
			{
				_useOwnerDraw = value;
				this.OwnerDraw = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllowGraphicColumns
		{
			// Writing this also turns owner drawing on or off at once, regardless of UseOwnerDraw.
			get { return _allowGraphicColumns; }
			set
			{
				_allowGraphicColumns = value;
				this.OwnerDraw = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool OwnerDraw
		{
			// Hides the base property and makes its setter private, so outside code changes owner
			// drawing only through UseOwnerDraw, AllowGraphicColumns and the special-column
			// methods.
			get { return base.OwnerDraw; }
			private set { base.OwnerDraw = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SuppressIndexChange
		{
			get { return _suppressIndexChange; }
			set { _suppressIndexChange = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseBigCheckBoxItems
		{
			get { return _useBigCheckBoxItems; }
			set { _useBigCheckBoxItems = value; }
		}

		public PELMETRAListViewColumnHeader PELMETRAAddColumnHeader(string yName, string yText, int yWidth, HorizontalAlignment yTextAlign, bool yVisible,
			PELMETRAListAutoSizeType yAutoSize, int yMinimumWidth, int yMaximumWidth = Int32.MaxValue / 2, PELMETRAListSortType ySortType = PELMETRAListSortType.None, string yToolTipText = null, string yDescription = null)
		{
			// Forwards every argument to the header collection. The default maximum width is
			// Int32.MaxValue / 2, that is 1073741823, which leaves room to add widths without int
			// overflow.
			return PELMETRAColumnHeaders.Add(yName, yText, yWidth, yTextAlign, yVisible, yAutoSize, yMinimumWidth, yMaximumWidth, ySortType, yToolTipText, yDescription);
		}

		/// <summary>
		/// Marshals itself to the UI thread. It only acts when CALNETECRunMode.Active is true and
		/// the shared native image list exists; otherwise it returns without changing images or
		/// raising anything. A tree list gets four glyphs and owner drawing. A checked list gets
		/// three check images in the size chosen by _useBigCheckBoxItems. Any other style only
		/// empties _stateImages and leaves StateImageList as it was.
		/// </summary>
		public void PELMETRAChangeListStyle()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(this.PELMETRAChangeListStyle));
				return;
			}

			if (CALNETECRunMode.Active && PELMETRAImageListStatifier.PELMETRANativeImageList != null)
			{
				_stateImages.Images.Clear();
				if (this.ListStyle == PELMETRAListViewStyle.TreeListView)
				{
					// The order of these four Add calls defines the TV_STATEIMAGE indices 0 to 3.
					_stateImages.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.NodeExpanded));
					_stateImages.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.NodeCollapsed));
					_stateImages.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.NodeExpandedOver));
					_stateImages.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.NodeCollapsedOver));
					this.StateImageList = _stateImages;
					// Goes through UseOwnerDraw, so both the stored flag and the base OwnerDraw
					// become true.
					this.UseOwnerDraw = true;
				}
				else if (this.ListStyle == PELMETRAListViewStyle.CheckedListView)
				{
					_stateImages.Images.Clear();
					// The choice is made once, here. Toggling UseBigCheckBoxItems afterwards has
					// no effect until the style is applied again.
					if (_useBigCheckBoxItems)
					{
						// Three check images are added in the order indeterminate, unchecked,
						// checked, so their indices are 0, 1 and 2.
						_stateImages.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.CHECKBOX.Indeterminate));
						_stateImages.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.CHECKBOX.Unchecked));
						_stateImages.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.CHECKBOX.Checked));
					}
					else
					{
						_stateImages.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.Indeterminate));
						_stateImages.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.Unchecked));
						_stateImages.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.Checked));
					}
					this.StateImageList = _stateImages;
				}

				// A new HandledEventArgs starts with Handled false. This runs for every style,
				// including the ones that only cleared the images.
				OnPELMETRAHandleListStyleChanged(new HandledEventArgs());
			}
		}

		#endregion OwnerDraw - Graphic Columns, Change ListStyle

		#region diverse properties

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TrapRefreshItem
		{
			get { return _trapRefreshItem; }
			set { _trapRefreshItem = value; }
		}

        /// <summary>
        /// to define in advanced, with which column to select with incremental search
        /// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DefaultSearchColumn
		{
			get { return _defaultSearchColumn; }
			set { _defaultSearchColumn = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDiagnosticList
		{
			get { return _isDiagnosticList; }
			set 
			{
				// Passed on to the current header collection only. A collection created later by
				// PELMETRAResetColumnHeaders does not get the value from this setter.
				_isDiagnosticList = value;
				if (this.PELMETRAColumnHeaders != null)
					this.PELMETRAColumnHeaders.IsDiagnosticList = value;
			}
		}


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseImageCache
		{
			get { return _useImageCache; }
			set 
			{
				// Setting true creates the cache if needed, which also makes its list the
				// SmallImageList. Setting false detaches SmallImageList before disposing the
				// cache, so the control never keeps a disposed list.
				_useImageCache = value;
				if (value == true)
				{
					EnsureImageCacheJIT();
				}
				else
				{
					if (_imageCacheJIT != null)
					{
						this.SmallImageList = null;
						_imageCacheJIT.Dispose();
						_imageCacheJIT = null;
					}
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAImageCache ImageCache
		{
			get 
			{
				// Creates the cache on first read even when UseImageCache is false, which also
				// replaces SmallImageList with the cache's list.
				EnsureImageCacheJIT();
				return _imageCacheJIT; 
			}
		}

		private void EnsureImageCacheJIT()
		{
			// Creates the cache at most once per lifetime of _imageCacheJIT and binds its list to
			// SmallImageList. Both Dispose and UseImageCache = false set the field back to null,
			// so a later call creates a new cache.
			if (_imageCacheJIT == null)
			{
				_imageCacheJIT = new PELMETRAImageCache();
				this.SmallImageList = _imageCacheJIT.CachedImageList;
			}
		}

		#endregion diverse properties

		#region IE2KGUILayoutSetAwareControl Members

		/// <summary>
		/// True by default, so the constructor's layout call takes effect.
		/// </summary>
		private bool _GUILayoutSetEnabled = true;

		[Category("E2KGUILayout")]
		[Description("Soll das GUILayout verwenden!")]
		[DefaultValue(true)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool E2KGUILayoutSetEnabled
		{
			get { return _GUILayoutSetEnabled; }
			set
			{
				// Only switching it on reapplies the layout, with the LayoutEnabledChanged type.
				// Switching it off keeps the colours that were last taken.
				_GUILayoutSetEnabled = value;
				if (value)
					PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.LayoutEnabledChanged);
			}
		}

		/// <summary>
		/// The single gate for every layout refresh. Nothing is applied while
		/// E2KGUILayoutSetEnabled is false.
		/// </summary>
		public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
		{
			if (E2KGUILayoutSetEnabled)
				OnPELMETRAApplyGUILayoutSet(yRefreshType);
		}

		/// <summary>
		/// Takes the colours of selected items (with and without focus) from the current ListViews layout set.
		/// </summary>
		protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
		{
			// Re-runs itself on the UI thread with the same refresh type, then copies the two
			// selection colour pairs from the current ListViews layout set.
			if (InvokeRequired)
			{
				Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
				return;
			}

			E2KGUILayoutSet.PELMETRAListViewLayoutSet vSet = E2KGUILayout.CurrentSet.ListViews;
			_selectedFocusedColor = vSet.SelectedFocused;
			_selectedNoFocusColor = vSet.SelectedNoFocus;
		}

		#endregion IE2KGUILayoutSetAwareControl Members

		#region Drag N Drop Support

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAListViewItem DragDropHoveredItem
		{
			get { return _dragDropHoveredItem; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAColorPair DragDropHoverItemColor
		{
			get { return _dragDropHoverItemColor; }
			set { _dragDropHoverItemColor = value; }
		}


		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[Description("Selber auf das Drag&Drop hören?")]
		[Category("PELMETRAListView")]
		public bool DragDropAutoHoverItem
		{
			get { return _dragDropAutoHoverItem; }
			set { _dragDropAutoHoverItem = value; }
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(PELMETRAListViewDragDropHoverMode.None)]
		[Description("Soll das Item Selektiert werden, oder nur neu eingefärbelt, oder manuell handlen")]
		[Category("PELMETRAListView")]
        public PELMETRAListViewDragDropHoverMode DragDropHoverMode
		{
			get { return _dragDropHoverMode; }
			set { _dragDropHoverMode = value; }
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[Description("Auch den Focus setzen?")]
		[Category("PELMETRAListView")]
		public bool DragDropAutoFocus
		{
			get { return _dragDropAutoFocus; }
			set { _dragDropAutoFocus = value; }
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[Description("Bei TreeListMode, auch das Item (delayed) Expanden?")]
		[Category("PELMETRAListView")]
		public bool DragDropAutoExpand
		{
			get { return _dragDropAutoExpand; }
			set { _dragDropAutoExpand = value; }
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(1000)]
		[Category("PELMETRAListView")]
		[Description("DragDrop - DragOverAuto-Expand Delay im Millsekunden (default=1000)")]
		public int DragDropAutoExpandDelay
		{
			get { return _dragDropAutoExpandDelay; }
			set 
			{ 
				// The field is written before the timer. WinForms Timer.Interval throws
				// ArgumentOutOfRangeException for values below 1, so such a value reaches the
				// field but not the timer.
				_dragDropAutoExpandDelay = value;
				this.timerDragging.Interval = this.DragDropAutoExpandDelay;
			}
		}

		#endregion Drag N Drop Support

		#region implementiert: Hilfsroutinen

        /// <summary>
        /// Takes the last entry of SelectedItems and returns the ID of the row right after it.
        /// Example: with rows 2 and 5 of 8 selected (indices 0 to 7), it returns row 6's ID. It
        /// returns Guid.Empty when nothing is selected, when the last selected row is the final
        /// row, or when the next row's Tag is not an IIDTaintedObject.
        /// </summary>
        public Guid GetNextToSelectedItemID()
        {
            if (this.InvokeRequired)
                return (Guid)this.Invoke(new GuidGetterDelegate(this.GetNextToSelectedItemID));

            if (this.SelectedItems.Count > 0)
            {
                ListViewItem item = this.SelectedItems[this.SelectedItems.Count - 1];
                int index = item.Index;
                // Index must be below Count - 1 so that index + 1 is a valid row. With 8 rows, a
                // selected row 7 yields Guid.Empty.
                if ((index >= 0) && (index < this.Items.Count - 1))
                {
                    item = this.Items[index + 1];
                    if (item.Tag is IIDTaintedObject)
                        return (item.Tag as IIDTaintedObject).ID;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Returns the ID of the item before the first selected one, or Guid.Empty (see
        /// GetNextToSelectedItemID).
        /// </summary>
        public Guid GetPreviousToSelectedItemID()
        {
            if (this.InvokeRequired)
                return (Guid)this.Invoke(new GuidGetterDelegate(this.GetPreviousToSelectedItemID));

            if (this.SelectedItems.Count > 0)
            {
                // Uses the first selected row. With rows 2 and 5 selected, it returns row 1's ID.
                // Index 0 has no predecessor, so the index > 0 test returns Guid.Empty there.
                int index = this.SelectedItems[0].Index;
                if ((index > 0) && (index < this.Items.Count))
                {
                    ListViewItem item = this.Items[index - 1];
                    if (item.Tag is IIDTaintedObject)
                        return (item.Tag as IIDTaintedObject).ID;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Marshals to the UI thread, passing yLVI along. It returns Guid.Empty for null, for an
        /// item of another list view, for an item not in a list, or for the first row.
        /// </summary>
        public Guid GetPreviousToItemID(PELMETRAListViewItem yLVI)
        {
            if (this.InvokeRequired)
                return (Guid)this.Invoke(new GetItemIDByItem(this.GetPreviousToItemID), yLVI);

            if ((yLVI != null) && (yLVI.ListView == this) && (yLVI.Index > 0))
            {
                ListViewItem item = this.Items[yLVI.Index - 1];
                if (item.Tag is IIDTaintedObject)
                    return (item.Tag as IIDTaintedObject).ID;
            }

            return Guid.Empty;
        }

        public Guid GetNextToItemID(PELMETRAListViewItem yLVI)
        {
            if (this.InvokeRequired)
                return (Guid)this.Invoke(new GetItemIDByItem(this.GetNextToItemID), yLVI);

            // Requires yLVI to belong to this list and not to be the final row. Example: in a
            // 4-row list, an item at index 3 gives Guid.Empty and an item at index 2 gives row 3's
            // ID.
            if ((yLVI != null) && (yLVI.ListView == this) && (yLVI.Index >= 0) && (yLVI.Index < this.Items.Count - 1))
            {
                ListViewItem item = this.Items[yLVI.Index + 1];
                if (item.Tag is IIDTaintedObject)
                    return (item.Tag as IIDTaintedObject).ID;
            }

            return Guid.Empty;
        }

        public Guid GetFirstRowItemID()
        {
            if (this.InvokeRequired)
                return (Guid)this.Invoke(new GuidGetterDelegate(this.GetFirstRowItemID));

            // Guid.Empty for an empty list or when row 0's Tag is not an IIDTaintedObject.
            if ((this.Items.Count > 0) && (this.Items[0].Tag is IIDTaintedObject))
                return (this.Items[0].Tag as IIDTaintedObject).ID;

            return Guid.Empty;
        }

        public Guid GetLastRowItemID()
        {
            if (this.InvokeRequired)
                return (Guid)this.Invoke(new GuidGetterDelegate(this.GetLastRowItemID));

            // Reads the final row's Tag the same way as GetFirstRowItemID, with Guid.Empty for an
            // empty list.
            if ((this.Items.Count > 0) && (this.Items[this.Items.Count - 1].Tag is IIDTaintedObject))
                return (this.Items[this.Items.Count - 1].Tag as IIDTaintedObject).ID;

            return Guid.Empty;
        }

        public ListViewItem GetFirstSelectedItem()
        {
            // Returns the first entry of SelectedItems, or null when nothing is selected.
            if (this.InvokeRequired)
                return (ListViewItem)this.Invoke(new Func<ListViewItem>(this.GetFirstSelectedItem));

            if (this.SelectedItems.Count > 0)
                return this.SelectedItems[0];

            return null;
        }

        /// <summary>
        /// Index of the first selected item, or -1 when nothing is selected.
        /// </summary>
        public int GetFirstSelectedItemIndex()
        {
            if (this.InvokeRequired)
                return (int)this.Invoke(new IntGetterDelegate(this.GetFirstSelectedItemIndex));

            if (this.SelectedIndices.Count > 0)
                return this.SelectedIndices[0];

            return -1;
        }

        public bool ContainsItem(Guid yItemID)
        {
            // True only when GetItem returns an item for the ID.
            return GetItem(yItemID) != null;
        }

        public Guid GetFirstSelectedItemID()
        {
            // Gets its thread safety from GetFirstSelectedItem, which marshals. The Tag check here
            // then runs on the calling thread.
            ListViewItem item = GetFirstSelectedItem();
            if ((item != null) && (item.Tag is IIDTaintedObject))
                return (item.Tag as IIDTaintedObject).ID;

            return Guid.Empty;
        }

        #endregion implementiert: Hilfsroutinen

        #region AutoSelectItemID

        /// <summary>
        /// ID of the item that SelectAutoSelectItem selects, e.g. again after a refresh of the list.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid AutoSelectItemID
        {
            get { return _autoselectItemID; }
            set { _autoselectItemID = value; }
        }

        /// <summary>
        /// Guid.Empty makes SelectAutoSelectItem a no-op.
        /// </summary>
        public void ResetAutoSelectItemID()
        {
            _autoselectItemID = Guid.Empty;
        }

        public void SetAutoSelectItemID(Guid yItemID)
        {
            _autoselectItemID = yItemID;
        }

        public void SetAutoSelectItemIDToFirstRow()
        {
            // Each of these setters stores an ID taken at call time. If that row is later removed,
            // the stored ID stays until it is reset or replaced. An empty list or a neighbour
            // without an ID stores Guid.Empty.
            _autoselectItemID = GetFirstRowItemID();
        }

        public void SetAutoSelectItemIDToLastRow()
        {
            _autoselectItemID = GetLastRowItemID();
        }

        public void SetAutoSelectItemIDToFirstSelected()
        {
            _autoselectItemID = GetFirstSelectedItemID();
        }

        public void SetAutoSelectItemIDToNextToSelectedItemID()
        {
            _autoselectItemID = GetNextToSelectedItemID();
        }

        public void SetAutoSelectItemIDToPreviousToSelectedItemID()
        {
            _autoselectItemID = GetPreviousToSelectedItemID();
        }

        public void SelectAutoSelectItem()
        {
            // Marshals to the UI thread. It then selects the stored row through SelectItem only
            // when an ID is set. The stored ID is kept afterwards, so repeated calls select the
            // same row again.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.SelectAutoSelectItem));
                return;
            }
            if (_autoselectItemID != Guid.Empty)
                SelectItem(_autoselectItemID, true, true);
        }

        public void SelectFirstItem()
        {
            // Passes false to PELMETRASelectFirstItem.
            PELMETRASelectFirstItem(false);
        }

        public void SelectFirstItemIfNothingSelected()
        {
            // SelectedCount marshals only in normal mode, so in VirtualMode the count is read on
            // the calling thread.
            if (this.SelectedCount == 0)
                SelectFirstItem();
        }

        public void SetFocus()
        {
            // Focus has to run on the UI thread, so calls from other threads are redirected
            // through Invoke.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.SetFocus));
                return;
            }
            this.Focus();
        }

        #endregion AutoSelectItemID

        #region Player-Items

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int SortedColumn
        {
            get
            {
                return base.SortedColumn;
            }
            // The setter goes through SetSortedColumn, the same path the constructor uses to reset
            // the value to -1.
            set
            {
                base.SetSortedColumn(value);
            }
        }

		#endregion Player-Items

		#region PELMETRA Event-Objects 

        /// <summary>
        /// Each event key is a separate object, so the EventHandlerList finds handlers by reference
        /// identity. Two events must never share a key, or their handlers would mix.
        /// </summary>
        private Object _eventKeyPELMETRAListCountChanged = new Object();
        private Object _eventKeyPELMETRAColumnHeadersAfterUpdateByResize = new Object();
		private Object _eventKeyPELMETRAListViewScrollOccurred = new Object();
		private Object _eventKeyPELMETRAListViewImageColumnClick = new Object();
		private Object _eventKeyPELMETRAListViewCheckBoxColumnClick = new Object();
		private Object _eventKeyPELMETRAHandleListStyleChanged = new Object();
		private Object _eventKeyPELMETRAHandleClearList = new Object();
		private Object _eventKeyPELMETRAHandleRefreshList = new Object();
		private Object _eventKeyPELMETRAColumnHeaderMouseOver = new Object();
		private Object _eventKeyPELMETRAListViewSelectedIndexChanged = new Object();
		private Object _eventKeyPELMETRAListViewItemsSelected = new Object();
		private Object _eventKeyPELMETRAListViewItemsUnSelected = new Object();
		private Object _eventKeyPELMETRAListViewMouseDoubleClick = new Object();
		private Object _eventKeyPELMETRAListViewMouseClick = new Object();
		private Object _eventKeyPELMETRAListViewItemsCheckStateChanged = new Object();
		private Object _eventKeyPELMETRACreateListViewItem = new Object();
		private Object _eventKeyPELMETRAColumnHeadersInteractiveChanged = new Object();
        private Object _eventKeyPELMETRAColumHeaderSortChanged = new Object();
        private Object _eventKeyPELMETRAAfterSetAllItemsCheckState = new Object();
        private Object _eventKeyPELMETRAAfterRefreshItem = new Object();
        private Object _eventKeyPELMETRABeforeRefreshItem = new Object();
        private Object _eventKeyPELMETRAListViewItemExpandedChanged = new Object();

		#endregion PELMETRA Event-Objects

		#region PELMETRA Events

		/// <summary>
		/// Every event below follows the same pattern: add and remove go to the Events list under
		/// the event's key, IsHooked reports whether any handler is attached, and Raise invokes the
		/// delegate synchronously on the calling thread.
		/// </summary>
		[Category("PELMETRAListView")]
		public event PELMETRAIntSelectedEventHandler PELMETRAListCountChanged
		{
			add { Events.AddHandler(_eventKeyPELMETRAListCountChanged, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListCountChanged, value); }
		}
		protected bool IsHookedPELMETRAListCountChanged()
		{
			return Events[_eventKeyPELMETRAListCountChanged] != null;
		}
		/// <summary>
		/// Events returns null when no handler is attached, so raising with no subscribers does
		/// nothing. The as-cast matches the delegate type that add stored.
		/// </summary>
		private void RaisePELMETRAListCountChanged(object ySender, PELMETRAIntSelectedEventArgs yArgs)
		{
			PELMETRAIntSelectedEventHandler handler = Events[_eventKeyPELMETRAListCountChanged] as PELMETRAIntSelectedEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event EventHandler PELMETRAColumnHeadersAfterUpdateByResize
		{
			add { Events.AddHandler(_eventKeyPELMETRAColumnHeadersAfterUpdateByResize, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAColumnHeadersAfterUpdateByResize, value); }
		}
		protected bool IsHookedPELMETRAColumnHeadersAfterUpdateByResize()
		{
			return Events[_eventKeyPELMETRAColumnHeadersAfterUpdateByResize] != null;
		}
		private void RaisePELMETRAColumnHeadersAfterUpdateByResize(object ySender, EventArgs yArgs)
		{
			EventHandler handler = Events[_eventKeyPELMETRAColumnHeadersAfterUpdateByResize] as EventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event EventHandler<PELMETRAScrollEventArgs> PELMETRAListViewScrollOccurred
		{
			add { Events.AddHandler(_eventKeyPELMETRAListViewScrollOccurred, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListViewScrollOccurred, value); }
		}
		protected bool IsHookedPELMETRAListViewScrollOccurred()
		{
			return Events[_eventKeyPELMETRAListViewScrollOccurred] != null;
		}
		private void RaisePELMETRAListViewScrollOccurred(object ySender, PELMETRAScrollEventArgs yArgs)
		{
			EventHandler<PELMETRAScrollEventArgs> handler = Events[_eventKeyPELMETRAListViewScrollOccurred] as EventHandler<PELMETRAScrollEventArgs>;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event PELMETRAListViewClickEventHandler PELMETRAListViewImageColumnClick
		{
			add { Events.AddHandler(_eventKeyPELMETRAListViewImageColumnClick, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListViewImageColumnClick, value); }
		}
		protected bool IsHookedPELMETRAListViewImageColumnClick()
		{
			return Events[_eventKeyPELMETRAListViewImageColumnClick] != null;
		}
		private void RaisePELMETRAListViewImageColumnClick(object ySender, PELMETRAListViewClickEventArgs yArgs)
		{
			PELMETRAListViewClickEventHandler handler = Events[_eventKeyPELMETRAListViewImageColumnClick] as PELMETRAListViewClickEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event PELMETRAListViewClickEventHandler PELMETRAListViewCheckBoxColumnClick
		{
			add { Events.AddHandler(_eventKeyPELMETRAListViewCheckBoxColumnClick, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListViewCheckBoxColumnClick, value); }
		}
		protected bool IsHookedPELMETRAListViewCheckBoxColumnClick()
		{
			return Events[_eventKeyPELMETRAListViewCheckBoxColumnClick] != null;
		}
		private void RaisePELMETRAListViewCheckBoxColumnClick(object ySender, PELMETRAListViewClickEventArgs yArgs)
		{
			PELMETRAListViewClickEventHandler handler = Events[_eventKeyPELMETRAListViewCheckBoxColumnClick] as PELMETRAListViewClickEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		/// <summary>
		/// HandledEventArgs lets a handler set Handled. The handlers see the same object that the
		/// raiser passed in.
		/// </summary>
		[Category("PELMETRAListView")]
		public event HandledEventHandler PELMETRAHandleListStyleChanged
		{
			add { Events.AddHandler(_eventKeyPELMETRAHandleListStyleChanged, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAHandleListStyleChanged, value); }
		}
		protected bool IsHookedPELMETRAHandleListStyleChanged()
		{
			return Events[_eventKeyPELMETRAHandleListStyleChanged] != null;
		}
		private void RaisePELMETRAHandleListStyleChanged(object ySender, HandledEventArgs yArgs)
		{
			HandledEventHandler handler = Events[_eventKeyPELMETRAHandleListStyleChanged] as HandledEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event PELMETRAListViewClearListEventHandler PELMETRAHandleClearList
		{
			add { Events.AddHandler(_eventKeyPELMETRAHandleClearList, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAHandleClearList, value); }
		}
		protected bool IsHookedPELMETRAHandleClearList()
		{
			return Events[_eventKeyPELMETRAHandleClearList] != null;
		}
		private void RaisePELMETRAHandleClearList(object ySender, PELMETRAListViewClearListEventArgs yArgs)
		{
			PELMETRAListViewClearListEventHandler handler = Events[_eventKeyPELMETRAHandleClearList] as PELMETRAListViewClearListEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		/// <summary>
		/// Handlers get a PELMETRAListViewRefreshListEventArgs object supplied by the caller of the
		/// raise method.
		/// </summary>
		[Category("PELMETRAListView")]
		public event PELMETRAListViewRefreshListEventHandler PELMETRAHandleRefreshList
		{
			add { Events.AddHandler(_eventKeyPELMETRAHandleRefreshList, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAHandleRefreshList, value); }
		}
		protected bool IsHookedPELMETRAHandleRefreshList()
		{
			return Events[_eventKeyPELMETRAHandleRefreshList] != null;
		}
		private void RaisePELMETRAHandleRefreshList(object ySender, PELMETRAListViewRefreshListEventArgs yArgs)
		{
			PELMETRAListViewRefreshListEventHandler handler = Events[_eventKeyPELMETRAHandleRefreshList] as PELMETRAListViewRefreshListEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event ColumnClickEventHandler PELMETRAColumnHeaderMouseOver
		{
			add { Events.AddHandler(_eventKeyPELMETRAColumnHeaderMouseOver, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAColumnHeaderMouseOver, value); }
		}
		protected bool IsHookedPELMETRAColumnHeaderMouseOver()
		{
			return Events[_eventKeyPELMETRAColumnHeaderMouseOver] != null;
		}
		private void RaisePELMETRAColumnHeaderMouseOver(object ySender, ColumnClickEventArgs yArgs)
		{
			ColumnClickEventHandler handler = Events[_eventKeyPELMETRAColumnHeaderMouseOver] as ColumnClickEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event EventHandler PELMETRAListViewSelectedIndexChanged
		{
			add { Events.AddHandler(_eventKeyPELMETRAListViewSelectedIndexChanged, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListViewSelectedIndexChanged, value); }
		}
		protected bool IsHookedPELMETRAListViewSelectedIndexChanged()
		{
			return Events[_eventKeyPELMETRAListViewSelectedIndexChanged] != null;
		}
		private void RaisePELMETRAListViewSelectedIndexChanged(object ySender, EventArgs yArgs)
		{
			EventHandler handler = Events[_eventKeyPELMETRAListViewSelectedIndexChanged] as EventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event PELMETRAListViewSelectedItemsEventHandler PELMETRAListViewItemsSelected
		{
			add { Events.AddHandler(_eventKeyPELMETRAListViewItemsSelected, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListViewItemsSelected, value); }
		}
		protected bool IsHookedPELMETRAListViewItemsSelected()
		{
			return Events[_eventKeyPELMETRAListViewItemsSelected] != null;
		}
		private void RaisePELMETRAListViewItemsSelected(object ySender, PELMETRAListViewSelectedItemsEventArgs yArgs)
		{
			PELMETRAListViewSelectedItemsEventHandler handler = Events[_eventKeyPELMETRAListViewItemsSelected] as PELMETRAListViewSelectedItemsEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event EventHandler PELMETRAListViewItemsUnSelected
		{
			add { Events.AddHandler(_eventKeyPELMETRAListViewItemsUnSelected, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListViewItemsUnSelected, value); }
		}
		protected bool IsHookedPELMETRAListViewItemsUnSelected()
		{
			return Events[_eventKeyPELMETRAListViewItemsUnSelected] != null;
		}
		private void RaisePELMETRAListViewItemsUnSelected(object ySender, EventArgs yArgs)
		{
			EventHandler handler = Events[_eventKeyPELMETRAListViewItemsUnSelected] as EventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event PELMETRAListViewClickEventHandler PELMETRAListViewMouseDoubleClick
		{
			add { Events.AddHandler(_eventKeyPELMETRAListViewMouseDoubleClick, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListViewMouseDoubleClick, value); }
		}
		protected bool IsHookedPELMETRAListViewMouseDoubleClick()
		{
			return Events[_eventKeyPELMETRAListViewMouseDoubleClick] != null;
		}
		private void RaisePELMETRAListViewMouseDoubleClick(object ySender, PELMETRAListViewClickEventArgs yArgs)
		{
			PELMETRAListViewClickEventHandler handler = Events[_eventKeyPELMETRAListViewMouseDoubleClick] as PELMETRAListViewClickEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event PELMETRAListViewClickEventHandler PELMETRAListViewMouseClick
		{
			add { Events.AddHandler(_eventKeyPELMETRAListViewMouseClick, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListViewMouseClick, value); }
		}
		protected bool IsHookedPELMETRAListViewMouseClick()
		{
			return Events[_eventKeyPELMETRAListViewMouseClick] != null;
		}
		private void RaisePELMETRAListViewMouseClick(object ySender, PELMETRAListViewClickEventArgs yArgs)
		{
			PELMETRAListViewClickEventHandler handler = Events[_eventKeyPELMETRAListViewMouseClick] as PELMETRAListViewClickEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		/// <summary>
		/// Handlers receive the affected items as a PELMETRAListViewItemsEventArgs object.
		/// </summary>
		[Category("PELMETRAListView")]
		public event PELMETRAListViewItemsEventHandler PELMETRAListViewItemsCheckStateChanged
		{
			add { Events.AddHandler(_eventKeyPELMETRAListViewItemsCheckStateChanged, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListViewItemsCheckStateChanged, value); }
		}
		protected bool IsHookedPELMETRAListViewItemsCheckStateChanged()
		{
			return Events[_eventKeyPELMETRAListViewItemsCheckStateChanged] != null;
		}
		private void RaisePELMETRAListViewItemsCheckStateChanged(object ySender, PELMETRAListViewItemsEventArgs yArgs)
		{
			PELMETRAListViewItemsEventHandler handler = Events[_eventKeyPELMETRAListViewItemsCheckStateChanged] as PELMETRAListViewItemsEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event PELMETRACreateListViewItemEventHandler PELMETRACreateListViewItem
		{
			add { Events.AddHandler(_eventKeyPELMETRACreateListViewItem, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRACreateListViewItem, value); }
		}
		protected bool IsHookedPELMETRACreateListViewItem()
		{
			return Events[_eventKeyPELMETRACreateListViewItem] != null;
		}
		private void RaisePELMETRACreateListViewItem(object ySender, PELMETRACreateListViewItemEventArgs yArgs)
		{
			PELMETRACreateListViewItemEventHandler handler = Events[_eventKeyPELMETRACreateListViewItem] as PELMETRACreateListViewItemEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event EventHandler PELMETRAColumnHeadersInteractiveChanged
		{
			add { Events.AddHandler(_eventKeyPELMETRAColumnHeadersInteractiveChanged, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAColumnHeadersInteractiveChanged, value); }
		}
		protected bool IsHookedPELMETRAColumnHeadersInteractiveChanged()
		{
			return Events[_eventKeyPELMETRAColumnHeadersInteractiveChanged] != null;
		}
		private void RaisePELMETRAColumnHeadersInteractiveChanged(object ySender, EventArgs yArgs)
		{
			EventHandler handler = Events[_eventKeyPELMETRAColumnHeadersInteractiveChanged] as EventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event PELMETRAListViewColumnEventHandler PELMETRAColumHeaderSortChanged
		{
			add { Events.AddHandler(_eventKeyPELMETRAColumHeaderSortChanged, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAColumHeaderSortChanged, value); }
		}
		protected bool IsHookedPELMETRAColumHeaderSortChanged()
		{
			return Events[_eventKeyPELMETRAColumHeaderSortChanged] != null;
		}
		private void RaisePELMETRAColumHeaderSortChanged(object ySender, PELMETRAListViewColumnEventArgs yArgs)
		{
			PELMETRAListViewColumnEventHandler handler = Events[_eventKeyPELMETRAColumHeaderSortChanged] as PELMETRAListViewColumnEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event EventHandler PELMETRAAfterSetAllItemsCheckState
		{
			add { Events.AddHandler(_eventKeyPELMETRAAfterSetAllItemsCheckState, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAAfterSetAllItemsCheckState, value); }
		}
		protected bool IsHookedPELMETRAAfterSetAllItemsCheckState()
		{
			return Events[_eventKeyPELMETRAAfterSetAllItemsCheckState] != null;
		}
		private void RaisePELMETRAAfterSetAllItemsCheckState(object ySender, EventArgs yArgs)
		{
			EventHandler handler = Events[_eventKeyPELMETRAAfterSetAllItemsCheckState] as EventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event PELMETRAListViewItemEventHandler PELMETRAAfterRefreshItem
		{
			add { Events.AddHandler(_eventKeyPELMETRAAfterRefreshItem, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAAfterRefreshItem, value); }
		}
		protected bool IsHookedPELMETRAAfterRefreshItem()
		{
			return Events[_eventKeyPELMETRAAfterRefreshItem] != null;
		}
		private void RaisePELMETRAAfterRefreshItem(object ySender, PELMETRAListViewItemEventArgs yArgs)
		{
			PELMETRAListViewItemEventHandler handler = Events[_eventKeyPELMETRAAfterRefreshItem] as PELMETRAListViewItemEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event PELMETRAListViewItemEventHandler PELMETRABeforeRefreshItem
		{
			add { Events.AddHandler(_eventKeyPELMETRABeforeRefreshItem, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRABeforeRefreshItem, value); }
		}
		protected bool IsHookedPELMETRABeforeRefreshItem()
		{
			return Events[_eventKeyPELMETRABeforeRefreshItem] != null;
		}
		private void RaisePELMETRABeforeRefreshItem(object ySender, PELMETRAListViewItemEventArgs yArgs)
		{
			PELMETRAListViewItemEventHandler handler = Events[_eventKeyPELMETRABeforeRefreshItem] as PELMETRAListViewItemEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAListView")]
		public event PELMETRAListViewItemEventHandler PELMETRAListViewItemExpandedChanged
		{
			add { Events.AddHandler(_eventKeyPELMETRAListViewItemExpandedChanged, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListViewItemExpandedChanged, value); }
		}
		protected bool IsHookedPELMETRAListViewItemExpandedChanged()
		{
			return Events[_eventKeyPELMETRAListViewItemExpandedChanged] != null;
		}
		private void RaisePELMETRAListViewItemExpandedChanged(object ySender, PELMETRAListViewItemEventArgs yArgs)
		{
			PELMETRAListViewItemEventHandler handler = Events[_eventKeyPELMETRAListViewItemExpandedChanged] as PELMETRAListViewItemEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		#endregion PELMETRA Events

		#region Common Listview functions

        /// <summary>
        /// Undoes everything PELMETRASetSpecialColumnTyp set up: it empties the column map, returns
        /// OwnerDraw to the UseOwnerDraw value, and clears the mouse-over flag.
        /// </summary>
        public void PELMETRAClearSpecialColumns()
        {
            _htxSpecialColumns.Clear();
            this.OwnerDraw = this.UseOwnerDraw;
            this._useMouseOverStateColumns = false;
        }

        public void PELMETRASetSpecialColumnTyp(int yColumnIndex, PELMETRAListViewColumnType yColumnTyp) 
        {
			// The indexer overwrites, so registering a column twice keeps only the last type. Each
			// call also resets OwnerDraw to AllowGraphicColumns, so with graphic columns
			// disallowed, a special column turns owner drawing off.
			_htxSpecialColumns[yColumnIndex] = yColumnTyp;
			this.OwnerDraw = this.AllowGraphicColumns;
            // The mouse-over flag only accumulates here. It is reset only by
            // PELMETRAClearSpecialColumns.
            this._useMouseOverStateColumns |= (yColumnTyp == PELMETRAListViewColumnType.MouseOverImage);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListViewColumnHeader PELMETRASortedColumnHeader
        {
            get
            {
                // The base SortedColumn is looked up by effective column index. Right after
                // construction it is -1, because the constructor reset it.
                return PELMETRAColumnHeaders.GetPELMETRAHeaderByEffectiveColumnIndex(this.SortedColumn);
            }
        }

        /// <summary>
        /// Necessary when ColumnHeaders are set to NotClickable and then when activating clickable again
        /// </summary>
        /// <returns></returns>
        public bool PELMETRAReSortList()
        {
            // Sorts again by the current sorted header in the order that header itself stores. It
            // returns false when no header matches SortedColumn.
            PELMETRAListViewColumnHeader col = this.PELMETRASortedColumnHeader;
            if( col != null )
                return PELMETRASortList(col, col.SortOrder);
            return false;
        }

        public bool PELMETRASortList(string yColumnName, SortOrder ySortOrder)
        {
            // Looks the header up by name. It returns false when the lookup gives null, without
            // sorting.
            PELMETRAListViewColumnHeader col = this._headers[yColumnName];
            if (col != null)
                return PELMETRASortList(col, ySortOrder);
            return false;
        }

        public bool PELMETRASortList(PELMETRAListViewColumnHeader yColumnHeader, SortOrder ySortOrder)
        {

			// The three nested conditions must all hold: sorting allowed on the list, and the
			// header visible and sortable. If any fails, nothing is sorted and false is returned.
			// With AllowSort true, a null header throws on the Visible check.
			if (this.AllowSort)
			if (yColumnHeader.Visible)
				if (yColumnHeader.Sortable)
				{
					// The effective index is the one passed to base.Sort, so the named header maps
					// to the column position the base class sorts on.
					int indexColumn = PELMETRAColumnHeaders.GetIndexEffective(yColumnHeader.Name);

                    // The base sort runs inside a _uiEvents section that closes even if Sort
                    // throws. True is returned after the sort ran.
                    using (_uiEvents.PushPopSection())
                    {
                        base.Sort(indexColumn, ySortOrder);
                    }

                    return true;
				}

            return false;
        }

        public void PELMETRAClearSort()
        {
            // Marshals to the UI thread, then clears the sort inside a _uiEvents section.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.PELMETRAClearSort));
                return;
            }
            using (_uiEvents.PushPopSection())
            {
                this.ClearSort();
            }
        }

        /// <summary>
        /// Only shows the arrow; items are not reordered. It marshals with the three arguments
        /// packed into an object array. With yClearSort it first clears the sort, even when the
        /// named header is later not found or is hidden.
        /// </summary>
        public void PELMETRAShowSortArrowByName(string yColumnName, System.Windows.Forms.SortOrder ySortOrder, bool yClearSort)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ShowSortArrowDelegateByName(PELMETRAShowSortArrowByName),
                    new object[] { yColumnName, ySortOrder, yClearSort });
                return;
            }
            if (yClearSort)
                PELMETRAClearSort();
            PELMETRAListViewColumnHeader col = PELMETRAColumnHeaders[yColumnName];
            if (col != null)
            {
			    // A header that is missing, hidden or not sortable gets no arrow, and nothing
			    // about it is changed.
			    if (col.Visible)
				    if (col.Sortable)
				    {
					    // Three places are kept in step: the header's own SortOrder, the sort
					    // order stored on the list for the effective column, and the arrow drawn
					    // in the header. Example: name "Date" with Descending at effective index 2
					    // sets all three for column 2.
					    col.SetSortOrder(ySortOrder);
                        int columnIndex = this.PELMETRAColumnHeaders.GetIndexEffective(col.Name);
                        this.SetColumnSortOrderAnListView(columnIndex, ySortOrder);
                        // da Aufrufer im richtigen Thread (Control.InvokeRequired == false), jetzt direkter Aufruf
                        this.ShowSortArrow(columnIndex, ySortOrder);
                    }
            }
        }

		#endregion Common Listview functions
	}
}
