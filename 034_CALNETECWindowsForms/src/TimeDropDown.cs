using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Combo box for a time of day; the ChangedNotificationController watches its text and
	/// selection like that of any ComboBox.
	/// </summary>
	public class TimeDropDown : ComboBox
	{
	}
}
