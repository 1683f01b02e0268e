/*
 * Handler signature taking a sender and QueueJobArgs.
 */
namespace CALNETEC.Common.JobQueue
{
	public delegate void QueueJobTellDelegate(object sender, QueueJobArgs e);
}
