/*
 * Tests ThreadWorker. It runs the handlers of its PerformWorkload event on a thread of its own,
 * passing a ThreadAbortHolder and the parameters given to StartWork. StopWork sets the holder's
 * DoAbort so that a polling workload can return. Status becomes Stopped when the run is over. A
 * second StartWork ends the running workload before the next one starts.
 */
using System.Threading;
using CALNETEC.Common.Threading;
using Xunit;

namespace CALNETEC.Tests.Threading
{
	public class ThreadWorkerTests
	{
		/// <summary>A workload that runs until its holder is told to abort.</summary>
		private static ThreadWorker CreateLoopingWorker(ManualResetEvent yStarted, ManualResetEvent yLeft)
		{
			ThreadWorker worker = new ThreadWorker();
			worker.PerformWorkload += delegate(ThreadAbortHolder yHolder, object[] yParameters)
			{
				// Tells the test that the workload is running.
				yStarted.Set();
				while (!yHolder.DoAbort)
				{
					Thread.Sleep(5);
				}
				// This is set only once DoAbort has turned true.
				yLeft.Set();
			};
			return worker;
		}

		[Fact]
		public void StartWorkRunsTheWorkloadOnItsOwnThreadAndEndsStopped()
		{
			ThreadWorker worker = new ThreadWorker();
			ManualResetEvent done = new ManualResetEvent(false);
			Thread workThread = null;
			worker.PerformWorkload += delegate(ThreadAbortHolder yHolder, object[] yParameters)
			{
				workThread = Thread.CurrentThread;
				done.Set();
			};

			worker.StartWork("a", 1);

			Assert.True(done.WaitOne(5000));
			Assert.NotSame(Thread.CurrentThread, workThread);
			// Status changes only after the workload returns, so it is polled for up to about two
			// seconds instead of being read once.
			for (int i = 0; i < 200 && worker.Status != ThreadWorkerStatus.Stopped; i++)
			{
				Thread.Sleep(10);
			}
			Assert.Equal(ThreadWorkerStatus.Stopped, worker.Status);
		}

		[Fact]
		public void StopWorkSignalsTheRunningWorkloadToEnd()
		{
			ManualResetEvent started = new ManualResetEvent(false);
			ManualResetEvent left = new ManualResetEvent(false);
			ThreadWorker worker = CreateLoopingWorker(started, left);

			worker.StartWork();
			Assert.True(started.WaitOne(5000));
			// The workload is still looping 50 ms later, so it does not end on its own.
			Assert.False(left.WaitOne(50));
			worker.StopWork();

			Assert.True(left.WaitOne(5000));
		}

		[Fact]
		public void StartingAgainStopsThePreviousRunBeforeTheNextBegins()
		{
			ManualResetEvent started = new ManualResetEvent(false);
			ManualResetEvent left = new ManualResetEvent(false);
			ThreadWorker worker = CreateLoopingWorker(started, left);

			worker.StartWork();
			Assert.True(started.WaitOne(5000));
			// The reset means the next wait sees only the start of the second run.
			started.Reset();
			worker.StartWork();

			// left comes from the first run, which the restart stopped; started comes from the
			// second run.
			Assert.True(left.WaitOne(5000));
			Assert.True(started.WaitOne(5000));
			// The reset means the final wait observes the second run ending.
			left.Reset();
			worker.StopWork();
			Assert.True(left.WaitOne(5000));
		}
	}
}
