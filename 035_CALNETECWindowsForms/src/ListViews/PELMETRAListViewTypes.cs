/*
 * Declares the list view item creation handler and the auto-size and sort types of list views.
 */
#region Using Directives
using System;
#endregion

namespace CALNETEC.Windows.Forms.ListViews {

	public delegate void PELMETRACreateListViewItemEventHandler( object sender, PELMETRACreateListViewItemEventArgs e );

	[Serializable]
	public enum PELMETRAListAutoSizeType {
		None		= 0,
		ListView	= 1,
	}

	[Serializable]
	public enum PELMETRAListSortType {
		/// <summary>
		/// None is -1, so an unset field defaults to TextCI (0).
		/// </summary>
		None			= -1,
		TextCI			= 0,
		TextCS			= 1,
		DateTime		= 2,
		Numeric			= 3,
		FileSize		= 4,
		VersionNr		= 5,
		ListViewItem	= 6,
		UserDefined		= 7,
	}

}
