/*
 * Looks up, for each job, its state-change handler and its completion handler.
 */
namespace CALNETEC.Common.JobQueue
{
	public interface IQueueJobHandlerProvider
	{
		IQueueJobStateChangeHandler GetStateChangeHandlerForJob ( QueueJobBase yJob ) ;

		IQueueJobCompletionHandler GetCompletionHandlerForJob ( QueueJobBase yJob ) ;
	}
}
