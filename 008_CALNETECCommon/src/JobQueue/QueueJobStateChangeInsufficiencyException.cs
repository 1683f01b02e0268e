using System;

namespace CALNETEC.Common.JobQueue
{
	/// <summary>
	/// Wird ausgelöst, wenn dieselbe JobState-Instanz einem Job nochmals übergeben wird.
	/// </summary>
	public class QueueJobStateChangeInsufficiencyException : Exception
	{
		#region Class Members
		#region Public

		//=========================================================================
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="yJob">Der betroffene Job.</param>
		/// <param name="yJobStateInstance">Die erneut übergebene JobState-Instanz.</param>
		public QueueJobStateChangeInsufficiencyException(QueueJobBase yJob, JobState yJobStateInstance)
		{
			// Both references serve only to build Message. No message text is handed to the base
			// Exception constructor.
			_job = yJob;
			_jobStateInstance = yJobStateInstance;
		}

		//=========================================================================
		/// <summary>
		/// Liefert Informationen über den Fehler.
		/// </summary>
		public override string Message
		{
			get
			{
				// Placeholder {1} is the JobState and {0} is the job, so the order in the sentence
				// differs from the argument order.
				return string.Format(
					"Es wurde versucht, dieselbe JobState-Instanz ({1}) dem Job {0} nochmals als State zu übergeben.",
					_job, _jobStateInstance);
			}
		}
		#endregion
		#region IMPL

		private QueueJobBase _job;
		private JobState _jobStateInstance;
		#endregion
		#endregion
	}
}
