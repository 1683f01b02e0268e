/*
 * Declares how a date-range drop-down commits a selection, and the contract that reads and writes
 * its selected date and formats dates.
 */
#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms.Fonts;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.DropDowns {
	/// <summary>
	/// Members have implicit values Click 0, DoubleClick 1 and SelectedIndexChange 2, so Click is
	/// the default value of an unset field of this type.
	/// </summary>
	[Serializable]
	public enum PELMETRADateRangeSelectionType {
		Click,
		DoubleClick,
		SelectedIndexChange,
	}

	public interface IE2KDateRangeDropDown {
		AnnotatedList DataSource { get; }
		PELMETRADateRangeSelectionType SelectionType { get; }
		void SetAnnotatedListItem( AnnotatedListItem yItem );
		DateTime GetSelectedDate();
		void SetSelectedDate( DateTime yDate );
		string GetDateFormatted( DateTime yDate );
		void NotifyChangeOnDropDownClose();
	}

}
