/*
 * Two job types, with SingleExecution (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.Scheduler
{
	[Serializable]
	public enum PELMETRASchedulerJobType
	{
		SingleExecution		= 0,
		RepeatedExecution	= 1
	}
}
