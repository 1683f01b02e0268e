/*****************************************************************************/
/** !Revision: 2.481.9202.22456 $ **/
/*****************************************************************************/
using System;
using System.Collections.Generic;
using System.Threading;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Runs a caller-supplied event handler on request, one call at a time, on its own background
	/// STA thread, and reports whether that thread is idle, blocked or busy too long. The
	/// constructor blocks until the worker starts. The worker polls _mevPerformCallback every 50
	/// ms, runs the handler when that event is set, and sets _mevReady after every pass.
	/// PerformCallBack and CheckThreadAlive reset _mevReady and wait briefly for it, which tells
	/// them whether the worker is between calls. Heartbeats and ForceAliveSponsor sections affect
	/// how busy time is judged, and Dispose stops the worker, aborting it after one second.
	/// </summary>
	public class SubscriptionReactor: IDisposable
	{
		private Common.EngineThread _tWorking;
		/// <summary>
		/// Set by the worker at start-up and at the end of each loop pass; callers reset it and
		/// wait on it to learn that no callback is running.
		/// </summary>
		private ManualResetEvent _mevReady = new ManualResetEvent(false);
		/// <summary>
		/// A Set made while the callback runs stays set, because the worker resets this before
		/// calling, so it causes exactly one further run.
		/// </summary>
		private ManualResetEvent _mevPerformCallback = new ManualResetEvent(false);
		private EventHandler _callback;
		/// <summary>
		/// DateTime.MinValue means no callback is running; _lastHeartBeat uses the same value for
		/// no heartbeat in the current run.
		/// </summary>
		private DateTime _busyStarted = DateTime.MinValue;
		private DateTime _lastHeartBeat = DateTime.MinValue;
		private int _generation;
		private bool _shouldClose;
		/// <summary>
		/// Count of undisposed ForceAliveSponsor sections; while above zero CheckThreadAlive
		/// reports the thread as free.
		/// </summary>
		private int _forceAliveCount;
		/// <summary>
		/// True only during the worker's own 50 ms wait, so a WaitSleepJoin state at that moment
		/// means idle, not a blocked callback.
		/// </summary>
		private bool _isInWaitOne;
		private bool _suppresskilling;

		#region SubscriptionReactorAbortStateInfo

		[Serializable]
		public class SubscriptionReactorAbortStateInfo
		{
			private string _message = "";

			public SubscriptionReactorAbortStateInfo()
			{}

			public string Message
			{
				get { return _message; }
				set { _message = value; }
			}
		}

		#endregion

		private SubscriptionReactorAbortStateInfo _abortStateInfo;

		public SubscriptionReactor(EventHandler yCallback, int yGeneration)
		{
			_generation = yGeneration;

			_callback = yCallback;
			_tWorking = new Common.EngineThread(new ThreadStart(WorkerThread));
			_tWorking.Name = string.Format("SubscriptionReactor{0}", _generation);
			_tWorking.IsBackground = true;
			_tWorking.SetApartmentState(ApartmentState.STA);
			_tWorking.Start();

			// Returns only once the worker runs, so PerformCallBack can be used at once.
			_mevReady.WaitOne();
		}

		~SubscriptionReactor()
		{
			Dispose(false);
		}

		protected virtual void Dispose(bool yInDispose)
		{
			// Setting the flag and then the event ends the worker's wait early so the loop exits
			// within the Join below.
			_shouldClose = true;

			if (_mevPerformCallback != null)
			{
				_mevPerformCallback.Set();
			}

			if (_tWorking != null)
			{
				try
				{
					// The abort passes _abortStateInfo, when set, so the worker's abort handler
					// can log its message.
					if (!_tWorking.Join(1000))
					{
						if (_tWorking != null)
						{
							if (_abortStateInfo != null)
							{
								_tWorking.Abort(_abortStateInfo);
							}
							else
							{
								_tWorking.Abort();
							}
						}
					}
				}
				catch
				{}
			}
			// The worker loop also stops once either event field is null, so clearing them ends a
			// worker that is still alive.
			_tWorking = null;
			_callback = null;

			if (_mevPerformCallback != null)
				_mevPerformCallback.Close();
			_mevPerformCallback = null;

			if (_mevReady != null)
				_mevReady.Close();
			_mevReady = null;
		}

		public void Dispose()
		{
			Dispose(true);
		}

		public TimeSpan BusyDurationEffektive
		{
			get 
			{
				if (_busyStarted.IsNonNeutralBisDatum())
				{
					// Example: callback started at t=0 s, heartbeat at t=30 s, now t=45 s gives 15
					// s; without a heartbeat it gives 45 s.
					if (_lastHeartBeat.IsNonNeutralBisDatum() && _lastHeartBeat > _busyStarted)
						return DateTime.Now.Subtract(_lastHeartBeat);

					return DateTime.Now.Subtract(_busyStarted);
				}
				return TimeSpan.Zero;
			}
		}

		public int Generation
		{
			get { return _generation; }
		}

		public bool PerformCallBack()
		{
			bool result = false;
			if (_tWorking != null)
			{
				_mevReady.Reset();
				// Succeeds only if the worker finishes a pass within 200 ms; while a callback runs
				// longer, this returns false and requests nothing.
				if (_mevReady.WaitOne(200))
				{
					_mevPerformCallback.Set();
					result = true;
				}
			}
			return result;
		}

		public void CheckThreadAlive(
			out bool yIsInSleepyWaitState,
			out bool yIsFree,
			out bool yIsBusyTooLong,
			TimeSpan yMaxSleepyDuration,
			TimeSpan yMaxBusyDuration)
		{
			yIsInSleepyWaitState = false;
			yIsFree = false;
			yIsBusyTooLong = false;
			if (_tWorking != null)
			{
				_mevReady.Reset();

				if (_isInWaitOne || _forceAliveCount > 0 || _suppresskilling)
				{
					yIsFree = true;
					yIsBusyTooLong = false;
				}
				else
				{
					// The worker is blocked outside its own wait, that is, inside the callback;
					// this counts as sleepy only until the effective busy time passes
					// yMaxSleepyDuration.
					if ((_tWorking.ThreadState & ThreadState.WaitSleepJoin) == ThreadState.WaitSleepJoin)
					{
						yIsInSleepyWaitState = true;
						yIsFree = false;
						yIsBusyTooLong = true;
						if (BusyDurationEffektive > yMaxSleepyDuration)
						{
							yIsInSleepyWaitState = false;
						}
					}
					else
					{
						yIsInSleepyWaitState = false;
						if (_mevReady.WaitOne(200))
						{
							yIsFree = true;
							yIsBusyTooLong = false;
						}
						else
						{
							yIsFree = false;
							yIsBusyTooLong = true;
						}
					}
				}
			}
			// Neither branch reports busy-too-long before the effective busy time reaches
			// yMaxBusyDuration, e.g. 20 s since the last heartbeat against a 60 s limit gives
			// false.
			if (yIsBusyTooLong)
			{
				if (BusyDurationEffektive < yMaxBusyDuration)
				{
					yIsBusyTooLong = false;
				}
			}
		}

		public int ManagedThreadID
		{
			get
			{
				try
				{
					if (_tWorking != null)
					{
						return _tWorking.ManagedThreadId;
					}
				}
				catch
				{}
				// Also returned when reading the id throws.
				return -1;
			}
		}

		private void WorkerThread()
		{
			try
			{
				_mevReady.Set();
				while (!_shouldClose && _mevPerformCallback != null && _mevReady != null)
				{
					_busyStarted = DateTime.MinValue;
					bool fPerform;
					try
					{
						_isInWaitOne = true;
						// _isInWaitOne is cleared in finally so it cannot stay true if the wait
						// throws.
						fPerform = !_shouldClose && _mevPerformCallback != null && _mevPerformCallback.WaitOne(50);
					}
					finally
					{
						_isInWaitOne = false;
					}
					if (fPerform && !_shouldClose)
					{
						if (_mevPerformCallback != null)
							_mevPerformCallback.Reset();
						_lastHeartBeat = DateTime.MinValue;
						_busyStarted = DateTime.Now;
						try
						{
							if (_callback != null)
								_callback(this, EventArgs.Empty);
						}
						catch (Exception ex)
						{
							SubsDebugLogE.WriteLine(SubscriptionReactors._logChannel, "Fehler bei Callback:\r\n{0}", new ExceptionInfo(ex));
						}
						_busyStarted = DateTime.MinValue;
						_lastHeartBeat = DateTime.MinValue;
					}
					if (_mevReady != null)
					{
						// Set even when nothing ran, so an idle worker answers waiters within
						// about 50 ms.
						_mevReady.Set();
					}
					_suppresskilling = false;
				}
				SubsDebugLogI.WriteLine(SubscriptionReactors._logChannel, "Geplante Beendigung SubscriptionReactor, Thread {0}.", EngineThread.CurrentThread.Name);
			}
			catch (ThreadAbortException tx)
			{
				SubscriptionReactorAbortStateInfo asInfo = tx.ExceptionState as SubscriptionReactorAbortStateInfo;
				if (asInfo != null)
				{
					SubsDebugLogW.WriteLine(SubscriptionReactors._logChannel, "Abbruch des SubscriptionReactors, Message: {0}\r\n{1}", asInfo.Message, new ExceptionInfo(tx));
				}
				// Cancels the automatic rethrow so the thread reaches the line that clears
				// _tWorking.
				Thread.ResetAbort();
			}
			catch (Exception ex)
			{
				SubsDebugLogE.WriteLine(SubscriptionReactors._logChannel, "Fehler im SubscriptionReactor:\r\n{0}", new ExceptionInfo(ex));
			}
			// PerformCallBack, CheckThreadAlive and ManagedThreadID then fall back to their
			// defaults.
			_tWorking = null;
		}

		private void PushForceAlive()
		{
			_forceAliveCount++;
		}

		private void PopForceAlive()
		{
			// Keeps the count from dropping below zero.
			if (_forceAliveCount > 0)
				_forceAliveCount--;
		}

		#region ForceAliveSponsor

		public class ForceAliveSponsor: IDisposable
		{
			private SubscriptionReactor _parent;
			private List<IDisposable> _subSponsors;

			public ForceAliveSponsor(SubscriptionReactor yParent)
			{
				_parent = yParent;
				_parent.PushForceAlive();
			}

			~ForceAliveSponsor()
			{
				Dispose(false);
			}

			protected virtual void Dispose(bool yInDispose)
			{
				if (_subSponsors != null && _subSponsors.Count > 0)
				{
					foreach (IDisposable cur in _subSponsors)
						cur.Dispose();
					_subSponsors.Clear();
					_subSponsors = null;
				}
				// Clearing _parent makes a second Dispose, such as the finalizer's, release the
				// count only once.
				if (_parent != null)
				{
					_parent.PopForceAlive();
					_parent = null;
				}
			}

			public void Dispose()
			{
				Dispose(true);
			}

			/// <summary>
			/// Created on first use; the entries are disposed together with this sponsor, before
			/// its own count is released.
			/// </summary>
			public List<IDisposable> SubSponsors
			{
				get
				{
					if (_subSponsors == null)
					{
						_subSponsors = new List<IDisposable>();
					}
					return _subSponsors;
				}
			}
		}

		#endregion

		/// <summary>
		/// Dispose the returned section to end it; until then the thread counts as free.
		/// </summary>
		public ForceAliveSponsor GetForceAliveSection()
		{
			return new ForceAliveSponsor(this);
		}

		public SubscriptionReactorAbortStateInfo AbortStateInfo
		{
			get { return _abortStateInfo; }
			set { _abortStateInfo = value; }
		}

		public void PerformHeartbeat()
		{
			// Called during a callback, this restarts the effective busy measurement; the worker
			// clears it when each callback starts and ends.
			_lastHeartBeat = DateTime.Now;
			SubsDebugLogI.WriteLine(SubscriptionReactors._logChannel, "MTID {0}, SubscriptionReactor G{1}: Heartbeat durchgeführt!", ManagedThreadID, _generation);
		}

		public DateTime LastHeartBeat
		{
			get { return _lastHeartBeat; }
		}
	}
}
