/*
 * Event delegate taking an Object sender and PELMETRATileViewItemMouseEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.TileViews
{
	public delegate void PELMETRATileViewItemMouseEventHandler (Object sender, PELMETRATileViewItemMouseEventArgs e);
}
