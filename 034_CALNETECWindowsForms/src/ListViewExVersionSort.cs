/*
 * Orders cells as System.Version values, so "1.2.10" sorts after "1.2.9". If either text fails to
 * parse, both become version 0.0, so the pair compares equal and the base class orders them by
 * prior position.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	[Serializable]
	internal sealed class ListViewExVersionSort : ListViewExSortBase {
		public ListViewExVersionSort(int yColumnIndex, SortOrder ySortOrder) {
			this._columnIndex = yColumnIndex;
			this._sortOrder = ySortOrder;
		}
		
		protected override int OnCompare(string yText1, string yText2) {
			Version oVersion1 = new Version();
			Version oVersion2 = new Version();
			try {
				oVersion1 = new Version(yText1);
				oVersion2 = new Version(yText2);
			}
			catch {
				oVersion1 = new Version();
				oVersion2 = new Version();
			}

			return(oVersion1.CompareTo(oVersion2));
		}
	}
}
