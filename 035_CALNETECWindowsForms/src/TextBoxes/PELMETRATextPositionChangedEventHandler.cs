/*
 * Event delegate taking an Object sender and PELMETRATextPositionChangedEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public delegate void PELMETRATextPositionChangedEventHandler(Object sender, PELMETRATextPositionChangedEventArgs e);
}
