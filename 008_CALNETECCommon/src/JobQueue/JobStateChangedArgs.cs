/*
 * Event data for a job's state change, adding to the base job argument the state that was left and
 * the state that was entered.
 */
namespace CALNETEC.Common.JobQueue
{
	public class JobStateChangedArgs:QueueJobArgs
	{
		private JobState _oldState;
		private JobState _newState;
		public JobStateChangedArgs(QueueJobBase yJob,JobState yOldState,JobState yNewState):base(yJob)
		{
			_oldState=yOldState;
			_newState=yNewState;
		}
		public JobState OldState
		{
			get
			{
				return _oldState;
			}
		}
		public JobState NewState
		{
			get
			{
				return _newState;
			}
		}
	}
}
