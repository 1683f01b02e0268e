/*
 * Closes and archives client sessions and their lock sessions on a timer. Each tick calls Collect
 * with a cutoff of now minus SessionMaxAgeMinutes. Collect holds a private lock so runs never
 * overlap. It first archives regularly closed sessions and cancels their locks, then closes
 * sessions the manager reports as open too long. A client session is closed only when it has no
 * lock sessions and no direct lock at or after the cutoff. Handlers of ClientSessionDropping and
 * ClientSessionClosed can veto a close by setting Cancel, and ticks begin only after Start.
 */
#region Using directives.

using System;
using System.Threading;
using System.Security.Cryptography;

using CALNETEC.Environment.Data.Session;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common;

using CALNETEC.Environment.Locking;
#endregion

namespace CALNETEC.Environment.Session
{
	/// <summary>
	/// Summary description for ClientSessionGarbageCollector.
	/// </summary>
	public class ClientSessionGarbageCollector:MarshalByRefObject
	{

		/// <summary>
		/// setzt/liefert SessionMaxAge
		/// </summary>
		public int SessionMaxAgeMinutes
		{
			get
			{
				return _sessionMaxAgeMinutes;
			}
			set
			{
				_sessionMaxAgeMinutes = value;
			}
		}
		


		/// <summary>
		/// Cutoff for a timer run: activity before it counts as stale. Example: with
		/// SessionMaxAgeMinutes 30 and local time 12:00, the cutoff is 11:30. It is recomputed on
		/// every read and uses local time.
		/// </summary>
		internal DateTime StichZeit
		{
			get
			{
				return DateTime.Now.Subtract(TimeSpan.FromMinutes(this.SessionMaxAgeMinutes));
			}
		}

		/// <summary>
		/// Source of the session records; all archiving and closing of sessions goes through it.
		/// </summary>
		private ClientSessionManager _clientSessionManager;
		/// <summary>
		/// Removes the locks held under a session or lock session id and reports the latest lock
		/// time for an id.
		/// </summary>
		private CALNETEC.Environment.Locking.LockManager _lockManager;

		public ClientSessionGarbageCollector(ClientSessionManager ySessionManager,
											 CALNETEC.Environment.Locking.LockManager yLockManager)
		{
			DebugLog.WriteLine(this._logChannel,"Instanziert.");


			this._clientSessionManager = ySessionManager;
			this._lockManager = yLockManager;
			
			// Ticks land in _timer_Elapsed, which runs Collect; the handler is attached here, but
			// ticks only come once Start has been called.
			this._ttimer.TimerElapsed +=new ThreadedTimerElapsedEventHandler(_timer_Elapsed);
		}


		#region Methods für den Timer 
		/// <summary>
		/// Shows the timer interval, which is stored in milliseconds, in seconds: setting 45 stores
		/// 45000.
		/// </summary>
		public int IntervalSeconds
		{
			get
			{
				return Convert.ToInt32(this._ttimer.Interval/1000);
			}
			set
			{
				this._ttimer.Interval = value*1000;

				DebugLog.WriteLine("Intervall auf {0} ms gesetzt.",this._ttimer.Interval);
			}
		}
		///<summary>
		/// Startet den Timertick jetzt.
		///	</summary>
		public void DoCollectNow()
		{
			// Passes a cutoff a thousand years ahead, so every lock date compared in this run lies
			// before it. It runs on the caller's thread, not the timer's.
			this.Collect(DateTime.Now.AddYears(1000));
		}
		/// <summary>
		/// Startet den Timer.
		/// </summary>
		public void Start()
		{
			DebugLog.WriteLine(_logChannel,"Gestartet, Intervall:{0}ms",this._ttimer.Interval);
			this._ttimer.Start();

		}
		public void StopGarbageCollecting()
		{
			DebugLog.WriteLine(_logChannel,"stoppe...");
			// The null check makes later calls do nothing once the timer has been disposed and
			// dropped.
			if (this._ttimer!= null)
			{
				this._ttimer.Stop();
				this._ttimer.Dispose();
				this._ttimer = null;
			}
			DebugLog.WriteLine(_logChannel,"gestoppt.");

		}

		//ThreadedTimer 
		private ThreadedTimerEx _ttimer = new ThreadedTimerEx("SessGarbColl",30000);
		/// <summary>
		/// Default maximum age in minutes, read by StichZeit.
		/// </summary>
		private int _sessionMaxAgeMinutes = 30;
		/// <summary>
		/// Guards Collect so a timer run and a direct Collect or DoCollectNow call from another
		/// thread never interleave.
		/// </summary>
		private object _lockObjectForSessionGC = new object();
		private DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("SessGarbColl");

		private void _timer_Elapsed(object sender, ThreadedTimerElapsedEventArgs e)
		{
			// Each tick computes a fresh cutoff.
			this.Collect(this.StichZeit);
		}
		#endregion
		#region arbeitende Methods.
		/// <summary>
		/// Runs both passes in order under the lock: archiving regularly closed sessions first,
		/// then closing stale ones. An exception that escapes is logged and skips the rest of this
		/// run, and the next tick starts over.
		/// </summary>
		public void Collect(DateTime yStichZeit)
		{
			DebugLog.WriteLine(this._logChannel,"Beginne nun Garbage zu collecten, locke dazu Lockobject...");

			lock(this._lockObjectForSessionGC)
			{
				try
				{
					this.DoLogRegularClosedClientSessions();

					this.DoCloseSessionsWithLastActivateBefore(yStichZeit);
				}
				catch(Exception ex)
				{
					DebugLog.WriteLine(this._logChannel,"Fehler beim Collecten: " + new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				}
			}
			DebugLog.WriteLine(this._logChannel,"Hebe Lock auf Lockobject auf.");
		}

		/// <summary>
		/// Raised once for each regularly closed client session before it is archived, carrying the
		/// session object looked up by id.
		/// </summary>
		public event ClientSessionTellDelegate ClientSessionRegularDropped;
		/// <summary>
		/// Raised before a stale client session is closed. A handler sets Cancel to keep the
		/// session, and the veto counts only if the args still carry the same session id.
		/// </summary>
		public event ClientSessionManipulateDelegate ClientSessionDropping;
		/// <summary>
		/// Raised by DoCloseLockSession with a lock session id rather than a client session id,
		/// before that lock session is closed; Cancel keeps it open.
		/// </summary>
		public event ClientSessionManipulateDelegate ClientSessionClosed;

		/// <summary>
		/// Archives regularly closed client sessions and their lock sessions, then all regularly
		/// closed lock sessions, cancelling the locks held under each id. The listener is passed
		/// into the manager calls so their errors are gathered. An exception thrown here stops the
		/// remaining loops and is added to the listener, and everything gathered is logged at the
		/// end.
		/// </summary>
		private void DoLogRegularClosedClientSessions()
		{
			ExceptionListener listener = new ExceptionListener("DoLogRegularClosedClientSessions");
			
			try
			{	//Ok, erstmal archivieren,weil uns ClientSession an sich hier eigentlich nicht intersessiert
				
				ClientSessionData[] clientSessionsData = this._clientSessionManager.GetAllRegularClosedClientSessions(listener);
				DebugLog.WriteLine(this._logChannel,"{0} regulär geschlossene Sessions, archiviere diese nun",clientSessionsData.Length);
				foreach(ClientSessionData data in clientSessionsData)
				{
					//jetzt erst wird geschaut...
					if(this.ClientSessionRegularDropped !=null)
					{
						// The session is fetched before LogClientSession below, so handlers get it
						// while its id still resolves.
						ClientSessionTellEventArgs myargs = new ClientSessionTellEventArgs(this._clientSessionManager.GetClientSessionFromId(data.SessionId) );

						this.ClientSessionRegularDropped(this,myargs);
					}

					//Erst archivieren, damit der GUID kurz existent bleibt, zwecks Fehler-Locatinng
					this._clientSessionManager.LogClientSession(data.SessionId,listener);

					// Locks may be held directly under the client session id as well as under its
					// lock session ids, so both are cancelled.
					this._lockManager.CancelLocks(data.SessionId);
					//und noch die Lock-Sessions...
					foreach(CALNETEC.Environment.Data.Session.LockSession lockSess in 
						this._clientSessionManager.GetLockSessionsOfClientSessionId(data.SessionId,listener))
					{
						//Erst archivieren, damit der GUID kurz existent bleibt, zwecks Fehler-Locatinng
						this._clientSessionManager.LogLockSession(lockSess.LockSessionId,listener);

						this._lockManager.CancelLocks(lockSess.LockSessionId);
					}
				}
				//Jetzt die LockSessions...
				foreach(CALNETEC.Environment.Data.Session.LockSession myLock in
					this._clientSessionManager.GetAllRegularClosedLockSessions(listener))
				{
					//Erst archivieren, damit der GUID kurz existent bleibt, zwecks Fehler-Locatinng
					this._clientSessionManager.LogLockSession(myLock.LockSessionId,listener);

					this._lockManager.CancelLocks(myLock.LockSessionId);
				}

			}
			catch(Exception ex)
			{
				DebugLog.WriteLine(this._logChannel,"Fehler beim Archivieren der regulär geschlossenen Client-Sessions:\r\n{0}",
					new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			if(listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannel,"Fehler bei GarbageCollection 'DoLogRegularClosedClientSessions' \r\n Fehler{0}",listener);
			}
		}
		/// <summary>
		/// For each session the manager reports as open too long, its lock sessions are closed
		/// first. The client session itself is closed only if it had no lock sessions (count 0) and
		/// its direct locks are absent or older than the cutoff. A session that has lock sessions,
		/// or whose lookup failed with -1, stays open until a later run. Example: with cutoff
		/// 11:30, no lock sessions and a last direct lock at 11:10, the session is closed; a lock
		/// at 11:45 keeps it.
		/// </summary>
		private void DoCloseSessionsWithLastActivateBefore(DateTime yStichzeit)
		{
			ExceptionListener listener = new ExceptionListener("DoLogRegularClosedClientSessions");

			//Ok... jetzt alle Sessions holen, die nicht mehr in die GarbageCollection dürfen...
			ClientSessionData[] oldSessions = this._clientSessionManager.GetAllTooLongOpenedClientSessions(yStichzeit,listener);
			DebugLog.WriteLine(this._logChannel,"{0} zu lange offene Sessions (LastKeepAlive vor {1:dd.MM.yyyy HH:mm:ss})",
						oldSessions.Length,yStichzeit);
			// There is no try/catch here: an exception from either manager leaves the loop, skips
			// the remaining sessions and is handled in Collect.
			foreach(ClientSessionData data in oldSessions)
			{
				DebugLog.WriteLine(this._logChannel,"Session {0} ist zu lange offen",data.SessionId);

				//Ok, erstmal alle LockSessions dieser Session schließen:
				if(this.DoCloseLockSessionsOfClientSession(data.SessionId,yStichzeit,listener)==0)
				{
					DebugLog.WriteLine(this._logChannel,"Session {0} hat keine LockSessions",data.SessionId);

					//dann jetzt schauen, ob noch direkte Locks auf diese clientSession liegen.
					DateTime latest = this._lockManager.LastLockDateOfLockSession(data.SessionId);
					// MinValue is taken to mean no direct locks were ever held, so the session is
					// closed without a date check.
					if(latest==DateTime.MinValue)
					{
						//dann als Session Schließen
						DebugLog.WriteLine(this._logChannel,"Session {0} hat keine direkten Locks, daher Session schließen",data.SessionId);
	
						bool close = true;
						if(this.ClientSessionDropping !=null)
						{
							ClientSessionManipulateEventArgs myargs = new ClientSessionManipulateEventArgs(data.SessionId);
							myargs.Cancel = false;
							this.ClientSessionDropping(this,myargs);
							// Cancel counts only while the handler leaves the id unchanged; a
							// handler that changes ClientSessionId cannot keep the session open.
							if(myargs.ClientSessionId == data.SessionId)
							{
								if(myargs.Cancel)
								{
									close = false;
								}
							}
						}
						if(close)
						{
							this._clientSessionManager.CloseClientSession(data.SessionId,SessionAbortedAbnormal.No,listener);
						}

					}
					else if(latest <yStichzeit)
					{
						// A last direct lock older than the cutoff is treated the same as having
						// none.
						DebugLog.WriteLine(this._logChannel,"Session {0} hat letzten Lock {1}(liegt vor {2}), daher droppen",data.SessionId,latest,yStichzeit);

						bool drop = true;
						if(this.ClientSessionDropping !=null)
						{
							ClientSessionManipulateEventArgs myargs = new ClientSessionManipulateEventArgs(data.SessionId);
							myargs.Cancel = false;
							this.ClientSessionDropping(this,myargs);
							if(myargs.ClientSessionId == data.SessionId)
							{
								if(myargs.Cancel)
								{
									drop = false;
								}
							}
						}

						if(drop)
						{
							this._clientSessionManager.CloseClientSession(data.SessionId,SessionAbortedAbnormal.No,listener);
						}
					}
					else
					{
						// A direct lock at or after the cutoff keeps the session open.
						DebugLog.WriteLine(this._logChannel,"Session {0} hat letzten Lock {1}(liegt nicht vor {2}), wird nicht gedroppt.",data.SessionId,latest,yStichzeit);
					}
				}

			}		
			if(listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannel,"Fehler bei GarbageCollection 'DoCloseSessionsWithLastActivateBefore' \r\n Fehler{0}",listener);
			}
		}

		/// <summary>
		/// Raises ClientSessionClosed for the lock session. Unless a handler cancels with the id
		/// unchanged, it closes the session and then cancels its locks, returning false only when
		/// vetoed. Close errors go into a sub-listener of the caller's listener.
		/// </summary>
		private bool DoCloseLockSession(Guid yLockSessionId, ExceptionListener yListener)
		{
			ExceptionListener listener = yListener.NewSubListener("DoCloseLockSession");
			bool closed = true;
			if(this.ClientSessionClosed != null)
			{
				ClientSessionManipulateEventArgs myargs = new ClientSessionManipulateEventArgs(yLockSessionId);
				myargs.Cancel = false;
				this.ClientSessionClosed(this,myargs);
				if(myargs.Cancel == true && myargs.ClientSessionId == yLockSessionId)
				{
					closed = false;
				}
			}
			if(closed)
			{
				this._clientSessionManager.CloseLockSession(yLockSessionId,SessionAbortedAbnormal.No,listener);
				this._lockManager.CancelLocks(yLockSessionId);
			}
			return closed;
		}

		/// <summary>
		/// Schließt alle LockSessions einer ClientSession, sofern die Letzte Handlung
		/// im Lock des letzten Lock der LockSession vor der StichZeit liegt.
		/// </summary>
		/// <returns>-1 bei Fail, sonst Anzahl geschlossenener Sessions</returns>
		private int DoCloseLockSessionsOfClientSession(Guid yClientSessionId,
			DateTime yStichZeit, ExceptionListener yListener)
		{
			// The return value is the number of lock sessions found, whether or not each was old
			// enough or got closed; the caller treats 0 as none existing. An exception during
			// lookup or closing is recorded and -1 is returned.
			ExceptionListener listener = yListener.NewSubListener("DoCloseLockSessionsOfClientSession");
			try
			{
				//Alle LockSessions von dieser ClientSession holen.
				//alle LockSessions dieser Session schließen:
				LockSession[] lockSessions = 
					this._clientSessionManager.GetLockSessionsOfClientSessionId(yClientSessionId,listener);

                DebugLog.WriteLine(this._logChannel,"Session {0} hat {1} LockSessions",yClientSessionId,lockSessions.Length);
				foreach(LockSession session in lockSessions)
				{
					//Letzten Lock bestimmen...
					Guid sessionId = session.LockSessionId;
					DateTime latest = this._lockManager.LastLockDateOfLockSession(sessionId);
					// MinValue is earlier than any cutoff, so a lock session that never held locks
					// is always dropped. Example: with cutoff 11:30, a latest lock at 11:10 drops
					// it and one at 11:45 keeps it.
					if(latest<yStichZeit)
					{
						if(latest==DateTime.MinValue)
						{
							DebugLog.WriteLine(this._logChannel,"Session {0}, LockSession {1} hatte nie Locks, daher droppen.",
								yClientSessionId,session.LockSessionId);
						}
						else
						{
							DebugLog.WriteLine(this._logChannel,"Session {0}, LockSession {1} hat letzten Lock {2}(liegt vor {3}), daher droppen",
								yClientSessionId,session.LockSessionId,latest,yStichZeit);
						}

						//LockSession schließen.
						if(!this.DoCloseLockSession(session.LockSessionId,listener))
						{
							DebugLog.WriteLine(this._logChannel,"Session {0}, LockSession {1} konnte nicht gedroppt werden.",
								yClientSessionId,session.LockSessionId);
						}
					}
					else
					{
						DebugLog.WriteLine(this._logChannel,
							"Session {0}, LockSession {1} hat letzten Lock {2} (liegt nicht vor {3}), wird nicht gedroppt.",
							yClientSessionId,session.LockSessionId,latest,yStichZeit);
					}
				}
				return lockSessions.Length;
			}
			catch(Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
				DebugLog.WriteLine(this._logChannel,"Fehler beim Schließen der LockSessions von ClientSession {0}:\r\n{1}",
					yClientSessionId,new ExceptionInfo(ex));
			}
			return -1;
		}


		#endregion
		
	}

}
