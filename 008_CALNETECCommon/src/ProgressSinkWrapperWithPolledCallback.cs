/*
 * Polls a progress source on a thread-pool thread and pushes each result to a sink. The
 * constructor stores the interval and callback, calls StartSponsoring, and queues the worker only
 * when a sink is given. The worker waits on the event for the interval, calls the callback after
 * each timeout and hands the result to the sink. It ends once Dispose signals the event, and any
 * exception in the loop, including one from the callback, ends the worker silently.
 */
using System;
using System.Threading;

namespace CALNETEC.Common
{

	[Serializable]
	public class ProgressSinkWrapperWithPolledCallback : MarshalByRefWithLifetimeManagement
	{
		private int _intervalMS = 0;
		private Func<IProgress> _progressCallback = null;
		private IProgressSink _pSink = null;
		private ManualResetEvent _mevPullProgress = new ManualResetEvent(false);

		public ProgressSinkWrapperWithPolledCallback(IProgressSink yPSink, Func<IProgress> yProgressCallBack)
			: this(yPSink, 750, yProgressCallBack)
		{ }

		public ProgressSinkWrapperWithPolledCallback(IProgressSink yPSink, int yIntervalMS, Func<IProgress> yProgressCallBack)
			: base()
		{
			_intervalMS = yIntervalMS;
			_progressCallback = yProgressCallBack;

			this.StartSponsoring();

			_pSink = yPSink;

			if (_pSink != null)
				this.InitWorkerThread();
		}

		protected override void Dispose(bool yInDispose)
		{
			base.Dispose(yInDispose);

			if (_mevPullProgress != null)
			{
				try
				{
					try
					{
						_mevPullProgress.Set();
					}
					finally
					{
						_mevPullProgress.Dispose();
					}
				}
				catch { }
			}
			_mevPullProgress = null;
			_progressCallback = null;
			_pSink = null;
		}

		public int IntervalMS { get { return _intervalMS; } set { _intervalMS = value; } }

		private void InitWorkerThread()
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.WorkerThread), null);
		}

		private void WorkerThread(object yState)
		{
			try
			{
				// WaitOne returns false on timeout, so each timeout runs one poll; a signalled
				// event ends the loop.
				while (_mevPullProgress != null && ! _mevPullProgress.WaitOne(_intervalMS))
				{
					IProgress lProgress = _progressCallback();
					if (_pSink != null)
						_pSink.SetProgress(lProgress);
				}
			}
			catch { }
		}
	}
}
