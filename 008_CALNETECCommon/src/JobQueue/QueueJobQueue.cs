using System;
using System.Timers;
using System.Threading;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.JobQueue
{
	/// <summary>
	/// Runs queued jobs. A one-shot timer wakes at the earliest due state change. Each due job is
	/// moved on by a thread-pool worker while it holds the job's lock. A 60 s fallback timer wakes
	/// a timer that has stopped while jobs still remain.
	/// </summary>
	public class QueueJobQueue
	{
		private QueueJobCollection _jobs=new QueueJobCollection();
		private IQueueJobHandlerProvider _handlerProvider;
		/// <summary>
		/// States due within this tolerance are handled now. With 500 ms, a state due at
		/// 10:00:00.400 is changed at a tick at 10:00:00.000.
		/// </summary>
		private System.TimeSpan _nextChangeTimeTolerance=new TimeSpan(0,0,0,0,500);
		private System.TimeSpan _jobCleanupTime=new TimeSpan(0,5,0);
		private string _name=string.Empty;
		private System.Timers.Timer _timerStateChange=new System.Timers.Timer(1000);
		private System.Timers.Timer _timerAutoCleanup=new System.Timers.Timer(60000);
		private CALNETEC.Common.DebugLog.LogChannel _logChannel;
		private System.DateTime _nextStateChange=System.DateTime.MaxValue;
		private int _timerStateChangeCatchedAtSleepCount;
		public QueueJobQueue(IQueueJobHandlerProvider yHandlerProvider,string yName)
		{
			_handlerProvider=yHandlerProvider;
			_name=yName;
			_logChannel=CALNETEC.Common.DebugLog.LogChannel.GetLogChannel(yName);
			_jobs.JobAdded+=new QueueJobTellDelegate(_jobs_JobAdded);

			_timerAutoCleanup.AutoReset=false;
			_timerAutoCleanup.Elapsed+=new ElapsedEventHandler(_timerAutoCleanup_Elapsed);
			_timerAutoCleanup.Start();
			// Single-shot timer. Every path that still has running jobs has to call Start again,
			// or the queue waits for the fallback.
			_timerStateChange.AutoReset=false;	//Das wollen wir manuell starten bzw wieder starten
			_timerStateChange.Elapsed+=new ElapsedEventHandler(_stateChangeTimer_Elapsed);
		}
		public IQueueJobHandlerProvider HandlerProvider
		{
			get
			{
				return _handlerProvider;
			}
		}

		internal QueueJobCollection Jobs
		{
			get
			{
				return _jobs;
			}
		}
		public TimeSpan NextChangeTimeTolerance
		{
			get
			{
				return _nextChangeTimeTolerance;
			}
			set
			{
				_nextChangeTimeTolerance=value;
			}
		}
		public TimeSpan JobCleanupTime
		{
			get
			{
				return _jobCleanupTime;
			}
			set
			{
				_jobCleanupTime=value;
			}
		}
		public string Name
		{
			get
			{
				return _name;
			}
		}
		/// <summary>
		/// Adds the job only if no job with its Id is queued yet. The add raises JobAdded, which
		/// reads CurrentState and so creates the initial state.
		/// </summary>
		public bool DoQueueJob(QueueJobBase yJob)
		{
			//Guckt gleichzeitig auf _jobs sowie auf das
			//Vorhandensein von yJob in ebendieser
			if (_jobs[yJob.Id]==null)
			{
				_jobs.Add(yJob);
				return true;
			}
			return false;
		}
		private void ChangeJobStates()
		{
			// Holds the list lock for the whole pass, so no job can be added or removed meanwhile.
			// Workers only take the job lock here, not the list lock.
			lock (_jobs.SyncRoot)
			{
				DateTime now=DateTime.Now.Add(_nextChangeTimeTolerance);
				bool stateChangeThreadExecuted=false;
				bool someJobCouldNotBeLocked=false;
				int numOfRunningJobs=0;
				for (int i=0;i<_jobs.Count;i++)
				{
					QueueJobBase job=_jobs[i];
					//Wir brauchen das Lock nicht sperren,
					//da ja immer in PerformThreadedJobStateChange das SetNextStateChange vor dem Freigeben
					//des Locks aufgerufen wird.
					//Gleichzeitig greift ebenfalls nach der Beendigung PerformThreadedJobStateChange
					//auf SetEarliestNextChange wieder per Lock zu.
					//Abgedichtet wird das ganze mit Monitor.TryEnter als Schutz gegen Deadlocks.
					if (Monitor.TryEnter(job,100))
					{
						try
						{
							lock(job)
							{
								if (job.IsRunning)
								{
									numOfRunningJobs++;
									if (job.CurrentState.ShouldLeave<=now)
									{
										//Job will den State wechseln:
										StateChangeThreadParameters p=new StateChangeThreadParameters(job);
										if (ThreadPool.QueueUserWorkItem(new WaitCallback(PerformThreadedJobStateChange),p))
										{
											stateChangeThreadExecuted=true;
										}
										else
										{
											DebugLogP.WriteLine(_logChannel,"Job "+job+": Fehler beim Vergeben von EngineThread für State-Wechsel, wird später nochmal probiert.");
										}
									}
								}
								else
								{
									//Job ist im EndState:
									if (job.CurrentState.Entered.Add(_jobCleanupTime)<DateTime.Now)
									{
										//Autoclean-Zeitraum abgelaufen, remove
										_jobs.RemoveAt(i);
										DebugLogP.WriteLine(_logChannel,"Job "+job.Id.ToString()+" wurde nach CleanupTimer von "+_jobCleanupTime.TotalSeconds.ToString()+" s nach Wechsel in den Endzustand entfernt.");
										// Removing entry i shifts the later entries down by one.
										// Stepping back keeps the next job from being skipped.
										i--;	//Durch Löschung von i rutschen alle Index im Array eins weiter
												//also auch das in der Schleife.
									}
								}
							}
						}
						finally
						{
							Monitor.Exit(job);
						}
					}
					else
					{
						//Mist, bekomme lock nicht, vermutlich läuft State-Change:
						DebugLogP.WriteLine(_logChannel,"Job "+job+" wechselt anscheinend gerade den State, kontne daher nicht gelockt werden.");
						someJobCouldNotBeLocked=true;
					}
				}
				// The timer is only re-armed here when no worker was started and every job was
				// checked. Otherwise the worker re-arms it after its change, or the fallback timer
				// wakes the queue.
				if ((!someJobCouldNotBeLocked) && (!stateChangeThreadExecuted) && 
					(numOfRunningJobs>0))
				{
					//Es laufen Jobs, aber bei keinem ist ShouldLeave abgelaufen und alle konnten
					//gelockt werden - für den nächsten State-Wechsel setzen wir den Timer auf den
					//frühestmöglichen Zeitpunkt:
					SetEarliestNextChange();
				}
			}
		}
		/// <summary>
		/// Runs on a pool thread. Holding the job lock for the whole change makes ChangeJobStates
		/// skip this job instead of dispatching it twice.
		/// </summary>
		private void PerformThreadedJobStateChange(object yParameter)
		{
			if (yParameter is StateChangeThreadParameters)
			{
				StateChangeThreadParameters p=(StateChangeThreadParameters)yParameter;
				//Das Lock ist wichtig, um sich gegenüber von ChangeJobStates zu schützen,
				//wo versucht wird den Timer zu setzen.
				//Vor dem Lösen des Locks wird per SetNextStateChange der neue Startzeitpunkt gesetzt.
				lock(p.Job)	
				{
					// The state changed since dispatch, so another worker has already handled it.
					if ((p.Job.CurrentState!=p.State) || (!p.Job.IsRunning)) return;
					bool nextStateSet=false;

					//Welcher StateChanger ist zuständig?
					IQueueJobStateChangeHandler sch=null;
					try
					{
						sch=_handlerProvider.GetStateChangeHandlerForJob(p.Job);
					}
					catch (Exception ex)
					{
						DebugLogE.WriteLine(_logChannel,"QueueJobQueue: Job "+p.Job?.ToString()+": Fehler beim Ermitteln des IQueueJobStateChangeHandlers"+": \r\n"+new ExceptionInfo(ex)?.ToString());
					}
					if (sch!=null)
					{
						///Nächsten State ermitteln:
						JobState nextState=null;
						// The old state is read before the handler is called, so it stays
						// available if the handler throws.
						JobState oldState=p.Job.CurrentState;	//Muß vor dem Tryerhändling stehen, sonst ist das Erfassen der Exception nicht möglich
						try
						{
							if (sch.CanHandleState(p.Job,oldState))
							{
								nextState=sch.NextState(p.Job,oldState);
							}
							else
							{
								//StateChanger kann den State nicht behandeln, Job somit fehlgeschlagen:
								p.Job.SetFinalResult(QueueJobFinalResult.Error);
								DebugLogW.WriteLine(_logChannel,"QueueJobQueue: Job "+p.Job+": Der StateChanger war nicht in der Lage den nächsten State zu ermitteln.");
							}
						}
						catch (Exception ex)
						{
							DebugLogE.WriteLine(_logChannel,"QueueJobQueue: Job "+p.Job+": Fehler beim Ermitteln des nächsten States: \r\n"+new ExceptionInfo(ex)?.ToString());
						}
						// A null next state, a handler exception, or a rejected SetNewState all
						// leave nextStateSet false, and the job then ends with Error.
						if (nextState!=null)
						{
							///Neuen State an Job übergeben
							try
							{
								p.Job.SetNewState(nextState);
								if (p.Job.IsRunning)
								{
									//Job ist noch nicht fertig, NextStateChange setzen:
									SetEarliestNextChange();
								}
								nextStateSet=true;
							}
							catch (Exception ex)
							{
								DebugLogE.WriteLine(_logChannel,"QueueJobQueue: Job "+p.Job+": Fehler beim Eintragen des ermittelten neuen States: \r\n"+new ExceptionInfo(ex)?.ToString());
							}
						}
					}
					if (!nextStateSet)
					{
						p.Job.SetFinalResult(QueueJobFinalResult.Error);
						DebugLogW.WriteLine(_logChannel,"QueueJobQueue: Job "+p.Job.Id.ToString()+": Setze Job auf Error.");
					}

					//Ein Statewechsel ist erfolgt. Ist der Job im Endzustand,
					//1) einen Complete-Handler starten falls vorhanden
					//2) für den nächsten fälligen Statewechsel noch einen Timer richtig setzen.
					if (!p.Job.IsRunning)
					{
						IQueueJobCompletionHandler ch=null;
						try
						{
							ch=_handlerProvider.GetCompletionHandlerForJob(p.Job);
						}
						catch (Exception ex)
						{
							DebugLogE.WriteLine(_logChannel,"QueueJobQueue: Job "+p.Job?.ToString()+": Fehler beim Ermitteln des IQueueJobCompletionHandler"+": \r\n"+new ExceptionInfo(ex)?.ToString());
						}
						if (ch!=null)
						{
							//Completion-Methode des gefundenen Handlers aufrufen
							try
							{
								ch.HandleJobCompleted(p.Job);
							}
							catch (Exception ex)
							{
								DebugLogE.WriteLine(_logChannel,"QueueJobQueue: Job "+p.Job?.ToString()+": Fehler innerhalb von  IQueueJobCompletionHandler.HandleJobCompleted"+": \r\n"+new ExceptionInfo(ex)?.ToString());
							}
						}
						else DebugLogW.WriteLine(_logChannel,"QueueJobQueue: Job "+p.Job?.ToString()+": Es wurde kein IQueueJobCompletionHandler ermittelt.");
						DebugLogP.WriteLine(_logChannel,"QueueJobQueue: Job "+p.Job?.ToString()+": Job hat Endzustand erreicht.");
						// The ended job no longer needs the timer, so it is re-armed for the
						// earliest of the other running jobs, if there are any.
						SetEarliestNextChange();
					}
				}
			}
		}
		private void SetNextStateChange(DateTime yNextStateChange)
		{

			lock(_timerStateChange)						//WICHTIG: Das ist notwendig, da er sonst den TimerState aus der nachfolgenden
														//if-Abfrage trotz Lock als nicht enabled sieht.
			{
				// A running timer is only pulled forward, never pushed back. When it has stopped,
				// any time is accepted.
				if ((!_timerStateChange.Enabled) || (yNextStateChange<_nextStateChange))
				{
					SetNextStateChangeDirect(yNextStateChange);
				}
			}
		}
		private void SetNextStateChangeDirect(DateTime yNextStateChange)
		{
			lock(_timerStateChange)	//&Absicherung gegenüber AutoCleanUp-Timer
			{
				try
				{
					_nextStateChange=yNextStateChange;
					TimeSpan ts=_nextStateChange.Subtract(DateTime.Now);
					double interval=ts.TotalMilliseconds;
					//StateChange nötig!
					if (interval<100) interval=100; //Wenn der schon in der Vergangenheit liegt - sofort starten
					_timerStateChange.Interval=interval;
				}
				catch (Exception ex)
				{
					DebugLogE.WriteLine("Fehler in QueueJobQueue:\r\n{0}",new ExceptionInfo(ex));
				}
				// Start is also called when setting the interval failed, so the timer keeps its
				// previous interval rather than staying stopped.
				_timerStateChange.Start();
			}
		}
		/// <summary>
		/// Schaut in den Jobs nach, wann der nächste Statewechsel fällig ist, und setzt _nextStateChange
		/// </summary>
		private void SetEarliestNextChange()
		{
			lock(_jobs.SyncRoot)
			{
				DateTime dt=System.DateTime.MaxValue;
				foreach (QueueJobBase j in _jobs)
				{
					if (j.IsRunning)
					{
						if (j.CurrentState.ShouldLeave<dt) dt=j.CurrentState.ShouldLeave;
					}
				}
				if (dt<System.DateTime.MaxValue)
				{
					DebugLogI.WriteLine(_logChannel,"Nächster, frühester Job-State-Wechsel für "+dt.ToLongTimeString()+" festgesetzt.");
					SetNextStateChange(dt);
				}
				else
				{
					DebugLogI.WriteLine(_logChannel,"Kein nächster, frühester Job-State-Wechsel festgesetzt, warten auf AutoCleanup.");
				}
			}
		}
		/// <summary>
		/// Runs while the list lock is held during Add. CurrentState creates the initial state on
		/// first access if it does not exist yet.
		/// </summary>
		private void _jobs_JobAdded(object sender, QueueJobArgs e)
		{
			//Greift zwar auf Start-State zu aber State-History sollte nicht leer sein:
			SetNextStateChange(e.Job.CurrentState.ShouldLeave);
		}
		private void _timerAutoCleanup_Elapsed(object sender, ElapsedEventArgs e)
		{
			//Autoclean - Timer arbeitet auf Basis eines Fallbacks, damit Jobs, bei denen es nicht angekommen ist
			//nachdem Sie EndState erreicht und das von _stateChangeTimer_Elapsed nicht mehr gesehen werden konnten
			//hier trotzdem entfernt werden können.
			try
			{
				lock (_timerStateChange)
				{
					if (!_timerStateChange.Enabled)
					{
						_timerStateChangeCatchedAtSleepCount++;
						if (_timerStateChangeCatchedAtSleepCount>=3)
						{
							DebugLogI.WriteLine(_logChannel,"QueueJobQueue: Der Job-Timer wurde zum "+_timerStateChangeCatchedAtSleepCount.ToString()+". Mal beim Schlafen erwischt!!! Hat der nichts zu tun?");
							if (_jobs.Count==0)
							{
								DebugLogI.WriteLine(_logChannel,"QueueJobQueue: Der Job-Timer hat keine Jobs, daher lassen wir ihn schlafen.");
							}
							else
							{
								DebugLogI.WriteLine(_logChannel,"QueueJobQueue: Der Job-Timer hat "+_jobs.Count.ToString()+" Jobs, die soll er angucken und eventuell aufräumen, daher wird er in 1 Sekunde aufgeweckt!!!");
								_timerStateChange.Interval=1000;
								_timerStateChange.Start();
							}
							// The counter restarts after each third catch, whether or not a
							// wake-up was scheduled.
							_timerStateChangeCatchedAtSleepCount=0;
						}
						else
						{
							DebugLogI.WriteLine(_logChannel,"QueueJobQueue: Der Job-Timer wurde zum "+_timerStateChangeCatchedAtSleepCount.ToString()+". Mal beim Schlafen erwischt.");
						}
					}
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}",new ExceptionInfo(ex));
			}
			// Re-armed outside the try, so one failed pass does not stop the fallback.
			_timerAutoCleanup.Start();
		}
		private void _stateChangeTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			ChangeJobStates();					//Hier wird der nächste Statewechsel der fälligen Jobs durchgeführt
		}

		private class StateChangeThreadParameters
		{
			private QueueJobBase _job;
			private JobState _state;
			public StateChangeThreadParameters(QueueJobBase yJob)
			{
				_job=yJob;
				_state=yJob.CurrentState;
			}
			public JobState State
			{
				get
				{
					return _state;
				}
			}
			public QueueJobBase Job
			{
				get
				{
					return _job;
				}
			}
		}
	}
}
