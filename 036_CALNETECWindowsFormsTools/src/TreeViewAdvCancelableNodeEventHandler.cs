/*
 * Event signature taking cancelable tree view node arguments and an object sender.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public delegate void TreeViewAdvCancelableNodeEventHandler(object sender, TreeViewAdvCancelableNodeEventArgs e);
}
