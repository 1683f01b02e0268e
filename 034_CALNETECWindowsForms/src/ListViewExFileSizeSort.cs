/*
 * Compares file-size texts such as "1.024 KB" by splitting them at the last space. Dots are
 * stripped from the number part, which gives 1024, and the unit after the space is looked up in a
 * rank table. Unit ranks are compared first and the numbers only when the ranks are equal, so
 * "1023 KB" sorts before "1 MB". Text without a space, or with an unknown unit, ranks as bytes.
 * Any exception yields 0, which leaves the base class to order the rows by prior position.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	[Serializable]
	internal sealed class ListViewExFileSizeSort : ListViewExSortBase {
		private Hashtable _htSizeStrings = new Hashtable();

		public ListViewExFileSizeSort(int yColumnIndex, SortOrder ySortOrder) {
			this._columnIndex = yColumnIndex;
			this._sortOrder = ySortOrder;
			this._htSizeStrings.Add("B", 0);
			this._htSizeStrings.Add("BYTE", 0);
			this._htSizeStrings.Add("BYTES", 0);
			this._htSizeStrings.Add("KB", 1);
			this._htSizeStrings.Add("MB", 2);
			this._htSizeStrings.Add("GB", 3);
			this._htSizeStrings.Add("TB", 4);
		}
		
		protected override int OnCompare(string yText1, string yText2) {
			int iResult = 0;
			int iUnitOrder1 = 0;
			int iUnitOrder2 = 0;
			decimal dSize1 = 0;
			decimal dSize2 = 0;

			try {
				int iPos = yText1.LastIndexOf(" ");
				if (iPos > 0) {
					dSize1 = StringHelpers.ConvertToDecimal(yText1.Substring(0, iPos).Replace(".", ""), 0);
					string sIndex = yText1.Substring(iPos + 1).ToUpper();
					// The lookup uses the upper-cased unit, so "kb" and "Kb" also match.
					if (this._htSizeStrings.ContainsKey(sIndex)) {
						iUnitOrder1 = (int)this._htSizeStrings[sIndex];
					}
				}
				else {
					dSize1 = StringHelpers.ConvertToDecimal(yText1, 0);
				}

				iPos = yText2.LastIndexOf(" ");
				if (iPos > 0) {
					dSize2 = StringHelpers.ConvertToDecimal(yText2.Substring(0, iPos).Replace(".", ""), 0);
					string sIndex = yText2.Substring(iPos + 1).ToUpper();
					if (this._htSizeStrings.ContainsKey(sIndex)) {
						iUnitOrder2 = (int)this._htSizeStrings[sIndex];
					}
				}
				else {
					dSize2 = StringHelpers.ConvertToDecimal(yText2, 0);
				}

				iResult = iUnitOrder1.CompareTo(iUnitOrder2);
				if (iResult == 0) {
					iResult = dSize1.CompareTo(dSize2);
				}
			}
			catch {
				iResult = 0;
			}

			return(iResult);
		}
	}
}
