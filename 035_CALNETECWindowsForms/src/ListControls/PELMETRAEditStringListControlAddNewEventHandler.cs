/*
 * Declares the handler signature for the add-new event of an editable string list control; the
 * arguments travel in a PELMETRAEditStringListControlAddNewEventArgs.
 */
#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.XML;
using CALNETEC.XML.Excel;
#endregion

namespace CALNETEC.Windows.Forms.ListControls {
	public delegate void PELMETRAEditStringListControlAddNewEventHandler( Object sender, PELMETRAEditStringListControlAddNewEventArgs args );

}
