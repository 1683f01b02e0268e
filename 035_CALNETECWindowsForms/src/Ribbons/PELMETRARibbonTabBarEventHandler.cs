/*
 * Event delegate taking an Object sender and PELMETRARibbonTabBarEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Ribbons
{
	public delegate void PELMETRARibbonTabBarEventHandler(Object sender, PELMETRARibbonTabBarEventArgs e);
}
