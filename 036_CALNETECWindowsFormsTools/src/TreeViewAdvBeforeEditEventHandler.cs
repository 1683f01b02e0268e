/*
 * Before-edit event signature taking TreeNodeAdvBeforeEditEventArgs and an object sender.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public delegate void TreeViewAdvBeforeEditEventHandler(object sender, TreeNodeAdvBeforeEditEventArgs e);
}
