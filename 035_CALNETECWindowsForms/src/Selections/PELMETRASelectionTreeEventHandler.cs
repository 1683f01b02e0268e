/*
 * Event delegate taking an Object sender and PELMETRASelectionTreeEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Selections
{
	public delegate void PELMETRASelectionTreeEventHandler(Object sender, PELMETRASelectionTreeEventArgs e);
}
