/*
 * Handler signature for state-changing notifications carrying JobStateChangingArgs.
 */
namespace CALNETEC.Common.JobQueue
{
	public delegate void JobStateChangingDelegate ( object sender, JobStateChangingArgs e ) ;
}
