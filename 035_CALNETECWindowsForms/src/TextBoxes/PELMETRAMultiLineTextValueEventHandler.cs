/*
 * Event delegate taking an Object sender and PELMETRAMultiLineTextValueEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public delegate void PELMETRAMultiLineTextValueEventHandler(Object sender, PELMETRAMultiLineTextValueEventArgs e);
}
