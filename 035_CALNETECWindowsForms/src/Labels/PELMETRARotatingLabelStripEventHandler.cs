#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.Labels {
	/// <summary>
	/// Delegate zur Behandlung von PELMETRA RotatingLabelStrip Ereignissen.
	/// </summary>
	public delegate void PELMETRARotatingLabelStripEventHandler( object sender, PELMETRARotatingLabelStripEventArgs e );
}
