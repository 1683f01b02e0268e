/*
 * Event delegate taking an Object sender and PELMETRARibbonTabGroupEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Ribbons
{
	public delegate void PELMETRARibbonTabGroupEventHandler(Object sender, PELMETRARibbonTabGroupEventArgs e);
}
