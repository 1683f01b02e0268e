using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Icon of a tray balloon; the values are the NIIF_ flags written to NOTIFYICONDATA.dwInfoFlags.
	/// </summary>
	[Serializable]
	public enum NotifyIconExBalloonIconStyle
	{
		None = 0,
		Info = 1,
		Warning = 2,
		Error = 3
	}
}
