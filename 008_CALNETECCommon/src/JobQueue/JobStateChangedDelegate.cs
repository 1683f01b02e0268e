/*
 * Handler signature for state-changed notifications carrying JobStateChangedArgs.
 */
namespace CALNETEC.Common.JobQueue
{
	public delegate void JobStateChangedDelegate ( object sender, JobStateChangedArgs e ) ;
}
