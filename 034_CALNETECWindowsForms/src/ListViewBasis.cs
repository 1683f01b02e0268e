/*
 * Gives a ListView one item API for both modes. ListViewBasis keeps a virtual item collection
 * beside the control's own items, and ListViewBasisItemCollection forwards each call to one or the
 * other by reading VirtualMode at the time of the call. The owner builds both wrappers in its
 * constructor and disposes the virtual collection with itself. ItemAdded, ItemInserted,
 * ItemRemoved and ItemsCleared come only from the wrapper's own methods, with the owner as sender;
 * changes made directly on VirtualItems or base.Items raise none of them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// List view whose items live in VirtualItems while VirtualMode is on and in the list view
	/// itself otherwise; Items and SelectedItems work the same way in both modes.
	/// </summary>
	public class ListViewBasis : ListView
	{
		private ListViewBasisVirtualItemCollection _virtualItems;
		private ListViewBasisItemCollection _items;
		private ListViewBasisSelectedItemsCollection _selectedItems;

		public ListViewBasis()
		{
			_virtualItems = new ListViewBasisVirtualItemCollection();
			_virtualItems.ParentListView = this;
			// The wrapper keeps base.Items because the new Items property hides the control's own
			// collection.
			_items = new ListViewBasisItemCollection(this, base.Items);
			_selectedItems = new ListViewBasisSelectedItemsCollection(this);
		}

		/// <summary>
		/// The items shown in virtual mode.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListViewBasisVirtualItemCollection VirtualItems
		{
			get { return _virtualItems; }
		}

		/// <summary>
		/// The items, from VirtualItems in virtual mode.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ListViewBasisItemCollection Items
		{
			get { return _items; }
		}

		/// <summary>
		/// The selected items, by the selected indices in virtual mode.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ListViewBasisSelectedItemsCollection SelectedItems
		{
			get { return _selectedItems; }
		}

		/// <summary>
		/// The selected items of the list view itself (not in virtual mode).
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListView.SelectedListViewItemCollection BaseSelectedItems
		{
			get { return base.SelectedItems; }
		}

		protected override void Dispose(bool disposing)
		{
			// Only the virtual collection is disposed here; the control's own disposal follows in
			// base.Dispose.
			if (disposing && _virtualItems != null)
			{
				_virtualItems.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The items of a ListViewBasis: VirtualItems in virtual mode, the list view's own items
	/// otherwise. Adding, inserting, removing and clearing raise the matching events.
	/// </summary>
	public class ListViewBasisItemCollection : IList
	{
		private ListViewBasis _owner;
		private ListView.ListViewItemCollection _baseItems;
		/// <summary>
		/// Each event has its own key object in this collection's list, so the four handler chains
		/// stay apart.
		/// </summary>
		private object _eventKeyItemAdded = new object();
		private object _eventKeyItemInserted = new object();
		private object _eventKeyItemRemoved = new object();
		private object _eventKeyItemsCleared = new object();
		private EventHandlerList _events = new EventHandlerList();

		internal ListViewBasisItemCollection(ListViewBasis yOwner, ListView.ListViewItemCollection yBaseItems)
		{
			_owner = yOwner;
			_baseItems = yBaseItems;
		}

		private bool InVirtualMode
		{
			// Read on every call, so switching VirtualMode redirects all later calls without
			// copying items between the two stores.
			get { return _owner.VirtualMode; }
		}

		#region Events

		public event ListViewExEventHandler ItemAdded
		{
			add { _events.AddHandler(_eventKeyItemAdded, value); }
			remove { _events.RemoveHandler(_eventKeyItemAdded, value); }
		}

		public event ListViewExEventHandler ItemInserted
		{
			add { _events.AddHandler(_eventKeyItemInserted, value); }
			remove { _events.RemoveHandler(_eventKeyItemInserted, value); }
		}

		public event ListViewExEventHandler ItemRemoved
		{
			add { _events.AddHandler(_eventKeyItemRemoved, value); }
			remove { _events.RemoveHandler(_eventKeyItemRemoved, value); }
		}

		public event ListViewExEventHandler ItemsCleared
		{
			add { _events.AddHandler(_eventKeyItemsCleared, value); }
			remove { _events.RemoveHandler(_eventKeyItemsCleared, value); }
		}

		private void Raise(object yEventKey, ListViewItem yItem)
		{
			// No subscriber leaves the lookup null and nothing is raised.
			ListViewExEventHandler handler = _events[yEventKey] as ListViewExEventHandler;
			if (handler != null)
			{
				handler(_owner, new ListViewExEventArgs(yItem));
			}
		}

		#endregion

		public int Count
		{
			get { return InVirtualMode ? _owner.VirtualItems.Count : _baseItems.Count; }
		}

		public ListViewItem this[int yIndex]
		{
			get { return InVirtualMode ? _owner.VirtualItems[yIndex] : _baseItems[yIndex]; }
			set
			{
				if (InVirtualMode)
				{
					_owner.VirtualItems[yIndex] = value;
				}
				else
				{
					_baseItems[yIndex] = value;
				}
			}
		}

		/// <summary>
		/// The first item with the key (its Name), or null.
		/// </summary>
		public ListViewItem this[string yKey]
		{
			get { return InVirtualMode ? _owner.VirtualItems[yKey] : _baseItems[yKey]; }
		}

		public ListViewItem Add(ListViewItem yItem)
		{
			if (InVirtualMode)
			{
				_owner.VirtualItems.Add(yItem);
			}
			else
			{
				_baseItems.Add(yItem);
			}
			// Raised after the item is stored, so a handler already finds it through IndexOf and
			// Count.
			Raise(_eventKeyItemAdded, yItem);
			return yItem;
		}

		public ListViewItem Add(string yText)
		{
			return Add(new ListViewItem(yText));
		}

		/// <summary>
		/// Each item goes through Add, so ItemAdded fires once per item; a null array throws in the
		/// foreach.
		/// </summary>
		public void AddRange(ListViewItem[] yItems)
		{
			foreach (ListViewItem item in yItems)
			{
				Add(item);
			}
		}

		public ListViewItem Insert(int yIndex, ListViewItem yItem)
		{
			if (InVirtualMode)
			{
				_owner.VirtualItems.Insert(yIndex, yItem);
			}
			else
			{
				_baseItems.Insert(yIndex, yItem);
			}
			Raise(_eventKeyItemInserted, yItem);
			return yItem;
		}

		public void Remove(ListViewItem yItem)
		{
			// An item that is not in the list gives -1 and is ignored without an event.
			int index = IndexOf(yItem);
			if (index >= 0)
			{
				RemoveAt(index);
			}
		}

		public void RemoveAt(int yIndex)
		{
			// Read before removal because afterwards the index points to another item; ItemRemoved
			// receives this one.
			ListViewItem item = this[yIndex];
			if (InVirtualMode)
			{
				_owner.VirtualItems.RemoveAt(yIndex);
			}
			else
			{
				_baseItems.RemoveAt(yIndex);
			}
			Raise(_eventKeyItemRemoved, item);
		}

		public void Clear()
		{
			if (InVirtualMode)
			{
				_owner.VirtualItems.Clear();
			}
			else
			{
				_baseItems.Clear();
			}
			// No single item is involved, so the event args carry null.
			Raise(_eventKeyItemsCleared, null);
		}

		public int IndexOf(ListViewItem yItem)
		{
			return InVirtualMode ? _owner.VirtualItems.IndexOf(yItem) : _baseItems.IndexOf(yItem);
		}

		public bool Contains(ListViewItem yItem)
		{
			return IndexOf(yItem) >= 0;
		}

		public bool ContainsKey(string yKey)
		{
			return InVirtualMode ? _owner.VirtualItems.ContainsKey(yKey) : _baseItems.ContainsKey(yKey);
		}

		public IEnumerator GetEnumerator()
		{
			return InVirtualMode ? _owner.VirtualItems.GetEnumerator() : _baseItems.GetEnumerator();
		}

		/// <summary>
		/// Copies in enumeration order from yIndex on; for example, three items and index 2 fill
		/// slots 2, 3 and 4, and an array that is too small throws from SetValue.
		/// </summary>
		public void CopyTo(Array yArray, int yIndex)
		{
			foreach (ListViewItem item in this)
			{
				yArray.SetValue(item, yIndex++);
			}
		}

		#region IList

		bool IList.IsFixedSize
		{
			get { return false; }
		}

		bool IList.IsReadOnly
		{
			get { return false; }
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			// A value that is not a ListViewItem throws InvalidCastException here.
			set { this[index] = (ListViewItem)value; }
		}

		int IList.Add(object value)
		{
			Add((ListViewItem)value);
			// Returns Count - 1 after the add; for example, 4 items before the add give 4.
			return Count - 1;
		}

		bool IList.Contains(object value)
		{
			// Values that are not ListViewItem, null included, give false instead of a cast error.
			return value is ListViewItem && Contains((ListViewItem)value);
		}

		int IList.IndexOf(object value)
		{
			// Non-item values give -1, the same result as an item that is not in the list.
			return value is ListViewItem ? IndexOf((ListViewItem)value) : -1;
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (ListViewItem)value);
		}

		void IList.Remove(object value)
		{
			// Values of another type are ignored silently.
			if (value is ListViewItem)
			{
				Remove((ListViewItem)value);
			}
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			// The collection itself serves as the lock object; IsSynchronized is false, so callers
			// must lock on it themselves.
			get { return this; }
		}

		#endregion
	}
}
