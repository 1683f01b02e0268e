/*
 * Event delegate taking an Object sender and PELMETRABrowserNavigationEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.WebBrowser
{
	public delegate void PELMETRABrowserNavigationEventHandler(Object sender, PELMETRABrowserNavigationEventArgs e);
}
