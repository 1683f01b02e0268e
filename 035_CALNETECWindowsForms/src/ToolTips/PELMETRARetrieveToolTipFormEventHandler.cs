/*
 * Event delegate taking an Object sender and PELMETRARetrieveToolTipFormEventArgs.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ToolTips
{
	public delegate void PELMETRARetrieveToolTipFormEventHandler(Object sender, PELMETRARetrieveToolTipFormEventArgs e);
}
