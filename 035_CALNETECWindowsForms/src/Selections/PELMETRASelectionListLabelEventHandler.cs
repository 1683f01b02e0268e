/*
 * Event delegate taking an Object sender and PELMETRASelectionListLabelEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Selections
{
	public delegate void PELMETRASelectionListLabelEventHandler(Object sender, PELMETRASelectionListLabelEventArgs e);
}
