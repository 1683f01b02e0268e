/*
 * Event delegate taking an Object sender and PELMETRASelectionPanelControlEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Selections
{
	public delegate void PELMETRASelectionPanelControlEventHandler (Object sender, PELMETRASelectionPanelControlEventArgs e);
}
