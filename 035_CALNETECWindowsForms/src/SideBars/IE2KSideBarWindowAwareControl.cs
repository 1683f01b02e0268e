/*
 * Side bar window contract whose one method answers whether it can close.
 */
namespace CALNETEC.Windows.Forms.SideBars
{
	public interface IE2KSideBarWindowAwareControl
	{
		bool SideBarWindowCanClose ();
	}
}
