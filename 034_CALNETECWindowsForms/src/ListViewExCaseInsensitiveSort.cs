/*
 * Orders cell texts alphabetically without regard to case, using the current culture's rules.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	[Serializable]
	internal sealed class ListViewExCaseInsensitiveSort : ListViewExSortBase {
		public ListViewExCaseInsensitiveSort(int yColumnIndex, SortOrder ySortOrder) {
			this._columnIndex = yColumnIndex;
			this._sortOrder = ySortOrder;
		}

		protected override int OnCompare(string yText1, string yText2) {
			// "abc" and "ABC" compare as equal here, so the base class falls back to the rows'
			// positions before the sort.
			return(String.Compare(yText1, yText2, true));
		}
	}
}
