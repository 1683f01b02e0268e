/*
 * Event delegate taking an Object sender and PELMETRAMultiLineBeforeShowFormEditorEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public delegate void PELMETRAMultiLineBeforeShowFormEditorEventHandler(Object sender, PELMETRAMultiLineBeforeShowFormEditorEventArgs e);
}
