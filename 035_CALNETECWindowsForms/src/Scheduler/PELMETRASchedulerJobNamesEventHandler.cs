/*
 * Event delegate taking an Object sender and PELMETRASchedulerJobNamesEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Scheduler
{
	public delegate void PELMETRASchedulerJobNamesEventHandler(Object sender, PELMETRASchedulerJobNamesEventArgs e);
}
