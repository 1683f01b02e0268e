/*
 * Event signature taking TreeNodeAdvEditEventArgs and an object sender.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public delegate void TreeNodeAdvEditEventHandler(object sender, TreeNodeAdvEditEventArgs e);
}
