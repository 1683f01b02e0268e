/*
 * Keeps an ordered list of item objects and shows one child control per item. Item clicks, double
 * clicks, mouse moves and drag events are routed back into this panel. Selection is tracked twice:
 * in the selection list, whose first entry is the Shift-range anchor, and in each item's Selected
 * flag; both must change together. Drag and drop passes a descriptor between panels: a Move drop
 * makes the source panel remove the items, then the target inserts them and rebuilds its controls.
 * Public methods that touch controls re-run themselves on the UI thread through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.FlowLayoutItems
{
	/// <summary>
	/// Panel that keeps a list of items and builds one control per item. The order of _allItems is
	/// the display order, because PELMETRARefreshList re-adds the controls in that order. Item
	/// controls report their mouse and drag events to the internal OnPELMETRAFlowLayoutControl_*
	/// methods.
	/// </summary>
	public class PELMETRAFlowLayoutItemPanel : FlowLayoutPanel
	{
		/// <summary>
		/// A single ToolTip is shared by every item control. Items get their text when the control
		/// is wired up, on mouse enter and on refresh, and it is cleared again before a control is
		/// disposed.
		/// </summary>
		private System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// Container that owns the tooltip, so Dispose releases the tooltip along with it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Events
		/// <summary>
		/// Each event gets its own object as its key in Component.Events, so the list only holds
		/// entries for events that have subscribers.
		/// </summary>
		object _eventKeyFlowLayoutButtonStartDrag = new object();
		[Category("PELMETRAFlowLayout")]
		public event PELMETRAFlowLayoutItemsDragEventHandler FlowLayoutButtonStartDrag
		{
			add { this.Events.AddHandler(_eventKeyFlowLayoutButtonStartDrag, value); }
			remove { this.Events.RemoveHandler(_eventKeyFlowLayoutButtonStartDrag, value); }
		}
		/// <summary>
		/// True when at least one handler is subscribed to FlowLayoutButtonStartDrag.
		/// </summary>
		protected bool IsHookedFlowLayoutButtonStartDrag()
		{
			return (this.Events[_eventKeyFlowLayoutButtonStartDrag] != null);
		}
		/// <summary>
		/// Unlike the item Selected, Clicked and DoubleClicked events, this one is not gated by
		/// FlowLayoutEvents. It fires whenever a handler is stored.
		/// </summary>
		private void RaiseFlowLayoutButtonStartDrag(object ySender, PELMETRAFlowLayoutItemsDragEventArgs yArgs)
		{
			if (this.Events[_eventKeyFlowLayoutButtonStartDrag] is PELMETRAFlowLayoutItemsDragEventHandler handler)
			{
				// Event wird ausgelöst
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		/// Key for the FlowLayoutItemsDragDropAdded event, whose accessors are declared further
		/// down, below the Removed event.
		/// </summary>
		object _eventKeyFlowLayoutItemsDragDropAdded = new object();
		/// <summary>
		/// Raised on the source panel, once per PELMETRARemoveItemsByDragDrop call, after all
		/// dragged items have been removed.
		/// </summary>
		[Category("PELMETRAFlowLayout")]
		public event PELMETRAFlowLayoutItemsEventHandler FlowLayoutItemsDragDropRemoved
		{
			add { this.Events.AddHandler(_eventKeyFlowLayoutItemsDragDropRemoved, value); }
			remove { this.Events.RemoveHandler(_eventKeyFlowLayoutItemsDragDropRemoved, value); }
		}
		protected bool IsHookedFlowLayoutItemsDragDropRemoved()
		{
			return (this.Events[_eventKeyFlowLayoutItemsDragDropRemoved] != null);
		}
		/// <summary>
		/// Passes the caller's sequence to handlers as given.
		/// </summary>
		private void RaiseFlowLayoutItemsDragDropRemoved(object ySender, PELMETRAFlowLayoutItemsEventArgs yArgs)
		{
			if (this.Events[_eventKeyFlowLayoutItemsDragDropRemoved] is PELMETRAFlowLayoutItemsEventHandler handler)
			{
				// Event wird ausgelöst
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		/// Key for the FlowLayoutItemsDragDropRemoved event declared above.
		/// </summary>
		object _eventKeyFlowLayoutItemsDragDropRemoved = new object();
		/// <summary>
		/// Raised by DoDragDropInternal on the receiving panel after the items are inserted into
		/// the list and before the controls are rebuilt.
		/// </summary>
		[Category("PELMETRAFlowLayout")]
		public event PELMETRAFlowLayoutItemsEventHandler FlowLayoutItemsDragDropAdded
		{
			add { this.Events.AddHandler(_eventKeyFlowLayoutItemsDragDropAdded, value); }
			remove { this.Events.RemoveHandler(_eventKeyFlowLayoutItemsDragDropAdded, value); }
		}
		protected bool IsHookedFlowLayoutItemsDragDropAdded()
		{
			return (this.Events[_eventKeyFlowLayoutItemsDragDropAdded] != null);
		}
		private void RaiseFlowLayoutItemsDragDropAdded(object ySender, PELMETRAFlowLayoutItemsEventArgs yArgs)
		{
			if (this.Events[_eventKeyFlowLayoutItemsDragDropAdded] is PELMETRAFlowLayoutItemsEventHandler handler)
			{
				// Event wird ausgelöst
				handler(ySender, yArgs);
			}
		}

		object _eventKeyHandleMenuOperation = new object();

		object _eventKeyFlowLayoutItem_Selected = new object();
		/// <summary>
		/// Raised by PELMETRASelectItem for each item that is newly selected. An item that was
		/// already selected raises nothing.
		/// </summary>
		[Category("PELMETRAFlowLayout")]
		public event PELMETRAFlowLayoutItemEventHandler FlowLayoutItem_Selected
		{
			add { this.Events.AddHandler(_eventKeyFlowLayoutItem_Selected, value); }
			remove { this.Events.RemoveHandler(_eventKeyFlowLayoutItem_Selected, value); }
		}
		protected bool IsHookedFlowLayoutItem_Selected()
		{
			return (this.Events[_eventKeyFlowLayoutItem_Selected] != null);
		}
		/// <summary>
		/// While FlowLayoutEvents is disabled the handlers are skipped. The selection itself still
		/// changes, so callers can change selection silently.
		/// </summary>
		private void RaiseFlowLayoutItem_Selected(object ySender, PELMETRAFlowLayoutItemEventArgs yArgs)
		{
			if (_flowLayoutEvents.Enabled)
			{
				if (this.Events[_eventKeyFlowLayoutItem_Selected] is PELMETRAFlowLayoutItemEventHandler handler)
				{
					// Event wird ausgelöst
					handler(ySender, yArgs);
				}
			}
		}

		object _eventKeyFlowLayoutItem_DoubleClicked = new object();
		/// <summary>
		/// Raised from the item controls' double-click handler. Selection is not touched by a
		/// double click here.
		/// </summary>
		[Category("PELMETRAFlowLayout")]
		public event PELMETRAFlowLayoutItemEventHandler FlowLayoutItem_DoubleClicked
		{
			add { this.Events.AddHandler(_eventKeyFlowLayoutItem_DoubleClicked, value); }
			remove { this.Events.RemoveHandler(_eventKeyFlowLayoutItem_DoubleClicked, value); }
		}
		protected bool IsHookedFlowLayoutItem_DoubleClicked()
		{
			return (this.Events[_eventKeyFlowLayoutItem_DoubleClicked] != null);
		}
		/// <summary>
		/// Gated by FlowLayoutEvents in the same way as the Selected event.
		/// </summary>
		private void RaiseFlowLayoutItem_DoubleClicked(object ySender, PELMETRAFlowLayoutItemEventArgs yArgs)
		{
			if (_flowLayoutEvents.Enabled)
			{
				if (this.Events[_eventKeyFlowLayoutItem_DoubleClicked] is PELMETRAFlowLayoutItemEventHandler handler)
				{
					// Event wird ausgelöst
					handler(ySender, yArgs);
				}
			}
		}
		object _eventKeyFlowLayoutItem_Clicked = new object();
		/// <summary>
		/// Raised on a left click before the click changes the selection, so handlers still see the
		/// previous selection.
		/// </summary>
		[Category("PELMETRAFlowLayout")]
		public event PELMETRAFlowLayoutItemEventHandler FlowLayoutItem_Clicked
		{
			add { this.Events.AddHandler(_eventKeyFlowLayoutItem_Clicked, value); }
			remove { this.Events.RemoveHandler(_eventKeyFlowLayoutItem_Clicked, value); }
		}
		protected bool IsHookedFlowLayoutItem_Clicked()
		{
			return (this.Events[_eventKeyFlowLayoutItem_Clicked] != null);
		}
		/// <summary>
		/// Gated by FlowLayoutEvents in the same way as the Selected event.
		/// </summary>
		private void RaiseFlowLayoutItem_Clicked(object ySender, PELMETRAFlowLayoutItemEventArgs yArgs)
		{
			if (_flowLayoutEvents.Enabled)
			{
				if (this.Events[_eventKeyFlowLayoutItem_Clicked] is PELMETRAFlowLayoutItemEventHandler handler)
				{
					// Event wird ausgelöst
					handler(ySender, yArgs);
				}
			}
		}
		#endregion

		#region Style Factory

		/// <summary>
		/// Governs selection in PELMETRASelectItem, PELMETRAAddItem, PELMETRARemoveItem, the click
		/// handlers and drops.
		/// </summary>
		private bool _multiselect;
		[Category("PELMETRAFlowLayoutPanel")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public bool Multiselect
		{
			get { return _multiselect; }
			// Only stores the flag. Switching to false leaves any items that are already selected
			// selected.
			set
			{
				_multiselect = value;
			}
		}

		/// <summary>
		/// Checked only when a drag would start in the item mouse-move handler. Incoming drops
		/// depend solely on DragDropAcceptedTypes.
		/// </summary>
		private bool _allowDrag;
		[Category("PELMETRAFlowLayoutPanel")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public bool AllowDrag
		{
			get { return _allowDrag; }
			set
			{
				_allowDrag = value;
			}
		}

		/// <summary>
		/// One menu strip is shared by the panel and every item control.
		/// </summary>
		private PELMETRAContextMenuStrip _itemsContextMenu = null;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAContextMenuStrip PELMETRAItemsContextMenu
		{
			get { return _itemsContextMenu; }
			set
			{
				// Kontext Menú übergabe
				_itemsContextMenu = value;
				// Assigned to the panel and to every existing child. Controls created later
				// receive it in VerlinkeEventsAndSetToolTipAndColor.
				this.ContextMenuStrip = _itemsContextMenu;
				// Contextkatalog allen aktuell enthaltenen controls zuweisen.
				foreach(Control control in this.Controls)
				{
					control.ContextMenuStrip = _itemsContextMenu;
				}
			}
		}

		private bool _handlePopupMenu;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HandlePopupMenu
		{
			get { return _handlePopupMenu; }
		}

		/// <summary>
		/// Handed to each label control when it is created. Replacing this property affects only
		/// controls built afterwards, for example by PELMETRARefreshList.
		/// </summary>
		private PELMETRAFlowLayoutControlLabelStyle _defaultLabelStyle = GetStandardLabelStyle();
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAFlowLayoutControlLabelStyle DefaultLabelStyle
		{
			get { return _defaultLabelStyle; }
			set { _defaultLabelStyle = value; }
		}

		private PELMETRAFlowLayoutControlLabelStyle _defaultFlatButtonStyle = GetStandardFlatButtonStyle();
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAFlowLayoutControlLabelStyle DefaultFlatButtonStyle
		{
			get { return _defaultFlatButtonStyle; }
			set { _defaultFlatButtonStyle = value; }
		}

		/// <summary>
		/// The stated-button style starts from the flat-button factory, so it gets a FixedSingle
		/// border.
		/// </summary>
		private PELMETRAFlowLayoutControlLabelStyle _defaultStatedButtonStyle = GetStandardFlatButtonStyle();
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAFlowLayoutControlLabelStyle DefaultStatedButtonStyle
		{
			get { return _defaultStatedButtonStyle; }
			set { _defaultStatedButtonStyle = value; }
		}

		private PELMETRAFlowLayoutControlButtonStyle _defaultButtonStyle = GetStandardButtonStyle();
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAFlowLayoutControlButtonStyle DefaultButtonStyle
		{
			get { return _defaultButtonStyle; }
			set { _defaultButtonStyle = value; }
		}

		private PELMETRAFlowLayoutControlLinkLabelStyle _defaultLinkLabelStyle = GetStandardLinkLabelStyle();
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAFlowLayoutControlLinkLabelStyle DefaultLinkLabelStyle
		{
			get { return _defaultLinkLabelStyle; }
			set { _defaultLinkLabelStyle = value; }
		}

		/// <summary>
		/// Builds a new object on every call, so each panel's default style starts out as its own
		/// instance.
		/// </summary>
		public static PELMETRAFlowLayoutControlLabelStyle GetStandardLabelStyle()
		{
			PELMETRAFlowLayoutControlLabelStyle Result = new PELMETRAFlowLayoutControlLabelStyle();
			Result.TextAlign = ContentAlignment.MiddleRight;
			Result.BorderStyle = BorderStyle.None;
			Result.MinimumSize = new Size(30, 22);
			Result.IconPadding = new Size(4, 2);
			Result.Margin = new Padding(3);
			return Result;
		}

		/// <summary>
		/// Same values as the label style except for the FixedSingle border.
		/// </summary>
		public static PELMETRAFlowLayoutControlLabelStyle GetStandardFlatButtonStyle()
		{
			PELMETRAFlowLayoutControlLabelStyle Result = new PELMETRAFlowLayoutControlLabelStyle();
			Result.TextAlign = ContentAlignment.MiddleRight;
			Result.BorderStyle = BorderStyle.FixedSingle;
			Result.MinimumSize = new Size(30, 22);
			Result.IconPadding = new Size(4, 2);
			Result.Margin = new Padding(3);
			return Result;
		}

		/// <summary>
		/// Same values as the label style, built on the link-label style type.
		/// </summary>
		public static PELMETRAFlowLayoutControlLinkLabelStyle GetStandardLinkLabelStyle()
		{
			PELMETRAFlowLayoutControlLinkLabelStyle Result = new PELMETRAFlowLayoutControlLinkLabelStyle();
			Result.TextAlign = ContentAlignment.MiddleRight;
			Result.BorderStyle = BorderStyle.None;
			Result.MinimumSize = new Size(30, 22);
			Result.IconPadding = new Size(4, 2);
			Result.Margin = new Padding(3);
			return Result;
		}

		/// <summary>
		/// No TextAlign or BorderStyle is set. The margin is 2 rather than 3, and the vertical icon
		/// padding depends on the system small-icon size.
		/// </summary>
		public static PELMETRAFlowLayoutControlButtonStyle GetStandardButtonStyle()
		{
			PELMETRAFlowLayoutControlButtonStyle Result = new PELMETRAFlowLayoutControlButtonStyle();
			Result.MinimumSize = new Size(30, 22);
			Result.Margin = new Padding(2);
			Result.IconPadding = new Size(6, NativeButtonIconPadding());
			return Result;
		}

		/// <summary>
		/// Scale factor is the small-icon height over 16. With 20 px icons the factor is 1.25, and
		/// ScaleWidth(10) gives 12.5. Convert.ToInt32 rounds that half to the even number, 12.
		/// </summary>
		public static int ScaleWidth(int yWidth)
		{
			float Scale = ((float)SystemInformation.SmallIconSize.Height / (float)16);
			return Convert.ToInt32(yWidth * Scale);
		}

		/// <summary>
		/// Same factor as ScaleWidth. With 24 px icons, ScaleHeight(22) is 22 × 1.5 = 33.
		/// </summary>
		public static int ScaleHeight(int yHeight)
		{
			float Scale = ((float)SystemInformation.SmallIconSize.Height / (float)16);
			return Convert.ToInt32(yHeight * Scale);
		}
		/// <summary>
		/// Maps the small-icon height to vertical button icon padding: 16 gives 8, 20 or 24 give 4,
		/// and any other height, such as 32, falls back to 8.
		/// </summary>
		public static int NativeButtonIconPadding()
		{
			int IconHeight = SystemInformation.SmallIconSize.Height;
			if (IconHeight == 16) return 8;
			else if (IconHeight == 20) return 4;
			else if (IconHeight == 24) return 4;
			else return 8;
		}

		#endregion

		#region Props

		/// <summary>
		/// Display order. Controls are appended in this order, and index lookups for drop position
		/// and Shift ranges use it.
		/// </summary>
		List<PELMETRAFlowLayoutItem> _allItems = new List<PELMETRAFlowLayoutItem>();
		/// <summary>
		/// Ordered by time of selection. Entry 0 is the anchor for Shift-click ranges and the item
		/// whose removal triggers reselection in single-select mode.
		/// </summary>
		List<PELMETRAFlowLayoutItem> _selectedItems = new List<PELMETRAFlowLayoutItem>();
		List<PELMETRAFlowLayoutItem> _movedItems = new List<PELMETRAFlowLayoutItem>();

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<PELMETRAFlowLayoutItem> SelectedItems
		{
			// Returns the internal list itself. Changing it directly does not update the items'
			// Selected flags or the control colors.
			get { return _selectedItems; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAFlowLayoutItem FirstSelectedItem
		{
			get
			{
				if (_selectedItems.Count > 0) return _selectedItems[0];
				else return null;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAFlowLayoutItem LastSelectedItem
		{
			get
			{
				if (_selectedItems.Count > 0) return _selectedItems[_selectedItems.Count - 1];
				else return null;
			}
		}

		/// <summary>
		/// Set when the mouse enters an item control and cleared when it leaves one.
		/// </summary>
		PELMETRAFlowLayoutItem _mouseOverItem;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAFlowLayoutItem MouseOverItem
		{
			get { return _mouseOverItem; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAFlowLayoutItem LastItem
		{
			get
			{
				if (_allItems.Count > 0) return _allItems[_allItems.Count - 1];
				else return null;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ItemCount
		{
			get { return _allItems.Count; }
		}

		/// <summary>
		/// Position in display order, or -1 when the item is not in the panel.
		/// </summary>
		public int IndexOf(PELMETRAFlowLayoutItem yItem)
		{
			return _allItems.IndexOf(yItem);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAFlowLayoutItem[] Items
		{
			// Returns a new array, so callers can iterate it while items are added or removed.
			get
			{
				return _allItems.ToArray();
			}
		}

		/// <summary>
		/// A descriptor is accepted only if ContainsOnlyAcceptedTypes passes for this list. This
		/// check applies on both the panel background and item controls.
		/// </summary>
		List<Type> _dragDropAcceptedTypes = new List<Type>();
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<Type> DragDropAcceptedTypes
		{
			get { return _dragDropAcceptedTypes; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IE2KFlowLayoutItemPanelControl this[string yName]
		{
			get
			{
				// The foreach casts every child to the item-control interface, so a child that
				// does not implement it throws InvalidCastException. The first control whose Name
				// matches wins.
				foreach (IE2KFlowLayoutItemPanelControl control in Controls)
				{
					if (control.Name == yName)
						return control;
				}
				return null;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IE2KFlowLayoutItemPanelControl this[PELMETRAFlowLayoutItem yItem]
		{
			get
			{
				// Looks the control up by the item's Name, so items with equal names resolve to
				// the same control. A null item gives null.
				if (yItem != null)
					return this[yItem.Name];

				return null;
			}
		}

		/// <summary>
		/// Its Enabled value decides whether the Selected, Clicked and DoubleClicked events reach
		/// their handlers.
		/// </summary>
		StatusStack _flowLayoutEvents = new StatusStack();

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StatusStack FlowLayoutEvents
		{
			get { return _flowLayoutEvents; }
		}

		#endregion

		#region Variablen
		/// <summary>
		/// When true, a handled left click on an item moves focus to the panel.
		/// </summary>
		bool _focusAfterMouseClick;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FocusAfterMouseClick
		{
			get { return _focusAfterMouseClick; }
			set { _focusAfterMouseClick = value; }
		}
		#endregion

		public PELMETRAFlowLayoutItemPanel() : base()
		{
			// Creates the tooltip and its container before any item can be added.
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// PELMETRAFlowLayoutItemPanel
			// 

			this.ResumeLayout(false);

		}

		#region Overrides
		protected override void Dispose(bool disposing)
		{
			// Disposes the container and therefore the shared tooltip. Child controls are disposed
			// by the base Control.Dispose.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
		}

		#endregion

		/// <summary>
		/// These delegates give Invoke the right signature to marshal each argument-taking method
		/// onto the UI thread.
		/// </summary>
		private delegate void PELMETRAFlowLayoutItemDelegate(PELMETRAFlowLayoutItem yItem);
		private delegate void PELMETRAFlowLayoutItemsDelegate(IEnumerable<PELMETRAFlowLayoutItem> yItems);
		private delegate IE2KFlowLayoutItemPanelControl FlowLayoutAddItemDelegate(PELMETRAFlowLayoutItem yItem);

		#region Controlling Methods
		/// <summary>
		/// Rebuilds every control from the item list. Items whose Selected flag is still true
		/// rejoin the selection in PELMETRAAddItem. In single-select mode, with A and B both
		/// flagged, A is added first and becomes FirstSelectedItem, so B's flag is cleared.
		/// </summary>
		public void PELMETRARefreshList()
		{
			// Re-runs the method synchronously on the control's thread and returns, so the rest of
			// the body always runs on the UI thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(PELMETRARefreshList));
				return;
			}
			// Controls clearen
			_selectedItems.Clear();
			// The item list is kept, and PELMETRAAddItem does not re-add items already in it. The
			// loop below therefore iterates a list that does not change.
			ClearAllContainedControls();
			foreach (PELMETRAFlowLayoutItem item in _allItems)
			{
				PELMETRAAddItem(item);
			}
		}

		/// <summary>
		/// Empties the model, the selection and the controls. No removal event is raised.
		/// </summary>
		public void PELMETRAClearItems()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(PELMETRAClearItems));
				return;
			}
			_allItems.Clear();
			_selectedItems.Clear();
			ClearAllContainedControls();
		}

		private void ClearAllContainedControls()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(ClearAllContainedControls));
				return;
			}
			// Iterates a snapshot because Controls shrinks inside the loop. The tooltip and menu
			// are detached before each control is disposed.
			foreach (Control control in GetControlsArray())
			{
				Controls.Remove(control);
				EntlinkeEventsAndToolTip(control);
				control.Dispose();
			}
			Controls.Clear();
		}

		protected Control[] GetControlsArray()
		{
			// notwendig, da wird während wir darüber iterieren Controls aus der Collection entfernen werden.
			List<Control> Result = new List<Control>();
			foreach (Control control in Controls) Result.Add(control);
			return Result.ToArray();
		}

		public PELMETRAFlowLayoutItem PELMETRAFindItemByID(string yIDString)
		{
			foreach (PELMETRAFlowLayoutItem aItem in _allItems)
			{
				if (aItem.Name == yIDString) return aItem;
			}
			return null;
		}

		/// <summary>
		/// Selects only the first item with that Name. Nothing happens when none matches.
		/// </summary>
		public void PELMETRASelectItemByID(string yIDString)
		{
			foreach (PELMETRAFlowLayoutItem aItem in _allItems)
			{
				if (aItem.Name == yIDString)
				{
					PELMETRASelectItem(aItem);
					return;
				}
			}
		}
		/// <summary>
		/// Picks the first FlatButton item in display order and skips every other item type.
		/// </summary>
		public void PELMETRASelectFirstButtonItem()
		{
			foreach (PELMETRAFlowLayoutItem aItem in _allItems)
			{
				if (aItem.ItemTyp == PELMETRAFlowLayoutItemTyp.FlatButton)
				{
					PELMETRASelectItem(aItem);
					return;
				}
			}
		}

		/// <summary>
		/// Decides from the item's own Selected flag, not from membership in the selection list.
		/// </summary>
		public void PELMETRAToggleItemSelected(PELMETRAFlowLayoutItem yItem)
		{
			if (yItem.Selected) PELMETRAUnSelectItem(yItem);
			else PELMETRASelectItem(yItem);
		}

		/// <summary>
		/// Controls are matched by item Name, and the matched control's Item is what gets flagged
		/// and stored. If no control matches, nothing changes and no event fires.
		/// </summary>
		public void PELMETRASelectItem(PELMETRAFlowLayoutItem yItem)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new PELMETRAFlowLayoutItemDelegate(PELMETRASelectItem), yItem);
				return;
			}
			// Already selected means no change and no second Selected event.
			if (_selectedItems.Contains(yItem))
				return;

			// Clearing first keeps single-select mode at no more than one selected item.
			if (!Multiselect)
				PELMETRAUnSelectAllItems();

			foreach (IE2KFlowLayoutItemPanelControl control in Controls)
			{
				if (control.Item.Name == yItem.Name)
				{
					control.Item.Selected = true;
					_selectedItems.Add(control.Item);
					// Repaints with the same argument pair used on mouse leave, so the control
					// shows its new Selected state without hover highlighting.
					control.SetBackColor(false, false);

					// Events
					PELMETRAFlowLayoutItemEventArgs yEventArgs = new PELMETRAFlowLayoutItemEventArgs(control.Item);
					// The subclass hook runs before the public event for each selected item.
					OnPELMETRAAfterItemSelected(yEventArgs);

					RaiseFlowLayoutItem_Selected(this, yEventArgs);
					// Events

					if (!Multiselect)
						return;
				}
			}
		}

		/// <summary>
		/// In single-select mode each call clears the previous one, so with controls A, B and C
		/// only C ends up selected, and Selected fires three times.
		/// </summary>
		public void PELMETRASelectAllItems()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(PELMETRASelectAllItems));
				return;
			}

			foreach (IE2KFlowLayoutItemPanelControl control in Controls)
			{
				if (!control.Item.Selected)
					PELMETRASelectItem(control.Item);
			}
		}

		/// <summary>
		/// Unselecting raises no events.
		/// </summary>
		public void PELMETRAUnSelectAllItems()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(PELMETRAUnSelectAllItems));
				return;
			}

			foreach (IE2KFlowLayoutItemPanelControl control in Controls)
			{
				if (control.Item.Selected)
					PELMETRAUnSelectItem(control.Item);
			}
		}

		/// <summary>
		/// Controls are matched by Name, but the list entry is removed by the yItem reference
		/// itself. No event is raised.
		/// </summary>
		public void PELMETRAUnSelectItem(PELMETRAFlowLayoutItem yItem)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new PELMETRAFlowLayoutItemDelegate(PELMETRAUnSelectItem), yItem);
				return;
			}
			foreach (IE2KFlowLayoutItemPanelControl control in Controls)
			{
				if (control.Item.Name == yItem.Name)
				{
					control.Item.Selected = false;
					if (_selectedItems.Contains(yItem))
						_selectedItems.Remove(yItem);
					control.SetBackColor(false, false);
				}
			}
		}

		/// <summary>
		/// Subclass hook. It is called after text and tooltip are copied and before CalculateSize,
		/// so any change made here counts toward the new size.
		/// </summary>
		protected virtual void OnPELMETRARefreshItemTextAndToolTip(PELMETRAFlowLayoutItem yItem, Control yControl)
		{ }

		public void PELMETRARefreshItemTextAndToolTip(PELMETRAFlowLayoutItem yItem)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new PELMETRAFlowLayoutItemDelegate(PELMETRARefreshItemTextAndToolTip), yItem);
				return;
			}
			foreach (Control control in Controls)
			{
				IE2KFlowLayoutItemPanelControl itemControl = control as IE2KFlowLayoutItemPanelControl;
				if (control != null && itemControl.Item.Name == yItem.Name)
				{
					// An empty ToolTipText is applied as it is here. No generated fallback text is
					// used on this path.
					itemControl.Text = yItem.Text;
					toolTip.SetToolTip(control, yItem.ToolTipText);

					OnPELMETRARefreshItemTextAndToolTip(yItem, control);

					itemControl.CalculateSize();
					itemControl.SetBackColor(false, false);
				}
			}
		}

		protected virtual void OnPELMETRARefreshItemTextAndToolTipAndIcon(PELMETRAFlowLayoutItem yItem, Control yControl)
		{ }

		/// <summary>
		/// Same sequence as PELMETRARefreshItemTextAndToolTip, with RefreshImageOnly added before
		/// the subclass hook and the size calculation.
		/// </summary>
		public void PELMETRARefreshItemTextAndToolTipAndIcon(PELMETRAFlowLayoutItem yItem)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new PELMETRAFlowLayoutItemDelegate(PELMETRARefreshItemTextAndToolTipAndIcon), yItem);
				return;
			}
			foreach (Control control in Controls)
			{
				IE2KFlowLayoutItemPanelControl itemControl = control as IE2KFlowLayoutItemPanelControl;
				if (control != null && itemControl.Item.Name == yItem.Name)
				{
					if (itemControl != null)
					{
						itemControl.Text = yItem.Text;
						toolTip.SetToolTip(control, yItem.ToolTipText);
						itemControl.RefreshImageOnly();
					}

					OnPELMETRARefreshItemTextAndToolTip(yItem, control);
					itemControl.CalculateSize();
					itemControl.SetBackColor(false, false);
				}
			}
		}

		/// <summary>
		/// Only stated-button controls receive the new state image. Other controls with the same
		/// Name are left alone.
		/// </summary>
		public void PELMETRARefreshStateImage(PELMETRAFlowLayoutItem yItem)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new PELMETRAFlowLayoutItemDelegate(PELMETRARefreshStateImage), yItem);
				return;
			}
			foreach (IE2KFlowLayoutItemPanelControl control in Controls)
			{
				if (control.Item.Name == yItem.Name && control is PELMETRAFlowLayoutItemStatedButton)
				{
					(control as PELMETRAFlowLayoutItemStatedButton).SetStateImage(yItem.StateImageKeyName);
					control.SetBackColor(false, false);
				}
			}
		}

		// AddItem(s)
		public IE2KFlowLayoutItemPanelControl PELMETRAAddItem(PELMETRAFlowLayoutItem yItem)
		{
			if (this.InvokeRequired)
			{
				// Invoke returns the created control, so callers on other threads still get the
				// result.
				return (IE2KFlowLayoutItemPanelControl)this.Invoke(new FlowLayoutAddItemDelegate(PELMETRAAddItem), yItem);
			}
			// The membership check lets PELMETRARefreshList pass existing items back through this
			// method without duplicating them.
			if (!_allItems.Contains(yItem))
				_allItems.Add(yItem);

			// In single-select mode a new item cannot join an existing selection, so its flag is
			// cleared.
			if (!Multiselect && FirstSelectedItem != null)
				yItem.Selected = false;

			if (yItem.Selected && !_selectedItems.Contains(yItem))
				_selectedItems.Add(yItem);

			// Control erzeugen
			IE2KFlowLayoutItemPanelControl Result = null;
			// An ItemTyp not handled by this chain gets no control and the method returns null,
			// but the item stays in the item list.
			if (yItem.ItemTyp == PELMETRAFlowLayoutItemTyp.FlatStatedButton)
			{
				Result = CreateAndAddStatedButton(yItem);
			}
			else if (yItem.ItemTyp == PELMETRAFlowLayoutItemTyp.FlatButton)
			{
				Result = CreateAndAddFlatButton(yItem);
			}
			else if (yItem.ItemTyp == PELMETRAFlowLayoutItemTyp.LinkLabel)
			{
				Result = CreateAndAddLinklabel(yItem);
			}
			else if (yItem.ItemTyp == PELMETRAFlowLayoutItemTyp.Label)
			{
				Result = CreateAndAddLabel(yItem);
			}
			else if (yItem.ItemTyp == PELMETRAFlowLayoutItemTyp.Button)
			{
				Result = CreateAndAddButton(yItem);
			}

			// AutoSize is switched on each time an item is added.
			AutoSize = true;
			return Result;
		}

		/// <summary>
		/// Removes only the first item with that Name.
		/// </summary>
		public void PELMETRARemoveItemByID(string yIDString)
		{
			PELMETRAFlowLayoutItem item = PELMETRAFindItemByID(yIDString);
			if (item != null)
				PELMETRARemoveItem(item);
		}

		// RemoveItem(s)
		public void PELMETRARemoveItemsByDragDrop(IEnumerable<PELMETRAFlowLayoutItem> yItems)
		{
			// Runs on the source panel of a Move drop. Layout is suspended so the panel reflows
			// once, not after every removal.
			if (this.InvokeRequired)
			{
				this.Invoke(new PELMETRAFlowLayoutItemsDelegate(PELMETRARemoveItemsByDragDrop), yItems);
				return;
			}
			try
			{
				// Layoutevents aussetzen
				this.SuspendLayout();
				// Items entlädt entfernen
				foreach (PELMETRAFlowLayoutItem item in new List<PELMETRAFlowLayoutItem>(yItems))
				{
					PELMETRARemoveItem(item);
				}
				// Raised once for the whole batch with the caller's sequence, after all items are
				// gone.
				RaiseFlowLayoutItemsDragDropRemoved(this, new PELMETRAFlowLayoutItemsEventArgs(yItems));
			}
			finally
			{
				// Layoutevents wieder aufnehmen
				this.ResumeLayout();
			}
		}

		public void PELMETRARemoveItems(IEnumerable<PELMETRAFlowLayoutItem> yItems)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new PELMETRAFlowLayoutItemsDelegate(PELMETRARemoveItems), yItems);
				return;
			}
			// The foreach above iterates a copy of yItems, so passing SelectedItems, which each
			// removal shrinks, is allowed. Unlike the drag-drop variant, no event is raised.
			try
			{
				// Layoutevents aussetzen
				this.SuspendLayout();
				// Items entlädt entfernen
				foreach (PELMETRAFlowLayoutItem item in new List<PELMETRAFlowLayoutItem>(yItems))
				{
					PELMETRARemoveItem(item);
				}
			}
			finally
			{
				// Layoutevents wieder aufnehmen
				this.ResumeLayout();
			}
		}

		public void PELMETRARemoveItem(PELMETRAFlowLayoutItem yItem)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new PELMETRAFlowLayoutItemDelegate(PELMETRARemoveItem), yItem);
				return;
			}

			// Items are matched by reference here, not by Name. Only the first matching control is
			// handled, because every path below leaves the loop.
			foreach (Control control in GetControlsArray())
			{
				IE2KFlowLayoutItemPanelControl itemControl = control as IE2KFlowLayoutItemPanelControl;
				if (itemControl != null && itemControl.Item == yItem)
				{
					Controls.Remove(control);
					EntlinkeEventsAndToolTip(control);
					control.Dispose();

					// Listeneinträge enfernen
					int yIndex = _allItems.IndexOf(yItem);
					_allItems.Remove(yItem);

					bool HasSelected = false;
					if (_selectedItems.Contains(yItem))
					{
						// Recorded before removal, so it tells whether the removed item was the
						// selection anchor.
						HasSelected = yItem == FirstSelectedItem;
						_selectedItems.Remove(yItem);
						yItem.Selected = false;
					}

					// Multiselect, or removing an unselected item, leaves the rest of the
					// selection as it is.
					if (Multiselect || !HasSelected) break;
					// > Sonst neue Selektion
					for (; yIndex >= 0; yIndex--)
					{
						if (yIndex < _allItems.Count)
						{
							PELMETRASelectItem(_allItems[yIndex]);
							break;
						}
					}
					// Wenn was geselected wurde
					if (yIndex >= 0)
					{
						break;
					}
					else
					{
						// The list became empty: the index fell to -1, so nothing was selected and
						// the selection is cleared.
						_selectedItems.Clear();
						return;
					}
				}
			}
		}
		#endregion

		#region Methoden
		private PELMETRAFlowLayoutItemLabel CreateAndAddLabel(PELMETRAFlowLayoutItem yItem)
		{
			// The control is appended to Controls, so its position matches the position of its
			// item in the add order.
			PELMETRAFlowLayoutItemLabel label = new PELMETRAFlowLayoutItemLabel(yItem, _defaultLabelStyle);
			Controls.Add(label);
			VerlinkeEventsAndSetToolTipAndColor(label);
			return label;
		}

		private PELMETRAFlowLayoutItemButton CreateAndAddButton(PELMETRAFlowLayoutItem yItem)
		{
			PELMETRAFlowLayoutItemButton button = new PELMETRAFlowLayoutItemButton(yItem, _defaultButtonStyle);
			Controls.Add(button);
			VerlinkeEventsAndSetToolTipAndColor(button);
			return button;
		}

		private PELMETRAFlowLayoutItemFlatButton CreateAndAddFlatButton(PELMETRAFlowLayoutItem yItem)
		{
			PELMETRAFlowLayoutItemFlatButton button = new PELMETRAFlowLayoutItemFlatButton(yItem, _defaultFlatButtonStyle);
			Controls.Add(button);
			VerlinkeEventsAndSetToolTipAndColor(button);
			return button;
		}

		private PELMETRAFlowLayoutItemStatedButton CreateAndAddStatedButton(PELMETRAFlowLayoutItem yItem)
		{
			PELMETRAFlowLayoutItemStatedButton button = new PELMETRAFlowLayoutItemStatedButton(yItem, _defaultStatedButtonStyle);
			Controls.Add(button);
			VerlinkeEventsAndSetToolTipAndColor(button);
			return button;
		}

		private PELMETRAFlowLayoutItemLinkLabel CreateAndAddLinklabel(PELMETRAFlowLayoutItem yItem)
		{
			PELMETRAFlowLayoutItemLinkLabel linkLabel = new PELMETRAFlowLayoutItemLinkLabel(yItem, _defaultLinkLabelStyle);
			Controls.Add(linkLabel);
			VerlinkeEventsAndSetToolTipAndColor(linkLabel);
			return linkLabel;
		}

		/// <summary>
		/// Reads the item from the control's Tag. Without one, no tooltip is set, but the colors
		/// and context menu are still applied.
		/// </summary>
		private void VerlinkeEventsAndSetToolTipAndColor(Control yControl)
		{
			if (yControl is IE2KFlowLayoutItemPanelControl)
			{
				PELMETRAFlowLayoutItem item = yControl.Tag as PELMETRAFlowLayoutItem;
				if (item != null)
				{
					// An empty ToolTipText gets a generated tooltip built from the item's Text.
					if (item.ToolTipText != "")
						toolTip.SetToolTip(yControl, item.ToolTipText);
					else
						toolTip.SetToolTip(yControl, string.Format("Hier Klicken um {0} zu auszuwählen", item.Text));
				}
				(yControl as IE2KFlowLayoutItemPanelControl).SetBackColor(false, false);
				yControl.ContextMenuStrip = _itemsContextMenu;
			}
		}

		/// <summary>
		/// Detaches the shared tooltip and menu so neither keeps a reference to a control that is
		/// about to be disposed.
		/// </summary>
		private void EntlinkeEventsAndToolTip(Control yControl)
		{
			toolTip.SetToolTip(yControl, null);
			yControl.ContextMenuStrip = null;
		}
		#endregion

		#region PELMETRAFlowLayoutControl_EventMethoden

		/// <summary>
		/// Mouse-down point in the coordinates of the item control that received it. It is reset to
		/// Point.Empty on mouse up.
		/// </summary>
		Point _mouseLastPosition = Point.Empty;

		internal void OnPELMETRAFlowLayoutControl_MouseUp(object sender, MouseEventArgs e)
		{
			_mouseLastPosition = Point.Empty;

			if (((sender as Control) is IE2KFlowLayoutItemPanelControl))
			{
				(sender as IE2KFlowLayoutItemPanelControl).SetBackColor(true, false);
			}
		}

		/// <summary>
		/// The two true arguments mark the pressed look. Mouse up switches back to the hover look
		/// with true and false.
		/// </summary>
		internal void OnPELMETRAFlowLayoutControl_MouseDown(object sender, MouseEventArgs e)
		{
			_mouseLastPosition = new Point(e.X, e.Y);

			if ((sender as Control) is IE2KFlowLayoutItemPanelControl)
			{
				(sender as IE2KFlowLayoutItemPanelControl).SetBackColor(true, true);
			}
		}

		/// <summary>
		/// Clicks on the panel's free area reach this override, not item controls. In multiselect a
		/// left click there clears the selection, and in single-select mode it does nothing.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Button == MouseButtons.Left && Multiselect)
			{
				PELMETRAUnSelectAllItems();
			}
		}

		/// <summary>
		/// Remembers which item control started the current drag, so drag-over and drop handlers
		/// can recognize their own source.
		/// </summary>
		IE2KFlowLayoutItemPanelControl _dragDropStarterControl = null;
		/// <summary>
		/// True from the start of DoDragDrop until the next DragOver, which lets the start-drag
		/// notification fire only once.
		/// </summary>
		bool _dragDropOperationStarted = false;
		internal void OnPELMETRAFlowLayoutControl_MouseMove(object sender, MouseEventArgs e)
		{
			if (AllowDrag && (MouseButtons == MouseButtons.Left))
			{
				// A drag starts only after moving more than 5 pixels on either axis. A press at
				// (10,10) then a move to (16,10) starts one, while (15,10) does not.
				if (Math.Abs(_mouseLastPosition.X - e.X) > 5 || Math.Abs(_mouseLastPosition.Y - e.Y) > 5)
				{
					if (e.Button == MouseButtons.Left)
					{
						_dragDropStarterControl = sender as IE2KFlowLayoutItemPanelControl;
						// Makes sure the dragged item is part of the selection. In single-select
						// mode this replaces the current selection.
						if (!_dragDropStarterControl.Item.Selected)
						{
							PELMETRASelectItem(_dragDropStarterControl.Item);
						}

						PELMETRAFlowLayoutItemDragDropDescriptor yDescriptor = new PELMETRAFlowLayoutItemDragDropDescriptor(this, SelectedItems);
						_dragDropOperationStarted = true;
						// DoDragDrop does not return until the drop has finished or been
						// cancelled.
						DoDragDrop(yDescriptor, DragDropEffects.All);
					}
				}
			}
		}

		internal void OnPELMETRAFlowLayoutControl_DragOver(object sender, DragEventArgs e)
		{
			// Eigene DragStartsControl: StartDragDrop
			e.Effect = DragDropEffects.None;
			if (sender is IE2KFlowLayoutItemPanelControl)
			{
				IE2KFlowLayoutItemPanelControl yControl = sender as IE2KFlowLayoutItemPanelControl;
				// The first DragOver on the control that started the drag is treated as the start
				// of the drag, not as a drop target.
				if (yControl == _dragDropStarterControl)
				{
					if (_dragDropOperationStarted)
						// Wird nur einmal gefeuert
						if (yControl is IE2KFlowLayoutItemPanelControl)
						{
							OnPELMETRAFlowLayoutButtonStartDrag(yControl.Item, e);
							PELMETRAFlowLayoutItemsDragEventArgs yDragArgs = new PELMETRAFlowLayoutItemsDragEventArgs(yControl.Item, e);
							RaiseFlowLayoutButtonStartDrag(yControl, yDragArgs);
						}

					// Cleared here and at the end of the method, so later DragOver calls on the
					// starter do not fire the start-drag notification again.
					_dragDropOperationStarted = false;
				}
				else if (DragDropExtensions.PELMETRAGetDataPresent(e.Data, typeof(PELMETRAFlowLayoutItemDragDropDescriptor)))
				{
					PELMETRAFlowLayoutItemDragDropDescriptor descriptor = (e.Data.GetData(typeof(PELMETRAFlowLayoutItemDragDropDescriptor)) as PELMETRAFlowLayoutItemDragDropDescriptor);
					// Typkompatiblität ist gegeben
					if (descriptor.ContainsOnlyAcceptedTypes(_dragDropAcceptedTypes))
					{
						// KeyState bit 8 is the Ctrl key. With Ctrl held the effect is Copy,
						// otherwise Move, and either is masked by the effects the source allows.
						if ((e.KeyState & 8) == 8)
							e.Effect = e.AllowedEffect & DragDropEffects.Copy;
						else
							e.Effect = e.AllowedEffect & DragDropEffects.Move;
					}
					// The target is highlighted even when the dragged types are not accepted.
					yControl.SetBackColor(true, false);
				}
				else if (sender is PELMETRAFlowLayoutItemFlatButton || sender is PELMETRAFlowLayoutItemStatedButton)
				{
					// For other drag data the subclass decides what a flat or stated button does,
					// so a hovered button can be highlighted, selected or clicked. The default
					// hook returns None.
					switch (OnPELMETRAFlowLayoutButtonDragOver(yControl.Item, e))
					{
						case PELMETRAFlowLayoutButtonDragOverAction.HighlightItemOnly:
							yControl.SetBackColor(true, false);
							break;
						case PELMETRAFlowLayoutButtonDragOverAction.PerformSelectItem:
							PELMETRASelectItem(yControl.Item);
							break;
						case PELMETRAFlowLayoutButtonDragOverAction.PerformButtonClick:
							yControl.PerformClick();
							break;
						default:
							break;
					}
				}
			}
			_dragDropOperationStarted = false;
		}

		/// <summary>
		/// Same effect rules as on an item control, for drags over the panel's free area. Drag data
		/// without a descriptor goes to the base handler.
		/// </summary>
		protected override void OnDragOver(DragEventArgs e)
		{
			_dragDropOperationStarted = false;

			e.Effect = DragDropEffects.None;
			if (DragDropExtensions.PELMETRAGetDataPresent(e.Data, typeof(PELMETRAFlowLayoutItemDragDropDescriptor)))
			{
				PELMETRAFlowLayoutItemDragDropDescriptor descriptor = (e.Data.GetData(typeof(PELMETRAFlowLayoutItemDragDropDescriptor)) as PELMETRAFlowLayoutItemDragDropDescriptor);
				// Typkompatiblität ist gegeben
				if (descriptor.ContainsOnlyAcceptedTypes(_dragDropAcceptedTypes))
				{
					if ((e.KeyState & 8) == 8)
					{
						e.Effect = e.AllowedEffect & DragDropEffects.Copy;
					}
					else
					{
						e.Effect = e.AllowedEffect & DragDropEffects.Move;
					}
				}
			}
			else
			{
				base.OnDragOver(e);
			}
		}

		/// <summary>
		/// A drop on free area passes no target item, so DoDragDropInternal appends the items at
		/// the end.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			_dragDropOperationStarted = false;
			if (DragDropExtensions.PELMETRAGetDataPresent(e.Data, typeof(PELMETRAFlowLayoutItemDragDropDescriptor)))
			{
				// Ein Drop auf die Form muss das Label wieder hinzufügen: Move
				PELMETRAFlowLayoutItemDragDropDescriptor descriptor = (e.Data.GetData(typeof(PELMETRAFlowLayoutItemDragDropDescriptor)) as PELMETRAFlowLayoutItemDragDropDescriptor);
				if (descriptor.ContainsOnlyAcceptedTypes(_dragDropAcceptedTypes))
				{
					DoDragDropInternal(descriptor, null, e);
				}
			}
			else
			{
				base.OnDragDrop(e);
			}
		}

		/// <summary>
		/// Dropping onto the control that started the drag does nothing. Any other item control
		/// becomes the insertion point.
		/// </summary>
		internal void OnPELMETRAFlowLayoutControl_DragDrop(object sender, DragEventArgs e)
		{
			_dragDropOperationStarted = false;
			// Eigene DragStartsControl: StartDragDrop
			if (sender is IE2KFlowLayoutItemPanelControl)
			{
				IE2KFlowLayoutItemPanelControl yControl = sender as IE2KFlowLayoutItemPanelControl;
				if (yControl != _dragDropStarterControl)
				{
					PELMETRAFlowLayoutItemDragDropDescriptor descriptor = (e.Data.GetData(typeof(PELMETRAFlowLayoutItemDragDropDescriptor)) as PELMETRAFlowLayoutItemDragDropDescriptor);
					// Typkompatiblität ist gegeben
					if (descriptor.ContainsOnlyAcceptedTypes(_dragDropAcceptedTypes))
					{
						DoDragDropInternal(descriptor, yControl.Item, e);
					}
				}
			}
		}

		/// <summary>
		/// A Move first makes the source panel, possibly this same one, remove the items. Then the
		/// insertion index is looked up. With A, B, C, D and B dropped on D, removal leaves A, C, D
		/// and B goes in at index 2, giving A, C, B, D. If the target item was itself one of the
		/// moved items, its index becomes -1 and the items are appended.
		/// </summary>
		private void DoDragDropInternal(PELMETRAFlowLayoutItemDragDropDescriptor yDescriptor, PELMETRAFlowLayoutItem yOverItem, DragEventArgs e)
		{
			// Move Id
			if (e.Effect == DragDropEffects.Move)
			{
				yDescriptor.DragDropSourceControls.PELMETRARemoveItemsByDragDrop(yDescriptor.FlowLayoutItems);
			}

			int yOverIndex = -1;
			if (yOverItem != null)
				yOverIndex = _allItems.IndexOf(yOverItem);

			foreach (PELMETRAFlowLayoutItem item in yDescriptor.FlowLayoutItems)
			{
				// Dropped items come out selected in multiselect and unselected otherwise. The
				// rebuild below applies the flags.
				item.Selected = Multiselect;
				// The index is increased after each insert, so several dropped items keep their
				// order just before the target.
				if (yOverIndex > -1 && yOverIndex < _allItems.Count)
					_allItems.Insert(yOverIndex++, item);
				else
					_allItems.Add(item);
			}
			// Raised once for the whole drop, with all dropped items.
			RaiseFlowLayoutItemsDragDropAdded(this, new PELMETRAFlowLayoutItemsEventArgs(yDescriptor.FlowLayoutItems));

			// Alles neu zeichnen.
			// Es dürfte relativ wenig Performance kosten. Da es wohl nur in wenigen fällen vorkommt, dass diese Listen wirklich mehr als 4 Einträge enhalten.
			PELMETRARefreshList();
		}

		internal void OnPELMETRAFlowLayoutControl_DragEnter(object sender, DragEventArgs e)
		{

		}

		/// <summary>
		/// Drops the highlight once a drag leaves an item control.
		/// </summary>
		internal void OnPELMETRAFlowLayoutControl_DragLeave(object sender, EventArgs e)
		{
			(sender as IE2KFlowLayoutItemPanelControl).SetBackColor(false, false);
		}

		internal void OnPELMETRAFlowLayoutControl_MouseLeave(object sender, EventArgs e)
		{
			if ((sender as Control) is IE2KFlowLayoutItemPanelControl)
			{
				(sender as IE2KFlowLayoutItemPanelControl).SetBackColor(false, false);
				_mouseOverItem = null;
			}
		}

		/// <summary>
		/// Only a non-empty ToolTipText replaces the tooltip, so a generated fallback text stays in
		/// place otherwise.
		/// </summary>
		internal void OnPELMETRAFlowLayoutControl_MouseEnter(object sender, EventArgs e)
		{
			if ((sender as Control) is IE2KFlowLayoutItemPanelControl)
			{
				IE2KFlowLayoutItemPanelControl yControl = (sender as IE2KFlowLayoutItemPanelControl);
				yControl.SetBackColor(true, false);
				_mouseOverItem = yControl.Item;
				if (yControl.Item.ToolTipText != "")
					toolTip.SetToolTip(sender as Control, yControl.Item.ToolTipText);
			}
		}

		/// <summary>
		/// The subclass hook runs first, then the gated public event.
		/// </summary>
		internal void OnPELMETRAFlowLayoutControl_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (sender is IE2KFlowLayoutItemPanelControl)
			{
				PELMETRAFlowLayoutItemEventArgs yArgs = new PELMETRAFlowLayoutItemEventArgs((sender as IE2KFlowLayoutItemPanelControl).Item);
				OnPELMETRAItemDoubleClick(yArgs);
				RaiseFlowLayoutItem_DoubleClicked(this, yArgs);
			}
		}

		internal void OnPELMETRAFlowLayoutControl_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && sender is IE2KFlowLayoutItemPanelControl)
			{
				// ModifierKeys gives the key state at handling time. Ctrl is checked before Shift,
				// so holding both toggles the item.
				bool yControlDown = (ModifierKeys & Keys.Control) == Keys.Control;
				bool yShiftDown = (ModifierKeys & Keys.Shift) == Keys.Shift;

				IE2KFlowLayoutItemPanelControl yControl = sender as IE2KFlowLayoutItemPanelControl;

				// Events
				PELMETRAFlowLayoutItemEventArgs yEventArgs = new PELMETRAFlowLayoutItemEventArgs(yControl.Item);
				OnPELMETRAItemClick(yEventArgs);
				RaiseFlowLayoutItem_Clicked(this, yEventArgs);
				// Events

				if (!Multiselect)
				{
					PELMETRAUnSelectAllItems();
					PELMETRASelectItem(yControl.Item);
				}
				else if (yControlDown)
				{
					PELMETRAToggleItemSelected(yControl.Item);
				}
				else if (yShiftDown)
				{
					// Anfang der Selektion finden
					PELMETRAFlowLayoutItem yFirstSelected = FirstSelectedItem;

					// The Shift range runs from the anchor, the first selected item, to the
					// clicked item, and only adds to the selection. With anchor 1, a Shift-click
					// on 3 selects 1, 2 and 3. Without an anchor, only the clicked item is
					// selected.
					int yFirstIndex = _allItems.IndexOf(yFirstSelected);
					int yLastIndex = _allItems.IndexOf(yControl.Item);
					if (yFirstIndex < 0)
						yFirstIndex = yLastIndex;

					if (yFirstIndex < yLastIndex)
					{
						for (int idx = yFirstIndex; idx <= yLastIndex; idx++)
						{
							PELMETRAFlowLayoutItem yItems = _allItems[idx];
							if (!yItems.Selected)
								PELMETRASelectItem(yItems);
						}
					}
					else if (yFirstIndex >= yLastIndex && yLastIndex >= 0)
					{
						for (int idx = yLastIndex; idx <= yFirstIndex; idx++)
						{
							PELMETRAFlowLayoutItem yItems = _allItems[idx];
							if (!yItems.Selected)
								PELMETRASelectItem(yItems);
						}
					}
				}
				else {
					PELMETRAUnSelectAllItems();
					PELMETRASelectItem(yControl.Item);
				}
				// Damit eine Liste mit Tastaturunterstüzung hat.
				if (FocusAfterMouseClick) Focus();
			}
		}

		/// <summary>
		/// Subclass hook called before FlowLayoutItem_DoubleClicked is raised.
		/// </summary>
		protected virtual void OnPELMETRAItemDoubleClick(PELMETRAFlowLayoutItemEventArgs e)
		{
		}

		/// <summary>
		/// Subclass hook called before FlowLayoutItem_Clicked and before the click changes the
		/// selection.
		/// </summary>
		protected virtual void OnPELMETRAItemClick(PELMETRAFlowLayoutItemEventArgs e)
		{
		}

		/// <summary>
		/// Subclass hook called for each newly selected item, before FlowLayoutItem_Selected.
		/// </summary>
		protected virtual void OnPELMETRAAfterItemSelected(PELMETRAFlowLayoutItemEventArgs e)
		{
		}

		/// <summary>
		/// Subclass hook called once at the start of a drag, before the FlowLayoutButtonStartDrag
		/// event.
		/// </summary>
		protected virtual void OnPELMETRAFlowLayoutButtonStartDrag(PELMETRAFlowLayoutItem yItem, DragEventArgs e)
		{
		}

		/// <summary>
		/// Returning None leaves a hovered flat or stated button unchanged during drags of foreign
		/// data.
		/// </summary>
		protected virtual PELMETRAFlowLayoutButtonDragOverAction OnPELMETRAFlowLayoutButtonDragOver(PELMETRAFlowLayoutItem yItem, DragEventArgs e)
		{
			return PELMETRAFlowLayoutButtonDragOverAction.None;
		}

		#endregion
	}
}
