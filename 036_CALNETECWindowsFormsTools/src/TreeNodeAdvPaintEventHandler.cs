/*
 * Event signature for tree node painting, taking TreeNodeAdvPaintEventArgs.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public delegate void TreeNodeAdvPaintEventHandler(object sender, TreeNodeAdvPaintEventArgs e);
}
