/*
 * Job handler extended with a callback that runs when a queue job completes.
 */
namespace CALNETEC.Common.JobQueue
{
	public interface IQueueJobCompletionHandler : IQueueJobHandler
	{
		void HandleJobCompleted ( QueueJobBase yJob ) ;
	}
}
