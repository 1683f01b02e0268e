using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// List view that sorts by column: a click on a column header sorts by that column, ascending
	/// first and toggling on further clicks. The comparison comes from the column's sorter in
	/// Sorters, or from the user-defined sort that OnBeforeSorting returns. Items with equal keys
	/// keep their previous order. Sorting set to None switches sorting off.
	/// </summary>
	public class ListViewEx : ListViewBasis
	{
		private ListViewExSorterCollection _sorters = new ListViewExSorterCollection();
		private Dictionary<int, SortOrder> _columnSortOrders = new Dictionary<int, SortOrder>();
		/// <summary>
		/// Columns in the order they were last sorted by, the latest first.
		/// </summary>
		private List<int> _sortedColumnsOrder = new List<int>();
		private int _sortedColumn = -1;
		private SortOrder _sorting = SortOrder.Ascending;
		private bool _allowSort = true;
		private bool _readOnly;

		private object _eventKeyHandleSort = new object();

		public ListViewEx()
		{
		}

		#region Properties

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListViewExSorterCollection Sorters
		{
			get { return _sorters; }
		}

		/// <summary>
		/// None switches sorting by column off; any other value allows it. The list view's own
		/// sorting by item text is never used.
		/// </summary>
		[DefaultValue(SortOrder.Ascending)]
		public new SortOrder Sorting
		{
			get { return _sorting; }
			set { _sorting = value; }
		}

		/// <summary>
		/// False switches sorting by header clicks off.
		/// </summary>
		[DefaultValue(true)]
		public bool AllowSort
		{
			get { return _allowSort; }
			set { _allowSort = value; }
		}

		/// <summary>
		/// A read-only list refuses label edits and check box changes.
		/// </summary>
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set { _readOnly = value; }
		}

		/// <summary>
		/// The column sorted last, -1 before any sort.
		/// </summary>
		[DefaultValue(-1)]
		public virtual int SortedColumn
		{
			get { return _sortedColumn; }
			set { SetSortedColumn(value); }
		}

		protected void SetSortedColumn(int yColumnIndex)
		{
			_sortedColumn = yColumnIndex;
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised before each sort; a handler may sort the items itself and set Handled.
		/// </summary>
		public event ListViewExSortHandledEventHandler HandleSort
		{
			add { Events.AddHandler(_eventKeyHandleSort, value); }
			remove { Events.RemoveHandler(_eventKeyHandleSort, value); }
		}

		/// <summary>
		/// Called before each sort; a derived list returns its user-defined sort here, or null for
		/// the column's sorter.
		/// </summary>
		protected virtual ListViewExUserDefinedSort OnBeforeSorting(ListViewExSortEventArgs e)
		{
			return e.UserDefinedSort;
		}

		/// <summary>
		/// Called after each sort.
		/// </summary>
		protected virtual void OnAfterSorting(object sender, ListViewExSortEventArgs e)
		{
		}

		#endregion

		#region Sorting

		public SortOrder GetColumnSortOrder(int yColumnIndex)
		{
			SortOrder order;
			return _columnSortOrders.TryGetValue(yColumnIndex, out order) ? order : SortOrder.None;
		}

		/// <summary>
		/// Stores the sort order of a column without sorting; None drops the column from the sort
		/// rank.
		/// </summary>
		public void SetColumnSortOrder(int yColumnIndex, SortOrder ySortOrder)
		{
			_columnSortOrders[yColumnIndex] = ySortOrder;
			_sortedColumnsOrder.Remove(yColumnIndex);
			if (ySortOrder != SortOrder.None)
			{
				_sortedColumnsOrder.Insert(0, yColumnIndex);
			}
		}

		/// <summary>
		/// Rank of the column among the sorted columns, 0 for the latest; -1 when it is not sorted.
		/// </summary>
		public int GetColumnSortOrderOrder(int yColumnIndex)
		{
			return _sortedColumnsOrder.IndexOf(yColumnIndex);
		}

		/// <summary>
		/// Sorts the items by the column in the given order.
		/// </summary>
		public void Sort(int yColumnIndex, SortOrder ySortOrder)
		{
			InternSort(yColumnIndex, ySortOrder, true);
		}

		/// <summary>
		/// A header click sorts by that column: ascending, or descending when it is already sorted
		/// ascending.
		/// </summary>
		protected override void OnColumnClick(ColumnClickEventArgs e)
		{
			base.OnColumnClick(e);
			if (!_allowSort || _sorting == SortOrder.None)
			{
				return;
			}
			SortOrder order = SortOrder.Ascending;
			if (e.Column == _sortedColumn && GetColumnSortOrder(e.Column) == SortOrder.Ascending)
			{
				order = SortOrder.Descending;
			}
			InternSort(e.Column, order, false);
		}

		private void InternSort(int yColumnIndex, SortOrder ySortOrder, bool yAlways)
		{
			Hashtable oldPositions = GetItemPositions();
			ListViewExSortEventArgs args = new ListViewExSortEventArgs(yColumnIndex, ySortOrder, oldPositions);
			ListViewExUserDefinedSort userDefinedSort = OnBeforeSorting(args);
			if (_sorting == SortOrder.None)
			{
				return;
			}

			ListViewExSortHandledEventArgs handledArgs = new ListViewExSortHandledEventArgs(this, yColumnIndex, ySortOrder, yAlways, oldPositions);
			ListViewExSortHandledEventHandler handler = Events[_eventKeyHandleSort] as ListViewExSortHandledEventHandler;
			if (handler != null)
			{
				handler(this, handledArgs);
			}

			if (!handledArgs.Handled)
			{
				IComparer comparer = null;
				if (userDefinedSort != null)
				{
					userDefinedSort.SortOrder = ySortOrder;
					userDefinedSort.SortEventArgs = args;
					comparer = userDefinedSort;
				}
				else
				{
					ListViewExSorter sorter = _sorters.GetSorterForColumn(yColumnIndex);
					if (sorter == null)
					{
						sorter = new ListViewExSorter(yColumnIndex, ListViewExSortType.TextCaseSensitiveSort);
					}
					sorter.SortOrder = ySortOrder;
					if (sorter.SortBase != null)
					{
						sorter.SortBase.HtPositionsBeforeSort = oldPositions;
						comparer = sorter.SortBase;
					}
				}
				if (comparer != null)
				{
					SortItems(comparer);
				}
			}

			SetColumnSortOrderAnListView(yColumnIndex, ySortOrder);
			ShowSortArrow(yColumnIndex, ySortOrder);
			OnAfterSorting(this, args);
		}

		/// <summary>
		/// Makes the column the sorted column with the given order, without sorting.
		/// </summary>
		public void SetColumnSortOrderAnListView(int yColumnIndex, SortOrder ySortOrder)
		{
			SetColumnSortOrder(yColumnIndex, ySortOrder);
			SetSortedColumn(yColumnIndex);
		}

		/// <summary>
		/// Forgets every column's sort order and removes the sort arrows; the items keep their order.
		/// </summary>
		public void ClearSort()
		{
			_columnSortOrders.Clear();
			_sortedColumnsOrder.Clear();
			SetSortedColumn(-1);
			ShowSortArrow(-1, SortOrder.None);
		}

		#region Sort arrow

		private const int LVM_GETHEADER = 0x101F;
		private const int HDM_GETITEMW = 0x120B;
		private const int HDM_SETITEMW = 0x120C;
		private const int HDI_FORMAT = 0x0004;
		private const int HDF_SORTDOWN = 0x0200;
		private const int HDF_SORTUP = 0x0400;

		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		private struct HDITEM
		{
			public int mask;
			public int cxy;
			public IntPtr pszText;
			public IntPtr hbm;
			public int cchTextMax;
			public int fmt;
			public IntPtr lParam;
			public int iImage;
			public int iOrder;
			public uint type;
			public IntPtr pvFilter;
			public uint state;
		}

		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessageW")]
		private static extern IntPtr SendHeaderItemMessage(IntPtr hWnd, int msg, IntPtr wParam, ref HDITEM lParam);

		/// <summary>
		/// Shows the sort arrow of the order in the header of the column and removes it from all
		/// other columns.
		/// </summary>
		public void ShowSortArrow(int yColumnIndex, SortOrder ySortOrder)
		{
			if (!IsHandleCreated || Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				return;
			}
			IntPtr header = APIsUser32.SendMessage(Handle, LVM_GETHEADER, 0, IntPtr.Zero);
			if (header == IntPtr.Zero)
			{
				return;
			}
			for (int i = 0; i < Columns.Count; i++)
			{
				HDITEM item = new HDITEM();
				item.mask = HDI_FORMAT;
				SendHeaderItemMessage(header, HDM_GETITEMW, new IntPtr(i), ref item);
				item.fmt &= ~(HDF_SORTDOWN | HDF_SORTUP);
				if (i == yColumnIndex)
				{
					if (ySortOrder == SortOrder.Ascending)
					{
						item.fmt |= HDF_SORTUP;
					}
					else if (ySortOrder == SortOrder.Descending)
					{
						item.fmt |= HDF_SORTDOWN;
					}
				}
				SendHeaderItemMessage(header, HDM_SETITEMW, new IntPtr(i), ref item);
			}
		}

		#endregion

		private Hashtable GetItemPositions()
		{
			if (VirtualMode)
			{
				return VirtualItems.GetItemIndizes();
			}
			Hashtable positions = new Hashtable();
			int index = 0;
			foreach (ListViewItem item in base.Items)
			{
				positions[item] = index++;
			}
			return positions;
		}

		private void SortItems(IComparer yComparer)
		{
			if (VirtualMode)
			{
				VirtualItems.Sort(yComparer);
				Invalidate();
				return;
			}
			// The items are put back in sorted order; selection and focus stay with their items.
			ListViewItem[] items = new ListViewItem[base.Items.Count];
			base.Items.CopyTo(items, 0);
			Array.Sort(items, yComparer);
			List<ListViewItem> selected = new List<ListViewItem>();
			foreach (ListViewItem item in base.SelectedItems)
			{
				selected.Add(item);
			}
			ListViewItem focused = FocusedItem;
			BeginUpdate();
			try
			{
				base.Items.Clear();
				base.Items.AddRange(items);
				foreach (ListViewItem item in selected)
				{
					item.Selected = true;
				}
				if (focused != null)
				{
					focused.Focused = true;
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		#endregion

		#region Items by ID

		/// <summary>
		/// The first item whose Tag is an IIDTaintedObject with the ID, or null.
		/// </summary>
		public ListViewItem GetItem(Guid yItemID)
		{
			if (VirtualMode)
			{
				return VirtualItems[yItemID];
			}
			foreach (ListViewItem item in base.Items)
			{
				IIDTaintedObject tagged = item.Tag as IIDTaintedObject;
				if (tagged != null && tagged.ID == yItemID)
				{
					return item;
				}
			}
			return null;
		}

		public void SelectItem(params Guid[] yItemIDs)
		{
			SelectItem(false, yItemIDs);
		}

		/// <summary>
		/// Selects the items with the IDs, after clearing the selection if asked to.
		/// </summary>
		public void SelectItem(bool yClearSelection, params Guid[] yItemIDs)
		{
			List<ListViewItem> items = new List<ListViewItem>();
			foreach (Guid id in yItemIDs)
			{
				ListViewItem item = GetItem(id);
				if (item != null)
				{
					items.Add(item);
				}
			}
			if (yClearSelection)
			{
				SelectedItems.Clear();
			}
			SelectItems(items.ToArray());
		}

		public void SelectItems(ListViewItem[] yItems)
		{
			SelectedItems.AddRange(yItems);
		}

		public void EnsureVisible(ListViewItem yItem)
		{
			int index = Items.IndexOf(yItem);
			if (index >= 0)
			{
				EnsureVisible(index);
			}
		}

		#endregion

		#region ReadOnly

		protected override void OnBeforeLabelEdit(LabelEditEventArgs e)
		{
			if (_readOnly)
			{
				e.CancelEdit = true;
			}
			base.OnBeforeLabelEdit(e);
		}

		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			if (_readOnly)
			{
				ice.NewValue = ice.CurrentValue;
			}
			base.OnItemCheck(ice);
		}

		#endregion
	}
}
