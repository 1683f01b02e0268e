/*
 * Declares a list control context menu's standard items and a name-based capability check. It also
 * declares a hook that adjusts the menu for a list control and its selected item, and one that
 * sets the Open text by double-click behaviour.
 */
#region Using Directives
using System;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.ListControls {
	public interface IE2KListControlContextMenu {
		Boolean Can(string yName);

		PELMETRAMenuItem biOpen { get; }
	 	
		PELMETRAMenuItem biAddNew { get; }
		PELMETRAMenuItem biDuplicate { get; }
		PELMETRAMenuItem biMoveUp { get; }
		PELMETRAMenuItem biMoveDown { get; }
		PELMETRAMenuItem biDelete { get; }

		void XAbleMenuBase( IE2KListControl yLCB, PELMETRAListViewItem yItemSelected, PELMETRAMenuItemEventArgs e );
		void SetOpenTextAccordingToDoubleClickBehaviour( PELMETRAListControlDoubleClickBehaviour yBehaviour );
	}

}
