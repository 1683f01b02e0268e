/*
 * Event data carrying the job that an event refers to.
 */
namespace CALNETEC.Common.JobQueue
{
	public class QueueJobArgs
	{
		private QueueJobBase _job;
		public QueueJobArgs(QueueJobBase yJob)
		{
			_job=yJob;
		}
		public virtual QueueJobBase Job
		{
			get
			{
				return _job;
			}
		}
	}
}
