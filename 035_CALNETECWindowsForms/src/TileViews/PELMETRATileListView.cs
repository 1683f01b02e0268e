/*
 * Displays a vertical, scrollable stack of tiles of varying height, each tile drawing itself into
 * a strip as wide as the content panel. Adding, inserting and recalculating give every item a
 * TopEffective and BottomEffective in content coordinates. Drawing and hit testing subtract
 * _vScrollOffset from those values, and the scroll bar range is derived from the last item's
 * bottom. The nested content panel turns mouse input into per-item calls, selection changes and
 * control events. Selection is held in a second list with its own lock, and context menus are
 * cached per item type. Several entry points re-invoke themselves on the UI thread before touching
 * controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Drawing;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.TileViews
{
	/// <summary>
	/// Owns the item list, layout positions, scroll state, selection and context menus, and keeps
	/// positions in list order so the visible-range scans can stop early.
	/// </summary>
	public class PELMETRATileListView : PELMETRAUserControl
	{        
		#region EventKeys
		/// <summary>
		/// Each event keeps its handlers in the inherited Events list under a private key object;
		/// the same add, remove, IsHooked and Raise pattern repeats for every event below.
		/// </summary>
		private object _eventKeyPELMETRAAfterDrawTileItem = new object();
		[Category("PELMETRATileView")]
		public event EventHandler PELMETRAAfterDrawTileItem
		{
			add { Events.AddHandler(_eventKeyPELMETRAAfterDrawTileItem, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAAfterDrawTileItem, value); }
		}
		/// <summary>
		/// Lets subclasses skip building event arguments when nobody has subscribed.
		/// </summary>
		protected bool IsHookedPELMETRAAfterDrawTileItem()
		{
			return Events[_eventKeyPELMETRAAfterDrawTileItem] != null;
		}
		/// <summary>
		/// Reads the handler list once, so the null check and the call use the same delegate even
		/// if a handler is removed in between.
		/// </summary>
		private void RaisePELMETRAAfterDrawTileItem(object ySender, EventArgs yArgs)
		{
			EventHandler handler = Events[_eventKeyPELMETRAAfterDrawTileItem] as EventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised by PELMETRADrawContents right after Invalidate, so handlers run before the panel
		/// has actually repainted.
		/// </summary>
		private object _eventKeyPELMETRAAfterDrawContents = new object();
		[Category("PELMETRATileView")]
		public event EventHandler PELMETRAAfterDrawContents
		{
			add { Events.AddHandler(_eventKeyPELMETRAAfterDrawContents, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAAfterDrawContents, value); }
		}
		protected bool IsHookedPELMETRAAfterDrawContents()
		{
			return Events[_eventKeyPELMETRAAfterDrawContents] != null;
		}
		private void RaisePELMETRAAfterDrawContents(object ySender, EventArgs yArgs)
		{
			EventHandler handler = Events[_eventKeyPELMETRAAfterDrawContents] as EventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised by the scroll bar, the mouse wheel, resizing and the scroll methods; the args are
		/// ScrollEventArgs, MouseEventArgs or EventArgs.Empty depending on the source.
		/// </summary>
		private object _eventKeyPELMETRAScrollContent = new object();
		[Category("PELMETRATileView")]
		public event EventHandler PELMETRAScrollContent
		{
			add { Events.AddHandler(_eventKeyPELMETRAScrollContent, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAScrollContent, value); }
		}
		protected bool IsHookedPELMETRAScrollContent()
		{
			return Events[_eventKeyPELMETRAScrollContent] != null;
		}
		private void RaisePELMETRAScrollContent(object ySender, EventArgs yArgs)
		{
			EventHandler handler = Events[_eventKeyPELMETRAScrollContent] as EventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised by single add, bulk add and bulk insert with the items that were passed in.
		/// </summary>
		private object _eventKeyPELMETRATileItemsAdded = new object();
		[Category("PELMETRATileView")]
		public event PELMETRATileViewItemsEventHandler PELMETRATileItemsAdded
		{
			add { Events.AddHandler(_eventKeyPELMETRATileItemsAdded, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRATileItemsAdded, value); }
		}
		protected bool IsHookedPELMETRATileItemsAdded()
		{
			return Events[_eventKeyPELMETRATileItemsAdded] != null;
		}
		private void RaisePELMETRATileItemsAdded(object ySender, PELMETRATileViewItemsEventArgs yArgs)
		{
			PELMETRATileViewItemsEventHandler handler = Events[_eventKeyPELMETRATileItemsAdded] as PELMETRATileViewItemsEventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised by PELMETRABulkRemoveItems with the sequence it was given, including entries that
		/// were not in the list.
		/// </summary>
		private object _eventKeyPELMETRATileItemsRemoved = new object();
		[Category("PELMETRATileView")]
		public event PELMETRATileViewItemsEventHandler PELMETRATileItemsRemoved
		{
			add { Events.AddHandler(_eventKeyPELMETRATileItemsRemoved, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRATileItemsRemoved, value); }
		}
		protected bool IsHookedPELMETRATileItemsRemoved()
		{
			return Events[_eventKeyPELMETRATileItemsRemoved] != null;
		}
		private void RaisePELMETRATileItemsRemoved(object ySender, PELMETRATileViewItemsEventArgs yArgs)
		{
			PELMETRATileViewItemsEventHandler handler = Events[_eventKeyPELMETRATileItemsRemoved] as PELMETRATileViewItemsEventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}


		private object _eventKeyPELMETRATileViewSelectedIndexChanged = new object();
		[Category("PELMETRATileView")]
		public event EventHandler PELMETRATileViewSelectedIndexChanged
		{
			add { Events.AddHandler(_eventKeyPELMETRATileViewSelectedIndexChanged, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRATileViewSelectedIndexChanged, value); }
		}
		protected bool IsHookedPELMETRATileViewSelectedIndexChanged()
		{
			return Events[_eventKeyPELMETRATileViewSelectedIndexChanged] != null;
		}
		private void RaisePELMETRATileViewSelectedIndexChanged(object ySender, EventArgs yArgs)
		{
			EventHandler handler = Events[_eventKeyPELMETRATileViewSelectedIndexChanged] as EventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		/// Carries the items that lost their selection, from PELMETRAUnSelectAllItems and from
		/// PELMETRASelectItem when a new single selection replaces earlier ones.
		/// </summary>
		private object _eventKeyPELMETRATileItemUnSelected = new object();
		[Category("PELMETRATileView")]
		public event PELMETRATileViewItemsEventHandler PELMETRATileItemUnSelected
		{
			add { Events.AddHandler(_eventKeyPELMETRATileItemUnSelected, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRATileItemUnSelected, value); }
		}
		protected bool IsHookedPELMETRATileItemUnSelected()
		{
			return Events[_eventKeyPELMETRATileItemUnSelected] != null;
		}
		private void RaisePELMETRATileItemUnSelected(object ySender, PELMETRATileViewItemsEventArgs yArgs)
		{
			PELMETRATileViewItemsEventHandler handler = Events[_eventKeyPELMETRATileItemUnSelected] as PELMETRATileViewItemsEventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		/// PELMETRASelectItem raises this for the passed item whether ySelected is true or false;
		/// PELMETRASelectAllItems raises it with every item it selected.
		/// </summary>
		private object _eventKeyPELMETRATileItemSelected = new object();
		[Category("PELMETRATileView")]
		public event PELMETRATileViewItemsEventHandler PELMETRATileItemsSelected
		{
			add { Events.AddHandler(_eventKeyPELMETRATileItemSelected, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRATileItemSelected, value); }
		}
		protected bool IsHookedPELMETRATileItemsSelected()
		{
			return Events[_eventKeyPELMETRATileItemSelected] != null;
		}
		private void RaisePELMETRATileItemsSelected(object ySender, PELMETRATileViewItemsEventArgs yArgs)
		{
			PELMETRATileViewItemsEventHandler handler = Events[_eventKeyPELMETRATileItemSelected] as PELMETRATileViewItemsEventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised by the content panel for left and right clicks after selection and the item's own
		/// MouseClick; the sender is the content panel, not this control.
		/// </summary>
		private object _eventKeyPELMETRATileItemClick = new object();
		[Category("PELMETRATileView")]
		public event PELMETRATileViewItemMouseEventHandler PELMETRATileItemClick
		{
			add { Events.AddHandler(_eventKeyPELMETRATileItemClick, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRATileItemClick, value); }
		}
		protected bool IsHookedPELMETRATileItemClick()
		{
			return Events[_eventKeyPELMETRATileItemClick] != null;
		}
		private void RaisePELMETRATileItemClick(object ySender, PELMETRATileViewItemMouseEventArgs yArgs)
		{
			PELMETRATileViewItemMouseEventHandler handler = Events[_eventKeyPELMETRATileItemClick] as PELMETRATileViewItemMouseEventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised for a double click with any button, after the item's MouseDoubleClick.
		/// </summary>
		private object _eventKeyPELMETRATileItemDoubleClick = new object();
		[Category("PELMETRATileView")]
		public event PELMETRATileViewItemMouseEventHandler PELMETRATileItemDoubleClick
		{
			add { Events.AddHandler(_eventKeyPELMETRATileItemDoubleClick, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRATileItemDoubleClick, value); }
		}
		protected bool IsHookedPELMETRATileItemDoubleClick()
		{
			return Events[_eventKeyPELMETRATileItemDoubleClick] != null;
		}
		private void RaisePELMETRATileItemDoubleClick(object ySender, PELMETRATileViewItemMouseEventArgs yArgs)
		{
			PELMETRATileViewItemMouseEventHandler handler = Events[_eventKeyPELMETRATileItemDoubleClick] as PELMETRATileViewItemMouseEventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised on hover over an item after it has been redrawn and notified.
		/// </summary>
		private object _eventKeyPELMETRATileItemHover = new object();
		[Category("PELMETRATileView")]
		public event PELMETRATileViewItemEventHandler PELMETRATileItemHover
		{
			add { Events.AddHandler(_eventKeyPELMETRATileItemHover, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRATileItemHover, value); }
		}
		protected bool IsHookedPELMETRATileItemHover()
		{
			return Events[_eventKeyPELMETRATileItemHover] != null;
		}
		private void RaisePELMETRATileItemHover(object ySender, PELMETRATileViewItemEventArgs yArgs)
		{
			PELMETRATileViewItemEventHandler handler = Events[_eventKeyPELMETRATileItemHover] as PELMETRATileViewItemEventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}
		#endregion

		#region UserOverrides
		/// <summary>
		/// The constructor applies this at run time and ShouldSerializeVTilesPadding compares
		/// against it, so an override changes both the default and what the designer writes out.
		/// </summary>
		protected virtual int GetDefaultVTilesPadding()
		{
			return 0;
		}
		/// <summary>
		/// Used the same way as GetDefaultVTilesPadding, for ContentPadding.
		/// </summary>
		protected virtual Padding GetDefaultContentPadding()
		{
			return Padding.Empty;
		}
		#endregion UserOverrides

		#region Fields
		/// <summary>
		/// Registered only in run mode, so it stays null in the designer; released in Dispose.
		/// </summary>
		private PELMETRAThreadFontCacheConsumer _fontConsumer = null;
		/// <summary>
		/// Keyed by the item's short type name; the first item of a type that offers a menu creates
		/// it, and all later items of that type share it.
		/// </summary>
		private HashtableEx<string, PELMETRAContextMenuStrip> _htxContextMenusByClassName = new HashtableEx<string, PELMETRAContextMenuStrip>();
		/// <summary>
		/// List order is visual order from top to bottom; guarded by lock(_items), though Items
		/// exposes the same list directly.
		/// </summary>
		private List<PELMETRATileListViewItemBase> _items = new List<PELMETRATileListViewItemBase>();
		/// <summary>
		/// Guarded by its own lock; code that holds it may take the _items lock inside, never the
		/// reverse.
		/// </summary>
		private List<PELMETRATileListViewItemBase> _selectedItems = new List<PELMETRATileListViewItemBase>();
		private PELMETRASelectionBehaviour _selectionBehaviour = PELMETRASelectionBehaviour.LeftClick;
		public const bool SET_VALUE_ONLY = true;
		private VScrollBar vScrollBar;
		/// <summary>
		/// The panel that tiles are painted on and that receives mouse input.
		/// </summary>
		private PELMETRATileListView.PELMETRATileViewContentPanel panelContents;
		private Panel panelBase;
		/// <summary>
		/// Mirrors panelBase.Padding, which the ContentPadding setter keeps in sync.
		/// </summary>
		private Padding _contentPadding = Padding.Empty;
		#endregion

		public PELMETRAThreadFontCacheConsumer FontConsumer => _fontConsumer;

		#region Constructor & Co
		/// <summary>
		/// InitializeComponent always runs, but the padding defaults, paint and scroll wiring,
		/// context menu and font registration happen only when CALNETECRunMode.Active is set, so a
		/// designer instance draws no tiles.
		/// </summary>
		public PELMETRATileListView()
		{
			InitializeComponent();

			if (CALNETECRunMode.Active)
			{
				ContentPadding = GetDefaultContentPadding();
				VTilesPadding = GetDefaultVTilesPadding();

				// The panel's mouse handlers all go through TLV, so this back reference must be
				// set before any input arrives.
				this.panelContents.TLV = this;
				this.panelContents.Paint += new PaintEventHandler(panelContents_Paint);
				InitializeScrollBar();
				this.vScrollBar.Scroll += new ScrollEventHandler(vScrollBar_Scroll);

				//visible contextmenu
				PELMETRASetContextMenu(OnPELMETRACreateContextMenu(this, _components));

				// The consumer is disposed together with this control in Dispose.
				_fontConsumer = CALNETEC.Common.Drawing.PELMETRAFontCache.RegisterControlAndDoNotForgetToDispose(this);
			}
		}

        /// <summary>
        /// Builds a right-docked 17 pixel scroll bar and a fill-docked base panel whose Padding
        /// carries ContentPadding around the fill-docked content panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.vScrollBar = new VScrollBar();
            this.panelContents = new PELMETRATileListView.PELMETRATileViewContentPanel();
            this.panelBase = new Panel();
            this.panelBase.SuspendLayout();
            this.SuspendLayout();
            // 
            // vScrollBar
            // 
            this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar.Location = new Point(423, 0);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Size = new Size(17, 305);
            this.vScrollBar.TabIndex = 0;
            // 
            // panelContents
            // 
            this.panelContents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContents.Location = new Point(0, 0);
            this.panelContents.Name = "panelContents";
            this.panelContents.Size = new Size(423, 305);
            this.panelContents.TabIndex = 1;
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.panelContents);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Size = new Size(423, 305);
            this.panelBase.TabIndex = 0;
            // 
            // PELMETRATileView
            // 
            this.Controls.Add(this.panelBase);
            this.Controls.Add(this.vScrollBar);
            this.Name = "PELMETRATileView";
            this.Size = new Size(440, 305);
            this.panelBase.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Releases the font consumer after the base control and nulls it, so a repeated Dispose
        /// call does nothing more for it.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (_fontConsumer != null)
			{
				_fontConsumer.Dispose();
			}
			_fontConsumer = null;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Marshals to the UI thread with yReason as the only argument; yReason is not used
		/// otherwise. Clears items and selection under their separate locks, resets the scroll bar
		/// to zero and repaints, raising no removed or unselected events.
		/// </summary>
		public void PELMETRAClearList(string yReason = "")
		{
			if (InvokeRequired)
			{
				Invoke(new CALNETEC.Common.Delegates.StringTellerDelegate(PELMETRAClearList), new object[] { yReason });
				return;
			}
			lock (_items)
			{
				_items.Clear();
			}
			lock (_selectedItems)
			{
				_selectedItems.Clear();
				_selectedIndex = -1;
			}
			InitializeScrollBar();
			PELMETRADrawContents();
		}

		/// <summary>
		/// Places the item below the current last item, then updates the scroll range, repaints and
		/// raises PELMETRATileItemsAdded; returns the same item. There is no thread check here, so
		/// callers must be on the UI thread.
		/// </summary>
		public PELMETRATileListViewItemBase PELMETRAAddTileViewItem(PELMETRATileListViewItemBase yItem)
		{
			lock (_items)
			{
				// GetSizeEffective measures with a Graphics, so a temporary one is made for the
				// panel and disposed after use.
				using (var g = panelContents.CreateGraphics())
				{
					CalcBoundsEffectiveAndAdd(yItem, g);
				}
			}

			UpdateScrollBar();
			PELMETRADrawContents();
			RaisePELMETRATileItemsAdded(this, new PELMETRATileViewItemsEventArgs(new PELMETRATileListViewItemBase[] { yItem }));
			return yItem;
		}
		/// <summary>
		/// Appends each item in sequence order below the last one, then updates the range, repaints
		/// and raises a single added event for the whole sequence.
		/// </summary>
		public void PELMETRABulkAddItems(IEnumerable<PELMETRATileListViewItemBase> yItems)
		{
			lock (_items)
			{
				using (var g = panelContents.CreateGraphics())
				{
					CalcBoundsEffectiveAndBulkAdd(yItems, g);
				}
			}

			UpdateScrollBar();
			PELMETRADrawContents();
			RaisePELMETRATileItemsAdded(this, new PELMETRATileViewItemsEventArgs(yItems));
		}
		/// <summary>
		/// Each item is inserted at index 0, so the sequence ends up reversed: for input A, B the
		/// list starts B, A followed by the old items.
		/// </summary>
		public void PELMETRABulkInsertItems(IEnumerable<PELMETRATileListViewItemBase> yItems)
		{
			int vScrollAdd;
			bool wasEmpty;
			lock (_items)
			{
				// Captured before inserting; if the list was empty there is no earlier view to
				// keep, so the offset goes to zero.
				wasEmpty = ItemsCount == 0;
				using (var g = panelContents.CreateGraphics())
				{
					vScrollAdd = CalcBoundsEffectiveAndBulkInsert(yItems, g);
				}
			}

			UpdateScrollBar();
			// Inserting at the top pushes the existing content down by the added height. Adding
			// that shift to the old offset keeps the previously visible items in place.
			// Example: with offset 100 and a shift of 300, the offset becomes 400.
			_vScrollOffset = Math.Max(Math.Min(wasEmpty ? 0 : _vScrollOffset + vScrollAdd, vScrollBar.Maximum), vScrollBar.Minimum);
			// Keeps the bar in step with the adjusted offset before the repaint reads it.
			vScrollBar.Value = _vScrollOffset;
			PELMETRADrawContents();
			RaisePELMETRATileItemsAdded(this, new PELMETRATileViewItemsEventArgs(yItems));
		}
		/// <summary>
		/// Marshals to the UI thread, removes each item with List.Remove (first matching entry;
		/// absent items are ignored), then lays out all remaining items again.
		/// </summary>
		public void PELMETRABulkRemoveItems(IEnumerable<PELMETRATileListViewItemBase> yItems)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<IEnumerable<PELMETRATileListViewItemBase>>(PELMETRABulkRemoveItems), new object[] { yItems });
				return;
			}
			lock (_items)
			{
				foreach (var item in yItems)
				{
					_items.Remove(item);
				}
				// The recalculation also resets the scroll bar and offset to zero, so removing
				// items scrolls back to the top.
				ReCalcBoundsEffectiveAllItems();
			}
			lock (_selectedItems)
			{
				foreach (var item in yItems)
				{
					_selectedItems.Remove(item);
				}
				// The index follows the first remaining selected item, or -1 when nothing is left
				// selected.
				_selectedIndex = _selectedItems.Count > 0 ? PELMETRAGetItemIndex(_selectedItems[0]) : -1;
			}

			UpdateScrollBar();
			PELMETRADrawContents();
			RaisePELMETRATileItemsRemoved(this, new PELMETRATileViewItemsEventArgs(yItems));
		}
		/// <summary>
		/// Resolves the IDs against the current list and removes the matching items.
		/// </summary>
		public void PELMETRABulkRemoveItems(IEnumerable<Guid> yItemIDs)
		{
			PELMETRABulkRemoveItems(PELMETRAGetItemsByID(yItemIDs));
		}
		/// <summary>
		/// Result order follows the item list, not the ID order; unknown IDs are skipped. Each item
		/// is checked against the whole ID list, so cost grows with items times IDs.
		/// </summary>
		public PELMETRATileListViewItemBase[] PELMETRAGetItemsByID(IEnumerable<Guid> yItemIDs)
		{
			List<Guid> tempIDs = new List<Guid>(yItemIDs);
			List<PELMETRATileListViewItemBase> result = new List<PELMETRATileListViewItemBase>();

			lock (_items)
			{
				foreach (var item in _items)
				{
					if (tempIDs.Contains(item.ID))
					{
						result.Add(item);
					}
				}
			}
			return result.ToArray();
		}
		/// <summary>
		/// Matches by reference, so an equal but different instance gives -1.
		/// </summary>
		public int PELMETRAGetItemIndex(PELMETRATileListViewItemBase yItem)
		{
			lock (_items)
			{
				for (int i = 0; i < _items.Count; i++)
				{
					if (ReferenceEquals(_items[i], yItem))
					{
						return i;
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// False delegates to unselect-all. With MultiSelect off, a true call changes nothing and
		/// raises nothing.
		/// </summary>
		public void PELMETRASelectAllItems(bool ySelected = true)
		{
			if (!ySelected)
			{
				PELMETRAUnSelectAllItems();
				return;
			}

			if (MultiSelect)
			{
				List<PELMETRATileListViewItemBase> selectedItems = new List<PELMETRATileListViewItemBase>();
				lock (_selectedItems)
				{
					// The old selection is cleared without SetSelected(false), because every
					// selectable item is marked selected again below.
					_selectedItems.Clear();
					_selectedIndex = -1;
					int count = 0;
					foreach (var item in PELMETRAGetItems())
					{
						if (item.CanSelect())
						{
							item.SetSelected(true, true);
							_selectedItems.Add(item);
							// Ends as the index of the last selectable item; with items 0 to 4
							// where only 1 and 3 are selectable, it becomes 3.
							_selectedIndex = count;
							selectedItems.Add(item);
						}
						count++;
					}
				}
				PELMETRADrawContents();
				if (selectedItems.Count > 0)
				{
					RaisePELMETRATileItemsSelected(this, new PELMETRATileViewItemsEventArgs(selectedItems));
				}
			}
		}
		/// <summary>
		/// Snapshots and clears the selection, deselects the items that report CanSelect, repaints
		/// and raises one unselected event listing every previously selected item.
		/// </summary>
		public void PELMETRAUnSelectAllItems()
		{
			List<PELMETRATileListViewItemBase> unselectedItems = new List<PELMETRATileListViewItemBase>();
			lock (_selectedItems)
			{
				unselectedItems.AddRange(_selectedItems.ToArray());
				_selectedItems.Clear();
				_selectedIndex = -1;

				foreach (var item in unselectedItems)
				{
					if (item.CanSelect())
					{
						item.SetSelected(false, true);
					}
				}
			}

			PELMETRADrawContents();
			if (unselectedItems.Count > 0)
			{
				RaisePELMETRATileItemUnSelected(this, new PELMETRATileViewItemsEventArgs(unselectedItems));
			}
		}
		/// <summary>
		/// With MultiSelect on and Ctrl held, the item is added to the current selection; otherwise
		/// the earlier selection is deselected first. _selectedIndex then points at the newly
		/// selected item. Passing false removes just this item.
		/// </summary>
		public void PELMETRASelectItem(PELMETRATileListViewItemBase yItem, bool ySelected = true)
		{
			PELMETRATileListViewItemBase[] changedSelections = new PELMETRATileListViewItemBase[0];
			lock (_selectedItems)
			{
				if (ySelected)
				{
					if (!MultiSelect || !Control.ModifierKeys.HasFlag(Keys.Control))
					{
						// Kept so the unselected event below can report the items replaced by this
						// selection, which may include yItem itself.
						changedSelections = _selectedItems.ToArray();
						foreach (var changedItem in changedSelections)
						{
							changedItem.SetSelected(false, true);
						}
						_selectedItems.Clear();
						_selectedIndex = -1;
					}
					if (yItem.CanSelect())
					{
						yItem.SetSelected(true, true);
						_selectedItems.Add(yItem);
						// PELMETRAGetItemIndex takes the _items lock while _selectedItems is locked.
						// Other code paths must not take these locks in the reverse order.
						_selectedIndex = PELMETRAGetItemIndex(yItem);
					}
				}
				else
				{
					// Deselects even when the item was not in the selection list; the index then
					// moves to the first remaining selected item.
					yItem.SetSelected(false, true);
					_selectedItems.Remove(yItem);
					_selectedIndex = _selectedItems.Count > 0 ? PELMETRAGetItemIndex(_selectedItems[0]) : -1;
				}
			}
			PELMETRADrawContents();
			if (changedSelections.Length > 0)
			{
				RaisePELMETRATileItemUnSelected(this, new PELMETRATileViewItemsEventArgs(changedSelections));
			}
			RaisePELMETRATileItemsSelected(this, new PELMETRATileViewItemsEventArgs(new PELMETRATileListViewItemBase[] { yItem }));
		}

		/// <summary>
		/// Hit-tests the current cursor position rather than a position from an event.
		/// </summary>
		public PELMETRATileListViewItemBase PELMETRAGetItemMouseOver()
		{
			return PELMETRAGetItemAtPosition(Control.MousePosition);
		}
		/// <summary>
		/// Converts screen to content panel coordinates and tests only visible items against their
		/// ClipRectangle; the first match in list order wins, and null means empty space.
		/// </summary>
		public PELMETRATileListViewItemBase PELMETRAGetItemAtPosition(Point yScreenPoint)
		{
			Point localPoint = this.panelContents.PointToClient(yScreenPoint);
			foreach (var item in PELMETRAGetTileItemsVisible())
			{
				if (item.ClipRectangle.Contains(localPoint))
				{
					return item;
				}
			}
			return null;
		}
		/// <summary>
		/// Returns a copy taken under the lock, so callers can enumerate it while the list changes.
		/// </summary>
		public PELMETRATileListViewItemBase[] PELMETRAGetItems()
		{
			lock (_items)
			{
				return _items.ToArray();
			}
		}
		/// <summary>
		/// Keeps only the items of type T, in list order.
		/// </summary>
		public T[] PELMETRAGetItems<T>()
		{
			var result = new List<T>();
			foreach (object item in PELMETRAGetItems())
			{
				if (item is T)
				{
					result.Add((T)item);
				}
			}
			return result.ToArray();
		}
		public PELMETRATileListViewItemBase[] PELMETRAGetSelectedItems()
		{
			lock (_selectedItems)
			{
				return _selectedItems.ToArray();
			}
		}
		public T[] PELMETRAGetSelectedItems<T>()
		{
			var result = new List<T>();
			foreach (object item in PELMETRAGetSelectedItems())
			{
				if (item is T)
				{
					result.Add((T)item);
				}
			}
			return result.ToArray();
		}
		/// <summary>
		/// IDs of the current selection, in selection order.
		/// </summary>
		public Guid[] PELMETRAGetSelectedItemIDs()
		{
			var result = new List<Guid>();
			foreach (var item in PELMETRAGetSelectedItems())
			{
				result.Add(item.ID);
			}
			return result.ToArray();
		}
		/// <summary>
		/// Returns the items from the first to the last visible index inclusive, or an empty array
		/// when nothing overlaps the viewport.
		/// </summary>
		public PELMETRATileListViewItemBase[] PELMETRAGetTileItemsVisible()
		{
			var result = new List<PELMETRATileListViewItemBase>();
			if (this.panelContents != null)
			{
				int a = FirstVisibeItemIndex();
				int b = LastVisibleItemIndex();
				if (a >= 0 && a <= b)
				{
					for (int i = a; i <= b; i++)
					{
						result.Add(_items[i]);
					}
				}
			}
			return result.ToArray();
		}
		public T[] PELMETRAGetTileItemsVisible<T>()
		{
			var result = new List<T>();
			if (this.panelContents != null)
			{
				int a = FirstVisibeItemIndex();
				int b = LastVisibleItemIndex();
				if (a >= 0 && a <= b)
				{
					for (int i = a; i <= b; i++)
					{
						object curItem = _items[i];
						if (curItem is T)
						{
							result.Add((T)curItem);
						}
					}
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Maximum includes one extra LargeChange, so the view ends below the last item: with last
		/// bottom 1000 and panel height 300, Maximum is 730 and the view shows 730 to 1030.
		/// </summary>
		public void PELMETRAScrollToBottom()
		{
			_vScrollOffset = vScrollBar.Maximum;
			this.vScrollBar.Value = Math.Max(Math.Min(_vScrollOffset, vScrollBar.Maximum), vScrollBar.Minimum);
			PELMETRADrawContents();
			RaisePELMETRAScrollContent(this, EventArgs.Empty);
		}
		public void PELMETRAScrollToTop()
		{
			_vScrollOffset = 0;
			this.vScrollBar.Value = Math.Max(Math.Min(_vScrollOffset, vScrollBar.Maximum), vScrollBar.Minimum);
			PELMETRADrawContents();
			RaisePELMETRAScrollContent(this, EventArgs.Empty);
		}
		/// <summary>
		/// yScrollOffset must lie between vScrollBar.Minimum and Maximum; the scroll bar's Value
		/// setter throws otherwise.
		/// </summary>
		public void PELMETRAScrollTo(int yScrollOffset, bool yRaiseEvent = true)
		{
			_vScrollOffset = yScrollOffset;
			this.vScrollBar.Value = yScrollOffset;
			PELMETRADrawContents();
			if (yRaiseEvent)
			{
				RaisePELMETRAScrollContent(this, EventArgs.Empty);
			}
		}
		#endregion Public Methods

		#region Overrides
		/// <summary>
		/// A width change can change tile heights, so all positions are recomputed; the top visible
		/// item is remembered first and the offset is put back on it afterwards.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			IE2KTileListViewItem oldTopItem = FirstVisibleItem;
			ReCalcBoundsEffectiveAllItems();
			UpdateScrollBar();
			if (oldTopItem != null)
			{
				// Restores how far the old top item was cut off above the panel: a clip top of -40
				// with a new TopEffective of 500 gives an offset of 540.
				int add = oldTopItem.ClipRectangle.Top < 0 ? Math.Abs(oldTopItem.ClipRectangle.Top) : 0;
				_vScrollOffset = Math.Max(Math.Min(oldTopItem.TopEffective + add, vScrollBar.Maximum), vScrollBar.Minimum);
				vScrollBar.Value = _vScrollOffset;
			}
			PELMETRADrawContents();
			RaisePELMETRAScrollContent(this, EventArgs.Empty);
		}
		/// <summary>
		/// Only the sign of Delta is used; each wheel event moves one LargeChange, clamped to the
		/// range. With LargeChange 30, value 100 scrolled down becomes 130.
		/// </summary>
		protected void OnContentMouseWheel(MouseEventArgs e)
		{
			if (e.Delta < 0)
			{
				if (vScrollBar.Maximum > vScrollBar.Value + vScrollBar.LargeChange)
					vScrollBar.Value += vScrollBar.LargeChange;
				else
					vScrollBar.Value = vScrollBar.Maximum;
			}
			else
			{
				if (vScrollBar.Minimum < vScrollBar.Value - vScrollBar.LargeChange)
					vScrollBar.Value -= vScrollBar.LargeChange;
				else
					vScrollBar.Value = vScrollBar.Minimum;
			}
			_vScrollOffset = vScrollBar.Value;
			PELMETRADrawContents();
			RaisePELMETRAScrollContent(this, e);
		}
		#endregion

		#region privates
		/// <summary>
		/// Copies the bar's value into the offset that drawing and hit testing use.
		/// </summary>
		private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			_vScrollOffset = vScrollBar.Value;
			PELMETRADrawContents();
			RaisePELMETRAScrollContent(this, e);
		}

		/// <summary>
		/// Lets PELMETRADrawTileItem re-invoke itself on the UI thread.
		/// </summary>
		private delegate void PELMETRATileListViewItemDelegate(PELMETRATileListViewItemBase yitem);
		/// <summary>
		/// Repaints one item immediately on a fresh panel Graphics, outside the Paint cycle, and
		/// raises PELMETRAAfterDrawTileItem. A disposed control or a null item draws nothing.
		/// </summary>
		public void PELMETRADrawTileItem(PELMETRATileListViewItemBase yitem)
		{
			if (this.Disposing || this.IsDisposed)
			{
				return;
			}
			if (InvokeRequired)
			{
				Invoke(new PELMETRATileListViewItemDelegate(PELMETRADrawTileItem), new object[] { yitem });
				return;
			}
			if (yitem != null)
			{
				Point mouseScreenPos = this.panelContents.PointToClient(Control.MousePosition);
				bool mouseOver = yitem.ClipRectangle.Contains(mouseScreenPos);
				bool mouseLeftDown = (Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left;
				bool mouseRightDown = (Control.MouseButtons & MouseButtons.Right) == MouseButtons.Right;

				using (Graphics g = this.panelContents.CreateGraphics())
				{
					var iItem = yitem.IItem;
					// Converts content coordinates to panel coordinates: TopEffective 250 with
					// offset 200 draws at y 50, as wide as the panel.
					int top = iItem.TopEffective - _vScrollOffset;
					int itemHeight = iItem.GetSizeEffective(panelContents.ClientSize, g).Height;
					Rectangle bounds = new Rectangle(0, top, this.panelContents.Width, itemHeight);
					yitem.DrawContents(g, bounds);
				}

				RaisePELMETRAAfterDrawTileItem(this, EventArgs.Empty);

			}
		}

		/// <summary>
		/// Only invalidates the panel; the actual drawing happens later in panelContents_Paint.
		/// Does nothing once the control is disposing.
		/// </summary>
		public void PELMETRADrawContents()
		{
			if (this.Disposing || this.IsDisposed)
			{
				return;
			}
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(PELMETRADrawContents));
				return;
			}
			if (panelContents != null)
			{
				this.panelContents.Invalidate();
				RaisePELMETRAAfterDrawContents(this, EventArgs.Empty);
			}
		}
		private void panelContents_Paint(object sender, PaintEventArgs e)
		{
			InternDrawContents(e.Graphics);
		}
		/// <summary>
		/// Fills the whole panel with this control's BackColor, then draws each visible item in
		/// list order, using the same bounds rule as PELMETRADrawTileItem.
		/// </summary>
		private void InternDrawContents(Graphics g)
		{
			int firstVisibleIndex = FirstVisibeItemIndex();
			int lastVisibleIndex = LastVisibleItemIndex();

			PELMETRAGraphics.FillRectangle(g, this.BackColor, panelContents.ClientRectangle);
			if (firstVisibleIndex >= 0 && firstVisibleIndex <= lastVisibleIndex)
			{
				for (int i = firstVisibleIndex; i <= lastVisibleIndex; i++)
				{
					var curItem = _items[i];
					var iItem = curItem.IItem;
					int top = iItem.TopEffective - _vScrollOffset;
					int itemHeight = iItem.GetSizeEffective(panelContents.ClientSize, g).Height;
					Rectangle bounds = new Rectangle(0, top, this.panelContents.Width, itemHeight);
					curItem.DrawContents(g, bounds);
				}
			}
		}
		/// <summary>
		/// Zeros the range, value and offset; LargeChange and SmallChange keep their old values.
		/// </summary>
		private void InitializeScrollBar()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(InitializeScrollBar));
				return;
			}
			this.vScrollBar.Minimum = 0;
			this.vScrollBar.Maximum = 0;
			this.vScrollBar.Value = 0;
			_vScrollOffset = 0;
		}
		/// <summary>
		/// When nothing is listed or the content fits the panel, only Maximum is zeroed. Otherwise,
		/// with last bottom 1000 and height 300, Maximum becomes 700, LargeChange 30, SmallChange
		/// 15, and Maximum is then raised to 730.
		/// </summary>
		public void UpdateScrollBar()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(UpdateScrollBar));
				return;
			}
			if (LastItem == null || LastItem.BottomEffective < panelContents.Height)
			{
				this.vScrollBar.Maximum = 0;
				return;
			}
			vScrollBar.Maximum = LastItem.BottomEffective - panelContents.Height;
			vScrollBar.LargeChange = panelContents.Height / 10;
			vScrollBar.SmallChange = panelContents.Height / 20;
			// A WinForms scroll bar lets the user reach only Maximum - LargeChange + 1, so adding
			// LargeChange lets dragging reach the full 700.
			vScrollBar.Maximum += vScrollBar.LargeChange;
		}
		/// <summary>
		/// Resets the scroll state, then stacks every item from zero. With heights 50 and 80 and
		/// VTilesPadding 4, the items span 0 to 50 and 55 to 135. Callers that want to keep the
		/// view must restore the offset afterwards.
		/// </summary>
		public void ReCalcBoundsEffectiveAllItems()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(ReCalcBoundsEffectiveAllItems));
				return;
			}
			InitializeScrollBar();

			IE2KTileListViewItem prevItem = null;
			using (Graphics gx = panelContents.CreateGraphics())
			{
				foreach (var item in Items.ToArray())
				{
					// Flags each item for resizing before it is measured against the current
					// client size.
					item.ResizeNeeded = true;

					var iItem = item.IItem;

					iItem.TopEffective = prevItem == null ? 0 : prevItem.BottomEffective + 1 + VTilesPadding;
					iItem.BottomEffective = iItem.TopEffective + iItem.GetSizeEffective(panelContents.ClientSize, gx).Height;

					prevItem = iItem;
				}
			}
		}

		/// <summary>
		/// Appends the items one by one in sequence order.
		/// </summary>
		private void CalcBoundsEffectiveAndBulkAdd(IEnumerable<PELMETRATileListViewItemBase> yItems, Graphics yGraphics)
		{
			foreach (var item in yItems)
			{
				CalcBoundsEffectiveAndAdd(item, yGraphics);
			}
		}
		/// <summary>
		/// Inserts each item above the current first one at negative coordinates, then shifts every
		/// item so the first top is zero, and returns that shift.
		/// </summary>
		private int CalcBoundsEffectiveAndBulkInsert(IEnumerable<PELMETRATileListViewItemBase> yItems, Graphics yGraphics)
		{
			int vScrollAdd = 0;
			foreach (var item in yItems)
			{
				CalcBoundsEffectiveAndInsert(item, yGraphics);
			}
			if (ItemsCount > 0)
			{
				PELMETRATileListViewItemBase prevItem = null;
				foreach (var item in Items)
				{
					if (prevItem == null)
					{
						prevItem = item;
						// Example: from a first top of 0 with no padding, inserting heights 100
						// then 200 gives tops -101 and -302, so the shift is 302.
						vScrollAdd = -prevItem.IItem.TopEffective;
					}
					item.IItem.TopEffective += vScrollAdd;
					item.IItem.BottomEffective += vScrollAdd;
				}
			}
			return vScrollAdd;
		}
		/// <summary>
		/// Attaches the item to this view, stacks it just above the current first item (or at zero
		/// in an empty list), inserts it at index 0 and registers its type's context menu.
		/// </summary>
		private void CalcBoundsEffectiveAndInsert(PELMETRATileListViewItemBase yItem, Graphics yGraphics)
		{
			var iItem = yItem.IItem;
			iItem.SetParent(this);

			if (ItemsCount == 0)
			{
				iItem.TopEffective = 0;
				iItem.BottomEffective = iItem.TopEffective + iItem.GetSizeEffective(panelContents.ClientSize, yGraphics).Height;
			}
			else
			{
				iItem.BottomEffective = FirstItemTop - 1 - VTilesPadding;
				iItem.TopEffective = iItem.BottomEffective - iItem.GetSizeEffective(panelContents.ClientSize, yGraphics).Height;
			}

			Items.Insert(0, yItem);
			if (yItem.CanContextMenu())
			{
				// Looked up by the short type name, so two item classes with the same Name share
				// one cached menu.
				var ctx = _htxContextMenusByClassName[yItem.GetType().Name, null];
				if (ctx == null)
				{
					// Created only for the first item of a type that has no cached menu; the menu
					// handlers are attached once, when it is cached.
					ctx = yItem.GetContextMenu(_components);
					if (ctx != null)
					{
						_htxContextMenusByClassName[yItem.GetType().Name] = ctx;
						ctx.PELMETRABeforePopup += ctx_PELMETRABeforePopup;
						ctx.PELMETRAMenuItemClicked += ctx_PELMETRAMenuItemClicked;
					}
				}
			}
		}
		/// <summary>
		/// Attaches the item to this view, stacks it one pixel plus VTilesPadding below the last
		/// item, appends it and registers its type's context menu in the same way as the insert
		/// path.
		/// </summary>
		private void CalcBoundsEffectiveAndAdd(PELMETRATileListViewItemBase yItem, Graphics yGraphics)
		{
			var iItem = yItem.IItem;
			iItem.SetParent(this);

			iItem.TopEffective = ItemsCount == 0 ? 0 : LastItemBottom + 1 + VTilesPadding;
			iItem.BottomEffective = iItem.TopEffective + iItem.GetSizeEffective(panelContents.ClientSize, yGraphics).Height;

			Items.Add(yItem);
			if (yItem.CanContextMenu())
			{
				var ctx = _htxContextMenusByClassName[yItem.GetType().Name, null];
				if (ctx == null)
				{
					ctx = yItem.GetContextMenu(_components);
					if (ctx != null)
					{
						_htxContextMenusByClassName[yItem.GetType().Name] = ctx;
						ctx.PELMETRABeforePopup += ctx_PELMETRABeforePopup;
						ctx.PELMETRAMenuItemClicked += ctx_PELMETRAMenuItemClicked;
					}
				}
			}
		}
		/// <summary>
		/// Null when the list is empty; reads without taking the lock.
		/// </summary>
		protected IE2KTileListViewItem FirstItem
		{
			get
			{
				if (_items.Count > 0)
				{
					return _items[0];
				}
				return null;
			}
		}
		protected IE2KTileListViewItem LastItem
		{
			get
			{
				if (_items.Count > 0)
				{
					return _items[_items.Count - 1];
				}
				return null;
			}
		}
		private int LastItemTop
		{
			get
			{
				if (_items.Count > 0)
				{
					return _items[_items.Count - 1].IItem.TopEffective;
				}
				return 0;
			}
		}
		/// <summary>
		/// Zero when empty, though callers check ItemsCount before relying on it.
		/// </summary>
		private int LastItemBottom
		{
			get
			{
				if (_items.Count > 0)
				{
					return _items[_items.Count - 1].IItem.BottomEffective;
				}
				return 0;
			}
		}

		/// <summary>
		/// Zero when empty; the insert path uses it only when the list has items.
		/// </summary>
		private int FirstItemTop
		{
			get
			{
				if (_items.Count > 0)
				{
					return _items[0].IItem.TopEffective;
				}
				return 0;
			}
		}

		/// <summary>
		/// Shifts the panel rectangle into content coordinates and tests only the item's top and
		/// bottom edges. With offset 100 and height 300 the window is 100 to 399, so a 50 to 120
		/// item counts but a 0 to 500 item does not.
		/// </summary>
		public bool IsItemVisible(PELMETRATileListViewItemBase yItem)
		{
			Rectangle clientArea = panelContents.ClientRectangle;
			clientArea.Offset(0, _vScrollOffset);
			var iItem = yItem.IItem;
			return clientArea.Contains(new Point(0, iItem.TopEffective)) || clientArea.Contains(new Point(0, iItem.BottomEffective));
		}
		/// <summary>
		/// Returns the first item whose bottom is below the offset; with offset 100 and items 0 to
		/// 50 and 55 to 135, the result is 1. -1 when none qualifies.
		/// </summary>
		public int FirstVisibeItemIndex()
		{
			lock (_items)
			{
				for (int i = 0; i < _items.Count; i++)
				{
					if (_items[i].IItem.BottomEffective > _vScrollOffset)
					{
						return i;
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// Scans from the end for the last item starting above the panel's bottom edge; -1 when
		/// none does.
		/// </summary>
		public int LastVisibleItemIndex()
		{
			lock (_items)
			{
				for (int i = _items.Count - 1; i >= 0; i--)
				{
					if (_items[i].IItem.TopEffective < _vScrollOffset + panelContents.Height)
					{
						return i;
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// Looks the index up again outside the lock, so a concurrent change could move it.
		/// </summary>
		public PELMETRATileListViewItemBase FirstVisibleItem
		{
			get
			{
				var i = FirstVisibeItemIndex();
				if (i >= 0)
				{
					return _items[i];
				}
				return null;
			}
		}
		public PELMETRATileListViewItemBase LastVisibleItem
		{
			get
			{
				var i = LastVisibleItemIndex();
				if (i >= 0)
				{
					return _items[i];
				}
				return null;
			}
		}
		#endregion

		#region Class PELMETRATileViewContentPanel
		/// <summary>
		/// Hit-tests the cursor against the view's items, applies each item's selection behaviour
		/// and forwards mouse input to the item and to the owning view's events.
		/// </summary>
		public class PELMETRATileViewContentPanel : Panel
		{
			public PELMETRATileViewContentPanel()
			{
			}
			/// <summary>
			/// Drops the view and item references before the base disposal.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				_parentTileView = null;
				_lastMouseOverItem = null;
				base.Dispose(disposing);
			}
			/// <summary>
			/// The item last drawn as hot-tracked, so it can be redrawn when the cursor moves off
			/// it.
			/// </summary>
			private PELMETRATileListViewItemBase _lastMouseOverItem = null;
			private PELMETRATileListView _parentTileView = null;
			internal PELMETRATileListView TLV
			{
				get { return _parentTileView; }
				set { _parentTileView = value; }
			}

			internal PELMETRATileListViewItemBase LastMouseOverItem
			{
				get
				{
					return _lastMouseOverItem;
				}
				set
				{
					_lastMouseOverItem = value;
				}
			}

			/// <summary>
			/// Hits are taken from the live cursor, not e.Location. A left click toggles selection
			/// by the item's selection region, a right click always selects, and a click on empty
			/// space unselects everything.
			/// </summary>
			protected override void OnMouseClick(MouseEventArgs e)
			{
				base.OnMouseClick(e);
				var item = TLV.PELMETRAGetItemMouseOver();
				if (item != null)
				{
					if (e.Button == MouseButtons.Left)
					{
						if (item.CanSelect() && item.MatchSelectionBehaviour(PELMETRASelectionBehaviour.LeftClick))
						{
							var select = item.MatchSelectionRegion(e.Location);
							TLV.PELMETRASelectItem(item, select);
							TLV.PELMETRADrawTileItem(item);
						}
						item.MouseClick(e);
						TLV.RaisePELMETRATileItemClick(this, new PELMETRATileViewItemMouseEventArgs(e, item));
					}
					else if (e.Button == MouseButtons.Right)
					{
						if (item.CanSelect() && item.MatchSelectionBehaviour(PELMETRASelectionBehaviour.RightClick))
						{
							var _ = item.MatchSelectionRegion(e.Location);
							TLV.PELMETRASelectItem(item, true);
							TLV.PELMETRADrawTileItem(item);
						}
						item.MouseClick(e);
						TLV.RaisePELMETRATileItemClick(this, new PELMETRATileViewItemMouseEventArgs(e, item));
					}
				}
				else
				{
					TLV.PELMETRASelectAllItems(false);
				}
			}
			/// <summary>
			/// Only a left double click can select; the item and the event see every button.
			/// </summary>
			protected override void OnMouseDoubleClick(MouseEventArgs e)
			{
				base.OnMouseDoubleClick(e);
				var item = TLV.PELMETRAGetItemMouseOver();
				if (item != null)
				{
					if (e.Button == MouseButtons.Left && item.CanSelect() && item.MatchSelectionBehaviour(PELMETRASelectionBehaviour.LeftDoubleClick))
					{
						item.MatchSelectionRegion(e.Location);
						TLV.PELMETRASelectItem(item, true);
						TLV.PELMETRADrawTileItem(item);
					}
					item.MouseDoubleClick(e);
					TLV.RaisePELMETRATileItemDoubleClick(this, new PELMETRATileViewItemMouseEventArgs(e, item));
				}
			}
			/// <summary>
			/// The region test uses the live cursor in panel coordinates; the item is redrawn
			/// whether or not it was selected.
			/// </summary>
			protected override void OnMouseHover(EventArgs e)
			{
				base.OnMouseHover(e);
				var item = TLV.PELMETRAGetItemMouseOver();
				if (item != null)
				{
					if (item.CanSelect() && item.MatchSelectionBehaviour(PELMETRASelectionBehaviour.Hover) && item.MatchSelectionRegion(PointToClient(Control.MousePosition)))
					{
						TLV.PELMETRASelectItem(item, true);
					}

					TLV.PELMETRADrawTileItem(item);
					item.MouseHover(e);
					TLV.RaisePELMETRATileItemHover(this, new PELMETRATileViewItemEventArgs(item));
				}
			}
			/// <summary>
			/// Redraws the item under the cursor so a pressed look can show, then forwards the
			/// event.
			/// </summary>
			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);
				var item = TLV.PELMETRAGetItemMouseOver();
				if (item != null)
				{
					TLV.PELMETRADrawTileItem(item);
					item.MouseDown(e);
				}
			}
			/// <summary>
			/// Redraws on release for the same reason as OnMouseDown.
			/// </summary>
			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);
				var item = TLV.PELMETRAGetItemMouseOver();
				if (item != null)
				{
					TLV.PELMETRADrawTileItem(item);
					item.MouseUp(e);
				}
			}

			protected override void OnMouseEnter(EventArgs e)
			{
				base.OnMouseEnter(e);
			}

			/// <summary>
			/// With hot tracking, redraws the last hovered item once the cursor leaves the panel.
			/// </summary>
			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave(e);
				if (TLV.HotTracking && _lastMouseOverItem != null)
				{
					TLV.PELMETRADrawTileItem(_lastMouseOverItem);
					_lastMouseOverItem = null;
				}
			}

			/// <summary>
			/// With hot tracking, redraws the previous item when the cursor moves to another item
			/// or to empty space, and redraws the current item on every move. Without it, the move
			/// is only forwarded.
			/// </summary>
			protected override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);
				if (TLV.HotTracking)
				{
					var item = TLV.PELMETRAGetItemMouseOver();
					if (_lastMouseOverItem != null)
					{
						if (!ReferenceEquals(_lastMouseOverItem, item))
						{
							TLV.PELMETRADrawTileItem(_lastMouseOverItem);
							_lastMouseOverItem = null;
						}
					}
					if (item != null)
					{
						TLV.PELMETRADrawTileItem(item);
						_lastMouseOverItem = item;
						item.MouseMove(e);
					}
				}
				else
				{
					var item = TLV.PELMETRAGetItemMouseOver();
					if (item != null)
					{
						item.MouseMove(e);
					}
				}
			}
			/// <summary>
			/// Scrolling is handled by the view so the offset, repaint and event stay together.
			/// </summary>
			protected override void OnMouseWheel(MouseEventArgs e)
			{
				base.OnMouseWheel(e);
				TLV.OnContentMouseWheel(e);
			}
		}
		#endregion

		#region MyProperties
		/// <summary>
		/// Index in the item list of one selected item, or -1; which item depends on the last
		/// operation (newest, first remaining or last selectable).
		/// </summary>
		protected int _selectedIndex = -1;
		/// <summary>
		/// Content y coordinate shown at the panel's top edge; items are drawn at TopEffective
		/// minus this.
		/// </summary>
		protected int _vScrollOffset = 0;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ItemsCount
		{
			// Read without the lock.
			get => _items.Count;
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedCount
		{
			get => _selectedItems.Count;
		}
		public int SelectedIndex
		{
			get => _selectedIndex;
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int VScrollOffset
		{
			get => _vScrollOffset;
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<PELMETRATileListViewItemBase> Items
		{
			get { return _items; }
		}
		protected PELMETRATileListViewItemBase _lastContextMenuOverItem = null;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRATileListViewItemBase LastMouseOverItem
		{
			get
			{
				return panelContents.LastMouseOverItem;
			}
			set
			{
				panelContents.LastMouseOverItem = value;
			}
		}

		/// <summary>
		/// Set when a menu opens and read when an entry is clicked, so the click reaches the item
		/// under the cursor at open time even after the cursor has moved onto the menu.
		/// </summary>
		internal PELMETRATileListViewItemBase LastContextMenuOverItem
		{
			get
			{
				return _lastContextMenuOverItem;
			}
			set
			{
				_lastContextMenuOverItem = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle ContentRectangle
		{
			get
			{
				return this.panelContents.ClientRectangle;
			}
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRATileViewContentPanel ContentPanel
		{
			get
			{
				return this.panelContents;
			}
		}
		/// <summary>
		/// Uses this control's coordinates, which are offset from the content panel's when
		/// ContentPadding is set.
		/// </summary>
		public Point ContentMousePosition()
		{
			return base.PointToClient(Control.MousePosition);
		}
		public Point ContentPointToClient(Point yScreenPoint)
		{
			if (base.InvokeRequired)
			{
				return (Point)base.Invoke(new PointToPointDelegate(base.PointToClient), new object[] { yScreenPoint });
			}
			else
			{
				return this.panelContents.PointToClient(yScreenPoint);
			}
		}
		/// <summary>
		/// Re-invokes itself on the UI thread, then maps from content panel coordinates.
		/// </summary>
		public Point ContentPointToScreen(Point yLocalPoint)
		{
			if (base.InvokeRequired)
			{
				return (Point)base.Invoke(new PointToPointDelegate(ContentPointToScreen), new object[] { yLocalPoint });
			}
			else
			{
				return this.panelContents.PointToScreen(yLocalPoint);
			}
		}
		private delegate Point PointToPointDelegate(Point p);

		/// <summary>
		/// Read by the content panel's move and leave handlers.
		/// </summary>
		private bool _hotTracking = false;
        ///<summary>
        /// hotTracking
        ///</summary>
        [Category("PELMETRATileView")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public bool HotTracking
		{
			get { return _hotTracking; }
			set { _hotTracking = value; }
		}

		/// <summary>
		/// Checked by PELMETRASelectAllItems and, together with the Ctrl key, by
		/// PELMETRASelectItem.
		/// </summary>
		private bool _multiSelect = false;
        ///<summary>
        /// multiSelect
        ///</summary>
        [Category("PELMETRATileView")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public bool MultiSelect
		{
			get { return _multiSelect; }
			set { _multiSelect = value; }
		}

		///<summary>
		/// SelectionBehaviour
		///</summary>
		[Category("PELMETRATileView")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(PELMETRASelectionBehaviour.LeftClick)]
		[Editor(typeof(UIEditors.PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public PELMETRASelectionBehaviour SelectionBehaviour
		{
			get { return _selectionBehaviour; }
			set { _selectionBehaviour = value; }
		}

		///<summary>
		/// vTilesPadding
		///</summary>
		private int _vTilesPadding = 0;
        /// <summary>
        /// Gap added between tiles when positions are computed; existing positions change only
        /// after ReCalcBoundsEffectiveAllItems.
        /// </summary>
        [Category("PELMETRATileView")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Abstand zwischen den Tiles")]
		public int VTilesPadding
		{
			get { return _vTilesPadding; }
			set { _vTilesPadding = value; }
		}
		/// <summary>
		/// Found by the designer through its name pattern, so only non-default values are
		/// serialized.
		/// </summary>
		private bool ShouldSerializeVTilesPadding()
		{
			return (VTilesPadding != GetDefaultVTilesPadding());
		}
		private void ResetVTilesPadding()
		{
			VTilesPadding = GetDefaultVTilesPadding();
		}

		[Category("PELMETRATileView")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Padding ContentPadding
		{
			get { return _contentPadding; }
			// Also pushed onto panelBase, which shrinks the content panel and with it the layout
			// width.
			set { _contentPadding = value; panelBase.Padding = value; }
		}
		private bool ShouldSerializeContentPadding()
		{
			return (ContentPadding != GetDefaultContentPadding());
		}
		private void ResetContentPadding()
		{
			ContentPadding = GetDefaultContentPadding();
		}

		private PELMETRAContextMenuStrip _contextMenu = null;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAContextMenuStrip PELMETRAContextMenu
		{
			get
			{
				return _contextMenu;
			}
		}
		/// <summary>
		/// Called once from the run-mode constructor; overriding supplies a different control-level
		/// menu.
		/// </summary>
		protected virtual PELMETRAContextMenuStrip OnPELMETRACreateContextMenu(PELMETRATileListView yPELMETRATileView, IContainer yContainer)
		{
			return new PELMETRATileViewContextMenu(yContainer);
		}
		/// <summary>
		/// Setting the same instance does nothing. A replaced menu is unhooked and disposed, so it
		/// must not be reused; null removes the panel's menu.
		/// </summary>
		public void PELMETRASetContextMenu(PELMETRAContextMenuStrip yContextMenu)
		{
			if (ReferenceEquals(_contextMenu, yContextMenu))
				return;
			if (!ReferenceEquals(_contextMenu, yContextMenu) && _contextMenu != null)
			{
				_contextMenu.PELMETRABeforePopup -= contextMenu_PELMETRABeforePopup;
				_contextMenu.PELMETRAMenuItemClicked -= contextMenu_PELMETRAMenuItemClicked;
				_contextMenu.Dispose();
			}
			_contextMenu = yContextMenu;
			panelContents.ContextMenuStrip = _contextMenu;
			if (yContextMenu != null)
			{
				_contextMenu.PELMETRABeforePopup += contextMenu_PELMETRABeforePopup;
				_contextMenu.PELMETRAMenuItemClicked += contextMenu_PELMETRAMenuItemClicked;
			}
		}
		public virtual void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
		{
			E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRATileView.OnPELMETRAMenuItemClicked in {0}.{1}.{2}", Name, e.ContextMenu.Name, e.ClickedItem.Name);
		}
		public virtual void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
		{
			E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRATileView.OnPELMETRABeforePopup in {0}.{1}", Name, e.ContextMenu.Name);
			// Sets this flag on every popup that reaches the base handler.
			e.CallE2KXAbleMenuItems = true;
		}
		public virtual void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
		{
		}
		/// <summary>
		/// If the item under the cursor has a cached type menu, the item may cancel through
		/// CancelEventArgs, otherwise that menu is shown at the cursor; the control-level menu is
		/// cancelled in both cases. Over an item, the tag carries that item.
		/// </summary>
		private void contextMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
		{
			PELMETRATileListViewItemBase overItem = PELMETRAGetItemMouseOver();
			_lastContextMenuOverItem = null;
			if (overItem != null)
			{
				_lastContextMenuOverItem = overItem;
				var htxCtxEx = _htxContextMenusByClassName[overItem.GetType().Name, null];
				if (htxCtxEx != null)
				{
					CancelEventArgs cae = new CancelEventArgs();
					overItem.OnPELMETRABeforePopup(cae);

					if (!cae.Cancel)
					{
						htxCtxEx.Show(Control.MousePosition);
					}
					e.Cancel = true;
				}
				e.Tag = overItem;
			}
			if (!e.Cancel)
			{
				OnPELMETRAContextMenuBeforePopup(e);
			}
		}
		/// <summary>
		/// Tags the click with the item remembered at popup time before calling the overridable
		/// handler.
		/// </summary>
		private void contextMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
		{
			PELMETRATileListViewItemBase overItem = _lastContextMenuOverItem;
			if (overItem != null)
			{
				e.Tag = overItem;
			}
			OnPELMETRAContextMenuItemClicked(e);
		}
		/// <summary>
		/// A type menu is opening: remember the item under the cursor and pass the same args to it,
		/// so the item can change or cancel the popup.
		/// </summary>
		private void ctx_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
		{
			PELMETRATileListViewItemBase overItem = PELMETRAGetItemMouseOver();
			_lastContextMenuOverItem = null;
			if (overItem != null)
			{
				_lastContextMenuOverItem = overItem;
				overItem.OnPELMETRABeforePopup(e);
			}
		}
		/// <summary>
		/// Forwards the click to the item remembered at popup time; without one, nothing happens.
		/// </summary>
		private void ctx_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
		{
			PELMETRATileListViewItemBase overItem = _lastContextMenuOverItem;
			if (overItem != null)
			{
				overItem.OnPELMETRAMenuItemClicked(e.CreateClickEventArgs());
			}
		}

		/// <summary>
		/// Snapshot of the counts, selection index, offset and scroll bar state as name and value
		/// pairs.
		/// </summary>
		public CALNETEC.Common.PELMETRANameValuePair[] GetDebugInfo()
		{
			return new CALNETEC.Common.PELMETRANameValuePairCollection()
			{
				{ "Items:", ItemsCount }
				, { "Selected:", SelectedCount }
				, { "Index:", SelectedIndex }
				, { "VOffset:", VScrollOffset }
				, { "Scrl.Min:", vScrollBar.Minimum }
				, { "Scrl.Max:", vScrollBar.Maximum }
				, { "Scrl.Val:", vScrollBar.Value }
				, { "Scrl.Val:", vScrollBar.Value }
				, { "Scrl.Sma:", vScrollBar.SmallChange }
				, { "Scrl.Lar:", vScrollBar.LargeChange }
			}.InnerList.ToArray();
		}
		/// <summary>
		/// Exposes the scroll bar, whose range is rewritten by UpdateScrollBar and
		/// InitializeScrollBar.
		/// </summary>
		public VScrollBar VScrollBar { get { return vScrollBar; } }

		#endregion MyProperties
	}
}
