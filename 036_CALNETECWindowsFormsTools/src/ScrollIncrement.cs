/*
 * Step sizes passed to ITabPanelRenderer.Scroll, and the default value is Tab.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public enum ScrollIncrement 
	{
		Tab,
		Page
	}
}
