/*
 * Arguments for a sort event. They carry the column index and order, a UserDefinedSort that a
 * handler may set to supply its own comparer, and a lookup of each item's position before the
 * sort, which returns -1 for items missing from the table.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	[Serializable]
	public class ListViewExSortEventArgs : EventArgs {
		private int _columnIndex = 0;
		private SortOrder _sortOrder;
		private ListViewExUserDefinedSort _userDefinedSort = null;
		private Hashtable _htOldPositions;

		internal ListViewExSortEventArgs(int yColumnIndex, SortOrder ySortOrder, Hashtable yOldPositions) {
			this._columnIndex = yColumnIndex;
			this._sortOrder = ySortOrder;
			this._htOldPositions = yOldPositions;
		}

		public int ColumnIndex {
			get {return(this._columnIndex);}
		}

		public SortOrder SortOrder {
			get {return(this._sortOrder);}
		}

		public ListViewExUserDefinedSort UserDefinedSort {
			get {return(this._userDefinedSort);}
			set {this._userDefinedSort = value;}
		}

		public int GetOldPositionOfItem(ListViewItem yItem) {
			object oLV = _htOldPositions[yItem];
			if (oLV != null) {
				// The stored value is unboxed as int, so the table must hold int positions.
				return((int)oLV);
			}
			else {
				return(-1);
			}
		}
	}
}
