/*
 * Event delegate taking an object sender and PELMETRASelectionTreeNodeEventArgs.
 */
namespace CALNETEC.Windows.Forms.Selections
{
	public delegate void PELMETRASelectionTreeNodeEventHandler (object sender, PELMETRASelectionTreeNodeEventArgs e);
}
