/*
 * Base comparer that sorts ListViewItems by the text of one column, passing the two texts to the
 * overridable OnCompare. Ties are broken by each item's entry in HtPositionsBeforeSort, which
 * keeps equal rows in their earlier order. The result is then negated for any order other than
 * Ascending.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace CALNETEC.Windows.Forms
{
	[Serializable]
	public abstract class ListViewExSortBase : IComparer {
		/// <summary>
		/// Not serialized and created on first access; items without an int entry here count as
		/// position -1.
		/// </summary>
		[NonSerialized]
		private Hashtable _htPositionsBeforeSort;
		protected int _columnIndex;
		protected SortOrder _sortOrder;

		public int Compare(object yItem1, object yItem2) {
			int iResult = 0;

            ListViewItem LVItem1 = yItem1 as ListViewItem;
			ListViewItem LVItem2 = yItem2 as ListViewItem;

			if (LVItem1 != null && LVItem2 != null) {
				ListViewItem.ListViewSubItemCollection oSubItems1 = LVItem1.SubItems;
				ListViewItem.ListViewSubItemCollection oSubItems2 = LVItem2.SubItems;

				// An item with too few subitems contributes an empty text instead of throwing.
				string sText1 = (oSubItems1.Count > this._columnIndex)?oSubItems1[this._columnIndex].Text:String.Empty;
				string sText2 = (oSubItems2.Count > this._columnIndex)?oSubItems2[this._columnIndex].Text:String.Empty;


				// Empty texts bypass OnCompare, so subclasses never parse an empty cell; an empty
				// text sorts before any non-empty one.
				if (sText1.Length == 0 || sText2.Length == 0) {
					iResult = sText1.CompareTo(sText2);
				}
				else {
					iResult = this.OnCompare(sText1, sText2);
				}

				if (iResult == 0) {
					iResult = this.GetOldPos(LVItem1).CompareTo(this.GetOldPos(LVItem2));
				}
				// SortOrder.None also reverses the result, just as Descending does.
				if (this._sortOrder != SortOrder.Ascending) {
					iResult = -iResult;
				}
			}
			return(iResult);
		}

		private int GetOldPos(ListViewItem yItem) {
			object oPos = this.HtPositionsBeforeSort[yItem];
			if (oPos is int) {
				return((int)oPos);
			}
			return(-1);
		}

		protected virtual int OnCompare(string yText1, string yText2) {
			return(String.Compare(yText1, yText2));
		}

		internal void SetColumnIndex(int yColumnIndex) {
			this._columnIndex = yColumnIndex;
		}

		internal void SetSortOrder(SortOrder ySortOrder) {
			this._sortOrder = ySortOrder;
		}

        public Hashtable HtPositionsBeforeSort {
			get {
			    if (this._htPositionsBeforeSort == null) {
                this._htPositionsBeforeSort = new Hashtable();
				}
				return(this._htPositionsBeforeSort);
			}
			set {
			this._htPositionsBeforeSort = value;
			}
		}
	}
}
