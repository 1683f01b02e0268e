/*
 * Event delegate taking an Object sender and PELMETRATimerToolStripEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.ToolStrips
{
	public delegate void PELMETRATimerToolStripEventHandler (Object sender, PELMETRATimerToolStripEventArgs e);
}
