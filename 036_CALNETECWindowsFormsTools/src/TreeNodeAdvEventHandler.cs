/*
 * General tree node event signature taking TreeNodeAdvEventArgs and an object sender.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public delegate void TreeNodeAdvEventHandler(object sender, TreeNodeAdvEventArgs e);
}
