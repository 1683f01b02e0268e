/*
 * Event delegate taking an Object sender and E2KGDIOrObjectsUsageEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.StatusStrips
{
	public delegate void E2KGDIOrUserObjectsUsageEventHandler(Object sender, E2KGDIOrObjectsUsageEventArgs e);
}
