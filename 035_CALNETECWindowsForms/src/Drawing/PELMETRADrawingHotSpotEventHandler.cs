/*
 * Signature of events that carry a drawing hot spot.
 */
namespace CALNETEC.Windows.Forms.Drawing {
	public delegate void PELMETRADrawingHotSpotEventHandler(object sender, PELMETRADrawingHotSpotEventArgs e);
}
