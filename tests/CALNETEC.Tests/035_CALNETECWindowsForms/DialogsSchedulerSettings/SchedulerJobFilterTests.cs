/*
 * Tests PELMETRASchedulerJobFilter. Each criterion (active state, names, types) restricts the jobs
 * only once it is set, and Clear resets them all. It also checks how jobs order through
 * IComparable.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Scheduler;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class SchedulerJobFilterTests
	{
		private static readonly PELMETRASchedulerJob Active = PELMETRASchedulerJob.CreateRepeatedJob("Cls", "Active", TimeSpan.FromMinutes(5));
		/// <summary>
		/// The trailing false creates this job inactive; Active uses the default and is active.
		/// </summary>
		private static readonly PELMETRASchedulerJob Inactive = PELMETRASchedulerJob.CreateRepeatedJob("Cls", "Inactive", TimeSpan.FromMinutes(5), null, false);
		private static readonly PELMETRASchedulerJob Single = PELMETRASchedulerJob.CreateSingleExecutionJob("Cls", "Single", DateTime.Now);

		[Fact]
		public void ActiveStateFiltersOnlyWhenDecided()
		{
			PELMETRASchedulerJobFilter filter = new PELMETRASchedulerJobFilter();
			Assert.False(filter.IsSpecified());
			Assert.True(filter.Matches(Active));
			Assert.True(filter.Matches(Inactive));

			// ThreeState.Yes keeps only active jobs and No keeps only inactive ones, while the
			// undecided start state passes both.
			filter.Active = ThreeState.Yes;
			Assert.True(filter.IsSpecified());
			Assert.True(filter.Matches(Active));
			Assert.False(filter.Matches(Inactive));

			filter.Active = ThreeState.No;
			Assert.False(filter.Matches(Active));
			Assert.True(filter.Matches(Inactive));

			filter.Clear();
			Assert.False(filter.IsSpecified());
			Assert.True(filter.Matches(Inactive));
		}

		[Fact]
		public void ANameFilterOfOnlyNegatedTermsPassesEveryOtherName()
		{
			PELMETRASchedulerJobFilter filter = new PELMETRASchedulerJobFilter();
			// A leading "~" negates the term: "Inactive" is excluded, and with no positive term
			// every other name passes.
			filter.Names.Add("~Inact");

			Assert.True(filter.Matches(Active));
			Assert.False(filter.Matches(Inactive));
		}

		[Fact]
		public void TypeListRestrictsOnlyWhenFilled()
		{
			PELMETRASchedulerJobFilter filter = new PELMETRASchedulerJobFilter();
			// Once the list holds a type, only jobs of a listed type pass.
			filter.Types.Add(PELMETRASchedulerJobType.SingleExecution);

			Assert.True(filter.Matches(Single));
			Assert.False(filter.Matches(Active));
		}

		[Fact]
		public void InactiveJobsCompareAsEqualAndSortBeforeActiveOnes()
		{
			PELMETRASchedulerJob inactive2 = PELMETRASchedulerJob.CreateRepeatedJob("Cls", "Inactive2", TimeSpan.FromMinutes(5), null, false);
			System.Collections.Generic.List<PELMETRASchedulerJob> jobs = new System.Collections.Generic.List<PELMETRASchedulerJob> { Active, Inactive, inactive2 };
			jobs.Sort();

			// Two inactive jobs compare as 0 and List.Sort is not stable, so their relative order
			// is left unchecked and only Active's place at the end is asserted.
			Assert.Equal(0, ((IComparable<PELMETRASchedulerJob>)Inactive).CompareTo(inactive2));
			Assert.Same(Active, jobs[2]);
		}
	}
}
