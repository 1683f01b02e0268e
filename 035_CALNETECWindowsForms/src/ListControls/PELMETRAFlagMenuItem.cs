#region Using Directives
using System;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.ListControls {
	/// <summary>
	/// Delegate zur Behandlung von Flag-Änderungen.
	/// </summary>
	public delegate void PELMETRAFlagMenuItemEventHandler( object sender, PELMETRAFlagMenuItemEventArgs e );
}
