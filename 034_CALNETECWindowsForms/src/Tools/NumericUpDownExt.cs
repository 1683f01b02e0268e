using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Numeric up-down of the tools set; the ChangedNotificationController watches its ValueChanged
	/// like that of any NumericUpDown.
	/// </summary>
	public class NumericUpDownExt : NumericUpDown
	{
	}
}
