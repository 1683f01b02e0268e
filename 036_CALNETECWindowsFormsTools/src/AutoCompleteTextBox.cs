namespace CALNETEC.Windows.Forms.Tools
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Special ComboBox implementation to hide the DropDown Box.
	/// </summary>
	[ToolboxItem(false)]
	public class ComboBoxHideDropDown : System.Windows.Forms.ComboBox
	{
		protected override void WndProc(ref Message m)
		{
			// CBN_DROPDOWN 
			// If DropDown then we don't have an AutoComplete need.
			if (m.Msg == 0x2000 + 0x0111) // WM_REFLECT + WM_COMMAND
			{
				// The notification code is in the high word of WParam; for example, 0x00070000
				// shifted right by 16 gives 7.
				int notifyValue = (int)m.WParam>>16;
				if (notifyValue != 7) // CBN_DROPDOWN
				{
					// Every notification except CBN_DROPDOWN still gets the default handling.
					base.WndProc(ref m);
				}
				else
				{
					// Raising Dropdown Event is necessary.
					OnDropDown(new EventArgs());
				}
			}
			else
			{
				base.WndProc(ref m);
			}
		}
	}
	
	/// <summary>
	/// Special ComboBox implementation to hide the DropDown Box.
	/// </summary>
	[System.Obsolete("Use the ComboBoxHideDropDown class instead.")]
	[ToolboxItem(false)]
	public class AutoCompleteCombo : ComboBoxHideDropDown
	{
	}
}
