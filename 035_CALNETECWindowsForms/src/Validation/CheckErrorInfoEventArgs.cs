/*
 * Event delegate taking an Object sender and CheckErrorInfoEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Validation
{
	public delegate void CheckErrorInfoEventHandler(Object sender, CheckErrorInfoEventArgs e);
}
