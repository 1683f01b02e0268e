/*
 * Event delegate taking an Object sender and PELMETRASchedulerJobEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Scheduler
{
	public delegate void PELMETRASchedulerJobEventHandler(Object sender, PELMETRASchedulerJobEventArgs e);
}
