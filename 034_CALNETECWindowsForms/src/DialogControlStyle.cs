using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Outlook: coolbar menus without the status-bar buttons; WinCausAlt: plain bars with OK,
	/// Cancel and once-again in the status bar.
	/// </summary>
	[Serializable]
	public enum DialogControlStyle
	{
		Outlook,
		WinCausAlt
	}
}
