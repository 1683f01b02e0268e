/*
 * Event delegate taking an Object sender and PELMETRADecimalTextBoxEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public delegate void PELMETRADecimalTextBoxEventHandler(Object sender, PELMETRADecimalTextBoxEventArgs e);
}
