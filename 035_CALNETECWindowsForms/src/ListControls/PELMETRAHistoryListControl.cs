/*
 * Declares the history list event handler and the history entry contract: a list data holder that
 * also implements IXmlNodeSaveable and carries a date, text and comment.
 */
#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Fonts;
using CALNETEC.Windows.Forms.GroupControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.XML;
#endregion

namespace CALNETEC.Windows.Forms.ListControls {
	/// <summary>
	/// Delegate zur Behandlung von HistoryList Ereignissen.
	/// </summary>
	public delegate void PELMETRAHistoryListDelegate( object sender, PELMETRAHistoryListEventArgs e );

	public interface IE2KHistoryDataHolder : IE2KListDataHolder, IXmlNodeSaveable {
		DateTime Date { get; set; }
		string Text { get; set; }
		string Comment { get; set; }
	}

}
