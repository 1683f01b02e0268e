/*
 * Contract for objects that can save and later restore their settings.
 */
using CALNETEC.Windows.Forms.ToolTips;

namespace CALNETEC.Windows.Forms.Settings
{
	public interface IE2KMonitoredSettingsObject
	{
		void SaveSettings ();
		void RestoreSettings ();
	}
}
