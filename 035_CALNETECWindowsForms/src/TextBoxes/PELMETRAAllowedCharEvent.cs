/*
 * Event delegate taking an Object sender and PELMETRAAllowedCharEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public delegate void PELMETRAAllowedCharEventHandler (Object ySender, PELMETRAAllowedCharEventArgs yArgs);
}
