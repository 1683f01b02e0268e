#region Using Directives
using System;
using System.Data.SqlTypes;
using System.Drawing.Design;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Design;
using CALNETEC.Windows.Forms.GUIEvents;
#endregion

namespace CALNETEC.Windows.Forms.Labels {
	/// <summary>
	/// Delegate zur Behandlung des Labels Ereigniss.
	/// </summary>
	public delegate void PELMETRALabelEventHandler( object sender, PELMETRALabelEventArgs e );

	/// <summary>
	/// Delegate zur Behandlung des MouseDown Ereigniss.
	/// </summary>
	public delegate void PELMETRALabelMouseEventHandler( object sender, PELMETRALabelMouseEventArgs e );

	/// <summary>
	/// Bit flags for the reasons a label refreshes. Several reasons may be set at once.
	/// </summary>
	[Serializable]
	[Flags]
	public enum PELMETRALabelRefresh {
		None			= 0x0000,
		FontChanged		= 0x0001,
		HandleCreated	= 0x0002,
	}

}
