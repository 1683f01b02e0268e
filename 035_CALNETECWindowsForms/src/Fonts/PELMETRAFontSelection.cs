/*
 * Declares the handler signature for font selection events.
 */
#region Using Directives
#endregion

namespace CALNETEC.Windows.Forms.Fonts {
	public delegate void PELMETRAFontSelectionEventHandler( object sender, PELMETRAFontSelectionEventArgs e );

}
