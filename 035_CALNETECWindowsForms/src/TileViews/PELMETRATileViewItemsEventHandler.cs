/*
 * Event delegate taking an object sender and PELMETRATileViewItemsEventArgs.
 */
namespace CALNETEC.Windows.Forms.TileViews
{
	public delegate void PELMETRATileViewItemsEventHandler (object sender, PELMETRATileViewItemsEventArgs e);
}
