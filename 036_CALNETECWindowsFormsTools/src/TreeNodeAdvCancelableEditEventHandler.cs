/*
 * Event signature taking cancelable tree node edit arguments and an object sender.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public delegate void TreeNodeAdvCancelableEditEventHandler(object sender, TreeNodeAdvCancelableEditEventArgs e);
}
