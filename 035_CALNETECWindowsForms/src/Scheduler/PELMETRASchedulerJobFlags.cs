/*
 * Combinable job flags; RemoveElapsed | RepeatOnCompletion gives 1 | 4 = 5.
 */
using System;

namespace CALNETEC.Windows.Forms.Scheduler
{
	[Serializable, Flags]
	public enum PELMETRASchedulerJobFlags
	{
		None					= 0,
		RemoveElapsed			= 1,
		RemoveOnExecution		= 2,
		RepeatOnCompletion		= 4,
		RepeatOnSuccessOnly		= 8,
	}
}
