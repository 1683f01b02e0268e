/*
 * Carries a job's old and new state, plus a Cancel flag that starts false.
 */
namespace CALNETEC.Common.JobQueue
{
    public class JobStateChangingArgs : JobStateChangedArgs
    {
        private bool _cancel;

        /// <summary>
        /// Internal, so only this assembly creates these arguments.
        /// </summary>
        internal JobStateChangingArgs(QueueJobBase yJob, JobState yOldState, JobState yNewState)
            : base(yJob, yOldState, yNewState)
        {
        }

        public bool Cancel { get => _cancel; set => _cancel = value; }
    }
}
