/*
 * Event delegate taking an Object sender and PELMETRARibbonButtonHandledEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Ribbons
{
	public delegate void PELMETRARibbonButtonHandledEventHandler(Object sender, PELMETRARibbonButtonHandledEventArgs e);
}
