/*
 * Case-sensitive text comparer that adds no OnCompare override, so the base class's culture-aware
 * String.Compare decides the order of two cell texts.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Zusammenfassung für ListViewExCaseSensitiveSort.
	/// </summary>
	[Serializable]
	internal sealed class ListViewExCaseSensitiveSort : ListViewExSortBase {
		public ListViewExCaseSensitiveSort(int yColumnIndex, SortOrder ySortOrder) {
			this._columnIndex = yColumnIndex;
			this._sortOrder = ySortOrder;
		}
	}
}
