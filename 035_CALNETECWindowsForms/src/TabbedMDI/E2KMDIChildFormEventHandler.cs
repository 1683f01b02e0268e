/*
 * Event delegate taking an Object sender and E2KMDIChildFormEventArgs.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
	public delegate void E2KMDIChildFormEventHandler (Object sender, E2KMDIChildFormEventArgs e);
}
