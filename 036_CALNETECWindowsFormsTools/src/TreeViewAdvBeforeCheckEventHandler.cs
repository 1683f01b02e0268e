/*
 * Before-check event signature taking TreeNodeAdvBeforeCheckEventArgs and an object sender.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public delegate void TreeViewAdvBeforeCheckEventHandler(object sender, TreeNodeAdvBeforeCheckEventArgs e);
}
