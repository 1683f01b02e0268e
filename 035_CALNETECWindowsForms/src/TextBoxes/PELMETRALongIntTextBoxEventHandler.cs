/*
 * Event delegate taking an Object sender and PELMETRALongIntTextBoxEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public delegate void PELMETRALongIntTextBoxEventHandler(Object sender, PELMETRALongIntTextBoxEventArgs e);
}
