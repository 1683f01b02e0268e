/*
 * Event delegate taking an Object sender and PELMETRATextBoxMouseMoveEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public delegate void PELMETRATextBoxMouseMoveEventHandler (Object sender, PELMETRATextBoxMouseMoveEventArgs e);
}
