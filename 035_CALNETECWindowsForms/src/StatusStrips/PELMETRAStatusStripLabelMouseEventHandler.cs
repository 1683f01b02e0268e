/*
 * Event delegate taking an Object sender and PELMETRAStatusStripLabelMouseEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.StatusStrips
{
	public delegate void PELMETRAStatusStripLabelMouseEventHandler(Object sender, PELMETRAStatusStripLabelMouseEventArgs e);
}
