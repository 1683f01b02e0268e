/*
 * Event delegate taking an object sender and PELMETRATileViewItemEventArgs.
 */
namespace CALNETEC.Windows.Forms.TileViews
{
	public delegate void PELMETRATileViewItemEventHandler (object sender, PELMETRATileViewItemEventArgs e);
}
