using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Control that reports user changes of its value, so a ChangedNotificationController can watch it.
	/// </summary>
	public interface IChangedNotifier
	{
		event EventHandler ChangedNotification;
	}
}
