/*
 * Job handler that reports the states it supports and computes a job's next state from the old
 * one.
 */
namespace CALNETEC.Common.JobQueue
{
	public interface IQueueJobStateChangeHandler : IQueueJobHandler
	{
		JobState NextState ( QueueJobBase yJob, JobState yOldState ) ;
		bool CanHandleState ( QueueJobBase yJob, JobState yState ) ;
 	}
}
