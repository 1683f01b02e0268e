/*
 * Event delegate taking an Object sender and PELMETRAIntegerTextBoxEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public delegate void PELMETRAIntegerTextBoxEventHandler(Object sender, PELMETRAIntegerTextBoxEventArgs e);
}
