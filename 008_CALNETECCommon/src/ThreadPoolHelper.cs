using System;
using System.Threading;

namespace CALNETEC.Common
{
	/// <summary>
	/// Hilfen rund um den ThreadPool.
	/// </summary>
	public static class ThreadPoolHelper
	{
		/// <summary>
		/// So viele freie Pool-Threads braucht ein Timer mindestens, um seine Rückrufe ausführen zu können.
		/// </summary>
		public const int MinimumPoolThreadsForTimer = 2;

		/// <summary>
		/// Schreibt die freien, minimalen und maximalen Worker- und IO-Threads des Pools ins Log.
		/// </summary>
		public static void DebugLogThreadPoolState()
		{
			DebugLog.WriteLine(GetThreadPoolState());
		}

		public static void DebugLogThreadPoolState(DebugLog.LogChannel yChannel)
		{
			DebugLog.WriteLine(yChannel, GetThreadPoolState());
		}

		private static string GetThreadPoolState()
		{
			int availableWorker, availableIO, minWorker, minIO, maxWorker, maxIO;
			ThreadPool.GetAvailableThreads(out availableWorker, out availableIO);
			ThreadPool.GetMinThreads(out minWorker, out minIO);
			ThreadPool.GetMaxThreads(out maxWorker, out maxIO);
			return string.Format("ThreadPool: Worker frei {0} (min {1}, max {2}), IO frei {3} (min {4}, max {5})",
				availableWorker, minWorker, maxWorker, availableIO, minIO, maxIO);
		}

		/// <summary>
		/// Wartet, bis der Pool wieder mindestens MinimumPoolThreadsForTimer freie Worker-Threads hat.
		/// </summary>
		public static void WaitForMinimumPoolThreadsAvailableForTimer(DebugLog.LogChannel yChannel)
		{
			int availableWorker, availableIO;
			ThreadPool.GetAvailableThreads(out availableWorker, out availableIO);
			while (availableWorker < MinimumPoolThreadsForTimer)
			{
				DebugLog.WriteLine(yChannel, "Warte auf freie Pool-Threads: " + GetThreadPoolState());
				Thread.Sleep(500);
				ThreadPool.GetAvailableThreads(out availableWorker, out availableIO);
			}
		}
	}
}
