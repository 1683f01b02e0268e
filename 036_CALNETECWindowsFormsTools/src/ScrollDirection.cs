/*
 * Scroll directions taken by ITabPanelRenderer.Scroll, and the default value is Left.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public enum ScrollDirection 
	{
		Left, Right
	}
}
