/*
 * Event delegate taking an Object sender and PELMETRAToolStripSplitDropDownEventArgs.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ToolStrips
{
	public delegate void PELMETRAToolStripSplitDropDownEventHandler(Object sender, PELMETRAToolStripSplitDropDownEventArgs e);

}
