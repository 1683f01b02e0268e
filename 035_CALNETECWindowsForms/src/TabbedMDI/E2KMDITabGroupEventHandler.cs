/*
 * Event delegate taking an Object sender and E2KMDITabGroupEventArgs.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
	public delegate void E2KMDITabGroupEventHandler(Object sender, E2KMDITabGroupEventArgs e);
}
