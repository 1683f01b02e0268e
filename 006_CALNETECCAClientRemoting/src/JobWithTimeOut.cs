using System;
using System.Collections.Generic;
using System.Threading;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common
{
	/// <summary>
	/// Runs a delegate on its own background thread; WaitForResult waits for it at most the
	/// given time, counted from the start. CancelAllJobs aborts the jobs that still run.
	/// </summary>
	public class JobWithTimeOut
	{
		private static List<JobWithTimeOut> _runningJobs = new List<JobWithTimeOut>();

		private bool _throwOnTimeOut;
		private DateTime _limit;
		private Delegate _job;
		private object[] _args;
		private object _result = null;
		private ManualResetEvent _done = new ManualResetEvent(false);
		private Thread _thread;

		private JobWithTimeOut(bool yThrowOnTimeOut, TimeSpan yTimeOut, Delegate yJob, object[] yArgs)
		{
			_throwOnTimeOut = yThrowOnTimeOut;
			_limit = DateTime.Now.Add(yTimeOut);
			_job = yJob;
			_args = yArgs;
		}

		public static JobWithTimeOut StartJobWithTimeOut(bool yThrowOnTimeOut, TimeSpan yTimeOut, Delegate yJob, object[] yArgs)
		{
			JobWithTimeOut job = new JobWithTimeOut(yThrowOnTimeOut, yTimeOut, yJob, yArgs);
			lock (_runningJobs) _runningJobs.Add(job);
			job._thread = new Thread(job.Run);
			job._thread.IsBackground = true;
			job._thread.Start();
			return job;
		}

		private void Run()
		{
			try
			{
				_result = _job.DynamicInvoke(_args);
			}
			catch (Exception e)
			{
				DebugLog.WriteLine("JobWithTimeOut: Fehler im Job {0}:\r\n{1}", _job.Method.Name, new ExceptionInfo(e.InnerException ?? e));
			}
			finally
			{
				lock (_runningJobs) _runningJobs.Remove(this);
				_done.Set();
			}
		}

		/// <summary>
		/// The job's return value, or null when it failed or the time ran out (then a
		/// TimeoutException if the job was started with yThrowOnTimeOut).
		/// </summary>
		public object WaitForResult()
		{
			TimeSpan rest = _limit - DateTime.Now;
			if (!_done.WaitOne(rest > TimeSpan.Zero ? rest : TimeSpan.Zero))
			{
				DebugLog.WriteLine("JobWithTimeOut: Job {0} hat die Zeit überschritten.", _job.Method.Name);
				if (_throwOnTimeOut) throw new TimeoutException("Job " + _job.Method.Name + " hat die Zeit überschritten.");
				return null;
			}
			return _result;
		}

		public static void CancelAllJobs()
		{
			JobWithTimeOut[] jobs;
			lock (_runningJobs) jobs = _runningJobs.ToArray();
			foreach (JobWithTimeOut job in jobs)
			{
				try { job._thread.Abort(); }
				catch { }
			}
		}
	}
}
