/*
 * Before-select event signature taking cancelable selection arguments for tree nodes.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public delegate void TreeNodeAdvBeforeSelectEventHandler(object sender, CALNETEC.Windows.Forms.Tools.TreeViewAdvCancelableSelectionEventArgs args);
}
