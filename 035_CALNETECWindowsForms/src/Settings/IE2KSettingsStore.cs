/*
 * Settings store contract whose single member clears its settings cache.
 */
namespace CALNETEC.Windows.Forms.Settings
{
	public interface IE2KSettingsStore
	{
		void ClearSettingsCache ();
	}
}
