/*
 * Event delegate taking an Object sender and PELMETRATabRegisterEventArgs.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
	public delegate void PELMETRATabRegisterEventHandler(Object sender, PELMETRATabRegisterEventArgs e);
}
