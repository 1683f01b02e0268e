/*
 * Final outcome of a queue job; Unknown is the zero default.
 */
namespace CALNETEC.Common.JobQueue
{
	public enum QueueJobFinalResult
	{
		Unknown, 
		Done,
		Error
	}
}
