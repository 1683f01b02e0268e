using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Tools;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// List view that shows a tree of TreeListViewItems: every item is one row, its children follow
	/// it, indented one step per level.
	/// </summary>
	public class TreeListView : ListView
	{
		private TreeListViewItemCollection _items;
		private FontDisposer _fontDisposer;
		private TreeListViewItemComparer _comparer = new TreeListViewItemComparer();

		public TreeListView()
		{
			_items = new TreeListViewItemCollection(this, null);
			this.View = View.Details;
			this.FullRowSelect = true;
		}

		/// <summary>
		/// The top-level items.
		/// </summary>
		public new TreeListViewItemCollection Items
		{
			get { return _items; }
		}

		/// <summary>
		/// Fonts registered here live as long as the view and are disposed with it.
		/// </summary>
		public FontDisposer FontDisposer
		{
			get
			{
				if (_fontDisposer == null)
				{
					_fontDisposer = new FontDisposer();
				}
				return _fontDisposer;
			}
		}

		/// <summary>
		/// The sort of the items; with SortOrder None the items keep the order they were added in.
		/// </summary>
		public TreeListViewItemComparer Comparer
		{
			get { return _comparer; }
		}

		/// <summary>
		/// Sorts the items of every level by the text of the column.
		/// </summary>
		public void Sort(int yColumn, SortOrder ySortOrder)
		{
			_comparer.Column = yColumn;
			_comparer.SortOrder = ySortOrder;
			_items.SortAll(_comparer);
			RebuildRows();
		}

		/// <summary>
		/// Ends sorting: the items keep their present order, and new items are no longer sorted in.
		/// </summary>
		public void ClearSort()
		{
			_comparer.SortOrder = SortOrder.None;
		}

		/// <summary>
		/// Lays out the rows again from the tree, depth first.
		/// </summary>
		internal void RebuildRows()
		{
			BeginUpdate();
			try
			{
				base.Items.Clear();
				foreach (TreeListViewItem item in _items)
				{
					AddRows(item, 0);
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		private void AddRows(TreeListViewItem yItem, int yLevel)
		{
			yItem.IndentCount = yLevel;
			base.Items.Add(yItem);
			foreach (TreeListViewItem child in yItem.Items)
			{
				AddRows(child, yLevel + 1);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _fontDisposer != null)
			{
				_fontDisposer.Dispose();
				_fontDisposer = null;
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// A row of a TreeListView with its child rows.
	/// </summary>
	public class TreeListViewItem : ListViewItem
	{
		private TreeListViewItemCollection _items;
		private TreeListView _treeListView;

		public TreeListViewItem(string yText, int yImageIndex) : base(yText, yImageIndex)
		{
			_items = new TreeListViewItemCollection(null, this);
		}

		/// <summary>
		/// The child items.
		/// </summary>
		public new TreeListViewItemCollection Items
		{
			get { return _items; }
		}

		/// <summary>
		/// The view the item belongs to; null while it is not (indirectly) added to one.
		/// </summary>
		public TreeListView TreeListView
		{
			get { return _treeListView; }
		}

		internal void SetTreeListView(TreeListView yTreeListView)
		{
			_treeListView = yTreeListView;
			foreach (TreeListViewItem child in _items)
			{
				child.SetTreeListView(yTreeListView);
			}
		}
	}

	/// <summary>
	/// Compares two items of a TreeListView by the text of one column, in the culture's order.
	/// </summary>
	public class TreeListViewItemComparer : IComparer<TreeListViewItem>
	{
		private int _column;
		private SortOrder _sortOrder = SortOrder.None;

		public int Column
		{
			get { return _column; }
			set { _column = value; }
		}

		public SortOrder SortOrder
		{
			get { return _sortOrder; }
			set { _sortOrder = value; }
		}

		public int Compare(TreeListViewItem x, TreeListViewItem y)
		{
			string textX = _column < x.SubItems.Count ? x.SubItems[_column].Text : "";
			string textY = _column < y.SubItems.Count ? y.SubItems[_column].Text : "";
			int result = string.Compare(textX, textY, StringComparison.CurrentCulture);
			return _sortOrder == SortOrder.Descending ? -result : result;
		}
	}

	/// <summary>
	/// The items of a TreeListView or the children of a TreeListViewItem; adding shows the item in
	/// the view at once.
	/// </summary>
	public class TreeListViewItemCollection : IEnumerable
	{
		private List<TreeListViewItem> _list = new List<TreeListViewItem>();
		private TreeListView _ownerView;
		private TreeListViewItem _ownerItem;

		internal TreeListViewItemCollection(TreeListView yOwnerView, TreeListViewItem yOwnerItem)
		{
			_ownerView = yOwnerView;
			_ownerItem = yOwnerItem;
		}

		public void Add(TreeListViewItem yItem)
		{
			InternAdd(yItem, -1);
		}

		public void Insert(int yIndex, TreeListViewItem yItem)
		{
			InternAdd(yItem, yIndex);
		}

		/// <summary>
		/// Inserts the item at yIndex, or appends it for -1 or an index past the end.
		/// </summary>
		public void InternAdd(TreeListViewItem yItem, int yIndex)
		{
			if (yIndex < 0 || yIndex > _list.Count)
			{
				_list.Add(yItem);
			}
			else
			{
				_list.Insert(yIndex, yItem);
			}
			TreeListView view = _ownerView != null ? _ownerView : _ownerItem.TreeListView;
			yItem.SetTreeListView(view);
			if (view != null)
			{
				if (view.Comparer.SortOrder != SortOrder.None)
				{
					StableSort(view.Comparer);
				}
				view.RebuildRows();
			}
		}

		/// <summary>
		/// Sorts so that items with equal text keep their order.
		/// </summary>
		private void StableSort(TreeListViewItemComparer yComparer)
		{
			List<TreeListViewItem> sorted = _list.OrderBy(item => item, yComparer).ToList();
			_list.Clear();
			_list.AddRange(sorted);
		}

		internal void SortAll(TreeListViewItemComparer yComparer)
		{
			if (yComparer.SortOrder != SortOrder.None)
			{
				StableSort(yComparer);
			}
			foreach (TreeListViewItem item in _list)
			{
				item.Items.SortAll(yComparer);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}
}
