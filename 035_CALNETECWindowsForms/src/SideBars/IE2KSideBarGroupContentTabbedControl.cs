/*
 * Extends group content controls with a method taking key-up KeyEventArgs.
 */
namespace CALNETEC.Windows.Forms.SideBars
{
	public interface IE2KSideBarGroupContentTabbedControl : IE2KSideBarGroupContentControl
	{
		void HandleKeyUpEvent(System.Windows.Forms.KeyEventArgs e);
	}
}
