/*
 * Holds ListViewExSorter objects, one per column when they are added through Add. Add looks for a
 * sorter with the same ColumnIndex; if one is found, it copies the new sort type and order into it
 * and returns its index, so the passed object is not stored. GetSorterForColumn returns the first
 * match or null.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	[Serializable]
	public class ListViewExSorterCollection : CollectionBase {
		
		internal ListViewExSorterCollection() {}

		public ListViewExSorter this[int index] {
			get {return(List[index] as ListViewExSorter);}
			set {List[index] = value;}
		}

		public int Add(ListViewExSorter ySorter) {
			ListViewExSorter sorter = this.GetSorterForColumn(ySorter.ColumnIndex);
			if (sorter != null) {
				sorter.SortType = ySorter.SortType;
				sorter.SortOrder = ySorter.SortOrder;
				return(List.IndexOf(sorter));
			}
			else {
				return(List.Add(ySorter));
			}
		}

		internal ListViewExSorter GetSorterForColumn(int yColumnIndex) {
			ListViewExSorter sorter = null;
			foreach (ListViewExSorter lvesSorter in this.List) {
				if (lvesSorter.ColumnIndex == yColumnIndex) {
					sorter = lvesSorter;
					break;
				}
			}
			return(sorter);
		}
	}
}
