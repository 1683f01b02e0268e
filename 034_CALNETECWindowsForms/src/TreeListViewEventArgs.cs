using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// An item of a TreeListView and how the change came about.
	/// </summary>
	public class TreeListViewEventArgs : EventArgs
	{
		private TreeListViewItem _item;
		private TreeListViewAction _action;

		public TreeListViewEventArgs(TreeListViewItem yItem, TreeListViewAction yAction)
		{
			_item = yItem;
			_action = yAction;
		}

		public TreeListViewItem Item
		{
			get { return _item; }
		}

		public TreeListViewAction Action
		{
			get { return _action; }
		}
	}

	/// <summary>
	/// Like TreeListViewEventArgs, but the change can be refused.
	/// </summary>
	public class TreeListViewCancelEventArgs : CancelEventArgs
	{
		private TreeListViewItem _item;
		private TreeListViewAction _action;

		public TreeListViewCancelEventArgs(TreeListViewItem yItem, TreeListViewAction yAction)
		{
			_item = yItem;
			_action = yAction;
		}

		public TreeListViewItem Item
		{
			get { return _item; }
		}

		public TreeListViewAction Action
		{
			get { return _action; }
		}
	}

	/// <summary>
	/// The edited label of a cell of a TreeListView; Cancel keeps the old text.
	/// </summary>
	public class TreeListViewLabelEditEventArgs : CancelEventArgs
	{
		private TreeListViewItem _item;
		private int _columnIndex;
		private string _label;

		public TreeListViewLabelEditEventArgs(TreeListViewItem yItem, int yColumnIndex, string yLabel)
		{
			_item = yItem;
			_columnIndex = yColumnIndex;
			_label = yLabel;
		}

		public TreeListViewItem Item
		{
			get { return _item; }
		}

		public int ColumnIndex
		{
			get { return _columnIndex; }
		}

		public string Label
		{
			get { return _label; }
			set { _label = value; }
		}
	}

	/// <summary>
	/// Sent before a cell of a TreeListView is edited; Cancel keeps it from being edited.
	/// </summary>
	public class TreeListViewBeforeLabelEditEventArgs : TreeListViewLabelEditEventArgs
	{
		public TreeListViewBeforeLabelEditEventArgs(TreeListViewItem yItem, int yColumnIndex, string yLabel)
			: base(yItem, yColumnIndex, yLabel)
		{
		}
	}
}
