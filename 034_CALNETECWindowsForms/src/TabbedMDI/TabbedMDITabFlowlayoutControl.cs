/*
 * A FlowLayoutPanel that shows one TabbedMDITabButton per MDI child form, and each button carries
 * its FlowLayoutItem in Tag. The panel tracks the selected, last-selected and hovered items,
 * raises click, close, double-click and selection events through the Events list, and reorders
 * buttons by drag and drop. Items are read through a lazily built list in display order, which
 * each add, remove, clear and reorder resets under a lock. When the buttons are wider than the
 * panel, RecalcTabsVisibility hides buttons left of the selected one so it stays visible.
 * SetMDITabController must be called before any form-based lookup, drag or move.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.FlowLayout;
using CALNETEC.Windows.Forms.XPPopupMenus;
using System.ComponentModel;
using System.Drawing;





namespace CALNETEC.Windows.Forms.TabbedMDI
{
	public class TabbedMDITabFlowlayoutControl : FlowLayoutPanel
	{ 
		#region Konstruktor

		public TabbedMDITabFlowlayoutControl()
		{ 
		}

		#endregion

		#region private members

		/// <summary>
		/// Set when the pointer enters a tab button and cleared when it leaves; exposed only
		/// through MouseOverItem.
		/// </summary>
		FlowLayoutItem _mouseOverItem = null;
		/// <summary>
		/// The item whose button is drawn as selected; changed by SelectItem, and cleared by
		/// ClearItems or when RemoveItem finds no item left to select.
		/// </summary>
		FlowLayoutItem _selectedItem = null;
		/// <summary>
		/// SelectItem assigns this the same reference as _selectedItem, so after a successful
		/// select both fields are equal; only ClearItems resets it.
		/// </summary>
		FlowLayoutItem _lastSelectedItem = null; 

		/// <summary>
		/// Null means stale: the Items getter rebuilds it on the next read, and every change to
		/// Controls in this class sets it to null inside the lock.
		/// </summary>
		List<FlowLayoutItem> _cachedListOfItems = null;

		/// <summary>
		/// Supplies form IDs, the shared DDStarter and moves between tab groups; members that use
		/// it throw NullReferenceException until SetMDITabController is called.
		/// </summary>
		TabbedMDIControllerBase _MDITabController = null;
		XPPopupMenu _associatedPopupMenu = null;

		/// <summary>
		/// Nesting depth of PushSuspendLayout; only the step from 0 to 1 suspends layout, and only
		/// falling back to 0 resumes it.
		/// </summary>
		int _layoutEnabledCounter = 0;

		/// <summary>
		/// Side of the hovered button where a dropped tab goes; written by DragOver and DragLeave,
		/// read by DragDrop.
		/// </summary>
		TabbedMDITabInsertAt _insertDraggedItemAt;

		/// <summary>
		/// When false, RecalcTabsVisibility returns at once and button visibility is left
		/// untouched.
		/// </summary>
		bool _recalcTabsVisiblity = true;

		/// <summary>
		/// When false, SelectItem still changes the selection but raises neither
		/// OnAfterItemSelected nor FlowLayoutItem_Selected.
		/// </summary>
		bool _fireTabSelectedEvent = true;

		/// <summary>
		/// Keeps the rebuild of _cachedListOfItems from interleaving with Controls changes that
		/// reset it.
		/// </summary>
		object _lockObjectForCachedListOfItems = new object();
		 
		/// <summary>
		/// One ToolTip shared by all buttons; entries are set per button and the whole object is
		/// disposed in Dispose.
		/// </summary>
		System.Windows.Forms.ToolTip _tooltip = new ToolTip();

		/// <summary>
		/// These four colours are copied into each button as it is created, so changing a property
		/// later leaves existing buttons as they are.
		/// </summary>
		Color _InActiveItemForeColor = SystemColors.ControlText;
		Color _InActiveItemBackColor = SystemColors.Control;
		Color _MouseDownItemBackColor = SystemColors.Highlight;		
		Color _MouseOverItemBackColor = SystemColors.ControlLight;
		#endregion		

		#region Public Members

		#region Eventkeys

		/// <summary>
		/// Each key is a fresh object, so handlers are found in the Events list by reference
		/// identity and belong to this instance only.
		/// </summary>
		Object _eventKeyFlowLayoutItem_Selected = new object();
		Object _eventKeyFlowLayoutItem_DoubleClicked = new object();
		Object _eventKeyFlowLayoutItem_CloseClicked = new object();
		Object _eventKeyFlowLayoutItem_Clicked = new object();
		#endregion
		#region Events
 
		
		/// <summary>
		/// Raised from btn_MouseClick after a left click has selected the item and OnItemClick has
		/// run.
		/// </summary>
		public event FlowLayoutItemEventHandler FlowLayoutItem_Clicked
		{
			add { this.Events.AddHandler(_eventKeyFlowLayoutItem_Clicked, value); }
			remove { this.Events.RemoveHandler(_eventKeyFlowLayoutItem_Clicked, value); }
		}

		/// <summary>
		/// True when at least one handler is registered under the key.
		/// </summary>
		protected bool IsHookedFlowLayoutItem_Clicked()
		{
			return this.Events[_eventKeyFlowLayoutItem_Clicked] != null;
		}

		/// <summary>
		/// Does nothing when no handler is registered; ySender is passed through unchanged.
		/// </summary>
		protected virtual void OnFlowLayoutItem_Clicked(Object ySender, FlowLayoutItemEventArgs yArgs)
		{
			FlowLayoutItemEventHandler handlerInvoker = this.Events[_eventKeyFlowLayoutItem_Clicked] as FlowLayoutItemEventHandler;
			if (handlerInvoker != null)
			{
				handlerInvoker(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised after a left close click has selected the item; the control itself does not
		/// remove the button, so a handler must call RemoveItem or RemoveItemByID.
		/// </summary>
		public event FlowLayoutItemEventHandler FlowLayoutItem_CloseClicked
		{
			add { this.Events.AddHandler(_eventKeyFlowLayoutItem_CloseClicked, value); }
			remove { this.Events.RemoveHandler(_eventKeyFlowLayoutItem_CloseClicked, value); }
		}

		protected bool IsHookedFlowLayoutItem_CloseClicked()
		{
			return this.Events[_eventKeyFlowLayoutItem_CloseClicked] != null;
		}

		protected virtual void OnFlowLayoutItem_CloseClicked(Object ySender, FlowLayoutItemEventArgs yArgs)
		{
			FlowLayoutItemEventHandler handlerInvoker = this.Events[_eventKeyFlowLayoutItem_CloseClicked] as FlowLayoutItemEventHandler;
			if (handlerInvoker != null)
			{
				handlerInvoker(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised on double click when no popup menu is showing; unlike a click, no selection is
		/// made first.
		/// </summary>
		public event FlowLayoutItemEventHandler FlowLayoutItem_DoubleClicked
		{
			add { this.Events.AddHandler(_eventKeyFlowLayoutItem_DoubleClicked, value); }
			remove { this.Events.RemoveHandler(_eventKeyFlowLayoutItem_DoubleClicked, value); }
		}

		protected bool IsHookedFlowLayoutItem_DoubleClicked()
		{
			return this.Events[_eventKeyFlowLayoutItem_DoubleClicked] != null;
		}

		protected virtual void OnFlowLayoutItem_DoubleClicked(Object ySender, FlowLayoutItemEventArgs yArgs)
		{
			FlowLayoutItemEventHandler handlerInvoker = this.Events[_eventKeyFlowLayoutItem_DoubleClicked] as FlowLayoutItemEventHandler;
			if (handlerInvoker != null)
			{
				handlerInvoker(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised from SelectItem only while _fireTabSelectedEvent is true, and always after
		/// OnAfterItemSelected.
		/// </summary>
		public event FlowLayoutItemEventHandler FlowLayoutItem_Selected
		{
			add { this.Events.AddHandler(_eventKeyFlowLayoutItem_Selected, value); }
			remove { this.Events.RemoveHandler(_eventKeyFlowLayoutItem_Selected, value); }
		}

		protected bool IsHookedFlowLayoutItem_Selected()
		{
			return this.Events[_eventKeyFlowLayoutItem_Selected] != null;
		}

		protected virtual void OnFlowLayoutItem_Selected(Object ySender, FlowLayoutItemEventArgs yArgs)
		{
			FlowLayoutItemEventHandler handlerInvoker = this.Events[_eventKeyFlowLayoutItem_Selected] as FlowLayoutItemEventHandler;
			if (handlerInvoker != null)
			{
				handlerInvoker(ySender, yArgs);
			}
		}
		#endregion
		/// <summary>
		/// Damit der FlowLayout auf den TabbedMDIController (MDIController, MDIControllerEx) zugreifen kann
		/// </summary>
		/// <param name="yMDITabController"></param>
		public void SetMDITabController(TabbedMDIControllerBase yMDITabController)
		{
			_MDITabController = yMDITabController;
		}

		/// <summary>
		/// While this menu reports IsShowing, click, close-click and double-click on buttons are
		/// ignored.
		/// </summary>
		public void SetAssociatedPopupMenu(XPPopupMenu yPopupMenu)
		{
			_associatedPopupMenu = yPopupMenu;
		}
		#region Eigenschaften

		/// <summary>
		/// False when no popup menu has been associated.
		/// </summary>
		private bool IsPopupMenuShowing
		{
			get 
			{
				bool res = false;
				if(_associatedPopupMenu != null)
				{
					res = _associatedPopupMenu.IsShowing();
				}
				return res;
			}
		}

		/// <summary>
		/// Designer-visible colour for buttons created after it is set; CreateAndAddButton copies
		/// it, and nothing here pushes a change to existing buttons.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Anzeige"), DefaultValue(typeof(System.Drawing.Color),"Control")]
		public Color InActiveItemForeColor
		{
			get
			{
				return _InActiveItemForeColor;
			}
			set
			{
				_InActiveItemForeColor = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Anzeige"), DefaultValue(typeof(System.Drawing.Color),"Control")]
		public Color InActiveItemBackColor
		{
			get
			{
				return _InActiveItemBackColor;
			}
			set
			{
				_InActiveItemBackColor = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Anzeige"), DefaultValue(typeof(System.Drawing.Color),"Highlight")]
		public Color MouseDownItemBackColor
		{
			get
			{
				return _MouseDownItemBackColor;
			}
			set
			{
				_MouseDownItemBackColor = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Anzeige"), DefaultValue(typeof(System.Drawing.Color),"ControlLight")]
		public Color MouseOverItemBackColor
		{
			get
			{
				return _MouseOverItemBackColor;
			}
			set
			{
				_MouseOverItemBackColor = value;
			}
		}
		
		/// <summary>
		/// Null until the first successful SelectItem, after ClearItems, or after the last item is
		/// removed.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public FlowLayoutItem SelectedItem
		{
			get
			{
				return _selectedItem;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public FlowLayoutItem LastSelectedItem
		{
			get
			{
				return _lastSelectedItem;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public FlowLayoutItem MouseOverItem
		{
			get
			{
				return _mouseOverItem;
			}
		}

		/// <summary>
		/// Built on demand: the controls are copied, sorted by child index, and only
		/// TabbedMDITabButtons whose Tag is a FlowLayoutItem are kept. For example, tab A at index
		/// 0, a label at 1 and tab B at 2 give [A.Tag, B.Tag]. Callers get the cached list itself,
		/// not a copy.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal List<FlowLayoutItem> Items
		{
			get
			{
				lock (_lockObjectForCachedListOfItems)
				{
					if (_cachedListOfItems == null)
					{
						//- auch Flatbuttons könnten eingebaut sein!
						List<Control> allbuttonlist = new List<Control>();
						foreach (Control cntbtn in this.Controls) {
							allbuttonlist.Add(cntbtn);
						}

						// Sorting by child index makes the list follow the display order, which
						// drag and drop changes through SetChildIndex.
						allbuttonlist.Sort(new Comparison<Control>(CompareControls));

						_cachedListOfItems = new List<FlowLayoutItem>();
						if (this.Controls != null)
						{
							foreach (Control butrow in allbuttonlist)
							{
								if (butrow is TabbedMDITabButton)
								{
									if (butrow.Tag is FlowLayoutItem) { 									
										_cachedListOfItems.Add((butrow.Tag as FlowLayoutItem));
									}
								}
							}
						}
					}
				}

				return _cachedListOfItems;
			}
		}

		/// <summary>
		/// Both controls come from this panel's Controls, so Parent is this panel and their child
		/// indices are distinct.
		/// </summary>
		private static int CompareControls(Control c1, Control c2) {

			return c1.Parent.Controls.GetChildIndex(c1).CompareTo(c2.Parent.Controls.GetChildIndex(c2));
			 
		}

		/// <summary>
		/// Damit der FlowLayout auf den TabbedMDIController (MDIController, MDIControllerEx) zugreifen kann
		/// </summary>		
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private TabbedMDIControllerBase MDITabController
		{
			get 
			{
				return _MDITabController;
			}
		}
		#endregion

		#region Hilfsmethoden
		/// <summary>
		/// Scales the icon to 16x16 by building a sized Icon and converting its handle with
		/// Bitmap.FromHicon. The temporary icon is disposed, and the caller owns the returned
		/// bitmap. Any exception is logged and null is returned, so the tab then shows no image
		/// from this source.
		/// </summary>
		private System.Drawing.Image CreateImageFromIcon(System.Drawing.Icon yIcon)
		{
			try
			{
				var newIcon = new Icon(yIcon, new Size(16,16));
				var bmp = Bitmap.FromHicon(newIcon.Handle);
				newIcon.Dispose();
				return bmp;
			}
			catch (System.Exception ex)
			{
				DebugLogE.WriteLine(new ExceptionInfo(ex));
			}

			return null;
		}

		/// <summary>
		/// um ein zu langwieriger Aktualisierung des Fensters zu verhindern
		/// suspend/resume layout atomar als pair aufrufen
		/// </summary>
		private void PushSuspendLayout()
		{
			// Only the outermost push suspends; nested pushes just count.
			if (_layoutEnabledCounter == 0)
			{
				SuspendLayout();
			}
			_layoutEnabledCounter++;			
		}

		/// <summary>
		/// siehe Notiz zu PushSuspendLayout
		/// </summary>
		private void PopResumeLayout()
		{
			// Clamped to 0 so an extra pop cannot leave the counter negative. Example: push, push,
			// pop leaves 1 with no resume; the next pop reaches 0 and calls ResumeLayout.
			_layoutEnabledCounter--;

			if (_layoutEnabledCounter <= 0)
			{
				_layoutEnabledCounter = 0;
				ResumeLayout();
			}
		}
		#endregion

		#region Buttons verwalten

		/// <summary>
		/// The item's name is the form text. Its tooltip comes from ITabbedMDIToolTipProvider when
		/// the form implements it, otherwise from the form text. AddItem marshals the button
		/// creation onto the UI thread.
		/// </summary>
		public TabbedMDITabButton AddTabButtonForMDIChildForm(Form yMDIChildForm, string yIDString)
		{
			var imageIcon = CreateImageFromIcon(yMDIChildForm.Icon);
			string buttonTooltip = "";
			if (yMDIChildForm is ITabbedMDIToolTipProvider)
			{
				buttonTooltip = (yMDIChildForm as ITabbedMDIToolTipProvider).ToolTipText;
			}
			else
			{
				buttonTooltip = yMDIChildForm.Text;
			}
			var item = new FlowLayoutItem(FlowLayoutItemTyp.FlatButton, yIDString, yMDIChildForm.Text, buttonTooltip, imageIcon, true, false);
			return AddItem(item);
		}


		/// <summary>
		/// Copies the form's current text, icon and provider tooltip into its item, then pushes
		/// them onto the button; nothing happens when the form has no item.
		/// </summary>
		public void RefreshTabButtonByMDIChildForm(Form yMDIChildform)
		{
			try
			{
				PushSuspendLayout();

				FlowLayoutItem flitem = FindItemByChildForm(yMDIChildform);

				if (flitem != null)
				{
					flitem.Name = yMDIChildform.Text;

					// The new image is assigned before the old one is disposed, so the item never
					// holds a disposed image.
					Image oldimg = flitem.Image;

					flitem.Image = CreateImageFromIcon(yMDIChildform.Icon);

					if (oldimg != null)
					{
						oldimg.Dispose();
					}

					// For forms that are not tooltip providers the item keeps its previous tooltip
					// text.
					if (yMDIChildform is ITabbedMDIToolTipProvider)
					{
						flitem.ToolTipText = (yMDIChildform as ITabbedMDIToolTipProvider).ToolTipText;
					}
					RefreshItemTextAndToolTipAndIcon(flitem);
				}
			}
			finally
			{
				PopResumeLayout();
			}
		}

		/// <summary>
		/// Runs synchronously on the UI thread. The cache reset and Controls.Clear share one lock,
		/// so Items cannot be rebuilt from a half-cleared panel.
		/// </summary>
		internal void ClearItems()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(delegate { ClearItems(); }));
			}
			else
			{
				_selectedItem = null;
				_lastSelectedItem = null;
				lock (_lockObjectForCachedListOfItems)
				{
					_cachedListOfItems = null;
					Controls.Clear();
				}
			}
		}

		/// <summary>
		/// Linear search in display order; the first matching ID wins, and null is returned when
		/// none matches.
		/// </summary>
		internal FlowLayoutItem FindItemByID(string yIDString)
		{
			foreach (var item in Items)
			{
				if (item.ID == yIDString)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// An empty ID from the controller means the form is unknown here, so null is returned.
		/// </summary>
		public FlowLayoutItem FindItemByChildForm(Form yMDIChildForm)
		{
			string childFormID = MDITabController.GetMDIChildFormID(yMDIChildForm);
			if (childFormID != "")
			{
				return FindItemByID(childFormID);
			}
			return null;
		}

		public bool SelectItemByMDIChildForm(Form yMDIChildForm)
		{
			bool selected = false;
			string childFormID = MDITabController.GetMDIChildFormID(yMDIChildForm);
			if (childFormID != "")
			{
				selected = SelectItemByID(childFormID);
			}
			return selected;
		}

		/// <summary>
		/// Returns the result of SelectItem for the first item with the ID, or false when none has
		/// it.
		/// </summary>
		internal bool SelectItemByID(string yIDString)
		{
			bool selected = false;

			foreach (var item in Items)
			{
				if (item.ID == yIDString)
				{
					selected = SelectItem(item);
					break;
				}
			}
			return selected;
		}

		/// <summary>
		/// Items[0] is the leftmost tab in display order.
		/// </summary>
		internal bool SelectFirstItem()
		{
			bool selected = false;
			if (Items.Count > 0)
			{
				selected = SelectItem(Items[0]);
			}
			return selected;
		}

		internal bool SelectLastItem()
		{
			bool selected = false;
			if (Items.Count > 0)
			{
				selected = SelectItem(Items[Items.Count - 1]);
			}
			return selected;
		}

		/// <summary>
		/// Needs at least two items. It selects the item after the current one and wraps around:
		/// with A, B, C and C selected, the loop ends without a next item and SelectFirstItem picks
		/// A. It also picks A when nothing is selected.
		/// </summary>
		internal bool SelectNextItem()
		{
			bool selected = false;
			if (Items.Count > 1)
			{
				bool nextSelected = false;
				if (_selectedItem != null)
				{
					bool foundPosition = false;
					foreach (FlowLayoutItem item in Items)
					{
						if (foundPosition)
						{
							SelectItem(item);
							nextSelected = true;
							break;
						}
						else if (item == _selectedItem)
						{
							foundPosition = true;
						}
					}
				}

				if (!nextSelected)
				{
					SelectFirstItem();
				}
			}
			return selected;
		}

		/// <summary>
		/// With A, B, C and B selected, A is selected and its button made visible. With A selected,
		/// lastitem is null, SelectItem(null) returns false, and SelectLastItem wraps to C.
		/// </summary>
		internal bool SelectPreviousItem()
		{
			bool selected = false;
			if (Items.Count > 1)
			{
				bool previousSelect = false;
				if (_selectedItem != null)
				{
					FlowLayoutItem lastitem = null;
					foreach (FlowLayoutItem item in Items)
					{
						if (item == _selectedItem)
						{
							SelectItem(lastitem);

							if (lastitem == null)
							{
								break;
							}
							else
							{
								// Buttons left of the selected one may have been hidden by
								// RecalcTabsVisibility, so the chosen button is shown explicitly.
								SetButtonVisibility(lastitem.ID, true);
							}

							previousSelect = true;
							break;
						}
						lastitem = item;
					}
				}
				if (!previousSelect)
				{
					SelectLastItem();
				}
			}
			return selected;
		}

		/// <summary>
		/// Iterates Controls in child-index order, so this picks the leftmost tab that is currently
		/// shown.
		/// </summary>
		public void SelectFirstVisibleItem()
		{
			var btn = GetFirstVisibleButton();
			if (btn != null)
			{
				SelectItemByID(btn.ItemID);
			}
		}

		private void SetButtonVisibility(string yIDString, bool yVisible)
		{
			TabbedMDITabButton btn = FindTabButtonByChildFormID(yIDString);
			if (btn != null)
			{
				btn.Visible = yVisible;
			}
		}

		internal TabbedMDITabButton GetFirstVisibleButton()
		{
			foreach (Control ctrl in Controls)
			{
				if (ctrl is TabbedMDITabButton)
				{
					if (ctrl.Visible)
						return ctrl as TabbedMDITabButton;
				}
			}
			return null;
		}

		/// <summary>
		/// Used together with ResumeFireTabSelectedEvent around a burst of selections, so handlers
		/// see only the final one.
		/// </summary>
		internal void SuspendFireTabSelectedEvent()
		{
			_fireTabSelectedEvent = false;
		}

		/// <summary>
		/// Re-runs SelectItem on the current selection so the suppressed events fire once for it;
		/// with no selection SelectItem logs and returns false.
		/// </summary>
		internal void ResumeFireTabSelectedEvent()
		{
			_fireTabSelectedEvent = true;

			SelectItem(_selectedItem);
		}

		private delegate bool FlowLayoutItemDelegate(FlowLayoutItem yItem);
		/// <summary>
		/// das Item fürs Zeichen vorbereiten
		/// </summary>
		/// <param name="yItem"></param>
		internal bool SelectItem(FlowLayoutItem yItem)
		{
			if (InvokeRequired)
			{
				return (bool)Invoke(new FlowLayoutItemDelegate(SelectItem), new object[] { yItem });
			}
			else
			{

				if (yItem == null)
				{
					CALNETEC.Common.DebugLogI.WriteLine("MDIFlowlayout.SelectItem(): FlowLayoutItem ist null!");
					return false;
				}
				if (yItem == _selectedItem)
				{
					CALNETEC.Common.DebugLogI.WriteLine("MDIFlowlayout.SelectItem(): Already Seleced FlowLayoutItem!");
				}

				bool selected = false;
				bool needRecalcVisiblty = false;


				try
				{
					//- Alle Items deselektieren
					UnSelectAllItems();

					foreach (Control cntrl in Controls)
					{
						if (cntrl is TabbedMDITabButton)
						{
							TabbedMDITabButton btn = cntrl as TabbedMDITabButton;
							// Matching is by ID, so a different FlowLayoutItem instance with the
							// same ID selects the button, and that passed instance becomes
							// _selectedItem.
							if (btn.Tag is FlowLayoutItem && (yItem.ID == ((FlowLayoutItem)btn.Tag).ID))
							{
								_lastSelectedItem = yItem;

								if (_selectedItem != null)
								{
									_selectedItem.Selected = false;
								}

								_selectedItem = yItem;
								_selectedItem.Selected = true;

								btn.ChangeSelectedState(true);

								// Recalculation is needed when the button is hidden or a top
								// corner lies outside the panel. Example: in a panel 300 wide, a
								// button spanning 280 to 380 has its top-right corner outside, so
								// tabs are recalculated.
								needRecalcVisiblty |= !btn.Visible;
								needRecalcVisiblty |= !(this.ClientRectangle.Contains(btn.Bounds.Left, btn.Bounds.Top));
								needRecalcVisiblty |= !(this.ClientRectangle.Contains(btn.Bounds.Right, btn.Bounds.Top));

								if (_fireTabSelectedEvent)
								{
									var flitem = new FlowLayoutItemEventArgs(btn.Tag as FlowLayoutItem);
									OnAfterItemSelected(flitem);
									OnFlowLayoutItem_Selected(this, flitem);
								}

								selected = true;

								break;
							}
						}
					}

					//- falls ein aktiviertes Fenster inaktiv ist, muss der Flowlayout-Tab angezeigt werden
					if (needRecalcVisiblty)
					{
						// Offset 0 keeps the selected tab as the rightmost shown one if tabs must
						// be hidden.
						RecalcTabsVisibility(SelectedItem, 0);
					}
				}
				finally
				{
					PopResumeLayout();
				}

				return selected;
			}
		}

		public void UnSelectAllItems()
		{
			try
			{
				PushSuspendLayout();
				foreach (Control cntrl in Controls)
				{
					if (cntrl is TabbedMDITabButton)
					{
						(cntrl as TabbedMDITabButton).ChangeSelectedState(false);
					}
				}
			}
			finally
			{
				PopResumeLayout();
			}
		}

		/// <summary>
		/// Marshals to the UI thread. Finds the control whose Tag item has the same ID, refreshes
		/// image, text, width and tooltip, and returns true; returns false when no control matches.
		/// </summary>
		public bool RefreshItemTextAndToolTipAndIcon(FlowLayoutItem yItem)
		{
			bool changed = false;
			
			if (InvokeRequired)
			{
				return (bool)Invoke(new FlowLayoutItemDelegate(RefreshItemTextAndToolTipAndIcon), new object[] { yItem });
			}

			foreach (Control cntrl in Controls)
			{
				if (cntrl.Tag is FlowLayoutItem && (yItem.ID == ((FlowLayoutItem)cntrl.Tag).ID))
				{
					TabbedMDITabButton btn = (cntrl as TabbedMDITabButton);
					if (btn != null)
					{
						// Image takes precedence over ImageKeyName; with neither, the button keeps
						// whatever image it already had.
						if(yItem.Image != null)
						{
							btn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
							btn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;

							btn.Image = yItem.Image;
						}
						else if(yItem.ImageKeyName != "")
						{
							btn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
							btn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;							

							btn.Image = ImageListStatifier.GetEnsuredImage(yItem.ImageKeyName);
						}
					}
					cntrl.Text = StringHelpers.Left3Dots(" " + yItem.Name, 30);
					System.Drawing.Size sz = System.Windows.Forms.TextRenderer.MeasureText(cntrl.Text, this.Font);

					// Adds 44 pixels to the measured text: a text measuring 100 gives a width of
					// 144. The same formula is used in CreateAndAddButton, so both must change
					// together.
					cntrl.Width = sz.Width + 22 + 16 /* Breite des großen (ausgewählten) Buttons */ + 6 /* Abstände außenherum */; //- Imagebreite und Text                                        

					_tooltip.SetToolTip(cntrl, yItem.ToolTipText);

					changed = true;
					break;
				}
			}

			return changed;
		}
		#endregion

		#region TabButtons im flowlayout verwalten

		private delegate TabbedMDITabButton TabbedMDITabButtonItemDelegate(FlowLayoutItem yItem);
		/// <summary>
		/// Marshals to the UI thread because new buttons must be created and added there.
		/// </summary>
		private TabbedMDITabButton AddItem(FlowLayoutItem yItem)
		{
			if (InvokeRequired)
			{
				return (TabbedMDITabButton)Invoke(new TabbedMDITabButtonItemDelegate(AddItem), new object[] { yItem });
			}
			else
			{
				return CreateAndAddButton(yItem);
			}
		}

		/// <summary>
		/// After a resize the visibility is recomputed around the current selection, so hidden tabs
		/// reappear when space grows.
		/// </summary>
		protected override void OnResize(EventArgs eventargs)
		{
			base.OnResize(eventargs);

			RecalcTabsVisibility(SelectedItem, 0);
		}

		/// <summary>
		/// Clears the left or right insert marker on every button.
		/// </summary>
		internal void ResetButtonDragStatus()
		{
			try
			{
				PushSuspendLayout();
				foreach (Control cntrl in Controls)
				{
					if (cntrl is TabbedMDITabButton)
					{
						(cntrl as TabbedMDITabButton).ShowTabInsertStatus(TabbedMDITabInsertAt.None);
					}
				}
			}
			finally
			{
				PopResumeLayout();
			}
		}



		/// <summary>
		/// Sums widths plus horizontal margins in display order and returns the first button at
		/// which the sum exceeds Width. It returns the last button when all fit and null when there
		/// is none. Example: Width 300 with buttons of 120 gives 120, 240, 360, so the third button
		/// is returned.
		/// </summary>
		internal TabbedMDITabButton GetLastFullyVisibleButton()
		{
			TabbedMDITabButton lastFullyVisibleButton = null;
			int availableWidth = 0;
			foreach (Control ctrl in Controls)
			{
				if (ctrl is TabbedMDITabButton)
				{
					lastFullyVisibleButton = ctrl as TabbedMDITabButton;
					int buttonWidth = lastFullyVisibleButton.Width + lastFullyVisibleButton.Margin.Left + lastFullyVisibleButton.Margin.Right;
					availableWidth += buttonWidth;

					if (availableWidth > Width)
					{
						return lastFullyVisibleButton;
					}
				}
			}
			return lastFullyVisibleButton;
		}

		internal void SuspendRecalcTabsVibility()
		{
			_recalcTabsVisiblity = false;
		}

		/// <summary>
		/// Applies the visibility that was skipped while suspended, using the current selection.
		/// </summary>
		internal void ResumeRecalcTabsVibility()
		{
			_recalcTabsVisiblity = true;

			RecalcTabsVisibility(_selectedItem, 0);
		}

		/// <summary>
		/// Anzeige der Buttons modifizieren
		/// </summary>
		/// <param name="yOffset">von aussen aktivierten hinzufügen - für Tasten CTL(-TAB) und CTL_R</param>
		internal void RecalcTabsVisibility(FlowLayoutItem yItem, int yOffset)
		{
			if (!_recalcTabsVisiblity)
			{
				return;
			}

			try
			{
				PushSuspendLayout();

				// Starting from all visible lets buttons hidden by an earlier pass come back when
				// space allows.
				foreach (Control ctrl in this.Controls)
				{
					if (ctrl is TabbedMDITabButton)
					{
						(ctrl as TabbedMDITabButton).Visible = true;
					}
				}

				int maxIndex = -1;
				int availableWidth = 0;
				int usedWidth = 0;
				int offsetBoost = 0;
				foreach (Control ctrl in Controls)
				{
					if (ctrl is TabbedMDITabButton)
					{
						TabbedMDITabButton curBtn = ctrl as TabbedMDITabButton;
						int buttonWidth = curBtn.Width + curBtn.Margin.Left + curBtn.Margin.Right;
						usedWidth += buttonWidth;
						if (yOffset > 0)
						{
							offsetBoost -= buttonWidth;
							yOffset--;
						}
						else if (yOffset < 0)
						{
							offsetBoost += buttonWidth;
							yOffset++;
						}

						if ((FlowLayoutItem)curBtn.Tag == yItem)
						{
							// Controls.IndexOf counts every child control; the backward loop below
							// skips those that are not tab buttons.
							maxIndex = Controls.IndexOf(ctrl);
							break;
						}
						else
						{
							availableWidth += buttonWidth;
						}
					}
				}

				int imageWidth = 0;
				if (usedWidth > (Width + offsetBoost))
				{
					for (int index = maxIndex; index >= 0; index--)
					{
						bool hide = false;
						Control ctrl = Controls[index];
						if (ctrl is TabbedMDITabButton)
						{
							TabbedMDITabButton curBtn = ctrl as TabbedMDITabButton;
							if (hide)
							{
								curBtn.Visible = false;
							}
							else
							{
								int buttonWidth = curBtn.Width + curBtn.Margin.Left + curBtn.Margin.Right;
								if (imageWidth + buttonWidth > Width + offsetBoost)
								{
									curBtn.Visible = false;
									hide = true;
								}
								// Widths of hidden buttons are still added, so once the budget is
								// passed every button further left is hidden too, leaving one
								// contiguous run ending at yItem.
								imageWidth += buttonWidth;
							}
						}
					}
				}
			}
			finally
			{
				PopResumeLayout();
			}
		}
		#endregion

		#region Item löschen
		/// <summary>
		/// No-op when no item has this ID.
		/// </summary>
		internal void RemoveItemByID(string yIDString)
		{
			FlowLayoutItem item = FindItemByID(yIDString);
			if (item != null)
			{
				RemoveItem(item);
			}
		}

		/// <summary>
		/// Finds the control by Tag reference, removes, unhooks and disposes it, then reselects if
		/// it was selected. The item at the old index is chosen, or the one before when the removed
		/// item was last. Example: A, B, C with B selected gives C, and with C selected gives B.
		/// Visibility is then recomputed.
		/// </summary>
		internal void RemoveItem(FlowLayoutItem yItem)
		{
			foreach (Control cntrl in Controls)
			{
				if (cntrl.Tag is FlowLayoutItem)
				{
					if (cntrl.Tag == yItem)
					{
						// Read before the cache reset, while Items still contains the removed
						// item.
						int curItemIndex = Items.IndexOf(yItem);
						lock (_lockObjectForCachedListOfItems)
						{
							_cachedListOfItems = null;
							Controls.Remove(cntrl);
							if (cntrl is TabbedMDITabButton)
							{
								EntlinkeButtonEvents((TabbedMDITabButton)cntrl);
								_tooltip.SetToolTip(cntrl, "");
							}
							cntrl.Dispose();
						}
						if (yItem == _selectedItem)
						{
							int selectIndex = curItemIndex;
							for (; selectIndex >= 0; selectIndex--)
							{
								if (selectIndex < Items.Count) //- _selectedItem kann zeitweise null sein, deswegen muss nochmal der Index geprüft werden
								{
									SelectItem(Items[selectIndex]);
									break;
								}
							}
							if (selectIndex < 0)
							{
								_selectedItem = null;
							}
						}
						break;
					}
				}
			}

			RecalcTabsVisibility(SelectedItem, 0);
		}
		#endregion

		#region TabbedMDITabButton

		/// <summary>
		/// Null when the controller has no ID for the form.
		/// </summary>
		internal TabbedMDITabButton FindTabButtonByChildForm(Form yMDIChildForm)
		{
			string childFormID = MDITabController.GetMDIChildFormID(yMDIChildForm);
			if (childFormID != "")
			{
				return FindTabButtonByChildFormID(childFormID);
			}
			return null;
		}

		/// <summary>
		/// Returns the first tab button whose item has the ID, scanning in display order.
		/// </summary>
		internal TabbedMDITabButton FindTabButtonByChildFormID(string yIDString)
		{
			foreach (Control cntrl in Controls)
			{
				if (cntrl is TabbedMDITabButton && cntrl.Tag is FlowLayoutItem)
				{
					if ((cntrl.Tag as FlowLayoutItem).ID == yIDString)
					{
						return (cntrl as TabbedMDITabButton);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Erstellt eine TabbedMDITabButton und fügt sie zum Controls der FlowLayout hinzu.
		/// </summary>
		/// <param name="yItem"></param>
		/// <returns></returns>
		private TabbedMDITabButton CreateAndAddButton(FlowLayoutItem yItem)
		{
			TabbedMDITabButton btn = new TabbedMDITabButton();
			{
				btn.Font = this.Font;
				btn.Text = StringHelpers.Left3Dots(" " + yItem.Name, 30);
				btn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

				btn.UseVisualStyleBackColor = true;

				btn.FlatStyle = FlatStyle.Standard;

				btn.InActiveItemForeColor = this.InActiveItemForeColor;
				btn.InActiveItemBackColor = this.InActiveItemBackColor;
				btn.MouseDownItemBackColor = this.MouseDownItemBackColor;
				btn.MouseOverItemBackColor = this.MouseOverItemBackColor;	
			}

			if (yItem.ToolTipText != "")
			{
				_tooltip.SetToolTip(btn, yItem.ToolTipText);
			}
			else
			{
				// An empty tooltip text falls back to a fixed sentence that contains the item
				// name.
				_tooltip.SetToolTip(btn, string.Format("Hier klicken um {0} zu auszuwählen", yItem.Name));
			}

			
			if(yItem.Image != null)
			{
				btn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
				btn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;

				btn.Image = yItem.Image;
			}
			else if(yItem.ImageKeyName != "")
			{
				btn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
				btn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;							

				btn.Image = ImageListStatifier.GetEnsuredImage(yItem.ImageKeyName);
			}

			System.Drawing.Size sz = System.Windows.Forms.TextRenderer.MeasureText(btn.Text, this.Font);

			btn.Width = sz.Width + 22 + 16 /* Breite des großen (ausgewählten) Buttons */ + 6 /* Abstände außenherum */; //- Imagebreite und Text                       

			// Takes the panel height at creation; later height changes are not applied here.
			btn.Height = this.Height;
			btn.Enabled = yItem.Enabled;
			btn.FlatStyle = FlatStyle.Standard;
			btn.Margin = new Padding(1, 3, 1, 0);
			btn.Tag = yItem;

			btn.AllowDrop = true;

			// Every handler hooked here is unhooked by EntlinkeButtonEvents in RemoveItem, so both
			// lists must be kept in step.
			VerlinkeButtonEvents(btn);

			lock (_lockObjectForCachedListOfItems)
			{
				_cachedListOfItems = null;
				Controls.Add(btn);
			}

			return btn;
		}

		private void VerlinkeButtonEvents(TabbedMDITabButton btn)
		{
			btn.Click += new EventHandler(btn_Click);
			btn.CloseClicked += new MouseEventHandler(btn_CloseClicked);
			btn.MouseClick += new MouseEventHandler(btn_MouseClick);
			btn.DoubleClick += new EventHandler(btn_DoubleClick);
			btn.MouseEnter += new EventHandler(btn_MouseEnter);
			btn.MouseLeave += new EventHandler(btn_MouseLeave);
			btn.MouseDown += new MouseEventHandler(btn_MouseDown);
			btn.MouseUp += new MouseEventHandler(btn_MouseUp);
			btn.MouseMove += new MouseEventHandler(btn_MouseMove);
			btn.DragOver += new DragEventHandler(btn_DragOver);
			btn.DragLeave += new EventHandler(btn_DragLeave);
			btn.DragDrop += new DragEventHandler(btn_DragDrop);
		}



		/// <summary>
		/// Removal with new delegate instances works because delegates compare equal when target
		/// and method match.
		/// </summary>
		private void EntlinkeButtonEvents(TabbedMDITabButton btn)
		{
			btn.Click -= new EventHandler(btn_Click);
			btn.CloseClicked -= new MouseEventHandler(btn_CloseClicked);
			btn.MouseClick -= new MouseEventHandler(btn_MouseClick);
			btn.DoubleClick -= new EventHandler(btn_DoubleClick);
			btn.MouseEnter -= new EventHandler(btn_MouseEnter);
			btn.MouseLeave -= new EventHandler(btn_MouseLeave);
			btn.MouseDown -= new MouseEventHandler(btn_MouseDown);
			btn.MouseUp -= new MouseEventHandler(btn_MouseUp);
			btn.MouseMove -= new MouseEventHandler(btn_MouseMove);
			btn.DragOver -= new DragEventHandler(btn_DragOver);
			btn.DragLeave -= new EventHandler(btn_DragLeave);
			btn.DragDrop -= new DragEventHandler(btn_DragDrop);
		}

		/// <summary>
		/// Client position of the last mouse press on a button; reset to Point.Empty on release.
		/// </summary>
		Point _mouseLastPosition = Point.Empty;
		void btn_MouseUp(object sender, MouseEventArgs e)
		{
			_mouseLastPosition = Point.Empty;
		}

		void btn_MouseDown(object sender, MouseEventArgs e)
		{
			_mouseLastPosition = new Point(e.X, e.Y);
		}

		/// <summary>
		/// Starts a drag when the left button is held and the pointer has moved more than 5 pixels
		/// horizontally from the press point. For example, a press at X 10 and a move to X 16 gives
		/// 6. DDStarter records the dragged button so drop targets in any tab group can identify
		/// the source.
		/// </summary>
		void btn_MouseMove(object sender, MouseEventArgs e)
		{
			if (Control.MouseButtons == MouseButtons.Left)
			{
				if (Math.Abs(_mouseLastPosition.X - e.X) > 5) //- weiterer drag, falls Button versehentlich verschoben wurde
				{
					if (e.Button == MouseButtons.Left)
					{
						MDITabController.DDStarter = sender as TabbedMDITabButton;
						DoDragDrop(sender, DragDropEffects.All);
					}
				}
			}
		}

		/// <summary>
		/// Hier die TabButtons in der TabGruppe verschieben
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void btn_DragDrop(object sender, DragEventArgs e)
		{
			if (sender != MDITabController.DDStarter) //- now check whether you deal with your own drag
			{
				if (DragDropExtensions.PELMETRAGetDataPresent(e.Data, typeof(TabbedMDITabButton)))
				{
					TabbedMDITabButton tbMTabButton = sender as TabbedMDITabButton;
					var dropitem = tbMTabButton.Tag as FlowLayoutItem;
					if (dropitem != null)
					{
						// Example: target at child index 2 with the right half marked gives
						// position 3.
						int tabbTabPositionAtPoint = this.Controls.GetChildIndex(tbMTabButton);

						if (_insertDraggedItemAt == TabbedMDITabInsertAt.Right)
						{
							tabbTabPositionAtPoint++;
						}


						var dragitem = (MDITabController.DDStarter.Tag) as FlowLayoutItem;
						var dropitem1 = tbMTabButton.Tag as FlowLayoutItem;

						if (this.Contains(tbMTabButton) && this.Contains(MDITabController.DDStarter))
						{

							((TabbedMDITabButton)(sender)).ShowTabInsertStatus(TabbedMDITabInsertAt.None);

							//- move control in flowlayout
							lock (_lockObjectForCachedListOfItems)
							{
								_cachedListOfItems = null;
								this.Controls.SetChildIndex(MDITabController.DDStarter, tabbTabPositionAtPoint);
								if (!MDITabController.DDStarter.Visible)
								{
									MDITabController.DDStarter.Visible = true;
								}
							}
						}
						else
						{
							//Objektübergreifendes kopieren
							var dragform = MDITabController.GetMDIChildFormByID(dragitem.ID);
							var dropFlowLayout = MDITabController.GetMDITabGroupByChildFormID(dropitem1.ID);
							//Ändert die zugehörigkeit der MDI-Tabgruppe an der der Tab verschoben wurde
							MDITabController.MoveMDIChildFormToMDITabGroupWithPosition(dragform, dropFlowLayout, tabbTabPositionAtPoint);
						}
					}
				}
			}
			MDITabController.DDStarter = null; //- so gibt es den drag globally only once in a time. 
		}

		/// <summary>
		/// Removes the insert marker when the drag leaves a button.
		/// </summary>
		void btn_DragLeave(object sender, EventArgs e)
		{
			_insertDraggedItemAt = TabbedMDITabInsertAt.None;

			TabbedMDITabButton btn = (TabbedMDITabButton)(sender);
			btn.ShowTabInsertStatus(_insertDraggedItemAt);
		}

		/// <summary>
		/// The effect stays None unless tab-button data comes from another button. Then Move is
		/// allowed when permitted, and the left or right half is marked: on a 120-wide button,
		/// client X 50 is the left half. Other data hovering a tab selects that tab instead.
		/// </summary>
		void btn_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.None;
			//- preliminarily grant that TabbedMDITabButton objects can be drag & dropped. 
			//  The determination of the correct effect will later
			//  take place "validating" the drag-and-drop data of the
			//  DragEventArgs object as a valid object
			if (sender != MDITabController.DDStarter)
			{
				if (DragDropExtensions.PELMETRAGetDataPresent(e.Data, typeof(TabbedMDITabButton)))
				{
					e.Data.GetData(typeof(TabbedMDITabButton));

					TabbedMDITabButton tabButton = sender as TabbedMDITabButton;
					e.Effect = e.AllowedEffect & DragDropEffects.Move;
					Point p = tabButton.PointToClient(new Point(e.X, e.Y));

					if (p.X < tabButton.Width / 2)
					{
						_insertDraggedItemAt = TabbedMDITabInsertAt.Left;
					}
					else
					{
						_insertDraggedItemAt = TabbedMDITabInsertAt.Right;
					}

					tabButton.ShowTabInsertStatus(_insertDraggedItemAt);
				}
				else
				{
					//- wird auf den TabButton gefahren den Tab als Aktiv anzeigen (Dies gibt einen Anhaltspunkt wohin der Tab verschoben wird(schon sichtbar?))
					TabbedMDITabButton tabButton = sender as TabbedMDITabButton;
					if ((tabButton != null) && (tabButton.Item != null))
					{
						if (tabButton.Item != this.SelectedItem)
						{
							this.SelectItem(tabButton.Item);
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the hover item whenever the pointer leaves any tab button.
		/// </summary>
		void btn_MouseLeave(object sender, EventArgs e)
		{
			if (sender is TabbedMDITabButton)
			{
				FlowLayoutItem flaitm = GetFlowLayoutItemFromSender(sender);
				_mouseOverItem = null;
			}
		}

		private FlowLayoutItem GetFlowLayoutItemFromSender(object sender)
		{
			if (sender is TabbedMDITabButton)
			{
				return ((TabbedMDITabButton)sender).Tag as FlowLayoutItem;
			}
			return null;
		}

		private void btn_MouseEnter(object sender, EventArgs e)
		{
			FlowLayoutItem flitm = GetFlowLayoutItemFromSender(sender);
			if (sender is TabbedMDITabButton)
			{
				_mouseOverItem = flitm;
			}
		}

		/// <summary>
		/// Ignored while the popup menu is showing. A left close click selects the item, then calls
		/// OnItemClick, then raises FlowLayoutItem_CloseClicked; other buttons only write a debug
		/// line.
		/// </summary>
		private void btn_CloseClicked(object sender, MouseEventArgs e)
		{
			if (!IsPopupMenuShowing)
			{
				if (e.Button == MouseButtons.Left)
				{
					Control ctrl = sender as Control;
					if (ctrl != null)
					{
						if (ctrl.Tag is FlowLayoutItem)
						{
							FlowLayoutItem flaitm = ctrl.Tag as FlowLayoutItem;
							SelectItem(flaitm);
							FlowLayoutItemEventArgs flievarg = new FlowLayoutItemEventArgs(ctrl.Tag as FlowLayoutItem);
							OnItemClick(flievarg);
							OnFlowLayoutItem_CloseClicked(this, flievarg);
						}
					}
				}
				else
				{
					System.Diagnostics.Debug.WriteLine("Warning! CloseClick With:" + e.Button.ToString());
				}
			}
		}

		/// <summary>
		/// Ignored while the popup menu is showing; calls OnItemDoubleClick before raising the
		/// public event.
		/// </summary>
		private void btn_DoubleClick(object sender, EventArgs e)
		{
			if (!IsPopupMenuShowing)
			{
				Control ctrl = sender as Control;
				if (ctrl != null)
				{
					if (ctrl.Tag is FlowLayoutItem)
					{
						FlowLayoutItem flaitm = ctrl.Tag as FlowLayoutItem;
						FlowLayoutItemEventArgs flievarg = new FlowLayoutItemEventArgs(ctrl.Tag as FlowLayoutItem);
						OnItemDoubleClick(flievarg);
						OnFlowLayoutItem_DoubleClicked(this, flievarg);
					}
				}
			}
		}

		/// <summary>
		/// A left click selects the item first, so Selected handlers run before OnItemClick and
		/// FlowLayoutItem_Clicked.
		/// </summary>
		private void btn_MouseClick(object sender, MouseEventArgs e)
		{
			if (!IsPopupMenuShowing)
			{
				if (e.Button == MouseButtons.Left)
				{
					Control ctrl = sender as Control;
					if (ctrl != null)
					{
						if (ctrl.Tag is FlowLayoutItem)
						{ 
							FlowLayoutItem flaitm = ctrl.Tag as FlowLayoutItem;
							SelectItem(flaitm);
							FlowLayoutItemEventArgs flievarg = new FlowLayoutItemEventArgs(ctrl.Tag as FlowLayoutItem);
							OnItemClick(flievarg);
							OnFlowLayoutItem_Clicked(this, flievarg);
						}
					}
				}
				else
				{
					System.Diagnostics.Debug.WriteLine("Warning! CloseClick With:" + e.Button.ToString());
				}
			}
		}

		private void btn_Click(object sender, EventArgs e)
		{
			//Selektieren hier nicht, weil man sonst immer hier rein kommt, wenn man in "selected" programmatisch selektiert
		}

		#endregion

		#region Handlers
		/// <summary>
		/// Empty hooks for subclasses; each runs just before the matching public event.
		/// </summary>
		protected virtual void OnItemDoubleClick(FlowLayoutItemEventArgs e)
		{
		}

		protected virtual void OnItemClick(FlowLayoutItemEventArgs e)
		{
		}

		protected virtual void OnAfterItemSelected(FlowLayoutItemEventArgs e)
		{
		}
		#endregion
		/// <summary>
		/// The base call disposes the child buttons. The ToolTip is released once and set to null,
		/// so a second call skips it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				if (_tooltip != null)
				{
					_tooltip.RemoveAll();
					_tooltip.Dispose();
					_tooltip = null;
				}
			}
		}
		 
		#endregion
	}
}
