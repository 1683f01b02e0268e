/*
 * Event delegate taking an Object sender and PELMETRATextBoxTextTransformationEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public delegate void PELMETRATextBoxTextTransformationEventHandler(Object sender, PELMETRATextBoxTextTransformationEventArgs e);
}
