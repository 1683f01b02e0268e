/*
 * Event delegate taking an Object sender and PELMETRASideBarGroupEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.SideBars
{
	public delegate void PELMETRASideBarGroupEventHandler(Object sender, PELMETRASideBarGroupEventArgs e);
}
