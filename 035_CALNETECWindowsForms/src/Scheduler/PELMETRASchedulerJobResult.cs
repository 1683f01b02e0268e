/*
 * Job outcomes 0 to 4, where Undefined (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.Scheduler
{
	[Serializable]
	public enum PELMETRASchedulerJobResult
	{
		Undefined		= 0,
		Skipped			= 1,
		Completed		= 2,
		Success			= 3,
		Error			= 4
	}
}
