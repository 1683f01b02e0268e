/*
 * Event delegate taking an Object sender and PELMETRADoubleTextBoxEventArgs.
 */
using System;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public delegate void PELMETRADoubleTextBoxEventHandler(Object sender, PELMETRADoubleTextBoxEventArgs e);
}
