/*
 * Event delegate taking an Object sender and PELMETRAToolWindowControlEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.ToolWindows
{
	public delegate void PELMETRAToolWindowControlEventHandler (Object sender, PELMETRAToolWindowControlEventArgs e);
}
