/*
 * Event delegate taking an Object sender and PELMETRAMultiLineTextValidationEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public delegate void PELMETRAMultiLineTextValidationEventHandler(Object sender, PELMETRAMultiLineTextValidationEventArgs e);
}
