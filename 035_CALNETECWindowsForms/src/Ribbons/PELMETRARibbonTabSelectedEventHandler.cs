/*
 * Event delegate taking an Object sender and PELMETRARibbonTabSelectedEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Ribbons
{
	public delegate void PELMETRARibbonTabSelectedEventHandler(Object sender, PELMETRARibbonTabSelectedEventArgs e);
}
