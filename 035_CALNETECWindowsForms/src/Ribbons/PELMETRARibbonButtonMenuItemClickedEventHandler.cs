/*
 * Event delegate taking an Object sender and PELMETRARibbonButtonMenuItemClickedEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Ribbons
{
	public delegate void PELMETRARibbonButtonMenuItemClickedEventHandler(Object sender, PELMETRARibbonButtonMenuItemClickedEventArgs e);
}
