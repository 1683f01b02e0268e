/*
 * Base job handler contract that reports whether it can handle a given job.
 */
namespace CALNETEC.Common.JobQueue
{
	public interface IQueueJobHandler
	{
		bool CanHandleJob ( QueueJobBase yJob ) ;
	}
}
