using System;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Look of a ComboDropDown: Standard draws a 3D frame and button, Flat a single line frame,
	/// Popup a single line frame that turns 3D under the mouse, System the visual style of the
	/// system combo box.
	/// </summary>
	[Serializable]
	public enum ComboFlatStyle
	{
		Standard,
		Flat,
		Popup,
		System
	}
}
