/*
 * Abstract base for caller-supplied comparers. Compare passes only pairs that are both
 * ListViewItems to OnCompare, which returns 0 unless overridden. A subclass finishes its result
 * with CompleteCompareResult, which breaks ties by the positions in SortEventArgs when
 * EnableOldPositions is true and then negates the result for Descending. Unlike
 * ListViewExSortBase, SortOrder.None leaves the result as it is.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	[Serializable]
	public abstract class ListViewExUserDefinedSort : IComparer {
		private SortOrder _sortOrder;
		/// <summary>
		/// Not serialized, so it is null after deserialization and the tie-break is skipped until
		/// it is set again.
		/// </summary>
		[NonSerialized]
		private ListViewExSortEventArgs _sortEventArgs;
		
		protected abstract bool EnableOldPositions {
			get;
		}

		public SortOrder SortOrder {
			get {return(this._sortOrder);}
			set {this._sortOrder = value;}
		}

		public ListViewExSortEventArgs SortEventArgs {
			get {return(this._sortEventArgs);}
			set {this._sortEventArgs = value;}
		}

		public int Compare(object yItem1, object yItem2) {
			int iResult = 0;

			ListViewItem LVItem1 = yItem1 as ListViewItem;
			ListViewItem LVItem2 = yItem2 as ListViewItem;

			if (LVItem1 != null && LVItem2 != null) {
				iResult = OnCompare(LVItem1, LVItem2);
			}
			return(iResult);
		}

		protected virtual int OnCompare(ListViewItem yItem1, ListViewItem yItem2) {
			return(0);
		}

		protected int CompleteCompareResult(ListViewItem yItem1, ListViewItem yItem2, int yResultTillNow) {
			int iResult = yResultTillNow;
			if (iResult == 0 && this._sortEventArgs != null && this.EnableOldPositions) {
				int relativePosition1 = this._sortEventArgs.GetOldPositionOfItem(yItem1);
				int relativePosition2 = this._sortEventArgs.GetOldPositionOfItem(yItem2);
				iResult = relativePosition1.CompareTo(relativePosition2);
			}
			if (iResult != 0 && this._sortOrder == SortOrder.Descending) {
				iResult = iResult * -1;
			}
			return(iResult);
		}
	}
}
