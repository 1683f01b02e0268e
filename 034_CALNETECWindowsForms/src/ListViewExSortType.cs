using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Comparer a ListViewExSorter uses for its column; UserDefined leaves the comparison to the
	/// SortColumn event.
	/// </summary>
	[Serializable]
	public enum ListViewExSortType
	{
		TextCaseSensitiveSort,
		TextCaseInsensitiveSort,
		NumericSort,
		DateTimeSort,
		VersionSort,
		FileSizeSort,
		UserDefined
	}
}
