#region Using Directives
using System;
using CALNETEC.Common.Utils;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Utils;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.ListControls {
	/// <summary>
	/// Delegate zur Behandlung von Flag-Änderungen.
	/// </summary>
	public delegate void PELMETRAFlagMenuItemEventHandler( object sender, PELMETRAFlagMenuItemEventArgs e );
}
