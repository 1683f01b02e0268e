/*
 * Declares the to-do list event handler and the to-do entry contract: a list data holder, also
 * IXmlNodeSaveable, with a checked state, date and text.
 */
#region Using Directives
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.GroupControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.XML;
#endregion

namespace CALNETEC.Windows.Forms.ListControls {
	public delegate void PELMETRAToDoListDelegate( object sender, PELMETRAToDoListEventArgs e );

	public interface IE2KToDoListDataHolder : IE2KListDataHolder, IXmlNodeSaveable {
		bool Checked { get; set; }
		DateTime Date { get; set; }
		string Text { get; set; }
	}

}
