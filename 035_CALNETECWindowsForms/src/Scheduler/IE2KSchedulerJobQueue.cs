/*
 * Scheduler job queue contract. Several overload families address a job by PELMETRASchedulerJob
 * instance, by String name or by Guid. GetJobsFiltered and RemoveJobsByFilter share
 * PELMETRASchedulerJobFilter; GetJobsFiltered returns an array, and every other method returns a
 * Boolean.
 */
using System;

namespace CALNETEC.Windows.Forms.Scheduler
{
	public interface IE2KSchedulerJobQueue
	{
		/// <summary>
		/// params lets callers pass jobs one by one or as an array; a call with no jobs passes an
		/// empty array.
		/// </summary>
		Boolean AddJobs (params PELMETRASchedulerJob[] yJob);
		Boolean AddJob (PELMETRASchedulerJob yJob);
		Boolean ReplaceJob (PELMETRASchedulerJob yJob);
		Boolean EnsureJob (PELMETRASchedulerJob yJob);

		PELMETRASchedulerJob[] GetJobsFiltered (PELMETRASchedulerJobFilter yFilter);

		Boolean SetJobActive (PELMETRASchedulerJob yJob, Boolean yActive);
		Boolean SetJobActive (String yName, Boolean yActive);
		Boolean SetJobActive (Guid yJobID, Boolean yActive);

		Boolean RefreshJobState (String yName, PELMETRASchedulerJobState yState);
		Boolean RefreshJobState (Guid yJobID, PELMETRASchedulerJobState yState);

		Boolean RemoveJob (PELMETRASchedulerJob yJob);
		Boolean RemoveJob (String yName);
		Boolean RemoveJob (Guid yJobID);
		Boolean RemoveJobsByFilter (PELMETRASchedulerJobFilter yFilter);
		Boolean RemoveJobs (PELMETRASchedulerJob[] yJob);
		Boolean RemoveJobs (String[] yNames);
		Boolean RemoveJobs (Guid[] yJobIDs);

		/// <summary>
		/// A job can be queued by instance or by name with a DateTime start, but not by Guid.
		/// </summary>
		Boolean QueueJobForExecution (PELMETRASchedulerJob yJob, DateTime yStartTime);
		Boolean QueueJobForExecution (String yName, DateTime yStartTime);
	}
}
