/*
 * Event signature taking TabbedMDITabControlEventArgs and an object sender.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public delegate void TabbedMDITabControlEventHandler(object sender, TabbedMDITabControlEventArgs args);
}
