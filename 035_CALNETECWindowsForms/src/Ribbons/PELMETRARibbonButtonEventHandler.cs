/*
 * Event delegate taking an Object sender and PELMETRARibbonButtonEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Ribbons
{
	public delegate void PELMETRARibbonButtonEventHandler(Object sender, PELMETRARibbonButtonEventArgs e);
}
