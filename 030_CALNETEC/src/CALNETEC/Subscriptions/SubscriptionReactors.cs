/*
 * Keeps a pool of SubscriptionReactor workers that run one shared EventHandler callback, and grows
 * or trims the pool by load. PerformCallback hands a call to the newest worker, then tries older
 * ones, and as a last resort trims the pool and creates a new worker; the lock is released while
 * any worker call runs. CheckForWorkersDeadOrAlive runs from PerformCallback and from a periodic
 * timer. It sorts workers by the flags CheckThreadAlive reports, disposes those over the busy
 * threshold and rebuilds the thread-id index. _syncRoot guards both the list and the index, and
 * Dispose shuts down the timer and every worker.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using CALNETEC.Common;

namespace CALNETEC.Subscriptions
{
	#region 5) SubscriptionReactors
	//---------------------------------------------------------------------
	public class SubscriptionReactors : IDisposable
    {
        /// <summary>
        /// Static, so every instance writes to the same channel.
        /// </summary>
        internal static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("SubscriptionReactors");

		/// <summary>
		/// Passed to each worker that CreateAndAddNewWorker builds.
		/// </summary>
		private EventHandler _callback;
		private ThreadedTimerEx _timerKickDeadWorkers;
		/// <summary>
		/// Post-incremented per new worker, so the first worker is G0 and numbers are never reused
		/// within an instance.
		/// </summary>
		private int _generation;
		/// <summary>
		/// Upper limit used by the second trimming loop in CheckForWorkersDeadOrAlive; workers past
		/// it are disposed.
		/// </summary>
		private int _maxCountBusy;
		/// <summary>
		/// Larger limit for sleepy workers; sleepy workers beyond it are moved into the busy list
		/// rather than removed directly.
		/// </summary>
		private int _maxCountSleepy;
		/// <summary>
		/// Workers are appended in creation order, so the last entry is the newest worker, which
		/// PerformCallback tries first.
		/// </summary>
		private List<SubscriptionReactor> _listWorkers = new List<SubscriptionReactor>();
		/// <summary>
		/// Maps a worker's ManagedThreadID to the worker for GetCurrentThreadReactor; it is rebuilt
		/// from _listWorkers after every check.
		/// </summary>
		private HashtableEx<int, SubscriptionReactor> _htexReactorsByMTID = new HashtableEx<int, SubscriptionReactor>();
		private object _syncRoot = new object();
		/// <summary>
		/// Both spans are passed to CheckThreadAlive, which decides whether a worker counts as too
		/// busy or too sleepy.
		/// </summary>
		private TimeSpan _maxBusyTimeSpan = TimeSpan.FromSeconds(30);
		private TimeSpan _maxSleepyTimeSpan = TimeSpan.FromMinutes(1);
		private Guid _instanceID = Guid.NewGuid();

		#region 5.1) ctor / dtor und helper
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public SubscriptionReactors(EventHandler yCallback)
		{
            SubsDebugLogI.WriteLine(_logChannel, "SubscriptionReactors {0} erzeugt.", this._instanceID);

			_callback = yCallback;

			// Runs CheckForWorkersDeadOrAlive(false) periodically, so idle pools get trimmed even
			// when no callbacks arrive.
			_timerKickDeadWorkers = new ThreadedTimerEx("SubscriptionReactorsKickSleeping", 60000);
			_timerKickDeadWorkers.TimerElapsed += new ThreadedTimerElapsedEventHandler(_timerKickDeadWorkers_TimerElapsed);
			_timerKickDeadWorkers.Start();

            // One quarter of the enabled processors, rounded up and at least 1, is held back; with
            // 8 processors ceil(8/4)=2.
            int pocfForSubscriberBusyCount = (int)Math.Ceiling((double)1.0 * ArchitectureHelper.ApplicationEnabledProcessorCount / (double)4);
            if (pocfForSubscriberBusyCount < 1)
            {
                pocfForSubscriberBusyCount = 1;
            }
            int pocfForSubscriber = (int)ArchitectureHelper.ApplicationEnabledProcessorCount - pocfForSubscriberBusyCount;
            if (pocfForSubscriber < 1)
            {
                pocfForSubscriber = 1;
            }

            // die oberen und unteren Schwellenwerte trennen, damit immmer ein paar Worker bereit stehen, natürlich bis zum Maximum
            _maxCountBusy = pocfForSubscriber * 6;
			// With 8 processors: 8-2=6 workers, times 6 gives a busy limit of 36 and a sleepy
			// limit of 108; with 1 processor the floors give 6 and 18.
			_maxCountSleepy = _maxCountBusy * 3;
		}

		~SubscriptionReactors()
		{
			Dispose(false);
		}

		protected virtual void Dispose(bool yInDispose)
		{
			// Workers created after this point would receive no callback.
			_callback = null;

			{
				if (_timerKickDeadWorkers != null)
				{
					_timerKickDeadWorkers.Dispose();
				}
				_timerKickDeadWorkers = null;
			}//if

			// Workers are copied first so they can be removed from _listWorkers without changing
			// the list being enumerated.
			List<SubscriptionReactor> list = new List<SubscriptionReactor>();
			lock (_syncRoot)
			{
				foreach (SubscriptionReactor sr in _listWorkers)
				{
					list.Add(sr);
				}//foreach

				foreach (SubscriptionReactor sr in list)
				{
					_listWorkers.Remove(sr);
				}
				_htexReactorsByMTID.Clear();
				//
				foreach (SubscriptionReactor sr in list)
				{
					// Exceptions from each worker are swallowed so that one failure does not stop
					// the others from being disposed.
					try
					{
						sr.Dispose();
					}
					catch
					{
					}
				}

			}//lock
		}//Dispose
		public void Dispose()
		{
			Dispose(true);
		}
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public void CheckForWorkersDeadOrAlive(bool yNeedOneFree)
		{
			try
			{
				lock (_syncRoot)
				{
					int pofCountAlt = _listWorkers.Count;

					SubsDebugLogI.WriteLine(_logChannel, "Prüfe SubscriptionReactors (InstanceID={0})...", this._instanceID);

					// A forced check reserves one extra slot, so the trimming leaves room for the
					// worker PerformCallback is about to create.
					int iMinSurvivers = 0;
					if (yNeedOneFree)
					{
						iMinSurvivers++;
					}
					SubsDebugLogP.WriteLine(_logChannel, "SubscriptionReactor: {3}Prüfung des Generationen-Schwellenwert {0}({1}) steht an, aktuell {2} Worker...", _maxCountBusy, _maxCountSleepy, pofCountAlt,
						(yNeedOneFree) ? ("forcierte ") : (""));



					//
					List<SubscriptionReactor> odDead = new List<SubscriptionReactor>();
					List<SubscriptionReactor> odBusy = new List<SubscriptionReactor>();
					List<SubscriptionReactor> odTooMuchBusy = new List<SubscriptionReactor>();
					//
					bool boTooMuchSleepy;
					bool boDead;
					bool boTooMuchBusy;
					foreach (SubscriptionReactor sr in _listWorkers)
					{
						try
						{
							// A worker whose check throws stays in the pool without being
							// classified.
							sr.CheckThreadAlive(out boTooMuchSleepy, out boDead, out boTooMuchBusy, this._maxSleepyTimeSpan, this._maxBusyTimeSpan);
							// Dead workers are only logged and kept, and workers with no flag set
							// are kept too; only the sleepy and busy lists feed the trimming
							// below.
							if (boDead)
							{
								SubsDebugLogI.WriteLine(_logChannel, "SubscriptionReactor G{0} ist definitiv frei!!", sr.Generation);
							}
							else if (boTooMuchSleepy)
							{
								odDead.Add(sr);
							}
							else if (boTooMuchBusy)
							{
								odBusy.Add(sr);
							}
							else
							{
								SubsDebugLogI.WriteLine(_logChannel, "SubscriptionReactor G{0} ist zwar gerade beschäftigt, aber OK!!", sr.Generation);
							}
						}
						catch
						{
						}
					}


					// Example: sleepy limit 18, one reserved slot, 20 sleepy workers: three are
					// moved from the end into odBusy, leaving 17.
					while (odDead.Count > 0 && odDead.Count + iMinSurvivers > _maxCountSleepy)
					{
						SubscriptionReactor s = odDead[odDead.Count - 1];
						odDead.RemoveAt(odDead.Count - 1);
						odBusy.Add(s);
					}

					// Continuing the example with busy limit 6 and 5 busy: odBusy holds 8, so 3
					// are moved (the three sleepy ones just appended) and 5 remain.
					while (odBusy.Count > 0 && odBusy.Count + iMinSurvivers > _maxCountBusy)
					{
						SubscriptionReactor s = odBusy[odBusy.Count - 1];
						odBusy.RemoveAt(odBusy.Count - 1);
						odTooMuchBusy.Add(s);
					}

					// Only this list actually leaves the pool; every other worker stays.
					foreach (SubscriptionReactor sr in odTooMuchBusy)
					{
						_listWorkers.Remove(sr);
						SubsDebugLogI.WriteLine(_logChannel, "SubscriptionReactor G{0} entfernt.", sr.Generation);
					}//foreach

					foreach (SubscriptionReactor sr in odTooMuchBusy)
					{
						try
						{
							// The message gives the worker its reason and how long it was busy
							// before it is disposed.
							sr.AbortStateInfo = new SubscriptionReactor.SubscriptionReactorAbortStateInfo();
							sr.AbortStateInfo.Message = String.Format("SubscriptionReactor G{0} ist zu lange beschäftigt (seit {1} s)!!", sr.Generation, sr.BusyDurationEffektive.TotalSeconds);
							sr.Dispose();
							SubsDebugLogI.WriteLine(_logChannel, "SubscriptionReactor G{0} disposed.", sr.Generation);
						}
						catch (Exception ex)
						{
							SubsDebugLogE.WriteLine(_logChannel, "Fehler beim Disposen von SubscriptionReactor G{0}:\r\n{1}", sr.Generation, ex.ToString());
						}
					}
					// Rebuilt from the remaining workers so disposed ones drop out of the index;
					// workers that share a thread id overwrite each other.
					_htexReactorsByMTID.Clear();
					foreach (SubscriptionReactor sr in _listWorkers)
					{
						_htexReactorsByMTID[sr.ManagedThreadID] = sr;
					}


					int iCountNeu = _listWorkers.Count;
					SubsDebugLogI.WriteLine(_logChannel, "SubscriptionReactors InstanceID={0} geprüft: nun {1}, vorher {2}", this._instanceID, iCountNeu, pofCountAlt);

				}//lock
			}
			catch
			{
			}
		}//CheckForWorkersDeadOrAlive
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		#endregion

		#region 5.2) Worker-Methode(n)
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public bool PerformCallback()
		{
			bool boRetval = false;

			lock (_syncRoot)
			{
                // The newest worker is tried first.
                if (this._listWorkers.Count > 0)
				{
					try
					{
						SubscriptionReactor sr = this._listWorkers[this._listWorkers.Count - 1];

						// The lock is released around the worker call so other threads can use the
						// pool meanwhile; the finally block takes it back so the lock statement's
						// own exit stays balanced.
						Monitor.Exit(this._syncRoot);
						try
						{
							boRetval = sr.PerformCallBack();
						}
						finally
						{
							Monitor.Enter(this._syncRoot);
						}

						// A false return means the worker could not take the call, which is logged
						// as the worker being fully loaded.
						if (!boRetval)
						{
							SubsDebugLogW.WriteLine(_logChannel, "SubscriptionReactor G{0} ist ausgelastet!!!", sr.Generation);
						}
					}
					catch
					{
					}
				}//if

				if (!boRetval)
				{
					// Once the pool has reached the busy limit, a check trims it before the full
					// scan.
					if (this._listWorkers.Count >= this._maxCountBusy)
					{
						this.CheckForWorkersDeadOrAlive(false);
					}//if

					// Walks from newest to oldest, including the worker already tried. The list
					// can change while the lock is released, and an index that no longer exists
					// throws, which the empty catch skips.
					for (int i = this._listWorkers.Count - 1; i >= 0; i--)
					{
						try
						{
							SubscriptionReactor sr = this._listWorkers[i];

							Monitor.Exit(this._syncRoot);
							try
							{
								boRetval = sr.PerformCallBack();
							}
							finally
							{
								Monitor.Enter(this._syncRoot);
							}
							if (boRetval)
							{
								break;
							}
							else
							{
								SubsDebugLogW.WriteLine(_logChannel, "SubscriptionReactor G{0} ist ausgelastet!!!", sr.Generation);
							}
						}
						catch
						{
						}

					}//for
				}//if

				// No existing worker accepted the call, so the pool is trimmed with one slot
				// reserved and a fresh worker takes the call.
				if (!boRetval)
				{//irgendwas ist schief gegangen

					this.CheckForWorkersDeadOrAlive(true);

					SubscriptionReactor sr = this.CreateAndAddNewWorker();

					SubsDebugLogP.WriteLine(_logChannel, "SubscriptionReactor G{0} wurde nun neu erstellt!", sr.Generation);

					Monitor.Exit(this._syncRoot);
					try
					{
						// The result of this call is what PerformCallback returns, even if it is
						// false.
						boRetval = sr.PerformCallBack();
					}
					finally
					{
						Monitor.Enter(this._syncRoot);
					}
				}//if

			}//lock

			return boRetval;
		}//PerformCallback
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public IDisposable ForceAliveSection()
		{// ein dann noch laufender Worker soll nicht idle erkannt werden, wohl aber immer noch tooMuchBusy!
			int iMTID = Thread.CurrentThread.ManagedThreadId;
			lock (_syncRoot)
			{
				foreach (SubscriptionReactor sr in this._listWorkers)
				{
					// Scans the list rather than the index; a negative ManagedThreadID never
					// matches.
					if (sr.ManagedThreadID >= 0 && sr.ManagedThreadID == iMTID)
					{
						return sr.GetForceAliveSection();
					}
				}
			}
			// A no-op disposer lets callers always use the result in a using block, even on a
			// thread that is not a worker.
			return new MyOwnDummyDisposer();
		}//ForceAliveSection
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public SubscriptionReactor GetCurrentThreadReactor()
		{//hierdurch kann man Verarbeitung z.B. in ForceAliveSection vornehmen
			SubscriptionReactor retVal = null;
			lock (_syncRoot)
			{
				// Uses the index that CreateAndAddNewWorker fills and each check rebuilds, keyed
				// by the current engine thread's id.
				retVal = this._htexReactorsByMTID[EngineThread.CurrentEngineThread.ManagedThreadId];
			}
			return retVal;
		}//GetCurrentThreadReactor
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		#endregion

		#region 5.3) Timer- und Worker-Methoden
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		private void _timerKickDeadWorkers_TimerElapsed(object ySender, ThreadedTimerElapsedEventArgs yArgs)
		{
			this.CheckForWorkersDeadOrAlive(false);
		}//_timerKickDeadWorkers_TimerElapsed
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		private SubscriptionReactor CreateAndAddNewWorker()
		{
			SubscriptionReactor retVal = null;

			lock (_syncRoot)
			{
				// The lock is re-entrant, so calling this from PerformCallback while it already
				// holds _syncRoot does not block.
				retVal = new SubscriptionReactor(this._callback, this._generation++);
				this._listWorkers.Add(retVal);
				this._htexReactorsByMTID[retVal.ManagedThreadID] = retVal;
			}

			return retVal;
		}//CreateAndAddNewWorker
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		#endregion

        #region 5.4) private class MyOwnDummyDisposer : IDisposable
        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        private class MyOwnDummyDisposer : System.IDisposable
        {
            /// <summary>
            /// Has no state and does nothing on disposal; it only fills the IDisposable return of
            /// ForceAliveSection.
            /// </summary>
            public MyOwnDummyDisposer()
            {
            }
            ~MyOwnDummyDisposer()
            {
                this.Dispose(false);
            }
            protected virtual void Dispose(bool yInDispose)
            {
            }
            public void Dispose()
            {
                Dispose(true);
            }
        }
        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        #endregion

	}//class SubscriptionReactors
	//---------------------------------------------------------------------
	#endregion

}//ns 
