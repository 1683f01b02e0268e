using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Drop-down control whose selection and text changes the ChangedNotificationController watches.
	/// </summary>
	public interface IDropDownEventNotifier
	{
		event EventHandler SelectionChangeCommitted;
		event EventHandler TextChanged;
	}
}
