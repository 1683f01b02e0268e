/*
 * Four tab sizing modes numbered from zero, so the default is Normal.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public enum TabSizeMode
	{
		Normal,
		FillToRight,
		Fixed,
		ShrinkToFit
	}
}
