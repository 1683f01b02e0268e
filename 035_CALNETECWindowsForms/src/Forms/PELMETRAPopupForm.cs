#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;
#endregion

namespace CALNETEC.Windows.Forms.Forms {
	/// <summary>
	/// Delegate zur Behandlung von Aktivitäten einen PELMETRA Popup Form ausgelöst.
	/// </summary>
	public delegate void PELMETRAPopupFormEventHandler( object sender, PELMETRAPopupFormEventArgs e );

}
