/*
 * Orders cells as dates: each text is parsed by Convert.ToDateTime under the current culture, and
 * text that fails to parse counts as DateTime.MinValue, so it sorts before every valid date in
 * ascending order.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	[Serializable]
	internal sealed class ListViewExDateTimeSort : ListViewExSortBase {
		public ListViewExDateTimeSort(int yColumnIndex, SortOrder ySortOrder) {
			this._columnIndex = yColumnIndex;
			this._sortOrder = ySortOrder;
		}
		
		protected override int OnCompare(string yText1, string yText2) {

			DateTime dtDate1 = DateTime.MinValue;
			DateTime dtDate2 = DateTime.MinValue;
			try {
				dtDate1 = Convert.ToDateTime(yText1);
			}
			catch {
				dtDate1 = DateTime.MinValue;
			}
			try {
				dtDate2 = Convert.ToDateTime(yText2);
			}
			catch {
				dtDate2 = DateTime.MinValue;
			}

			return(dtDate1.CompareTo(dtDate2));
		}
	}
}
