/*
 * Orders cells numerically. A text that StringHelpers.IsNumber accepts sorts before one it
 * rejects; otherwise both texts are converted with ConvertToDecimal and compared as decimals.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	[Serializable]
	internal sealed class ListViewExNumericSort : ListViewExSortBase {
		public ListViewExNumericSort(int yColumnIndex, SortOrder ySortOrder) {
			this._columnIndex = yColumnIndex;
			this._sortOrder = ySortOrder;
		}
		
		protected override int OnCompare(string yText1, string yText2) {
			bool bIsNumber1 = CALNETEC.Common.StringHelpers.IsNumber(yText1);
			bool bIsNumber2 = CALNETEC.Common.StringHelpers.IsNumber(yText2);
			// With mixed input, for example "12" against "n/a", the number comes first and neither
			// text is converted.
			if (bIsNumber1 && !bIsNumber2) {
				return(-1);
			}
			if (!bIsNumber1 && bIsNumber2) {
				return(1);
			}

			decimal dNumber1 = CALNETEC.Common.StringHelpers.ConvertToDecimal(yText1);
			decimal dNumber2 = CALNETEC.Common.StringHelpers.ConvertToDecimal(yText2);
			return(dNumber1.CompareTo(dNumber2));
		}
	}
}
