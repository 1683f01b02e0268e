/*
 * Event delegate taking an Object sender and PELMETRARibbonSizeInfoEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Ribbons
{
	public delegate void PELMETRARibbonSizeInfoEventHandler(Object sender, PELMETRARibbonSizeInfoEventArgs e);
}
