/*
 * Event signature for tree node background painting, taking TreeNodeAdvPaintBackgroundEventArgs.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public delegate void TreeNodeAdvPaintBackgroundEventHandler(object sender, CALNETEC.Windows.Forms.Tools.TreeNodeAdvPaintBackgroundEventArgs e);
}
