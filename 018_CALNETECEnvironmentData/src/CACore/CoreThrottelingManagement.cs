/*
 * Keeps a process-wide rate limiter for environment accesses. HandleThrottelingAccess counts each
 * access into one-minute slots while Active is set. CalcCurrentThrottelingSleepTimeMS turns the
 * hourly rate measured across those slots into a wait proportional to the overrun, capped at
 * MaximumWaitStateMS. The slot list is the shared state and is touched only under a lock on
 * itself. Every method logs and swallows exceptions, and those that return a number fall back to
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using static CALNETEC.Common.DebugLog;

namespace CALNETEC.Environment.Data.CACore
{
	internal static class CoreThrottelingManagement
	{
		private static LogChannel _logChannel=LogChannel.GetLogChannel("Throtteling");
		private static bool _active=false;
		private static int _maximumEnvironmentAccessesPerHour=100000;
		private static int  _monitorDurationMinutes=10;
		private static int  _minimumMonitorDurationMinutes=5;
		private static int  _maximumWaitStateMS=1000; 

		private static List<DataSlot> _slots= new List<DataSlot>();

		public static bool Active {
			get {
				return _active;
			}
			set {
				_active=value;
			}
		}

		public static int MaximumEnvironmentAccessesPerHour {
			get {
				return _maximumEnvironmentAccessesPerHour;
			}
			set {
				_maximumEnvironmentAccessesPerHour=value;
			}
		}

		public static int MaximumWaitStateMS {
			get {
				return _maximumWaitStateMS;
			}
			set {
				_maximumWaitStateMS=value;
			}
		}


		private class DataSlot {
			public DateTime Started=DateTime.Now;
			public long AccessCount=0;
		}


		/// <summary>
		/// Adds to the newest slot if it started under 60 seconds ago, otherwise opens a new one,
		/// then trims from the front to at most _monitorDurationMinutes slots. Slots open only on
		/// access, so after idle minutes the ten kept slots can span more than ten minutes.
		/// </summary>
		private static void ManageDataSlot(int yAccessNow) {
			try {
				bool newSlot=true;

				DataSlot dataSlot=null;

				lock(_slots) {
					if(_slots.Count>0) {
						dataSlot=_slots[_slots.Count-1];

						TimeSpan timeSinceStarted=DateTime.Now.Subtract(dataSlot.Started);

						if(timeSinceStarted.TotalSeconds<60) {
							newSlot=false;
						}
					}
					if(newSlot==true) {
						dataSlot=new DataSlot();
						_slots.Add(dataSlot);				
					}
					dataSlot.AccessCount+=yAccessNow;

					while(_slots.Count>_monitorDurationMinutes) {
						_slots.RemoveAt(0);
					}
				}
			} catch (Exception ex) {
                DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(ex));
			}		 
 		} 

		/// <summary>
		/// Divides the total count by the seconds since the oldest slot began and scales the result
		/// to an hour; for example, 20000 accesses over 600 s give 120000. Returns 0 when there are
		/// no accesses, or until more than _minimumMonitorDurationMinutes have passed since that
		/// slot began.
		/// </summary>
		private static int CalcActualAverageAccessesPerHour() {
			try {
				DateTime oldestDate=DateTime.MaxValue;
				long summ=0;

				lock(_slots)
				{
					foreach(DataSlot slot in _slots) {
						if(slot.Started<oldestDate) {
							oldestDate=slot.Started;
						}
						summ+=slot.AccessCount;
					}
				}
				if(summ>0) {
					TimeSpan timeSinceStart=DateTime.Now.Subtract(oldestDate);

					if(timeSinceStart.TotalMinutes>_minimumMonitorDurationMinutes) {
						// mindestens 5 Minuten der Datenverabeitung:
						return Convert.ToInt32(3600.0*summ/timeSinceStart.TotalSeconds);
					}
				}
			} catch (Exception ex) {
                DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(ex));
			}		 			
			return 0;
		} 


		public static int CalcCurrentThrottelingSleepTimeMS() {
			try {
				if(Active) {
					int actualAverageAccesses=CalcActualAverageAccessesPerHour();				
				
					if(actualAverageAccesses>MaximumEnvironmentAccessesPerHour && MaximumEnvironmentAccessesPerHour>0) {
						int overrunPercent=100*actualAverageAccesses/MaximumEnvironmentAccessesPerHour;
						// Evaluated as integers from left to right: with a limit of 100000 and a
						// rate of 120000, overrunPercent is 120, 3600000/100000 is 36, and
						// 36*120/100 gives a 43 ms wait before the cap.
						int actualTimeoutMS=3600000/MaximumEnvironmentAccessesPerHour*overrunPercent/100;
                    
						if(actualTimeoutMS<0) {
							actualTimeoutMS=0;
						}
						if(actualTimeoutMS>MaximumWaitStateMS) {
							actualTimeoutMS=MaximumWaitStateMS;
						}

						int waitMS=Convert.ToInt32(actualTimeoutMS);
						
                        DebugLogI.WriteLine(_logChannel, string.Format("CalcCurrentThrottelingSleepTimeMS: Throtteling aktiv! {0} Zugriffe/Stunde (Ziel:{1}), geplante WaitStates: {2} ms", actualAverageAccesses, MaximumEnvironmentAccessesPerHour, actualTimeoutMS));

						return waitMS;
					}	

                    DebugLogI.WriteLine(_logChannel, "CalcCurrentThrottelingSleepTimeMS: Throtteling aktiv, muss aber nicht eingreifen!"); 
				} else {
                    DebugLogI.WriteLine(_logChannel, "CalcCurrentThrottelingSleepTimeMS: Throtteling nicht aktiv!");
				}
			} catch (Exception ex) {
                DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(ex));
			}		 
			return 0;
		} 

	

		public static void HandleThrottelingAccess() {
			try {
				if(_active) {
					ManageDataSlot(1);
				}
			}  catch (Exception ex) {
                DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(ex));
			}		 
		}



	}
}
