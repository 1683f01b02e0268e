/*
 * Queues subscription activation jobs and runs them on background worker threads, capped by
 * MaximumWorkerThreads and watched by a supervisor thread that keeps at least one worker, adds one
 * when none is idle below the cap, and stops workers that stay busy too long or exceed the cap.
 * AddSubscriptionToActivate counts the delivery by name, wraps it in a job tied to the session's
 * latency calculator, appends it to the shared queue and sets the pay-attention event. Workers
 * pass over jobs of sessions that have reached a busy limit of worker count divided by session
 * count, serving class-0 sessions first and then lower classes. Each measured activation duration
 * updates the session calculator and the shared overall latency record, from which the sessions'
 * quality classes are recomputed. GetStatistics snapshots threads, queue, latencies and
 * per-interval name counts, and the supervisor writes that report to the log at intervals.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;


namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Das Activator-Objekt übernimmt die Aktivierung der abonnierten Events.
	/// Es übernimmt dabei die Aktivierung über einen (oder mehrere) Threads die es hält.
	/// </summary>
	/// <remarks>
	///<b>Aufgabe des Activator-Objekt :</b><br></br>
	/// Es hält alle abgonnierten Aktionen bereit und arbeitet diese ab.<br></br>
	/// 
	/// </remarks>
	public class SubscriptionActivator
	{
		#region Constants

		/// <summary>
		/// GetStatistics reports at most this many per-URL target entries, keeping the ones with
		/// the highest average duration after sorting.
		/// </summary>
		public const int TargetStatsTopRankMaxCountForStatistics = 20;
		public const int SessionLatencyMaxCount = 5000;
		/// <summary>
		/// Capacity of the ring buffer in every MultipleLatencyHolder, so min, max, sum and average
		/// of a URL or of a whole session cover at most the 20 most recent durations.
		/// </summary>
		public const int AnzahlLatencyMesswerte = 20;
		/// <summary>
		/// Highest session quality class;
		/// RecalcKlassenEinteilungenAllerSessionsAufBasisGesamtLatency clamps classes to 0..5 and
		/// the worker's fallback scan walks them upward from 0.
		/// </summary>
		public const int MaxLatencyClass = 5;
		/// <summary>
		/// Seconds after which NoticeLatencyData rebuilds the overall latency record from the
		/// session calculators instead of relying on the incremental updates in AddOccurence.
		/// </summary>
		public const double IntervalAbsoluteRecalcSeconds = 30d;
		/// <summary>
		/// Minimum gap between two statistics dumps written by the supervisor through
		/// CheckDebugLogSubscriptionsStats.
		/// </summary>
		public const double StatisticsIntervalMinutes = 15d;

		#endregion

		#region Fields and constructors

		/// <summary>
		/// Static, so thread names stay distinct across activator instances; it is incremented in
		/// AddWorkerThread and becomes the zero-padded suffix of the name used as registry key.
		/// </summary>
		private static long _threadGenerationCount;
		private EngineThread _threadSuperVisor;
		/// <summary>
		/// How many jobs of one session may be in work at the same time; starts at 1 and is
		/// rewritten by RecalcMaximumSessionBusyCount whenever jobs are queued, latencies are noted
		/// or a session is removed.
		/// </summary>
		private int _maximumSessionBusyCount = 1;
		/// <summary>
		/// The supervisor aborts a worker whose current activation has run longer than this many
		/// seconds, checked once per supervisor cycle.
		/// </summary>
		private int _maximumSecondsThreadBusy = 30;
		private int _maximumWorkerThreads = 5;
		/// <summary>
		/// Length of a supervisor cycle in one-second sleeps; the busy and surplus checks run once
		/// at the end of each cycle.
		/// </summary>
		private int _supervisorThreadTaktungSecs = 120;
		/// <summary>
		/// Spacing of the free-worker check inside a cycle: the counter climbs 0..10 and the check
		/// fires on the following tick, so with the value 10 it runs on ticks 11, 22, 33 and so on.
		/// </summary>
		private int _supervisorThreadEnsureFreeThreadTaktungSecs = 10;
		/// <summary>
		/// Registry of live worker holders keyed by thread name; its SyncRoot guards the decisions
		/// about how many workers exist, and a worker removes its own entry when its loop ends.
		/// </summary>
		private HashtableEx<string, ActivatorThreadHolder> _htexThreadHoldersByName = new HashtableEx<string, ActivatorThreadHolder>();
		/// <summary>
		/// Set only by Close; workers test it with a one-millisecond wait at the top of each loop
		/// round.
		/// </summary>
		private ManualResetEvent _mevShutDown = new ManualResetEvent(false);
		/// <summary>
		/// Signals that queued jobs may be waiting; set when a job is added, by Close and by the
		/// supervisor when it asks idle threads to quit, and reset by the worker that takes the
		/// last queued job.
		/// </summary>
		private ManualResetEvent _mevPayAttention = new ManualResetEvent(false);
		/// <summary>
		/// Queue of ActivateSubscriptionJob objects in arrival order, guarded by its SyncRoot;
		/// workers may take jobs out of order to respect session limits and quality classes.
		/// </summary>
		private ArrayList _alSubscriptionActivateJobs = new ArrayList();
		/// <summary>
		/// One latency calculator per session, created on the first job of that session and dropped
		/// in RemoveJobsForSession; the number of entries is the divisor for the per-session busy
		/// limit.
		/// </summary>
		private HashtableEx<Guid, SubscriptionSessionLatencyCalculator> _htexLatencyBySessionID = new HashtableEx<Guid, SubscriptionSessionLatencyCalculator>();
		/// <summary>
		/// Overall latency record shared by the sessions; AddOccurence updates it incrementally and
		/// ReCalculateGesamtLatencyDataAbsolute overwrites it from the session calculators.
		/// </summary>
		private SubscriptionGesamtLatency _gesamtLatencyData = new SubscriptionGesamtLatency();
		/// <summary>
		/// Starting at MinValue makes the first noted latency trigger a full recomputation.
		/// </summary>
		private DateTime _nextAbsoluteCalc = DateTime.MinValue;
		/// <summary>
		/// Guards both _listCountStats and _currentCountStats, including the swap of the current
		/// interval in AusmistenNameCountStats.
		/// </summary>
		private object _lockObjectCountStats = new object();
		/// <summary>
		/// Closed counting intervals, each with a start and end time; entries whose end lies more
		/// than _maximumAgeNameCountStats back are pruned.
		/// </summary>
		private List<SubscriptionNameCountStats> _listCountStats = new List<SubscriptionNameCountStats>();
		/// <summary>
		/// Open interval that CountSubscriptionDelivery increments; it is closed and replaced once
		/// it is older than _intervalNameCountStats.
		/// </summary>
		private SubscriptionNameCountStats _currentCountStats = new SubscriptionNameCountStats();
		private TimeSpan _maximumAgeNameCountStats = TimeSpan.FromDays(4);
		private TimeSpan _intervalNameCountStats = TimeSpan.FromHours(4);
		/// <summary>
		/// Starting at construction time means the first statistics dump happens no earlier than
		/// fifteen minutes after the activator is created.
		/// </summary>
		private DateTime _lastStatisticsLogged = DateTime.Now;

		/// <summary>
		/// Only the supervisor is started here; the first worker appears when the first job is
		/// queued or on the supervisor's first one-second tick, whichever comes first.
		/// </summary>
		public SubscriptionActivator(int yMaxWorkerThreadCount)
		{
			_maximumWorkerThreads = yMaxWorkerThreadCount;
			SubsDebugLogP.WriteLine(SubscriptionManager._logChannel, "Activator mit max. {0} Threads erzeugt.", yMaxWorkerThreadCount);
			_threadSuperVisor = new EngineThread(new ThreadStart(WorkerThreadSuperVisor));
			_threadSuperVisor.Name = "SubscriptionActivatorSuperVisor";
			_threadSuperVisor.Priority = ThreadPriority.BelowNormal;
			_threadSuperVisor.IsBackground = true;
			_threadSuperVisor.Start();
		}

		#endregion

		#region public properties

		/// <summary>
		/// Changing this at runtime does not start or stop threads directly: the supervisor closes
		/// idle surplus workers at the end of its cycle, growth happens through
		/// AddWorkerThreadIfPossible, and the next RecalcMaximumSessionBusyCount picks up the new
		/// value.
		/// </summary>
		public int MaximumWorkerThreads
		{
			get { return _maximumWorkerThreads; }
			set { _maximumWorkerThreads = value; }
		}

		public int MaximumSecondsThreadBusy
		{
			get { return _maximumSecondsThreadBusy; }
			set { _maximumSecondsThreadBusy = value; }
		}

		/// <summary>
		/// Counts registered holders, which can include threads marked dead whose own cleanup has
		/// not yet removed them.
		/// </summary>
		public int CurrentWorkerThreadCount
		{
			get { return _htexThreadHoldersByName.Count; }
		}

		/// <summary>
		/// The supervisor's inner loop reads this on every tick, so a change alters the length of
		/// the running cycle.
		/// </summary>
		public int SupervisorThreadTaktungSecs
		{
			get { return _supervisorThreadTaktungSecs; }
			set { _supervisorThreadTaktungSecs = value; }
		}

		#endregion

		#region public methods

		/// <summary>
		/// Erstellt die Statistiken zum Activator
		/// </summary>
		/// <returns></returns>
		public SubscriptionActivatorStatistics GetStatistics()
		{
			// The holders are copied under the lock so the counting below runs without blocking
			// workers that register or unregister.
			ActivatorThreadHolder[] holders;
			lock (_htexThreadHoldersByName.SyncRoot)
			{
				holders = _htexThreadHoldersByName.ValuesToArray();
			}
			int running = 0;
			int dead = 0;
			int busy = 0;
			int free = 0;
			List<SubscriptionWorkerThreadStats> busyStats = new List<SubscriptionWorkerThreadStats>();
			List<SubscriptionWorkerThreadStats> freeStats = new List<SubscriptionWorkerThreadStats>();
			// Every holder counts as either dead or running; busy ones land in the busy list even
			// when marked dead, and free ones are those neither busy nor dead.
			foreach (ActivatorThreadHolder holder in holders)
			{
				if (holder.MarkedDead)
				{
					dead++;
				}
				else
				{
					running++;
				}
				SubscriptionWorkerThreadStats threadStats = new SubscriptionWorkerThreadStats(holder.ThreadName, holder.Busy, holder.BusyURL,
				                                                                              holder.BusyStart, holder.LastBusyDuration, holder.MarkedDead);
				if (holder.Busy)
				{
					busy++;
					busyStats.Add(threadStats);
				}
				else if (!holder.MarkedDead)
				{
					free++;
					freeStats.Add(threadStats);
				}
			}
			SubscriptionActivatorStatistics stats = new SubscriptionActivatorStatistics();
			stats.MaximumWorkerThreads = _maximumWorkerThreads;
			stats.WorkerThreadsBusy = busy;
			stats.WorkerThreadsFree = free;
			stats.WorkerThreadsRunning = running;
			stats.WorkerThreadsDead = dead;
			lock (_alSubscriptionActivateJobs.SyncRoot)
			{
				stats.JobQueueLength = _alSubscriptionActivateJobs.Count;
			}
			// The session map is locked while it is walked and cloned, since workers add sessions
			// and RemoveJobsForSession drops them concurrently.
			lock (_htexLatencyBySessionID.SyncRoot)
			{
				List<SubscriptionTargetStats> targetStats = new List<SubscriptionTargetStats>();
				foreach (KeyValuePair<Guid, SubscriptionSessionLatencyCalculator> pair in _htexLatencyBySessionID)
				{
					SubscriptionSessionLatencyCalculator calculator = pair.Value;
					foreach (string url in calculator.GetRelevantURLs())
					{
						targetStats.Add(calculator.GetUrlLatencies(url).CreateTargetStats());
					}
				}
				// Caps the report at the smaller of the constant and the number of URL entries,
				// e.g. 35 entries give 20 and 7 entries give 7.
				int topCount = TargetStatsTopRankMaxCountForStatistics;
				if (targetStats.Count < topCount)
				{
					topCount = targetStats.Count;
				}
				if (topCount > 0)
				{
					// The comparer orders by descending average, so the copied prefix holds the
					// slowest targets.
					targetStats.Sort(new SubscriptionTargetStatsComparer());
					stats.TargetStats = new SubscriptionTargetStats[topCount];
					targetStats.CopyTo(0, stats.TargetStats, 0, topCount);
				}
				else
				{
					stats.TargetStats = new SubscriptionTargetStats[0];
				}
				// Cloning through serialization gives the report its own calculators, detached
				// from the ones workers keep updating.
				stats.SessionLatencys = DeepCloner.CloneWithSerialize<SubscriptionSessionLatencyCalculator[]>(_htexLatencyBySessionID.ValuesToArray());
				stats.MaxDauerSecs = _gesamtLatencyData.MaxDauerSecs;
				stats.MinDauerSecs = _gesamtLatencyData.MinDauerSecs;
				stats.AvgDauerSecs = _gesamtLatencyData.AverageDauerSecs;
				stats.GesamtCount = _gesamtLatencyData.Count;
			}
			stats.BusyThreadStats = busyStats.ToArray();
			stats.FreeThreadStats = freeStats.ToArray();
			// Closed intervals go in as they are; the open interval is cloned and given the
			// current time as end so the report shows it as a finished span without closing it in
			// the activator.
			lock (_lockObjectCountStats)
			{
				foreach (SubscriptionNameCountStats countStats in _listCountStats)
				{
					stats.NameCountStats.Add(countStats);
				}
				SubscriptionNameCountStats current = DeepCloner.CloneWithSerialize<SubscriptionNameCountStats>(_currentCountStats);
				current.BisDatum = DateTime.Now;
				stats.NameCountStats.Add(current);
			}
			return stats;
		}

		/// <summary>
		/// Entry point for queuing one activation: count it, wrap it with the session's calculator,
		/// make sure a worker exists, enqueue and signal, then rebalance the per-session limit.
		/// </summary>
		internal void AddSubscriptionToActivate(SubscriptionHolder yHolder, SubscriptionActivationInfoSet yInfoSet)
		{
			// Counting happens before queuing, so the name statistics include deliveries that
			// later expire or are removed from the queue.
			CountSubscriptionDelivery(yHolder, yInfoSet.Parameters);
			// Looking up the calculator here also registers a new session, which raises the
			// divisor used by the per-session limit.
			ActivateSubscriptionJob job = new ActivateSubscriptionJob(GetCalculatorForSession(yHolder.SessionId), yHolder, yInfoSet);
			// Guarantees a consumer for the job when no worker is registered; with existing
			// workers it does nothing, and extra workers are added later by workers or the
			// supervisor.
			EnsureOneWorkerThread();
			lock (_alSubscriptionActivateJobs.SyncRoot)
			{
				_alSubscriptionActivateJobs.Add(job);
				// Setting the event inside the queue lock pairs with the reset a worker performs
				// under the same lock when it empties the queue, so a new job cannot be left
				// behind an unsignalled event.
				_mevPayAttention.Set();
			}
			// Example: 5 workers and 2 sessions give each session 2 concurrent jobs; a sixth
			// session drops the integer result to 0, which is raised to 1.
			RecalcMaximumSessionBusyCount();
		}

		/// <summary>
		/// Beendet alle Threads des Activators
		/// </summary>
		public void Close()
		{
			// Both events are set so that workers blocked in the five-second wait for work wake
			// immediately and then see the shutdown flag.
			_mevShutDown.Set();
			_mevPayAttention.Set();
			// The overall budget is five minutes, but each join is clamped to between 0.01 and 1
			// minute; if the joins time out, the first five wait a minute each and later ones get
			// 0.6 seconds.
			DateTime deadline = DateTime.Now.AddMinutes(5);
			ActivatorThreadHolder[] holders;
			lock (_htexThreadHoldersByName.SyncRoot)
			{
				holders = _htexThreadHoldersByName.ValuesToArray();
			}
			foreach (ActivatorThreadHolder holder in holders)
			{
				try
				{
					double waitMinutes = deadline.Subtract(DateTime.Now).TotalMinutes;
					if (waitMinutes < 0.01)
					{
						waitMinutes = 0.01;
					}
					if (waitMinutes > 1)
					{
						waitMinutes = 1;
					}
					// Thread is read again after the join because the holder's Dispose, run by the
					// worker when it leaves its loop, sets it to null.
					if (holder.Thread != null
					    && !holder.Thread.Join(TimeSpan.FromMinutes(waitMinutes))
					    && holder.Thread != null)
					{
						// A thread that did not finish in time is aborted; any exception here is
						// swallowed so the remaining holders are still handled.
						holder.Thread.Abort();
					}
				}
				catch
				{
				}
			}
			lock (_htexThreadHoldersByName.SyncRoot)
			{
				// The registry is emptied here as well as by the exiting workers themselves.
				_htexThreadHoldersByName.Clear();
			}
			if (_threadSuperVisor != null)
			{
				// The supervisor's abort handler resets the abort and logs the end of the thread.
				_threadSuperVisor.Abort();
			}
			_threadSuperVisor = null;
		}

		/// <summary>
		/// Removes queued jobs of the session, discards its latency data, then rebuilds the overall
		/// latency and the per-session limit; returns how many queued jobs were removed.
		/// </summary>
		public int RemoveJobsForSession(Guid ySessionID)
		{
			int removed = 0;
			try
			{
				lock (_alSubscriptionActivateJobs.SyncRoot)
				{
					// After RemoveAt the index steps back so the element that moved into slot i is
					// examined; with [A(s), B(s), C] both A and B are removed and C is kept.
					for (int i = 0; i < _alSubscriptionActivateJobs.Count; i++)
					{
						ActivateSubscriptionJob job = _alSubscriptionActivateJobs[i] as ActivateSubscriptionJob;
						// Jobs whose holder is gone report Guid.Empty and so match only when
						// Guid.Empty is passed.
						if (job.HolderSessionID == ySessionID)
						{
							_alSubscriptionActivateJobs.RemoveAt(i);
							i--;
							// Only queued jobs are affected; a job already taken by a worker keeps
							// running with its own references.
							job.Dispose();
							removed++;
						}
					}
				}
				lock (_htexLatencyBySessionID.SyncRoot)
				{
					// Running jobs keep their reference to the removed calculator, so their busy
					// counts and latencies go to an object no longer in the map.
					_htexLatencyBySessionID.Remove(ySessionID);
				}
				ReCalculateGesamtLatencyDataAbsolute();
				RecalcMaximumSessionBusyCount();
			}
			catch (Exception ex)
			{
				// On an error the exception is logged and the count of jobs removed so far is
				// returned.
				SubsDebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
			return removed;
		}

		/// <summary>
		/// Same scan as RemoveJobsForSession but by subscription, leaving latency data and the
		/// per-session limit unchanged.
		/// </summary>
		public int RemoveJobsForSubscription(Guid ySubscriptionID)
		{
			int removed = 0;
			try
			{
				lock (_alSubscriptionActivateJobs.SyncRoot)
				{
					for (int i = 0; i < _alSubscriptionActivateJobs.Count; i++)
					{
						ActivateSubscriptionJob job = _alSubscriptionActivateJobs[i] as ActivateSubscriptionJob;
						if (job.HolderSubscriptionID == ySubscriptionID)
						{
							_alSubscriptionActivateJobs.RemoveAt(i);
							i--;
							job.Dispose();
							removed++;
						}
					}
				}
			}
			catch (Exception ex)
			{
				SubsDebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
			return removed;
		}

		internal int RemoveJobsForSubscriptionHolder(SubscriptionHolder yHolder)
		{
			int removed = 0;
			try
			{
				lock (_alSubscriptionActivateJobs.SyncRoot)
				{
					for (int i = 0; i < _alSubscriptionActivateJobs.Count; i++)
					{
						ActivateSubscriptionJob job = _alSubscriptionActivateJobs[i] as ActivateSubscriptionJob;
						// Matches by object identity of the holder, not by its IDs.
						if (job.HolderInstance == yHolder)
						{
							_alSubscriptionActivateJobs.RemoveAt(i);
							i--;
							job.Dispose();
							removed++;
						}
					}
				}
			}
			catch (Exception ex)
			{
				SubsDebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
			return removed;
		}

		#endregion

		#region Worker threads

		/// <summary>
		/// Body of every worker thread, started with its own ActivatorThreadHolder as state. It
		/// waits for the pay-attention event, then repeatedly takes one eligible job under the
		/// queue lock, runs it outside the lock and records its duration, until no eligible job is
		/// left. Whatever ends the loop, the finally block unregisters and disposes the holder.
		/// </summary>
		private void WorkerThreadActivateSubscriptionsForStateHolder(object yState)
		{
			ActivatorThreadHolder threadHolder = yState as ActivatorThreadHolder;
			CallContextHelper.FreeAllKnownDataSlots();
			// Stays true unless the loop ends normally, so the finally block tries ResetAbort
			// after an abort or an error; any exception from that call is swallowed.
			bool resetAbort = true;
			try
			{
				// A one-millisecond wait makes this a near non-blocking test of the shutdown event
				// between rounds.
				while (!_mevShutDown.WaitOne(1, false))
				{
					// The five-second timeout lets an idle thread recheck shutdown even when no
					// job arrives.
					if (!_mevPayAttention.WaitOne(5000, false))
					{
						continue;
					}
					// The supervisor sets CloseWork on surplus idle threads and then signals the
					// event so this check is reached.
					if (threadHolder.CloseWork)
					{
						break;
					}
					bool moreJobs = true;
					while (moreJobs)
					{
						// Counts jobs passed over before the one taken in this scan; later it
						// tells whether the rest of the queue still holds jobs not yet judged
						// ineligible.
						int skippedCount = 0;
						moreJobs = false;
						bool addWorker = false;
						ActivateSubscriptionJob job = null;
						lock (_alSubscriptionActivateJobs.SyncRoot)
						{
							if (_alSubscriptionActivateJobs.Count > 0)
							{
								// First waiting job and its queue index for each nonzero quality
								// class, used when no class-0 job is eligible.
								HashtableEx<int, ActivateSubscriptionJob> jobsByClass = new HashtableEx<int, ActivateSubscriptionJob>();
								HashtableEx<int, int> indexByClass = new HashtableEx<int, int>();
								int jobIndex = -1;
								for (int i = 0; i < _alSubscriptionActivateJobs.Count; i++)
								{
									job = _alSubscriptionActivateJobs[i] as ActivateSubscriptionJob;
									jobIndex = i;
									bool takeJob = true;
									// A session already at its limit is skipped, whatever its
									// class.
									if (job.SessionCalculator.SessionSubscriptionActivationBusyCount >= _maximumSessionBusyCount)
									{
										takeJob = false;
									}
									else
									{
										// Class-0 sessions are served immediately in queue order;
										// for slower classes only the first job of each class is
										// remembered and the scan continues.
										int qualityClass = job.SessionCalculator.SessionQualityClass;
										if (qualityClass != 0)
										{
											takeJob = false;
											if (!indexByClass.ContainsKey(qualityClass))
											{
												indexByClass[qualityClass] = i;
												jobsByClass[qualityClass] = job;
											}
										}
									}
									if (takeJob)
									{
										// The busy count is raised while the queue lock is still
										// held, so another worker scanning next sees the session's
										// new load.
										job.SessionCalculator.IncrementSessionSubscriptionActivationBusyCount();
										break;
									}
									// Resetting job means it is null after the loop whenever no
									// class-0 job was taken.
									job = null;
									skippedCount++;
								}
								// Fallback picks the lowest class whose session is still under its
								// limit; e.g. with queue [session A class 3, session B class 1]
								// the class-1 job of B is taken although it is further back, and
								// class 0, which is not stored, reads as null.
								if (job == null && jobsByClass.Count > 0)
								{
									for (int qualityClass = 0; qualityClass <= MaxLatencyClass; qualityClass++)
									{
										ActivateSubscriptionJob candidate = jobsByClass[qualityClass];
										if (candidate != null
										    && candidate.SessionCalculator.SessionSubscriptionActivationBusyCount < _maximumSessionBusyCount)
										{
											candidate.SessionCalculator.IncrementSessionSubscriptionActivationBusyCount();
											job = candidate;
											jobIndex = indexByClass[qualityClass];
											break;
										}
									}
								}
								if (job != null)
								{
									// The index from the scan is still valid because the lock has
									// not been released.
									_alSubscriptionActivateJobs.RemoveAt(jobIndex);
									// Resetting under the same lock as the Set in
									// AddSubscriptionToActivate keeps the event from being cleared
									// while jobs remain.
									if (_alSubscriptionActivateJobs.Count <= 0)
									{
										_mevPayAttention.Reset();
									}
									else
									{
										// Jobs are left over, so another worker may be started
										// after the lock is released, within the configured
										// maximum.
										addWorker = true;
									}
								}
							}
						}
						if (addWorker)
						{
							AddWorkerThreadIfPossible();
						}
						if (job != null)
						{
							try
							{
								// Expired jobs are dropped without running but still release their
								// busy slot; a job without info set reports MinValue and counts as
								// expired.
								if (job.Expires >= DateTime.Now)
								{
									string url = null;
									double dauerSecs = 0;
									// Marking the holder busy lets the supervisor measure this
									// activation and abort it if it exceeds
									// MaximumSecondsThreadBusy.
									threadHolder.SetBusy(job.HolderLastUsedURL);
									try
									{
										url = job.HolderLastUsedURL;
										// Returns the duration reported by the subscription
										// holder; activation errors are caught inside and leave
										// the duration at 0.
										dauerSecs = job.PerformActivateSubscription(this);
									}
									finally
									{
										// Runs even when the thread is aborted mid-activation, so
										// the session slot is released and a measurement, possibly
										// 0, is still recorded.
										job.SessionCalculator.DecrementSessionSubscriptionActivationBusyCount();
										threadHolder.SetNonBusy();
										// url is still null only when reading the holder's URL did
										// not complete, so the latency is filed under a fixed
										// placeholder.
										if (url == null)
										{
											url = "<unbekannt>";
										}
										NoticeLatencyData(job.SessionCalculator, dauerSecs, url);
									}
								}
								else
								{
									job.SessionCalculator.DecrementSessionSubscriptionActivationBusyCount();
									SubsDebugLogW.WriteLine(SubscriptionManager._logChannel,
									                        string.Format("Worker-Thread {0}: Activation {1:dd.MM.yyyy HH:mm:ss} abgelaufen und unterdrückt! {2}",
									                                      Thread.CurrentThread.Name, job.Expires, job));
								}
							}
							finally
							{
								// The job is disposed whether it ran, expired or failed.
								job.Dispose();
							}
						}
						lock (_alSubscriptionActivateJobs.SyncRoot)
						{
							// Queue length minus jobs skipped in this scan; e.g. 4 queued, 2
							// skipped and the third taken leaves 3, and 3 - 2 = 1 triggers another
							// pass, while 4 skipped of 4 gives 0 and returns to waiting.
							if (_alSubscriptionActivateJobs.Count - skippedCount > 0)
							{
								moreJobs = true;
							}
						}
					}
				}
				// Normal end of the loop, so no ResetAbort is needed.
				resetAbort = false;
			}
			catch (ThreadAbortException)
			{
				// The abort comes from the supervisor or from Close; it is logged and the finally
				// block resets it so the thread can finish its cleanup.
				SubsDebugLogP.WriteLine(SubscriptionManager._logChannelSuperVisor, "Worker-Thread {0}: Beende jetzt!!!", Thread.CurrentThread.Name);
				resetAbort = true;
			}
			catch (Exception ex)
			{
				// Any other exception ends this worker; the supervisor's checks can start
				// replacements.
				SubsDebugLogE.WriteLine(SubscriptionManager._logChannelSuperVisor, "Fehler im WorkerThread (KO-Kriterium!!!):\r\n{0}", new ExceptionInfo(ex));
				resetAbort = true;
			}
			finally
			{
				try
				{
					if (resetAbort)
					{
						Thread.ResetAbort();
					}
				}
				catch
				{
				}
				try
				{
					// After removal CurrentWorkerThreadCount drops, which lets
					// EnsureOneWorkerThread and AddWorkerThreadIfPossible start new threads.
					lock (_htexThreadHoldersByName.SyncRoot)
					{
						_htexThreadHoldersByName.Remove(threadHolder.ThreadName);
						threadHolder.Dispose();
					}
				}
				catch (Exception ex)
				{
					SubsDebugLogE.WriteLine(SubscriptionManager._logChannelSuperVisor, "Fehler beim Austragen eines beendeten WorkerThreads:\r\n{0}", new ExceptionInfo(ex));
				}
			}
		}

		/// <summary>
		/// Called for every queued job and on each supervisor tick; it starts a thread when none is
		/// registered, without looking at MaximumWorkerThreads.
		/// </summary>
		private void EnsureOneWorkerThread()
		{
			lock (_htexThreadHoldersByName.SyncRoot)
			{
				if (_htexThreadHoldersByName.Count <= 0)
				{
					AddWorkerThread();
				}
			}
		}

		/// <summary>
		/// Below the maximum, adds a thread when every registered holder is busy or marked dead; at
		/// or above the maximum it does nothing.
		/// </summary>
		private void EnsureOneFreeWorkerThreadIfPossible()
		{
			lock (_htexThreadHoldersByName.SyncRoot)
			{
				if (_htexThreadHoldersByName.Count < _maximumWorkerThreads)
				{
					SubsDebugLogI.WriteLine(SubscriptionManager._logChannelSuperVisor,
					                        "Es sind nur {0} von max. {1} Workerthreads gestartet. Prüfe, ob mind. ein untätiger Thread da ist...",
					                        _htexThreadHoldersByName.Count, _maximumWorkerThreads);
					bool freeThreadFound = false;
					// The registry lock is held through this scan and is entered again by
					// AddWorkerThreadIfPossible on the same thread, which Monitor locks permit.
					foreach (ActivatorThreadHolder holder in _htexThreadHoldersByName.Values)
					{
						if (!holder.Busy && !holder.MarkedDead)
						{
							freeThreadFound = true;
							break;
						}
					}
					if (!freeThreadFound)
					{
						SubsDebugLogP.WriteLine(SubscriptionManager._logChannelSuperVisor, "Es sind alle Threads busy! Versuche daher, einen weiteren Thread zu starten.");
						AddWorkerThreadIfPossible();
					}
					else
					{
						SubsDebugLogI.WriteLine(SubscriptionManager._logChannelSuperVisor, "Es ist mind. ein nicht beschäftigter Thread vorhanden, es sind genug WorkerThreads vorhanden!");
					}
				}
			}
		}

		/// <summary>
		/// Adds a thread only while fewer than MaximumWorkerThreads are registered; the log text is
		/// built under the lock and written after releasing it.
		/// </summary>
		private void AddWorkerThreadIfPossible()
		{
			string message = "";
			try
			{
				lock (_htexThreadHoldersByName.SyncRoot)
				{
					if (_htexThreadHoldersByName.Count < _maximumWorkerThreads)
					{
						message = string.Format("Füge neuen Thread hinzu, aktuell {0} von max. {1} Threads.", _htexThreadHoldersByName.Count, _maximumWorkerThreads);
						AddWorkerThread();
					}
				}
			}
			finally
			{
				if (!StringHelpers.IsNullOrEmpty(message))
				{
					SubsDebugLogI.WriteLine(SubscriptionManager._logChannel, message);
				}
			}
		}

		private void AddWorkerThread()
		{
			lock (_htexThreadHoldersByName.SyncRoot)
			{
				_threadGenerationCount++;
				long generation = _threadGenerationCount;
				// Example: generation 12 gives the name SubscriptionActivator0000012.
				string name = string.Format("SubscriptionActivator{0}", StringHelpers.PadLeft(generation.ToString(), 7, '0'));
				ActivatorThreadHolder holder = new ActivatorThreadHolder(this, name);
				// The holder is registered before its thread starts so that the worker's cleanup
				// can find and remove it by name; a failed start removes it again here.
				_htexThreadHoldersByName[name] = holder;
				try
				{
					holder.StartThread();
				}
				catch (Exception ex)
				{
					_htexThreadHoldersByName.Remove(name);
					SubsDebugLogE.WriteLine(SubscriptionManager._logChannel, "Fehler beim Starten eines WorkerThreads:\r\n{0}", new ExceptionInfo(ex));
				}
			}
		}

		#endregion

		#region Latency calculation

		private void RecalcMaximumSessionBusyCount()
		{
			lock (_htexLatencyBySessionID.SyncRoot)
			{
				if (_htexLatencyBySessionID.Count > 0)
				{
					// Integer division, e.g. 5 workers over 3 sessions gives 1 and 12 over 5 gives
					// 2; results below 1 are raised to 1, and with no sessions the whole pool is
					// allowed.
					int perSession = MaximumWorkerThreads/_htexLatencyBySessionID.Count;
					if (perSession < 1)
					{
						perSession = 1;
					}
					_maximumSessionBusyCount = perSession;
				}
				else
				{
					_maximumSessionBusyCount = MaximumWorkerThreads;
				}
			}
		}

		private SubscriptionSessionLatencyCalculator GetCalculatorForSession(Guid ySessionID)
		{
			SubscriptionSessionLatencyCalculator calculator = null;
			lock (_htexLatencyBySessionID.SyncRoot)
			{
				// A missing session reads as null, and a new calculator is stored so later jobs of
				// the session share it.
				calculator = _htexLatencyBySessionID[ySessionID];
				if (calculator == null)
				{
					calculator = new SubscriptionSessionLatencyCalculator(ySessionID);
					_htexLatencyBySessionID[ySessionID] = calculator;
				}
			}
			return calculator;
		}

		/// <summary>
		/// Feeds one measured duration into the session's calculator and the overall record, then
		/// refreshes classes and the per-session limit.
		/// </summary>
		private void NoticeLatencyData(SubscriptionSessionLatencyCalculator ySessionCalculator, double yDauerSecs, string yURL)
		{
			bool relevantChanged;
			ySessionCalculator.AddOccurence(yDauerSecs, yURL, _gesamtLatencyData, out relevantChanged);
			// Once the 30-second interval has passed, a full rebuild also reclassifies sessions;
			// otherwise classes are recomputed only when AddOccurence reported a relevant change.
			if (DateTime.Now > _nextAbsoluteCalc)
			{
				ReCalculateGesamtLatencyDataAbsolute();
			}
			else if (relevantChanged)
			{
				RecalcKlassenEinteilungenAllerSessionsAufBasisGesamtLatency();
			}
			RecalcMaximumSessionBusyCount();
		}

		/// <summary>
		/// Rebuilds the overall record from scratch: lowest minimum, highest maximum and latest
		/// occurrence over the session calculators, plus summed totals, then reclassifies every
		/// session and schedules the next rebuild 30 seconds ahead.
		/// </summary>
		private void ReCalculateGesamtLatencyDataAbsolute()
		{
			// With no sessions these start values are stored unchanged, and the reclassification
			// loop has nothing to visit.
			double min = double.MaxValue;
			double max = double.MinValue;
			double summe = 0;
			long count = 0;
			DateTime lastTry = DateTime.MinValue;
			lock (_htexLatencyBySessionID.SyncRoot)
			{
				foreach (KeyValuePair<Guid, SubscriptionSessionLatencyCalculator> pair in _htexLatencyBySessionID)
				{
					SubscriptionSessionLatencyCalculator calculator = pair.Value;
					if (calculator.MinDauerSecs < min)
					{
						min = calculator.MinDauerSecs;
					}
					if (calculator.MaxDauerSecs > max)
					{
						max = calculator.MaxDauerSecs;
					}
					if (calculator.LastOccurence > lastTry)
					{
						lastTry = calculator.LastOccurence;
					}
					// Each calculator's SummeDauernSecs covers its retained window of up to 20
					// durations, while Count is its number of activations noted so far.
					summe += calculator.SummeDauernSecs;
					count += calculator.Count;
				}
				_gesamtLatencyData.SetData(count, lastTry, min, max, summe);
				RecalcKlassenEinteilungenAllerSessionsAufBasisGesamtLatency();
			}
			_nextAbsoluteCalc = DateTime.Now.AddSeconds(IntervalAbsoluteRecalcSeconds);
		}

		private void RecalcKlassenEinteilungenAllerSessionsAufBasisGesamtLatency()
		{
			double min = _gesamtLatencyData.MinDauerSecs;
			// factor is the width of the overall range and then becomes 5 divided by it; when min
			// equals max it stays 0, so a session gets ceil(-0.3) = 0, class 0.
			double factor = _gesamtLatencyData.MaxDauerSecs - min;
			if (factor != 0)
			{
				factor = Convert.ToDouble(MaxLatencyClass)/factor;
			}
			lock (_htexLatencyBySessionID.SyncRoot)
			{
				foreach (KeyValuePair<Guid, SubscriptionSessionLatencyCalculator> pair in _htexLatencyBySessionID)
				{
					SubscriptionSessionLatencyCalculator calculator = pair.Value;
					// Example: min 1 s, max 11 s, factor 0.5; average 1.5 gives ceil(-0.05) = 0,
					// average 2 gives ceil(0.2) = 1, average 11 gives ceil(4.7) = 5; results are
					// then clamped to 0..5.
					int qualityClass = Convert.ToInt32(Math.Ceiling((calculator.AverageDauerSecs - min)*factor - 0.3));
					if (qualityClass < 0)
					{
						qualityClass = 0;
					}
					if (qualityClass > MaxLatencyClass)
					{
						qualityClass = MaxLatencyClass;
					}
					calculator.SessionQualityClass = qualityClass;
				}
			}
		}

		#endregion

		#region Supervisor

		/// <summary>
		/// Supervisor loop: one-second ticks that keep a worker alive and check for a free worker,
		/// followed once per cycle by stopping overlong and surplus threads, rolling the name
		/// statistics and the periodic statistics dump.
		/// </summary>
		private void WorkerThreadSuperVisor()
		{
			try
			{
				while (true)
				{
					// The free-check counter restarts with every cycle.
					int ensureFreeCounter = 0;
					for (int sec = 0; sec < _supervisorThreadTaktungSecs; sec++)
					{
						Thread.Sleep(1000);
						EnsureOneWorkerThread();
						// With the default 10 the check runs on tick 11, 22 and so on.
						if (ensureFreeCounter >= _supervisorThreadEnsureFreeThreadTaktungSecs)
						{
							ensureFreeCounter = 0;
							EnsureOneFreeWorkerThreadIfPossible();
						}
						else
						{
							ensureFreeCounter++;
						}
					}
					int threadCount = 0;
					lock (_htexThreadHoldersByName.SyncRoot)
					{
						threadCount = _htexThreadHoldersByName.Count;
					}
					int jobCount = 0;
					lock (_alSubscriptionActivateJobs.SyncRoot)
					{
						jobCount = _alSubscriptionActivateJobs.Count;
					}
					SubsDebugLogP.WriteLine(SubscriptionManager._logChannelSuperVisor,
					                        "Prüfe nun {0} Activator-Threads (aktuell stehen {1} Activator-Jobs an)...", threadCount, jobCount);
					// Threads to stop are collected under the registry lock but joined and aborted
					// after it is released, since a stopping worker takes that lock in its finally
					// block to unregister.
					List<ActivatorThreadHolder> toStop = new List<ActivatorThreadHolder>();
					lock (_htexThreadHoldersByName.SyncRoot)
					{
						foreach (ActivatorThreadHolder holder in _htexThreadHoldersByName.Values)
						{
							if (holder.Busy && holder.CurrentBusyDurationSecs > _maximumSecondsThreadBusy)
							{
								SubsDebugLogP.WriteLine(SubscriptionManager._logChannelSuperVisor, "Thread {0} ist zu lange busy ({1:0.000}s)!",
								                        holder.ThreadName, holder.CurrentBusyDurationSecs);
								toStop.Add(holder);
							}
						}
						// Surplus idle threads are asked to close until the remaining count
						// reaches the maximum; e.g. 7 threads with a maximum of 5 closes the first
						// two idle ones found.
						if (_htexThreadHoldersByName.Count > MaximumWorkerThreads)
						{
							int closing = 0;
							foreach (ActivatorThreadHolder holder in _htexThreadHoldersByName.Values)
							{
								if (!holder.Busy)
								{
									SubsDebugLogP.WriteLine(SubscriptionManager._logChannelSuperVisor,
									                        "Es gibt zu viele WorkerThreads ({0} anstatt max. {1}) Thread {2} ist im Moment untätig, er wird daher beendet!",
									                        _htexThreadHoldersByName.Count, MaximumWorkerThreads, holder.ThreadName);
									holder.CloseWork = true;
									try
									{
										// Waking the workers makes the chosen idle thread reach
										// its CloseWork check.
										_mevPayAttention.Set();
									}
									catch
									{
									}
									toStop.Add(holder);
									closing++;
								}
								if (_htexThreadHoldersByName.Count - closing <= MaximumWorkerThreads)
								{
									break;
								}
							}
						}
					}
					int abortedCount = 0;
					foreach (ActivatorThreadHolder holder in toStop)
					{
						try
						{
							if (holder.Thread != null)
							{
								bool abort = true;
								// A thread asked to close gets 50 ms to leave by itself; overlong
								// busy threads and slow closers are aborted.
								if (holder.CloseWork && holder.Thread.Join(50))
								{
									abort = false;
								}
								if (abort)
								{
									holder.Thread.Abort();
								}
								// The flag lets statistics and the free-worker check treat the
								// holder as unavailable until its thread unregisters.
								holder.MarkedDead = true;
								abortedCount++;
							}
						}
						catch (Exception ex)
						{
							SubsDebugLogE.WriteLine(SubscriptionManager._logChannel, "Fehler Beim Abbruch eines Subscription-Activator-Worker-Threads:\r\n{0}", new ExceptionInfo(ex));
						}
					}
					SubsDebugLogP.WriteLine(SubscriptionManager._logChannel,
					                        "SubscriptionActivatorSuperVisor-Thread: Es wurden {0} WorkerThreads aufgrund zu langer busy-Dauer abgebrochen!", abortedCount);
					// Both housekeeping steps run once per cycle, so name-count rollover and the
					// statistics dump happen with up to a cycle's delay.
					AusmistenNameCountStats();
					CheckDebugLogSubscriptionsStats(null);
				}
			}
			catch (ThreadAbortException)
			{
				// Close aborts this thread; resetting the abort lets it log and end normally.
				Thread.ResetAbort();
				SubsDebugLogE.WriteLine(SubscriptionManager._logChannel, "SubscriptionActivator-Supervisorthread wird nun beendet !!!");
			}
			catch (Exception ex)
			{
				SubsDebugLogE.WriteLine(SubscriptionManager._logChannel, "Fehler in SubscriptionActivator-Supervisorthread, er wird nun beendet:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		/// <summary>
		/// Writes the GetStatistics report to the stats log channel once the interval has passed;
		/// exceptions are collected in a local listener and handed on instead of reaching the
		/// supervisor loop.
		/// </summary>
		private void CheckDebugLogSubscriptionsStats(ExceptionListener yListener = null)
		{
			ExceptionListener listener = new ExceptionListener("CheckDebugLogSubscriptionsStats");
			try
			{
				// Checked only at the end of a supervisor cycle, so with two-minute cycles a
				// 15-minute interval results in a dump about every 16 minutes.
				if (_lastStatisticsLogged.AddMinutes(StatisticsIntervalMinutes) <= DateTime.Now)
				{
					SubscriptionActivatorStatistics stats = GetStatistics();
					using (StringWriter writer = new StringWriter())
					{
						stats.WriteFormattedTo(writer);
						SubsDebugLogP.WriteLine(SubscriptionManager._logChannelStats, writer.ToString());
					}
					_lastStatisticsLogged = DateTime.Now;
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
		}

		#endregion

		#region Name count statistics

		/// <summary>
		/// Drops closed intervals that ended more than four days ago and rolls the open interval
		/// once it began more than four hours ago, which keeps roughly 24 closed intervals plus the
		/// open one.
		/// </summary>
		private void AusmistenNameCountStats()
		{
			lock (_lockObjectCountStats)
			{
				DateTime oldest = DateTime.Now.Subtract(_maximumAgeNameCountStats);
				// The index steps back after RemoveAt so the element that moved into slot i is
				// also checked.
				for (int i = 0; i < _listCountStats.Count; i++)
				{
					if (_listCountStats[i].BisDatum < oldest)
					{
						_listCountStats.RemoveAt(i);
						i--;
					}
				}
				if (_currentCountStats != null)
				{
					DateTime intervalStart = DateTime.Now.Subtract(_intervalNameCountStats);
					if (_currentCountStats.VonDatum < intervalStart)
					{
						// The closed interval gets its end time and moves to the list; the new one
						// starts at the current time.
						_currentCountStats.BisDatum = DateTime.Now;
						_listCountStats.Add(_currentCountStats);
						_currentCountStats = new SubscriptionNameCountStats();
					}
				}
			}
		}

		/// <summary>
		/// Counts one delivery per subscription name in the open interval; ObjectDirty deliveries
		/// are split by the value of their DIRTYEVENTARGSTYPE parameter, e.g. ObjectDirty(X).
		/// </summary>
		internal void CountSubscriptionDelivery(SubscriptionHolder yHolder, DictionaryEntry[] yParameters)
		{
			string name = yHolder.Name;
			if (name == "ObjectDirty" && yParameters != null)
			{
				foreach (DictionaryEntry entry in yParameters)
				{
					// Only the first matching parameter is used.
					if (entry.Key as string == "DIRTYEVENTARGSTYPE")
					{
						name = string.Format("{0}({1})", name, entry.Value);
						break;
					}
				}
			}
			lock (_lockObjectCountStats)
			{
				SubscriptionNameCountRecord record = _currentCountStats.HtexNameCounts[name];
				if (record == null)
				{
					record = new SubscriptionNameCountRecord();
					record.Name = name;
					_currentCountStats.HtexNameCounts[name] = record;
				}
				record.Anzahl++;
			}
		}

		#endregion

		#region Nested type: ActivateSubscriptionJob

		/// <summary>
		/// Couples a subscription holder, its activation info and the session's calculator in one
		/// queue entry; Dispose clears all three, and the ID and URL accessors return defaults
		/// instead of throwing so queue scans can run over disposed or failing holders.
		/// </summary>
		private class ActivateSubscriptionJob
		{
			#region Fields and constructor

			private SubscriptionHolder _holder;
			private SubscriptionActivationInfoSet _infoSet;
			private SubscriptionSessionLatencyCalculator _sessionCalculator;

			public ActivateSubscriptionJob(SubscriptionSessionLatencyCalculator ySessionCalculator,
			                               SubscriptionHolder yHolder,
			                               SubscriptionActivationInfoSet yInfoSet)
			{
				_holder = yHolder;
				_infoSet = yInfoSet;
				_sessionCalculator = ySessionCalculator;
			}

			#endregion

			#region public properties

			/// <summary>
			/// Any exception from the holder is swallowed and an empty string returned.
			/// </summary>
			public string HolderLastUsedURL
			{
				get
				{
					if (_holder != null)
					{
						try
						{
							return _holder.LastUsedUrl;
						}
						catch
						{
						}
					}
					return "";
				}
			}

			public Guid HolderSessionID
			{
				get
				{
					if (_holder != null)
					{
						try
						{
							return _holder.SessionId;
						}
						catch
						{
						}
					}
					return Guid.Empty;
				}
			}

			public Guid HolderSubscriptionID
			{
				get
				{
					if (_holder != null)
					{
						try
						{
							return _holder.SubscriptionID;
						}
						catch
						{
						}
					}
					return Guid.Empty;
				}
			}

			public SubscriptionSessionLatencyCalculator SessionCalculator
			{
				get { return _sessionCalculator; }
			}

			#endregion

			#region public methods

			/// <summary>
			/// Durchführung der aktivierung. 
			/// Gibt die benötigte Zeit zurück.
			/// </summary>
			/// <returns></returns>
			public double PerformActivateSubscription(SubscriptionActivator yActivator)
			{
				// The duration comes from the holder's out parameter; if the call throws, it stays
				// 0 unless the holder had set it before failing, and the error is logged rather
				// than rethrown.
				double dauerSecs = 0;
				// Durchführung der Aktivierung
				try
				{
					_holder.ActivateSubscriptionOfHolder(_infoSet.Parameters, out dauerSecs);
				}
				catch (Exception hex)
				{
					SubsDebugLogE.WriteLine(SubscriptionManager._logChannel,
					                        "Fehler beim Aktivieren der Subscription {0}:\r\n{1}", _holder,
					                        new ExceptionInfo(hex));
				}
				return dauerSecs;
			}

			/// <summary>
			/// Not IDisposable; it only drops references, after which SessionCalculator is null and
			/// Expires returns MinValue.
			/// </summary>
			public void Dispose()
			{
				_holder = null;
				_infoSet = null;
				_sessionCalculator = null;
			}

			#endregion

			#region public properties for debugging

			public SubscriptionHolder HolderInstance
			{
				get { return _holder; }
			}

			public SubscriptionActivationInfoSet InfoSet
			{
				get { return _infoSet; }
			}

			/// <summary>
			/// MinValue for a job without info set, which the worker treats as expired.
			/// </summary>
			public DateTime Expires
			{
				get { return (_infoSet != null) ? _infoSet.Expires : DateTime.MinValue; }
			}

			#endregion

			#region Overrides

			public override string ToString()
			{
				if (_holder != null)
				{
					return _holder.ToString();
				}
				else
				{
					return "~holder~null~";
				}
			}

			#endregion
		}

		#endregion

		#region Nested type: ActivatorThreadHolder

		/// <summary>
		/// Haltet Informationen über einen von uns verwalteten Thread
		/// </summary>
		private class ActivatorThreadHolder : IDisposable
		{
			#region Fields and constructors

			/// <summary>
			/// Parent whose worker method the thread runs; cleared on Dispose.
			/// </summary>
			private SubscriptionActivator _parent;
			private string _threadName = "";
			private EngineThread _thread;
			/// <summary>
			/// MinValue marks no running activation; SetNonBusy resets it.
			/// </summary>
			private DateTime _busyStart = DateTime.MinValue;
			private bool _busy = false;
			private double _lastBusyDuration = 0;
			private string _busyURL = "";
			/// <summary>
			/// Set by the supervisor after aborting or closing the thread; statistics and the
			/// free-worker check read it.
			/// </summary>
			private bool _markedDead = false;
			/// <summary>
			/// Set by the supervisor to ask an idle worker to leave its loop at the next wakeup.
			/// </summary>
			private bool _closeWork = false;

			public ActivatorThreadHolder(SubscriptionActivator yParent, string yName)
			{
				_parent = yParent;
				_threadName = yName;
			}

			~ActivatorThreadHolder()
			{
				Dispose(false);
			}

			#endregion

			#region design time support: Dispose()

			/// <summary>
			/// Both Dispose paths only clear the thread and parent references, after which Thread
			/// returns null.
			/// </summary>
			private void Dispose(bool yInDispose)
			{
				_thread = null;
				_parent = null;
			}

			public void Dispose()
			{
				Dispose(true);
			}

			#endregion

			#region public properties

			public SubscriptionActivator Parent
			{
				get { return _parent; }
			}

			public string ThreadName
			{
				get { return _threadName; }
			}

			public EngineThread Thread
			{
				get { return _thread; }
			}

			public double LastBusyDuration
			{
				get { return _lastBusyDuration; }
			}

			public bool Busy
			{
				get { return _busy; }
			}

			/// <summary>
			/// Holt ab, ob der Thread wegen Zeitüberschreitung abgebrochen wurde (markierung)
			/// </summary>
			public bool MarkedDead
			{
				get { return _markedDead; }
				set { _markedDead = value; }
			}

			public DateTime BusyStart
			{
				get { return _busyStart; }
			}

			public string BusyURL
			{
				get { return _busyURL; }
			}

			#endregion

			#region public methods

			/// <summary>
			/// Starten des Threads dieses Activators
			/// </summary>
			public void StartThread()
			{
				// The thread is created only once; it runs the parent's worker method and receives
				// this holder as its state argument.
				if (_thread == null)
				{
					_thread =
						new EngineThread(new ParameterizedThreadStart(_parent.WorkerThreadActivateSubscriptionsForStateHolder));
					_thread.Name = _threadName;
					_thread.Priority = ThreadPriority.BelowNormal;
					_thread.IsBackground = true;
				}

				_thread.Start(this);
			}

			/// <summary>
			/// Called by the worker just before an activation; the start time feeds
			/// CurrentBusyDurationSecs, which the supervisor compares with
			/// MaximumSecondsThreadBusy.
			/// </summary>
			public void SetBusy(string yURL)
			{
				_busy = true;
				_busyStart = DateTime.Now;
				_busyURL = yURL;
			}

			public void SetNonBusy()
			{
				_busy = false;
				// When the start time passes this check, e.g. busy for 2.5 s, LastBusyDuration
				// becomes 2.5; otherwise it is 0.
				if (DataHelpers.IsNonNeutralBisDatum(_busyStart))
				{
					_lastBusyDuration = DateTime.Now.Subtract(_busyStart).TotalSeconds;
				}
				else
				{
					_lastBusyDuration = 0;
				}
				_busyStart = DateTime.MinValue;
			}

			/// <summary>
			/// 0 while idle, otherwise seconds since SetBusy.
			/// </summary>
			public double CurrentBusyDurationSecs
			{
				get
				{
					if (_busy == false)
					{
						return 0;
					}
					return DateTime.Now.Subtract(_busyStart).TotalSeconds;
				}
			}

			#endregion

			#region properties cared by the SuperVisor Thread

			/// <summary>
			/// Ansage für den entsprechenden Workerthread, dass er sich beenden soll.
			/// </summary>
			public bool CloseWork
			{
				get { return _closeWork; }
				set { _closeWork = value; }
			}

			#endregion
		}

		#endregion

		#region Nested type: MultipleLatencyHolder

		/// <summary>
		/// Holder zum Sammeln von Latency-Erkenntnissen
		/// </summary>
		[Serializable]
		public class MultipleLatencyHolder
		{
			#region Fields and constructors

			/// <summary>
			/// Ring buffer of up to 20 durations for one URL or, with an empty URL, for a whole
			/// session.
			/// </summary>
			private double[] _occurences;
			/// <summary>
			/// Grows by one per added value until it equals the buffer length and then stays there.
			/// </summary>
			private int _currentFillCount = 0;
			private double _minDauerSecs;
			private double _maxDauerSecs;
			private double _summeDauernSecs;
			/// <summary>
			/// Starting at -1 makes the first value land in slot 0.
			/// </summary>
			private int _lastTryPointer = -1;
			private DateTime _lastOccurance = DateTime.MinValue;
			private string _url;

			public MultipleLatencyHolder(string yUrl)
			{
				_url = yUrl;
				_occurences = new double[AnzahlLatencyMesswerte];
			}

			#endregion

			#region public properties

			public string Url
			{
				get { return _url; }
			}

			public double[] Occurences
			{
				get { return _occurences; }
			}

			/// <summary>
			/// Anzahl der einzelnen gemessenen Besonderheiten
			/// </summary>
			public int CurrentFillCount
			{
				get { return _currentFillCount; }
			}

			/// <summary>
			/// Holt die Messwerte als Array
			/// </summary>
			/// <returns></returns>
			public double[] GetRelevantOccurances()
			{
				// Returns the filled slots in array order, which after wrap-around is not
				// chronological order.
				List<double> l1 = new List<double>();
				for (int i1 = 0; i1 < _currentFillCount; i1++)
				{
					l1.Add(_occurences[i1]);
				}
				return l1.ToArray();
			}

			/// <summary>
			/// Minimale Laufzeit in Sekunden
			/// </summary>
			public double MinDauerSecs
			{
				get { return _minDauerSecs; }
			}

			/// <summary>
			/// Maximale Laufzeit in Sekunden
			/// </summary>
			public double MaxDauerSecs
			{
				get { return _maxDauerSecs; }
			}

			/// <summary>
			/// Summe der Laufzeit in Sekunden
			/// </summary>
			public double SummeDauernSecs
			{
				get { return _summeDauernSecs; }
			}

			/// <summary>
			/// Durchschnittliche Laufzeit in Sekunden
			/// </summary>
			public double AverageDauerSecs
			{
				get
				{
					// Average of the retained values only, 0 before the first value.
					if (_currentFillCount > 0)
					{
						return (_summeDauernSecs/Convert.ToDouble(_currentFillCount));
					}
					return 0;
				}
			}

			public DateTime LastOccurance
			{
				get { return _lastOccurance; }
			}

			#endregion

			#region public methods

			/// <summary>
			/// Hinzufügen eines Messwertes
			/// </summary>
			/// <param name="yDatum"></param>
			/// <param name="yDauerSecs"></param>
			public void AddOccurence(DateTime yDatum, double yDauerSecs)
			{
				// Advances the pointer cyclically, overwrites the oldest slot and recomputes min,
				// max and sum over the filled slots; e.g. the 21st value goes into slot 0 and the
				// figures then cover values 2 to 21.
				_lastOccurance = yDatum;
				if (_currentFillCount < _occurences.Length)
				{
					_currentFillCount++;
				}
				_lastTryPointer++;
				if (_lastTryPointer >= _occurences.Length)
				{
					_lastTryPointer = 0;
				}
				_occurences[_lastTryPointer] = yDauerSecs;
				double max = double.MinValue;
				double min = double.MaxValue;
				double summe = 0;
				for (int i1 = 0; i1 < _currentFillCount; i1++)
				{
					double xx = _occurences[i1];
					if (xx > max)
					{
						max = xx;
					}
					if (xx < min)
					{
						min = xx;
					}
					summe += xx;
				}
				_summeDauernSecs = summe;
				_maxDauerSecs = max;
				_minDauerSecs = min;
			}

			/// <summary>
			/// Statistikobject für dieses Session-URL erstellen
			/// </summary>
			/// <returns></returns>
			public SubscriptionTargetStats CreateTargetStats()
			{
				// Snapshot of the buffer's current figures, used by GetStatistics for per-URL
				// target rows.
				return new SubscriptionTargetStats(_url)
				       	{AvgSecs = this.AverageDauerSecs, Count = CurrentFillCount, LastTry = LastOccurance, MaxSecs = this.MaxDauerSecs, MinSecs = this.MinDauerSecs, TotalSecs = this.SummeDauernSecs};
			}

			#endregion
		}

		#endregion

		#region SubscriptionTargetStats

		/// <summary>
		/// Target=Empfänger-Statistik
		/// </summary>
		[Serializable]
		public class SubscriptionTargetStats
		{
			#region Fields and constructors

			private string _url = "";
			/// <summary>
			/// MinSecs starts at MaxValue until a snapshot sets it.
			/// </summary>
			private double _minSecs = double.MaxValue;
			private double _maxSecs = 0;
			private double _totalSecs;
			private int _count = 0;
			private double _avgSecs;
			private DateTime _lastTry = DateTime.MinValue;

			public SubscriptionTargetStats(string yUrl)
			{
				_url = yUrl;
			}

			#endregion

			#region public properties

			public string Url
			{
				get { return _url; }
			}

			/// <summary>
			/// maximaler Wert
			/// </summary>
			public double MaxSecs
			{
				get { return _maxSecs; }
				set { _maxSecs = value; }
			}

			/// <summary>
			/// minimale Benötigte Zeit für ein Event dieser URL/Target
			/// </summary>
			public double MinSecs
			{
				get { return _minSecs; }
				set { _minSecs = value; }
			}

			public int Count
			{
				get { return _count; }
				set { _count = value; }
			}

			public double TotalSecs
			{
				get { return _totalSecs; }
				set { _totalSecs = value; }
			}

			public double AvgSecs
			{
				get { return _avgSecs; }
				set { _avgSecs = value; }
			}

			public DateTime LastTry
			{
				get { return _lastTry; }
				set { _lastTry = value; }
			}

			#endregion
		}

		#endregion

		#region SubscriptionTargetStatsComparer

		/// <summary>
		/// Vergleicher für die SubscriptionTargetStats-Objekte
		/// </summary>
		[Serializable]
		public class SubscriptionTargetStatsComparer : IComparer<SubscriptionTargetStats>,
		                                               System.Collections.IComparer
		{
			#region Explicit interface for IComparer implementations

			/// <summary>
			/// Orders by descending AvgSecs, e.g. averages 0.5, 3.0, 1.2 sort to 3.0, 1.2, 0.5; a
			/// null sorts ahead of a non-null entry.
			/// </summary>
			public int Compare(SubscriptionTargetStats yObj1, SubscriptionTargetStats yObj2)
			{
				if (yObj1 == null && yObj2 == null)
				{
					return 0;
				}
				if (yObj1 != null && yObj2 == null)
				{
					return +1;
				}
				if (yObj1 == null && yObj2 != null)
				{
					return -1;
				}
				return -yObj1.AvgSecs.CompareTo(yObj2.AvgSecs);
			}

			int System.Collections.IComparer.Compare(object x, object y)
			{
				// Arguments of other types become null and compare as such.
				return Compare(x as SubscriptionTargetStats, y as SubscriptionTargetStats);
			}

			#endregion
		}

		#endregion

		#region SubscriptionWorkerThreadStats

		/// <summary>
		/// Statistik für die WorkerThreads
		/// </summary>
		[Serializable]
		public class SubscriptionWorkerThreadStats
		{
			#region Fields and constructors

			private string _name;
			private bool _busy;
			private string _busyUrl;
			private DateTime _busyStart;
			private double _lastBusyDurtationSecs;
			private bool _markedDead;

			/// <summary>
			/// Snapshot of one holder's state, taken by GetStatistics.
			/// </summary>
			public SubscriptionWorkerThreadStats(string yName, bool yBusy, string yBusyUrl, DateTime yBusyStart,
			                                     double yLastBusyDurtationSecs, bool yMarkedDead)
			{
				_name = yName;
				_busy = yBusy;
				_busyStart = yBusyStart;
				_busyUrl = yBusyUrl;
				_lastBusyDurtationSecs = yLastBusyDurtationSecs;
				_markedDead = yMarkedDead;
			}

			#endregion

			#region public properties

			public string Name
			{
				get { return _name; }
			}

			public bool Busy
			{
				get { return _busy; }
			}

			public string BusyUrl
			{
				get { return _busyUrl; }
			}

			public DateTime BusyStart
			{
				get { return _busyStart; }
			}

			public double LastBusyDurtationSecs
			{
				get { return _lastBusyDurtationSecs; }
			}

			public bool MarkedDead
			{
				get { return _markedDead; }
			}

			#endregion
		}

		#endregion

		#region SubscriptionActivatorStatistics

		/// <summary>
		/// Statistiken zum Activator
		/// </summary>
		[Serializable]
		public class SubscriptionActivatorStatistics
		{
			#region Fields and constructors

			/// <summary>
			/// Time the statistics object was created, printed as the report timestamp.
			/// </summary>
			private DateTime _stichdatum = DateTime.Now;
			private int _maximumWorkerThreads;
			private int _workerThreadsRunning;
			private int _workerThreadsDead;
			private int _workerThreadsBusy;
			private int _workerThreadsFree;
			private int _jobQueueLength;
			private double _maxDauerSecs;
			private double _minDauerSecs;
			private double _avgDauerSecs;
			private long _gesamtCount;
			private SubscriptionTargetStats[] _targetStats = new SubscriptionTargetStats[0];
			private SubscriptionWorkerThreadStats[] _busyThreadStats = new SubscriptionWorkerThreadStats[0];
			private SubscriptionWorkerThreadStats[] _freeThreadStats = new SubscriptionWorkerThreadStats[0];
			private SubscriptionSessionLatencyCalculator[] _sessionLatencys = new SubscriptionSessionLatencyCalculator[0];
			/// <summary>
			/// Filled by GetStatistics through the getter; there is no setter.
			/// </summary>
			private List<SubscriptionNameCountStats> _nameCountStats = new List<SubscriptionNameCountStats>();

			public SubscriptionActivatorStatistics()
			{
			}

			#endregion

			#region public properties

			public DateTime Stichdatum
			{
				get { return _stichdatum; }
			}

			public int MaximumWorkerThreads
			{
				get { return _maximumWorkerThreads; }
				set { _maximumWorkerThreads = value; }
			}

			public int WorkerThreadsRunning
			{
				get { return _workerThreadsRunning; }
				set { _workerThreadsRunning = value; }
			}

			public int WorkerThreadsBusy
			{
				get { return _workerThreadsBusy; }
				set { _workerThreadsBusy = value; }
			}

			public int WorkerThreadsFree
			{
				get { return _workerThreadsFree; }
				set { _workerThreadsFree = value; }
			}

			public SubscriptionTargetStats[] TargetStats
			{
				get { return _targetStats; }
				set { _targetStats = value; }
			}

			public SubscriptionWorkerThreadStats[] BusyThreadStats
			{
				get { return _busyThreadStats; }
				set { _busyThreadStats = value; }
			}

			public SubscriptionWorkerThreadStats[] FreeThreadStats
			{
				get { return _freeThreadStats; }
				set { _freeThreadStats = value; }
			}

			/// <summary>
			/// Anzahl der Events, bei denen der Client für eine Aktivierung noch wartet
			/// </summary>
			public int JobQueueLength
			{
				get { return _jobQueueLength; }
				set { _jobQueueLength = value; }
			}

			public SubscriptionSessionLatencyCalculator[] SessionLatencys
			{
				get { return _sessionLatencys; }
				set { _sessionLatencys = value; }
			}

			public double MaxDauerSecs
			{
				get { return _maxDauerSecs; }
				set { _maxDauerSecs = value; }
			}

			public double MinDauerSecs
			{
				get { return _minDauerSecs; }
				set { _minDauerSecs = value; }
			}

			public double AvgDauerSecs
			{
				get { return _avgDauerSecs; }
				set { _avgDauerSecs = value; }
			}

			public long GesamtCount
			{
				get { return _gesamtCount; }
				set { _gesamtCount = value; }
			}

			public int WorkerThreadsDead
			{
				get { return _workerThreadsDead; }
				set { _workerThreadsDead = value; }
			}

			public List<SubscriptionNameCountStats> NameCountStats
			{
				get { return _nameCountStats; }
			}

			#endregion

			#region Printable form

			/// <summary>
			/// Renders the statistics as fixed-width text tables; the name-count list is sorted in
			/// place, so this call reorders NameCountStats of the object.
			/// </summary>
			public void WriteFormattedTo(TextWriter w)
			{
				SubscriptionActivatorStatistics stats = this;

				w.WriteLine("Subscription Statistik {0:dd.MM.yyyy, HH:mm:ss}", stats.Stichdatum);
				w.WriteLine("--");
				w.WriteLine();
				w.WriteLine("Current JobQueueLength: {0}", stats.JobQueueLength);
				w.WriteLine("Maximum Worker-Threads: {0}", stats.MaximumWorkerThreads);
				w.WriteLine("Worker-Threads running: {0}", stats.WorkerThreadsRunning);
				w.WriteLine("Worker-Threads dead:    {0}", stats.WorkerThreadsDead);
				w.WriteLine("Worker-Threads busy:    {0}", stats.WorkerThreadsBusy);
				w.WriteLine("Worker-Threads free:    {0}", stats.WorkerThreadsFree);
				w.WriteLine();
				w.WriteLine("Overall Statistics");
				w.WriteLine("------------------");
				w.WriteLine("Max Duration: {0,10:0.00} s", stats.MaxDauerSecs);
				w.WriteLine("Min Duration: {0,10:0.00} s", stats.MinDauerSecs);
				w.WriteLine("Avg Duration: {0,10:0.00} s", stats.AvgDauerSecs);
				w.WriteLine("Overall:      {0,10:0} Subscriptions", stats.GesamtCount);
				w.WriteLine();
				w.WriteLine("Busy Worker Threads");
				w.WriteLine("Name                          Start               URL");
				w.WriteLine("----------------------------- ------------------- ----------");
				foreach (SubscriptionWorkerThreadStats threadStats in stats.BusyThreadStats)
				{
					w.WriteLine("{0,28} {1:dd.MM.yyyy HH:mm:ss} {2}", threadStats.Name, threadStats.BusyStart, threadStats.BusyUrl);
				}
				w.WriteLine();
				w.WriteLine("Free Worker Threads");
				w.WriteLine("  Name                          Last (Secs) Last URL");
				w.WriteLine("  ----------------------------- ----------- ----------");
				foreach (SubscriptionWorkerThreadStats threadStats in stats.FreeThreadStats)
				{
					// The first column shows + for a holder marked dead.
					w.WriteLine("{0,1} {1,28} {2,11:#######0.00} {3}", threadStats.MarkedDead ? "+" : "", threadStats.Name,
					            threadStats.LastBusyDurtationSecs, threadStats.BusyUrl);
				}
				w.WriteLine();
				w.WriteLine("Subscription-Target-Statistics");
				w.WriteLine("Anzahl     Total(s)   Avg (s)    Min (s)    Max (s)    Zuletzt             Url");
				w.WriteLine("---------- ---------- ---------- ---------- ---------- ------------------- ----------");
				foreach (SubscriptionTargetStats targetStats in stats.TargetStats)
				{
					w.WriteLine("{0,10:#########0} {1,10:######0.00} {2,10:######0.00} {3,10:######0.00} {4,10:######0.00} {5:dd.MM.yyyy HH:mm:ss} {6}", 
						targetStats.Count, targetStats.TotalSecs, targetStats.AvgSecs, targetStats.MinSecs, targetStats.MaxSecs, targetStats.LastTry, targetStats.Url);
				}
				w.WriteLine();
				w.WriteLine("Subscription-Session-Statistics");			
				w.WriteLine("Anzahl(zuletzt)     Avg (s)    Min (s)    Max (s)    Zuletzt             Class SessionID [relevante Occurences]");
				w.WriteLine("------------------- ---------- ---------- ---------- ------------------- ----- ------------------------------");
				foreach (SubscriptionSessionLatencyCalculator calculator in stats.SessionLatencys)
				{
					StringBuilder sbOccs = new StringBuilder();
					foreach (double occ in calculator.GetRelevantOccurances())
					{
						sbOccs.AppendFormat("{0:0.00}|", occ);
					}
					// First column is total activations with retained values in parentheses, e.g.
					// 57(20); the class is printed with five digits, e.g. 00003, and the bracket
					// lists the retained durations.
					w.WriteLine("{0,19:#########0} {1,10:######0.00} {2,10:######0.00} {3,10:######0.00} {4:dd.MM.yyyy HH:mm:ss} {5,5:00000} {6} [{7}]", 
						String.Format("{0}({1})",
						              calculator.Count, calculator.CurrentFillCount), calculator.AverageDauerSecs,
						              calculator.MinDauerSecs, calculator.MaxDauerSecs,
						              calculator.LastOccurence,
						              calculator.SessionQualityClass,
						              calculator.SessionID.ToString("D"),
						              sbOccs
					);
				}
				w.WriteLine();
				w.WriteLine("Subscription-Name-Anzahl-Statistics");
				w.WriteLine("-----------------------------------");

				// Intervals are listed oldest first by start time; nulls sort first.
				stats.NameCountStats.Sort(
					delegate(SubscriptionNameCountStats yStats1, SubscriptionNameCountStats yStats2)
						{
							if (yStats1 == null
							    && yStats2 == null)
							{
								return 0;
							}
							if (yStats1 != null
							    && yStats2 == null)
							{
								return +1;
							}
							if (yStats1 == null
							    && yStats2 != null)
							{
								return -1;
							}
							return yStats1.VonDatum.CompareTo(yStats2.VonDatum);
						});
				foreach (SubscriptionNameCountStats cntStats in stats.NameCountStats)
				{
					w.WriteLine("-----");
					w.WriteLine("Von: {0:dd.MM.yyyy HH:mm:ss}", cntStats.VonDatum);
					w.WriteLine("Bis: {0:dd.MM.yyyy HH:mm:ss}", cntStats.BisDatum);
					w.WriteLine();
					List<SubscriptionNameCountRecord> l1 = new List<SubscriptionNameCountRecord>();
					l1.AddRange(cntStats.HtexNameCounts.ValuesToArray());
					// Records are listed by name using string.CompareTo, which compares
					// culture-sensitively.
					l1.Sort(delegate(SubscriptionNameCountRecord yRec1, SubscriptionNameCountRecord yRec2)
						        {
						        	if (yRec1 == null && yRec2 == null)
						        	{
						        		return 0;
						        	}
						        	if (yRec1 != null && yRec2 == null)
						        	{
						        		return +1;
						        	}
						        	if (yRec1 == null && yRec2 != null)
						        	{
						        		return -1;
						        	}
						        	return yRec1.Name.CompareTo(yRec2.Name);
						        }
						);
					foreach (SubscriptionNameCountRecord record in l1)
					{
						// Three fixed substrings are removed from the name before it is dot-padded
						// to 40 characters, followed by the count dot-padded to 10.
						String nm = record.Name.Replace("CALNETEC", "");
						nm = nm.Replace("Wincaus", "");
						nm = nm.Replace("Remoting", "");
						w.WriteLine("{0}{1}", StringHelpers.PadRight(nm, 40, '.'), StringHelpers.PadLeft(record.Anzahl.ToString(), 10, '.'));
					}
					w.WriteLine("-----");
				}
			}
			#endregion
		}

		#endregion

		#region SubscriptionLatencyData

		/// <summary>
		/// Sammler für die Laufzeiten
		/// </summary>
		[Serializable]
		public class SubscriptionLatencyData
		{
			#region Fields and constructors

			/// <summary>
			/// Fields are protected so the two subclasses can fill them in their own way.
			/// </summary>
			protected long _count = 0;
			protected double _minDauerSecs = 0;
			protected double _maxDauerSecs = 0;
			protected double _summeDauernSecs = 0;
			/// <summary>
			/// Starts at creation time rather than MinValue.
			/// </summary>
			protected DateTime _lastOccurence = DateTime.Now;

			public SubscriptionLatencyData()
			{
			}

			#endregion

			#region public properties

			public DateTime LastOccurence
			{
				get { return _lastOccurence; }
			}

			/// <summary>
			/// Minimale Laufzeit in Sekunden
			/// </summary>
			public virtual double MinDauerSecs
			{
				get { return _minDauerSecs; }
			}

			/// <summary>
			/// Maximale Laufzeit in Sekunden
			/// </summary>
			public virtual double MaxDauerSecs
			{
				get { return _maxDauerSecs; }
			}

			/// <summary>
			/// Laufzeit aller aufzeichnungen in Sekunden
			/// </summary>
			public virtual double SummeDauernSecs
			{
				get { return _summeDauernSecs; }
			}

			/// <summary>
			/// Anzahl der Aufzeichnungen
			/// </summary>
			public long Count
			{
				get { return _count; }
			}

			/// <summary>
			/// Durchschnittliche Benötigte Zeit in Sekunden
			/// </summary>
			public virtual double AverageDauerSecs
			{
				get
				{
					// Sum divided by Count, 0 while nothing was counted; SummeDauernSecs is
					// virtual, so a subclass's sum is used here.
					if (this.Count > 0)
					{
						return (this.SummeDauernSecs/Convert.ToDouble(this.Count));
					}
					return 0;
				}
			}

			#endregion
		}

		#endregion

		#region SubscriptionGesamtLatency

		/// <summary>
		/// Overall latency across sessions, written by session calculators and by the periodic
		/// rebuild.
		/// </summary>
		[Serializable]
		public class SubscriptionGesamtLatency : SubscriptionLatencyData
		{
			#region public methods

			/// <summary>
			/// Replaces all figures at once; used by ReCalculateGesamtLatencyDataAbsolute.
			/// </summary>
			public void SetData(long yCount, DateTime yLastTry, double yMin, double yMax, double ySumme)
			{
				this._count = yCount;
				this._lastOccurence = yLastTry;
				this._minDauerSecs = yMin;
				this._maxDauerSecs = yMax;
				this._summeDauernSecs = ySumme;
			}

			/// <summary>
			/// Incremental setters used by SubscriptionSessionLatencyCalculator.AddOccurence
			/// between full rebuilds.
			/// </summary>
			public void SetMinDauerSecs(double yDauerSecs)
			{
				this._minDauerSecs = yDauerSecs;
			}

			public void SetMaxDauerSecs(double yDauerSecs)
			{
				this._maxDauerSecs = yDauerSecs;
			}

			public void AddSummeDauer(double yDauerSecs)
			{
				this._summeDauernSecs += yDauerSecs;
			}

			public void SetLastTryAndIncrementCount(DateTime yLastTry)
			{
				this._count++;
				this._lastOccurence = yLastTry;
			}

			#endregion
		}

		#endregion

		#region SubscriptionSessionLatencyCalculator

		/// <summary>
		/// Latency figures and scheduling state of one session: per-URL ring buffers, one ring
		/// buffer across URLs that backs min, max, sum and average, a running activation count, the
		/// number of jobs in work and the assigned quality class. It locks on itself in
		/// AddOccurence and for the busy counter.
		/// </summary>
		[Serializable]
		public class SubscriptionSessionLatencyCalculator : SubscriptionLatencyData
		{
			#region Fields and constructors

			private Guid _sessionID = Guid.Empty;
			private HashtableEx<string, MultipleLatencyHolder> _htexLatencyHoldersByUrl = new HashtableEx<string, MultipleLatencyHolder>();
			/// <summary>
			/// Min, max, sum and average of the session are read from this buffer, while the
			/// inherited Count keeps growing with every activation.
			/// </summary>
			private MultipleLatencyHolder _allUrlsLatency = new MultipleLatencyHolder("");
			/// <summary>
			/// Number of this session's jobs taken by workers and not yet finished, compared with
			/// _maximumSessionBusyCount during job selection.
			/// </summary>
			private int _sessionSubscriptionActivationBusyCount = 0;
			/// <summary>
			/// 0 to 5, assigned from the session's average relative to the overall range; class 0
			/// jobs are taken first.
			/// </summary>
			private int _sessionQualityClass = 0;

			public SubscriptionSessionLatencyCalculator(Guid ySessionID)
			{
				_sessionID = ySessionID;
			}

			#endregion

			#region public properties

			public Guid SessionID
			{
				get { return _sessionID; }
			}

			/// <summary>
			/// Anzahl der einzelnen gemessenen Besonderheiten
			/// </summary>
			public int CurrentFillCount
			{
				get { return _allUrlsLatency.CurrentFillCount; }
			}

			/// <summary>
			/// Minimale Laufzeit in Sekunden
			/// </summary>
			public override double MinDauerSecs
			{
				get { return _allUrlsLatency.MinDauerSecs; }
			}

			/// <summary>
			/// Maximale Laufzeit in Sekunden
			/// </summary>
			public override double MaxDauerSecs
			{
				get { return _allUrlsLatency.MaxDauerSecs; }
			}

			/// <summary>
			/// Summe der Laufzeit in Sekunden
			/// </summary>
			public override double SummeDauernSecs
			{
				get { return _allUrlsLatency.SummeDauernSecs; }
			}

			/// <summary>
			/// Durchschnittliche Laufzeit in Sekunden
			/// </summary>
			public override double AverageDauerSecs
			{
				get { return _allUrlsLatency.AverageDauerSecs; }
			}

			public int SessionSubscriptionActivationBusyCount
			{
				get { return _sessionSubscriptionActivationBusyCount; }
			}

			/// <summary>
			/// Klasse der Qualität dieser Verbindung
			/// </summary>
			public int SessionQualityClass
			{
				get { return _sessionQualityClass; }
				set { _sessionQualityClass = value; }
			}

			#endregion

			#region public methods

			/// <summary>
			/// Holt ab, welche URLs diese Session aktiviert
			/// </summary>
			/// <returns></returns>
			public string[] GetRelevantURLs()
			{
				// Returns a copy of the URL keys taken under the calculator's lock.
				lock (this)
				{
					return _htexLatencyHoldersByUrl.KeysToArray();
				}
			}

			public MultipleLatencyHolder GetUrlLatencies(string yUrl)
			{
				return _htexLatencyHoldersByUrl[yUrl];
			}

			/// <summary>
			/// Holt die Messwerte als Array für die übergebene URL
			/// </summary>
			/// <param name="yUrl"></param>
			/// <returns></returns>
			public double[] GetRelevantOccurances(string yUrl)
			{
				MultipleLatencyHolder holder = _htexLatencyHoldersByUrl[yUrl];
				if (holder != null)
				{
					return holder.GetRelevantOccurances();
				}
				return new double[0];
			}

			/// <summary>
			/// Holt die Messwerte als Array über alles
			/// </summary>
			/// <returns></returns>
			public double[] GetRelevantOccurances()
			{
				lock (this)
				{
					return _allUrlsLatency.GetRelevantOccurances();
				}
			}

			/// <summary>
			/// Hinzufügen eines Messwertes
			/// </summary>
			/// <param name="yDauerSecs"></param>
			/// <param name="yURL"></param>
			/// <param name="yGesamtLatency"></param>
			/// <param name="yGesamtLatencyRelevantChanged"></param>
			public void AddOccurence(double yDauerSecs, string yURL, SubscriptionGesamtLatency yGesamtLatency, out bool yGesamtLatencyRelevantChanged)
			{
				// Example: overall min 0.4 and max 5; a 0.2 s duration lowers the minimum by 0.2,
				// adds 0.2, totals 0.4 and is not relevant; a 7 s duration raises the maximum by 2
				// and adds 7, totals 9 and is relevant. A single duration above 1 s alone makes
				// the change relevant.
				double change = 0;
				lock (this)
				{
					_lastOccurence = DateTime.Now;
					_count++;
					MultipleLatencyHolder holder = _htexLatencyHoldersByUrl[yURL];
					if (holder == null)
					{
						holder = new MultipleLatencyHolder(yURL);
						_htexLatencyHoldersByUrl[yURL] = holder;
					}
					holder.AddOccurence(_lastOccurence, yDauerSecs);
					_allUrlsLatency.AddOccurence(_lastOccurence, yDauerSecs);
					_minDauerSecs = _allUrlsLatency.MinDauerSecs;
					_maxDauerSecs = _allUrlsLatency.MaxDauerSecs;
					_summeDauernSecs = _allUrlsLatency.SummeDauernSecs;
					// The overall record is updated with this session's new extremes without
					// reading other sessions.
					if (_minDauerSecs < yGesamtLatency.MinDauerSecs)
					{
						change += yGesamtLatency.MinDauerSecs - _minDauerSecs;
						yGesamtLatency.SetMinDauerSecs(_minDauerSecs);
					}
					if (_maxDauerSecs > yGesamtLatency.MaxDauerSecs)
					{
						change += _maxDauerSecs - yGesamtLatency.MaxDauerSecs;
						yGesamtLatency.SetMaxDauerSecs(_maxDauerSecs);
					}
					yGesamtLatency.AddSummeDauer(yDauerSecs);
					change += yDauerSecs;
					yGesamtLatency.SetLastTryAndIncrementCount(_lastOccurence);
				}
				yGesamtLatencyRelevantChanged = (change > 1);
			}

			public void IncrementSessionSubscriptionActivationBusyCount()
			{
				lock (this)
				{
					_sessionSubscriptionActivationBusyCount++;
				}
			}

			/// <summary>
			/// The count does not go below 0, so an extra release leaves it at 0.
			/// </summary>
			public void DecrementSessionSubscriptionActivationBusyCount()
			{
				lock (this)
				{
					if (_sessionSubscriptionActivationBusyCount > 0)
					{
						_sessionSubscriptionActivationBusyCount--;
					}
				}
			}

			#endregion
		}

		#endregion

		#region SubscriptionNameCountStats

		[Serializable]
		public class SubscriptionNameCountStats
		{
			#region Fields and constructors

			/// <summary>
			/// Set to the creation time, so a new interval starts when the previous one is closed.
			/// </summary>
			private DateTime _vonDatum;
			/// <summary>
			/// MinValue until the interval is closed or cloned for a report.
			/// </summary>
			private DateTime _bisDatum = DateTime.MinValue;
			private HashtableEx<string, SubscriptionNameCountRecord> _htexNameCounts = new HashtableEx<string, SubscriptionNameCountRecord>();

			public SubscriptionNameCountStats()
			{
				_vonDatum = DateTime.Now;
			}

			#endregion

			#region public properties

			public DateTime VonDatum
			{
				get { return _vonDatum; }
				set { _vonDatum = value; }
			}

			public DateTime BisDatum
			{
				get { return _bisDatum; }
				set { _bisDatum = value; }
			}

			public HashtableEx<string, SubscriptionNameCountRecord> HtexNameCounts
			{
				get { return _htexNameCounts; }
			}

			#endregion
		}

		#endregion

		#region SubscriptionNameCountRecord

		[Serializable]
		public class SubscriptionNameCountRecord
		{
			#region Fields and constructors

			private long _anzahl = 0;
			private string _name = "";

			public SubscriptionNameCountRecord()
			{
			}

			#endregion

			#region public properties

			public string Name
			{
				get { return _name; }
				set { _name = value; }
			}

			/// <summary>
			/// Incremented by CountSubscriptionDelivery under the activator's count lock.
			/// </summary>
			public long Anzahl
			{
				get { return _anzahl; }
				set { _anzahl = value; }
			}

			#endregion
		}

		#endregion
	}
}
