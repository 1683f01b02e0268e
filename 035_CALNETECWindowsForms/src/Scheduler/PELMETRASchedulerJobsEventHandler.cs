/*
 * Event delegate taking an Object sender and PELMETRASchedulerJobsEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Scheduler
{
	public delegate void PELMETRASchedulerJobsEventHandler(Object sender, PELMETRASchedulerJobsEventArgs e);
}
