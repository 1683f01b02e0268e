/*
 * Event delegate taking an Object sender and PELMETRAStatusStripLabelEventArgs.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.StatusStrips
{
	public delegate void PELMETRAStatusStripLabelEventHandler(Object sender, PELMETRAStatusStripLabelEventArgs e);   
}
