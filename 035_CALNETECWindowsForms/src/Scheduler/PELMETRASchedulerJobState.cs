/*
 * Job states 0 to 3; a field of this type defaults to Idle (0).
 */
using System;

namespace CALNETEC.Windows.Forms.Scheduler
{
	[Serializable]
	public enum PELMETRASchedulerJobState
	{
		Idle			= 0,
		Queued			= 1,
		Running			= 2,
		Completed		= 3,
	}
}
