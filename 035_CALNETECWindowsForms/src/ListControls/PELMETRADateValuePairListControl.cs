#region Using Directives
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
#endregion

namespace CALNETEC.Windows.Forms.ListControls {
	
	/// <summary>
	/// Delegate zur Behandlung von DateValuePairList Ereignissen.
	/// </summary>
	public delegate void PELMETRADateValuePairListDelegate( object sender, PELMETRADateValuePairListEventArgs e );
}
