using System;
using System.Collections;
using System.Threading;
using System.Runtime.Remoting;

using System.Globalization;
using DebugLog = CALNETEC.Common.DebugLog;
using CALNETEC.Common;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Infos.Store;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Subscriptions;

namespace CALNETEC.Environment.Admin.Scheduling20
{
	/// <summary>
	/// Dieser Scheduling-Worker soll zukünftig als reguläre Threadmethode
	/// aus dem Environment laufen. D.h., das Environment hat einen Scheduling-Thread im Processmanager laufen.
	/// Die Konfiguration wird aus dem InfoStore genommen (Konfig-Subbaum für CentroOffice).
	/// </summary>
	public class ScheduleManager : MarshalByRefObject, IScheduleManager
	{
		/// <summary>Der für das Logging dieser Managerinstanz zuständige <see cref="LogChannel"/>.</summary>
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("ScheduleManager20");
		/// <summary>Eine Instanz des <see cref="System.Globalization.CultureInfo.InvariantCulture"/>-Objektes um es redundant verwenden zu können.</summary>
		private static CultureInfo _invariantCulture = CultureInfo.InvariantCulture;

		/// <summary>
		/// Hält das Flag, ob die Initialisierung schon stattgefunden hat.
		/// </summary>
		private bool _rootEnsured = false;
		/// <summary>
		/// Ein Verweis auf den <see cref="CALNETEC.Infos.Store.InfoStore"/>, der die gesamte Konfiguration
		/// speichert.
		/// </summary>
		private InfoStore _infoStore = null;

		/// <summary>
		/// Ein Verweis auf den den Berechtigungszugrifss-Verwaltungaprovider für die
		/// Subscription-Berechtigungsverwaltung.
		/// </summary>
		private ISubscriptionManagerProvider _subManPro = null;

		private EngineThread _mainWorkerThread = null;
		private ManualResetEvent _attentionStartedEvent = null;
		private ManualResetEvent _payAttentionEvent = null;

		/// <summary>
		/// Die Verwendungsumgebung des CoreAdmin.
		/// </summary>
		private CALNETEC.Environment.Environment.CoreAdminEnvironment _caEnv = null;

		/// <summary>
		/// Pfadwurzel im <see cref="CALNETEC.Infos.Store.InfoStore"/> zum Speichern der Schedules. 
		/// </summary>
		private readonly InfoNodePath _schedulesPath = new InfoNodePath(@"\\configuration\common\Scheduling\Schedules");
		/// <summary>
		/// Pfadwurzel im <see cref="CALNETEC.Infos.Store.InfoStore"/> zum Speichern der letzten Ausführungseitpunkte der Schedules. 
		/// </summary>
		private readonly InfoNodePath _lastOccuredPath = new InfoNodePath(@"\\configuration\common\Scheduling\LastOccured");
		/// <summary>
		/// Pfadwurzel im <see cref="CALNETEC.Infos.Store.InfoStore"/> zum Speichern der letzten erfolgreichen Ausführungseitpunkte der Schedules. 
		/// </summary>
		private readonly InfoNodePath _lastSuccessPath = new InfoNodePath(@"\\configuration\common\Scheduling\LastSuccess");

		/// <summary>Wird verwendet um den Schedule zu Cachen</summary>
		private Hashtable _htScheduleCacheByID = new Hashtable();
		/// <summary>Wird verwendet um den SchedulePlan mit dem letzten Ausführungsdatum zu Cachen</summary>
		private Hashtable _htLastOccuredByScheduleID = new Hashtable();
		/// <summary>Wird verwendet um den SchedulePlan mit dem letzten erfolgreichen Ausführungsdatum zu Cachen</summary>
		private Hashtable _htLastSuccessByScheduleID = new Hashtable();

		/// <summary>
		/// Über dieses Event wird allen Threads gesagt, sie sollen ihre Arbeit beenden.
		/// </summary>
		private ManualResetEvent _cancelWorkRealEvent = new ManualResetEvent(false);
		/// <summary>
		/// Hierüber wird das Start bzw. Stoppen synchronisiert.
		/// </summary>
		private object _startStopLockObject = new object();

		/// <summary>Hält die gerade laufenden Worker anhand der Schedule-ID.</summary>
		private Hashtable _htWorkingHoldersByID = new Hashtable();

		/// <summary>Hilfsklasse für einen unter seiner eigenen Identität laufender Worker.</summary>
		class ScheduleWorkerHolder : ICoreAdminEnvironmentProvider
		{
			/// <summary>Bezieht sich auf den Parent-Manager</summary>
			private ScheduleManager _parent;
			/// <summary>Bezieht sich auf den auszuführenden Schedule</summary>
			private Schedule _schedule = null;
			/// <summary>Diese ScheduleWorkerHolder-Klasse holt das Environment aus diesem ScheduleManager</summary>
			ICoreAdminEnvironment ICoreAdminEnvironmentProvider.CoreAdminEnvironmentProxy
			{
				get { return _parent._caEnv; }
			}
			/// <summary>Kann über das Property ScheduleID gelesen werden</summary>
			private Guid _scheduleID = Guid.Empty;

			public ScheduleWorkerHolder(ScheduleManager yParent, Schedule ySchedule, Guid ySchedulePlanID)
			{
				_scheduleID = ySchedule.ID;
				_parent = yParent;
				_schedule = ySchedule;
				_schedulePlanID = ySchedulePlanID;
			}

			/// <summary>
			/// Gibt die ID des Schedules der in diesem ScheduleWorkerHolder verwendet wird.
			/// </summary>
			public Guid ScheduleID { get { return _scheduleID; } }
			/// <summary>Diese ID gibt die ID des verwendeten SchedulePlan-Objektes</summary>
			private Guid _schedulePlanID = Guid.Empty;

			/// <summary>
			/// Diese Routine stößt die Ausführung des Schedules an.
			/// </summary>
			public void StartPerform()
			{
				DebugLog.WriteLine(ScheduleManager._logChannel, string.Format("Starte Schedule {0} mit Id {1}", _schedule.Name, _schedule.ID));

				ExceptionListener el = new ExceptionListener("ScheduleWorkerHolder.StartPerform");
				EngineThread et = new EngineThread(new ThreadStart(this.WorkerThreadPerformAction));
				et.IsBackground = true;
				et.Name = "Schedule" + _schedule.Name;
				ScheduleActionArgs args = GetParametersToTake();

				// Priority and culture come from the action definition chosen by
				// GetParametersToTake. The culture is created with useUserOverride false, so it
				// ignores the machine user's regional settings.
				if (args != null)
				{
					et.Priority = args.ActionDefintion.ThreadPriority;
					et.CurrentCulture = new CultureInfo(args.ActionDefintion.ThreadCulture, false);
				}

				// The holder is registered before the thread starts. This lets IsScheduleRunning
				// report the schedule as running at once, and the main loop will not start it a
				// second time. The worker removes the entry when it is done.
				lock (_parent._htWorkingHoldersByID)
				{
					_parent._htWorkingHoldersByID[ScheduleID] = this;
				}
				et.Start();
				// The last run time is recorded as the start time, right after the thread starts,
				// whatever the action's result.
				_parent.SetLastOccuranceDateTime(this._schedulePlanID, DateTime.Now, el);

				if (el.HasCatchedExceptions)
				{
					DebugLog.WriteLine(ScheduleManager._logChannel, string.Format("Fehler: {0}", el));
				}

			}

			/// <summary>
			/// Gibt die zum verwendenden Parameter anhand des <see cref="Schedule"/> und des <see cref="SchedulePlan"/> bekannt.
			/// </summary>
			/// <returns></returns>
			private ScheduleActionArgs GetParametersToTake()
			{
				ScheduleActionArgs sargs = _schedule.Parameters;
				// Plan parameters replace the schedule parameters only if the plan exists and has
				// OverrideParameters set. Otherwise the schedule's own parameters are used.
				SchedulePlan pl = _schedule.Plans[this._schedulePlanID];
				if (pl != null)
				{
					if (pl.OverrideParameters)
					{
						sargs = pl.Parameters;
					}
				}
				return sargs;
			}

			/// <summary>
			/// Führt die Aktion des Schedules im eigenen Thread aus und protokolliert das Ergebnis.
			/// </summary>
			private void WorkerThreadPerformAction()
			{
				// The listener is sponsored only for as long as this method runs, and it is
				// released in the finally block.
				ExceptionListener el = ExceptionListener.CreateShortLivingListener("WorkerThreadPerformAction");
				el.StartSponsoring();
				try
				{
					try
					{
						ScheduleActionArgs parameters = GetParametersToTake();
						string evalString = XmlHelper.WriteToStringAsXmlDocument(parameters);
						DebugLog.WriteLine(ScheduleManager._logChannel, "Die XML-Darstellung der Parameter war wie folgt:\r\n{0}", evalString);
						ActionResult result = new ActionResult();
						result.Success = false;
						bool actionSuccess = false;
						try
						{
							if (parameters != null)
							{
								if (parameters.ActionDefintion.SomeThingToDo)
								{
									result = parameters.ActionDefintion.PerformAction(
										_schedule.Name,
										this,
										evalString,
										_parent._caEnv.UpdateManager,
										el);
								}
								else
								{
									result = new ActionResult();
									result.Message = string.Format("Die auszuführende Aktion hatte nichts zu tun.\r\n" +
										"Die ScheduleActionArgs waren vom Typ {0}.", parameters.GetType().FullName);
								}
							}
							else
							{
								result = new ActionResult();
								result.Message = "Die zu verwendenden Parameter waren null.";
							}
						}
						finally
						{
							// Because this runs in finally, a PerformAction that throws leaves
							// result with Success false. No success time is written, and the
							// exception is caught further out.
							actionSuccess = result.Success;
							if (actionSuccess)
							{
								_parent.SetLastSuccessDateTime(this._schedulePlanID, DateTime.Now, el);
							}
						}
						CAEventLogEntry entry = new CAEventLogEntry();
						entry.DateTime = DateTime.Now;
						entry.SessionID = Guid.Empty;
						entry.Source = new CAEventLogSource(CAEventSourceType.CoreAdmin, "ScheduleManager");
						entry.Category = _schedule.Name;
						entry.UserID = Guid.Empty;
						entry.UserName = "";
						entry.WorkstationID = Guid.Empty;
						entry.WorkstationName = System.Environment.MachineName;

						string resultMessage = "Es sind keine weitergehenden Informationen vorhanden.";
						// An empty message keeps the default text.
						if (result.Message != "")
							resultMessage = "Weitergehende Informationen: " + result.Message;

						if (actionSuccess)
						{
							entry.Type = CAEventType.Info;
							entry.Text = "Die geplante Aktion wurde erfolgreich durchgeführt.\r\n" + resultMessage;
						}
						else
						{
							entry.Type = CAEventType.Error;

							if (el.HasCatchedExceptions)
							{
								entry.Text = "Folgende Ausnahmen traten beim Abarbeiten der Aktion auf:\r\n" + el + "\r\n" + resultMessage;
							}
							else
							{
								entry.Text = "Aufgrund eines unbekannten Fehlers ist die geplante Aktion fehlgeschlagen.\r\n" +
									"(D.h. die CoreMethode hatte nicht Ergebnis \"Success\" es kam jedoch keine Ausnahme.)\r\n" + resultMessage;
							}
						}
						_parent._caEnv.EventLogManager.AddEntry(entry, el);
					}
					catch (Exception exc)
					{
						el.AddExceptionInfo(new ExceptionInfo(exc));
					}
					// The entry is removed even when the action or the event log write failed, so
					// the schedule can be planned again.
					lock (_parent._htWorkingHoldersByID)
					{
						if (_parent._htWorkingHoldersByID.ContainsKey(ScheduleID))
						{
							_parent._htWorkingHoldersByID.Remove(ScheduleID);
						}
					}
					if (el.HasCatchedExceptions)
					{
						DebugLog.WriteLine(ScheduleManager._logChannel,
							"Fehler beim Durchführen der Aktion für Schedule {0}:\r\n{1}",
							this._schedule.Name, el);
					}
				}
				finally
				{
					el.StopSponsoring();
					el.ClearAllSubListeners();
				}
				// Wakes the main loop so the next run is worked out after this one has finished.
				if (_parent != null)
				{
					if (_parent._payAttentionEvent != null)
					{
						_parent._payAttentionEvent.Set();
					}
				}
			}
		}

		/// <summary>
		/// Erstellt einen neuen <see cref="ScheduleManager"/> mit den entsprechenden
		/// Objektreferenzen.
		/// </summary>
		/// <param name="yInfoStore">Die Info-Store-Referenz von der aus schon funktionierenden Session, derzeit wird nicht sichergestellt, dass die Session am Leben bleibt.</param>
		/// <param name="ySubManPro"></param>
		/// <param name="yCAEnv"></param>
		public ScheduleManager(
			InfoStore yInfoStore,
			ISubscriptionManagerProvider ySubManPro,
			CALNETEC.Environment.Environment.CoreAdminEnvironment yCAEnv
			)
		{
			this._infoStore = yInfoStore;
			this._subManPro = ySubManPro;
			this._caEnv = yCAEnv;
		}
		/// <summary>
		/// Routine des <see cref="IScheduleManager"/>, die das Starten des Schedulings veranlasst.
		/// </summary>
		public void StartScheduling()
		{
			lock (_startStopLockObject)
			{
				DebugLog.WriteLine(_logChannel, "Scheduling soll nun starten.");
				if (_mainWorkerThread != null)
				{
					DebugLog.WriteLine(_logChannel, "Scheduling läuft bereits!!!");
					return;  // Das Scheduling läuft schon!
				}
				// The events are replaced on every start because the worker thread closes them and
				// sets them to null when it exits.
				this._attentionStartedEvent = new ManualResetEvent(false);
				this._payAttentionEvent = new ManualResetEvent(false);

				this._cancelWorkRealEvent = new ManualResetEvent(false);
				ThreadStart workerThread = new ThreadStart(this.PerformWaitingAndScheduling);
				_mainWorkerThread = new EngineThread(workerThread);
				_mainWorkerThread.IsBackground = true;
				_mainWorkerThread.Name = "ScheduleMainWorkerThread";
				_mainWorkerThread.Start();

				// wird unten mit _attentionStartedEvent.WaitOne() so lange warten, bis 
				// Arbeitsthread erst richtig läuft
				this._attentionStartedEvent.WaitOne();
				this._attentionStartedEvent.Close();
				this._attentionStartedEvent = null;
			}
		}
		/// <summary>
		/// Routine des <see cref="IScheduleManager"/>, die das Beenden des Schedulings veranlasst.
		/// </summary>
		public void StopScheduling()
		{
			lock (_startStopLockObject)
			{
				DebugLog.WriteLine(_logChannel, "Scheduling soll nun beendet werden.");
				if (_mainWorkerThread != null)
				{
					if (_cancelWorkRealEvent != null)
					{
						// Cancel is set before the attention event, so the woken loop sees the
						// cancel request when it polls.
						this._cancelWorkRealEvent.Set();
					}
					if (_payAttentionEvent != null)
					{
						this._payAttentionEvent.Set();
					}
					if (_mainWorkerThread != null)
					{
						// The wait for the worker is bounded at 5 seconds. The field is cleared
						// either way, so a later StartScheduling may create a new thread while the
						// old one is still finishing.
						_mainWorkerThread.Join(TimeSpan.FromSeconds(5));
					}
					_mainWorkerThread = null;
				}
			}
		}
		/// <summary>
		/// Realisiert das Initialisieren der durch den Standarddienstprovider bereitgestellten
		/// Routinen.
		/// </summary>
		private void InitializeWork()
		{
			try
			{
				EnsureSchedulingRootNodes();
				LoadSchedulesCache();
			}
			catch (Exception exc)
			{
				DebugLog.WriteLine(ScheduleManager._logChannel, "Fehler beim Initialisieren:\r\n{0}", new ExceptionInfo(exc));
			}
		}
		/// <summary>
		/// Diese Routine stellt sicher, dass die entsprechenden Info-Nodes vorhanden sind.
		/// </summary>
		private void EnsureSchedulingRootNodes()
		{
			lock (this)
			{
				// Möglichst nur in der Ausführung vorbeischauen.
				if (_rootEnsured)
					return;
				ExceptionListener el = new ExceptionListener("EnsureScheduleRoot");
				// Because of "&&", the LastOccured root is only set if the Schedules root
				// succeeded. The LastSuccess root is not created here.
				this._rootEnsured = _infoStore.SetInfo(_schedulesPath, "", Guid.Empty, el);
				this._rootEnsured = _rootEnsured && _infoStore.SetInfo(_lastOccuredPath, "", Guid.Empty, el);
				// Any exception marks the roots as not ensured, so the next call tries again.
				if (el.HasCatchedExceptions)
				{
					this._rootEnsured = false;
					DebugLog.WriteLine(ScheduleManager._logChannel, "Fehler beim Sicherstellen der RootNodes:\r\n{0}", el);
				}
			}
		}

		/// <summary>
		/// Löscht die InfoNodes unter dem angegebenen Knoten inklusive diesem selbst systematisch.
		/// Ausnahmen bezüglich der Ausführung fängt diese Methode in die Exceptionliste ein.
		/// </summary>
		/// <param name="yNode"></param>
		/// <param name="yListener"></param>
		private void DeleteInfoNode(InfoNode yNode, ExceptionListener yListener)
		{
			ExceptionListener el = yListener.NewSubListener("DeleteInfoNode");
			// Child nodes are deleted before their parent, depth first.
			if (yNode.SubNodes.Count > 0)
			{
				foreach (InfoNode subNode in yNode.SubNodes)
				{
					this.DeleteInfoNode(subNode, el);
				}
			}
			_infoStore.DeleteNode(yNode.NodeId, el);
		}

		/// <summary>
		/// Liest die bestehenden Schedulekonfigurationen aus dem InfoStore und 
		/// richtet sie dann im Cache ein.
		/// </summary>
		private void LoadSchedulesCache()
		{
			// The cache is cleared and refilled as a whole, so schedules no longer in the store
			// disappear from it.
			ExceptionListener el = new ExceptionListener("LoadSchedulesCache");
			Schedule[] allSchedules = this.GetAllSchedules(el);
			lock (this._htScheduleCacheByID)
			{
				this._htScheduleCacheByID.Clear();
				foreach (Schedule sched in allSchedules)
				{
					this._htScheduleCacheByID[sched.ID] = sched;
				}
			}
			this.FillDateTimeCache(_lastOccuredPath, false, el);
			this.FillDateTimeCache(_lastSuccessPath, true, el);

			if (el.HasCatchedExceptions)
			{
				DebugLog.WriteLine(ScheduleManager._logChannel, "Fehler beim Befüllen des Caches:\r\n{0}", el);
			}
		}

		/// <summary>
		/// Liest die DateTime-Werte in den Cache
		/// </summary>
		/// <param name="yPath"></param>
		/// <param name="yIsLastSuccess">Ein Flag, ob es sich um den "LastOccured-Cache" oder um den "LastSuccess-Cache" handelt.</param>
		/// <param name="yListener"></param>
		private void FillDateTimeCache(InfoNodePath yPath, bool yIsLastSuccess, ExceptionListener yListener)
		{
			InfoNode topNode = this._infoStore.GetInfoNode(yPath, yListener);
			if (topNode != null)
			{
				Hashtable ht = this._htLastOccuredByScheduleID;
				if (yIsLastSuccess)
					ht = this._htLastSuccessByScheduleID;
				lock (ht)
				{
					foreach (InfoNode subNode in topNode.SubNodes)
					{
						try
						{
							string idAsString = subNode.Path.Name.Trim();
							// Only node names of exactly 32 characters are read. That length
							// matches a Guid written without hyphens (format "N"). All other names
							// are skipped without an error.
							if (idAsString.Length == 32)
							{
								Guid id = new Guid(idAsString);
								DateTime lastOccurance = DateTime.MinValue;
								if (subNode.Content.Type == InfoNodeContentTypes.StringContent)
								{
									string dtOccured = subNode.Content.Content as string;
									if (dtOccured != null)
									{
										// Values are parsed with the invariant "G" or "g" patterns
										// ("MM/dd/yyyy HH:mm:ss" or without seconds), matching
										// what the setters write with "G".
										lastOccurance = DateTime.ParseExact(dtOccured, new string[] { "G", "g" }, _invariantCulture, DateTimeStyles.AllowWhiteSpaces);
									}
									// Null string content is stored as DateTime.MinValue.
									// Non-string content leaves the entry out, so the getter will
									// read it from the store later.
									ht[id] = lastOccurance;
								}
							}
						}
						catch (Exception exc)
						{
							yListener.AddExceptionInfo(new ExceptionInfo(exc));
						}
					}
				}
			}
		}

		/// <summary>
		/// Diese Routine erhält alle Schedules.
		/// </summary>
		/// <param name="yListener"></param>
		/// <returns></returns>
		private Schedule[] GetSchedulesFromPath(InfoNodePath yPath, ExceptionListener yListener)
		{
			ExceptionListener el = yListener.NewSubListener("GetSchedulesFromPath");
			ArrayList arrayOfSchedules = new ArrayList();
			try
			{
				ExceptionListener exl2 = el.NewSubListener("GetSchedulesFromPath");
				InfoNode schedulesNode = this._infoStore.GetInfoNode(yPath, exl2);
				if (schedulesNode != null)
				{
					Schedule[] schedules = this.LoadSchedulesFromInfoNodes(schedulesNode, el);
					arrayOfSchedules.AddRange(schedules);
				}
			}
			catch (Exception exc)
			{
				el.AddExceptionInfo(new ExceptionInfo(exc));
			}
			if (el.HasCatchedExceptions)
			{
				DebugLog.WriteLine(_logChannel,
					"Fehler beim Laden von Schedules :\r\n{0}", el);
			}
			return arrayOfSchedules.ToArray(typeof(Schedule)) as Schedule[];
		}

		/// <summary>
		/// Jeder <see cref="InfoNode"/> des <see cref="InfoNode.SubNodes"/>-Arrays
		/// wird zunächst auf die Eigenschaften <see cref="InfoNode.Content"/>.Type == <see cref="InfoNodeContentTypes.StringContent"/>
		/// geprüft, ist diese nicht zutreffend, so verwendet man die rekursive Routine.
		/// </summary>
		/// <param name="yNode"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		private Schedule[] LoadSchedulesFromInfoNodes(InfoNode yNode, ExceptionListener yListener)
		{
			ArrayList arrayOfSchedules = new ArrayList();

			foreach (InfoNode subNode in yNode.SubNodes)
			{
				// Nodes that are not non-empty strings are treated as folders and searched
				// recursively, so schedules may sit at any depth below the path.
				if ((subNode.Content.Type == InfoNodeContentTypes.StringContent) && (subNode.Content.Bytes > 0))
				{
					try
					{
						string xmlString = (string)subNode.Content.Content;
						if (xmlString != string.Empty)
						{
							Schedule sched = new Schedule();
							XmlHelper.FillFromStringAsXmlDocument(sched, xmlString);
							arrayOfSchedules.Add(sched);
							foreach (SchedulePlan plan in sched.Plans)
							{
								// These calls can fill the date caches from the store while
								// schedules are loading.
								DateTime lastOccurance = this.GetLastOccuranceDateTime(plan.ID, yListener);
								DateTime lastSuccess = this.GetLastSuccessDateTime(plan.ID, yListener);
								plan.FillOccuranceFromPersist(lastOccurance, lastSuccess);
							}
						}
					}
					catch (Exception exc)
					{
						yListener.AddExceptionInfo(new ExceptionInfo(exc));
					}
				}
				else
				{
					Schedule[] subs = LoadSchedulesFromInfoNodes(subNode, yListener);
					if (subs != null && subs.Length > 0)
					{
						arrayOfSchedules.AddRange(subs);
					}
				}
			}
			return arrayOfSchedules.ToArray(typeof(Schedule)) as Schedule[];
		}

		/// <summary>
		/// Diese Routine stellt fest, wann der nächste Ausführungszeitpunkt dieses Schedules ist.
		/// Dafür wird für jeden aktiven <see cref="SchedulePlan"/> der nächste Zeitpunkt ermittelt
		/// und der früheste davon genommen.
		/// </summary>
		/// <param name="ySchedule">Der Schedule von dem der nächste Ausführungseitpunkt geliefert werden soll.</param>
		/// <param name="ySchedulePlanID"></param>
		/// <param name="yPlanName"></param>
		/// <returns>Gibt den nächsten Ausführungszeitpunkt inklusive der Stunde und den Minuten wieder.</returns>
		private DateTime GetNextOccuranceOfSchedule(Schedule ySchedule, ref Guid ySchedulePlanID, ref string yPlanName)
		{
			// DateTime.MaxValue is returned when no plan is active, or when an exception stops the
			// search. The caller treats that value as "nothing due".
			DateTime nextOccurance = DateTime.MaxValue;
			ExceptionListener el = new ExceptionListener("GetNextOccurance");
			try
			{
				foreach (SchedulePlan plan in ySchedule.Plans)
				{
					if (plan.Active)
					{
						DateTime dtLastSuccess = GetLastSuccessDateTime(plan.ID, el);
						DateTime dtLastOccurance = GetLastOccuranceDateTime(plan.ID, el);
						// The plan is refreshed from the cached dates before each calculation, so
						// a run recorded a moment ago counts.
						plan.FillOccuranceFromPersist(dtLastOccurance, dtLastSuccess);
						SchedulePlan.SchedulePlanOccurance plo = ySchedule.GetNextOccuranceOfSchedulePlan(plan);
						// A strict "less than" means the first active plan wins a tie, and only
						// then are the plan ID and name passed out.
						if (plo.Datum < nextOccurance)
						{
							ySchedulePlanID = plan.ID;
							yPlanName = plan.Name;
							nextOccurance = plo.Datum;
							DebugLog.WriteLine(_logChannel, "Schedule {0}, Plan {1}: Nächster Zeitpunkt {2:dd.MM.yyyy HH:mm:ss} liegt vor {3:dd.MM.yyyy HH:mm:ss}", ySchedule.Name, plan.Name, plo.Datum, nextOccurance);
						}
					}
					else
					{
						DebugLog.WriteLine(_logChannel, "Schedule {0}: Der Plan {1} ist nicht aktiv!", ySchedule.Name, plan.Name);
					}
				}
			}
			catch (Exception exc)
			{
				el.AddExceptionInfo(new ExceptionInfo(exc));
			}
			if (el.HasCatchedExceptions)
			{
				DebugLog.WriteLine(_logChannel,
					"Fehler beim Ermitteln des nächsten Auftretens von Schedule {0}:\r\n{1}",
					ySchedule.Name, el);
			}
			return nextOccurance;
		}

		/// <summary>
		/// Hilft festzustellen ob der Schedule gerade läuft oder ob er noch nicht läuft.
		/// </summary>
		/// <param name="yScheduleID"></param>
		/// <returns></returns>
		private bool IsScheduleRunning(Guid yScheduleID)
		{
			lock (this._htWorkingHoldersByID)
			{
				return this._htWorkingHoldersByID.ContainsKey(yScheduleID);
			}
		}

		/// <summary>
		/// Initialisiert den Scheduling-Caches, um auf die Schedules zugreifen zu können.
		/// </summary>
		private void PerformWaitingAndScheduling()
		{
			// This signal comes before InitializeWork, so StartScheduling returns as soon as the
			// thread runs. It does not wait for the caches to be loaded from the InfoStore.
			if (_attentionStartedEvent != null)
			{
				this._attentionStartedEvent.Set();
			}
			bool stopped = false;
			try
			{
				DebugLog.WriteLine(_logChannel, "Initialisiere die Schedule-Caches...");
				this.InitializeWork();
				DebugLog.WriteLine(_logChannel, "Initialisierung unabhängig vom Erfolg abgeschlossen.");

				DebugLog.WriteLine(_logChannel, "Behandle nun geplante Schedules.");
				for (; !stopped; )
				{
					// With a 1 ms timeout this only polls the cancel event and does not block. It
					// is checked at the top of each round and again before waiting.
					if (this._cancelWorkRealEvent.WaitOne(1, true))
					{
						stopped = true;
						break;
					}
					// The reset happens before the schedules are scanned. A Set that arrives
					// during the scan, from a save, a removal or a finished worker, stays
					// signalled and ends the following wait at once, so the plan is worked out
					// again.
					this._payAttentionEvent.Reset();
					DateTime nextOccurance = DateTime.MaxValue;
					Schedule nextSchedule = null;
					Guid nextSchedulePlanID = Guid.Empty;
					string nextPlanName = string.Empty;
					ArrayList arrSchedules = new ArrayList();
					lock (this._htScheduleCacheByID)
					{
						arrSchedules.AddRange(this._htScheduleCacheByID.Values);
					}
					// While login is not possible, no schedule is chosen, so this round ends in
					// the 30-second wait.
					if (this._caEnv.AuthenticationManager.LoginIsPossible)
					{
						DebugLog.WriteLine(_logChannel, "Schedules: {0} Stück", arrSchedules.Count);
						foreach (Schedule sched in arrSchedules)
						{
							DebugLog.WriteLine(_logChannel, "Prüfe Schedule {0}...", sched.Name);
							if (this.IsScheduleRunning(sched.ID) == false)
							{
								DebugLog.WriteLine(_logChannel, "Schedule {0} läuft gerade nicht, wann ist er als nächstes dran?", sched.Name);
								Guid ySchedulePlanID = Guid.Empty;
								string yPlanName = string.Empty;
								DateTime dt = this.GetNextOccuranceOfSchedule(sched, ref ySchedulePlanID, ref yPlanName);
								// A strict "less than" means the first schedule in the cache
								// enumeration wins a tie. A schedule whose plans give
								// DateTime.MaxValue is never chosen.
								if (dt < nextOccurance)
								{
									DebugLog.WriteLine(_logChannel, "Schedule {0} ist dran um {1:dd.MM.yyyy HH:mm:ss}, ist der derzeit baldigste Schedule.", sched.Name, dt);
									nextOccurance = dt;
									nextSchedule = sched;
									nextSchedulePlanID = ySchedulePlanID;
									nextPlanName = yPlanName;
								}
								else
								{
									DebugLog.WriteLine(_logChannel, "Schedule {0} ist dran um {1:dd.MM.yyyy HH:mm:ss}, ist jedoch nicht der baldigste Schedule.", sched.Name, dt);
								}
							}
							else
							{
								DebugLog.WriteLine(_logChannel, "Schedule {0} läuft gerade, wird übersprungen.", sched.Name);
							}
						}
					}
					else
					{
						DebugLog.WriteLine(_logChannel, "Schedule: Login nicht möglich! {0}", _caEnv.AuthenticationManager.LoginNotPossibleReason);
					}

					if (this._cancelWorkRealEvent.WaitOne(1, true))
					{
						stopped = true;
						break;
					}

					// Der erste Zeitpunkt der Schedules steht fest, jetzt muss gewartet werden bis entweder
					// er eintritt, oder bis diese Routine geweckt wird.

					if (nextOccurance < DateTime.MaxValue && nextSchedule != null)
					{
						DebugLog.WriteLine(_logChannel, "Prinzipiell ist der nächste Schedule {0} am {1} um {2} geplant für ZeitPlanname {3}.",
							nextSchedule.Name, nextOccurance.ToShortDateString(), nextOccurance.ToLongTimeString(), nextPlanName);
						while (!stopped)
						{
							TimeSpan sleepSpan = TimeSpan.Zero;
							DateTime now = DateTime.Now;
							if (nextOccurance > now)
							{
								sleepSpan = nextOccurance.Subtract(now);
							}
							// The wait is capped at one hour, so the next due time is checked
							// against the clock at least hourly. For example, if the next run is 5
							// hours away, the loop waits 1 hour, wakes, works out 4 hours, caps it
							// again, and so on.
							if (sleepSpan > TimeSpan.FromHours(1))
							{
								sleepSpan = TimeSpan.FromHours(1);
							}
							if (sleepSpan == TimeSpan.Zero)
							{
								// When the due time is already past, the wait becomes 1 ms instead
								// of zero. The event is still polled once before the schedule is
								// started.
								sleepSpan = TimeSpan.FromMilliseconds(1);
							}
							// A signalled event means something changed, or a stop was requested.
							// The inner loop is left and the outer loop either stops or plans
							// again.
							if (this._payAttentionEvent.WaitOne(sleepSpan, true))
							{
								if (this._cancelWorkRealEvent.WaitOne(1, true))
								{
									stopped = true;
									break;
								}
								break;
							}
							// A timed-out wait does not prove the due time was reached, because
							// the wait may have been capped at one hour, so the clock is checked
							// again.
							if (DateTime.Now >= nextOccurance)
							{
								if (this.IsScheduleRunning(nextSchedule.ID) == false)
								{
									ScheduleWorkerHolder swh = new ScheduleWorkerHolder(this, nextSchedule, nextSchedulePlanID);
									swh.StartPerform();
									break;
								}
								else
								{
									DebugLog.WriteLine(_logChannel, "Der Schedule {0} läuft bereits, daher wird er jetzt nicht durchgeführt.", nextSchedule.Name);
									// The chosen schedule is still running. This waits one second,
									// or until woken, and then tries the same due time again. It
									// does not plan anew unless the event is signalled.
									this._payAttentionEvent.WaitOne(TimeSpan.FromSeconds(1), true);
								}
							}
						}
					}
					else
					{
						// No active plan was found, or login was not possible. The schedules are
						// scanned again after 30 seconds or when the event is set.
						this._payAttentionEvent.WaitOne(TimeSpan.FromSeconds(30), true);
					}
					// der innere For-Ausstieg
				} // der äussere for-Ausstieg
				// Der Final-Catch (um den eigentlichen try herum)
			}
			catch (Exception exc)
			{
				DebugLog.WriteLine(_logChannel,
					"Wegen eines Fehlers kann die Bearbeitung der geplanten Aktionen nicht mehr durchgeführt werden:\r\n{0}",
					new ExceptionInfo(exc));
			}
			finally
			{
				// stopped is true only when the cancel event was seen. Any other way out of the
				// loop, including an exception, is logged as an error.
				if (!stopped)
				{
					DebugLog.WriteLine(_logChannel, "Wegen eines Fehlers kann die Bearbeitung der geplanten Aktionen nicht mehr durchgeführt werden.");
				}
				else
				{
					DebugLog.WriteLine(_logChannel, "Scheduling nun geplant beendet.");
				}
			}
			// Der Final-Catch-Ausgang
			if (_payAttentionEvent != null)
			{
				// The worker thread closes both events on its way out, so StopScheduling and
				// SaveSchedule check them for null before calling Set.
				this._payAttentionEvent.Close();
				this._payAttentionEvent = null;
			}
			if (_cancelWorkRealEvent != null)
			{
				this._cancelWorkRealEvent.Close();
				this._cancelWorkRealEvent = null;
			}
		}

		#region Methoden des IScheduleManagers

		/// <summary>
		/// Liefert alle Schedules des CentroOffice.
		/// </summary>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public Schedule[] GetAllSchedules(ExceptionListener yListener)
		{
			return GetSchedulesFromPath(_schedulesPath, yListener);
		}

		/// <summary>
		/// Liefert anhand der ID einen konkreten Schedule.
		/// </summary>
		/// <param name="yID"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public Schedule GetSchedule(Guid yID, ExceptionListener yListener)
		{
			// GetSchedulesFromPath loads the schedules below a path, not the one stored at it, so the
			// schedules root is read and the schedule with this ID is picked. The cache entry is
			// replaced only by a loaded schedule whose ID matches.
			try
			{
				Schedule[] schedules = GetSchedulesFromPath(this._schedulesPath, yListener);
				if (schedules != null)
				{
					foreach (Schedule sched in schedules)
					{
						if (sched.ID == yID)
						{
							lock (this._htScheduleCacheByID)
							{
								this._htScheduleCacheByID[yID] = sched;
							}
							return sched;
						}
					}
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return null;
		}


		/// <summary>
		/// Liefert anhand des Namens einen konkreten Schedule.
		/// </summary>
		/// <param name="yScheduleName"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public Schedule FindSchedule(string yScheduleName, ExceptionListener yListener)
		{
			Schedule result = null;
			ExceptionListener el = yListener.NewSubListener("FindSchedule");
			try
			{
				Schedule[] allSchedules = GetAllSchedules(el);
				// The first schedule whose name matches exactly, case included, is returned. If
				// there is none, null is returned.
				foreach (Schedule sched in allSchedules)
				{
					if (sched.Name == yScheduleName)
					{
						result = sched;
						break;
					}
				}
			}
			catch (Exception exc)
			{
				el.AddExceptionInfo(new ExceptionInfo(exc));
			}
			return result;
		}

		/// <summary>
		/// Ändert oder fügt den angegebenen Schedule ein.
		/// </summary>
		/// <param name="ySchedule"></param>
		/// <param name="yListener"></param>
		public bool SaveSchedule(Schedule ySchedule, ExceptionListener yListener)
		{
			// The cache is updated before the store write and is not rolled back if the write
			// fails.
			lock (this._htScheduleCacheByID)
			{
				this._htScheduleCacheByID[ySchedule.ID] = ySchedule;
			}
			ExceptionListener el = yListener.NewSubListener("SaveSchedule");
			InfoNodePath infoPath = this._schedulesPath + ySchedule.ID.ToString("D");
			string eval = XmlHelper.WriteToStringAsXmlDocument(ySchedule);
			bool result = this._infoStore.SetInfo(infoPath, eval, Guid.Empty, el);
			// Wakes the main loop so a new or changed plan takes effect before the current wait
			// ends.
			if (_payAttentionEvent != null)
			{
				this._payAttentionEvent.Set();
			}
			if (el.HasCatchedExceptions)
			{
				DebugLog.WriteLine(ScheduleManager._logChannel, "Fehler beim Speichern des Schedules {0}:\r\n{1}", ySchedule, el);
			}
			return result;
		}

		/// <summary>
		/// Löscht den angegebenen Schedule bzw. alle Elemente die in diesem Lösch-Schedule enthalten sein könnten.
		/// </summary>
		/// <param name="yID"></param>
		/// <param name="yListener"></param>
		public void RemoveSchedule(Guid yID, ExceptionListener yListener)
		{
			InfoNodePath infoPath = this._schedulesPath + yID.ToString("D");
			ExceptionListener el = new ExceptionListener("RemoveSchedule");
			lock (this._htScheduleCacheByID)
			{
				if (this._htScheduleCacheByID.ContainsKey(yID))
				{
					this._htScheduleCacheByID.Remove(yID);
				}
			}
			InfoNode node = this._infoStore.GetInfoNode(infoPath, el);
			// An InfoNodeNotFoundException alone is not logged, so removing an unknown ID is
			// quiet. The cache entry is removed in every case.
			if (node != null && (!el.HasCatchedExceptions))
			{
				this.DeleteInfoNode(node, el);
				if (el.HasCatchedExceptions)
				{
					DebugLog.WriteLine(ScheduleManager._logChannel, "Fehler beim Entfernen des Schedules {0}:\r\n{1}", yID, el);
				}
				if (this._payAttentionEvent != null)
				{
					this._payAttentionEvent.Set();
				}
			}
			else if (el.HasCatchedExceptionsExcept(typeof(InfoNodeNotFoundException)))
			{
				DebugLog.WriteLine(ScheduleManager._logChannel, "Fehler beim Entfernen des Schedules {0}:\r\n{1}", yID, el);
			}
		}

		/// <summary>
		/// Hebt einen Eintrag des zuletzt durchgeführtem Schedule auf oder
		/// aktualisiert ihn.
		/// </summary>
		/// <param name="ySchedulePlanID"></param>
		/// <param name="yLastOccurence"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public bool SetLastOccuranceDateTime(Guid ySchedulePlanID, DateTime yLastOccurence, ExceptionListener yListener)
		{
			bool result = false;
			ExceptionListener el = yListener.NewSubListener("SetLastOccuranceDateTime");
			try
			{
				lock (this._htLastOccuredByScheduleID)
				{
					// The cache is written first, so the scheduler sees the new time even if the
					// store write fails.
					this._htLastOccuredByScheduleID[ySchedulePlanID] = yLastOccurence;
				}
				InfoNodePath lastOccurePath = this._lastOccuredPath + ySchedulePlanID.ToString("D");
				// "G" with the invariant culture gives the pattern that FillDateTimeCache and the
				// getter parse.
				string lastOccure = yLastOccurence.ToString("G", _invariantCulture);
				result = this._infoStore.SetInfo(lastOccurePath, lastOccure, Guid.Empty, el);
			}
			catch (Exception exc)
			{
				el.AddExceptionInfo(new ExceptionInfo(exc));
			}
			if (el.HasCatchedExceptions)
			{
				DebugLog.WriteLine(ScheduleManager._logChannel, "Fehler beim Speichern des letzten Auftretens von Schedule {0}:\r\n{1}", ySchedulePlanID, el);
			}
			return result;
		}
		/// <summary>
		/// Liefert den Eintrag des zuletzt durchgeführten Schedule.
		/// </summary>
		/// <param name="ySchedulePlanID"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public DateTime GetLastOccuranceDateTime(Guid ySchedulePlanID, ExceptionListener yListener)
		{
			// DateTime.MinValue means no run has been recorded.
			DateTime result = DateTime.MinValue;
			ExceptionListener el = yListener.NewSubListener("GetLastOccuranceDateTime");

			try
			{
				bool fetch = false;
				lock (this._htLastOccuredByScheduleID)
				{
					if (this._htLastOccuredByScheduleID.ContainsKey(ySchedulePlanID))
					{
						result = (DateTime)this._htLastOccuredByScheduleID[ySchedulePlanID];
					}
					else
					{
						fetch = true;
					}
				}
				if (fetch)
				{
					InfoNodePath lastOccurePath = this._lastOccuredPath + ySchedulePlanID.ToString("D");
					string lastOccure = this._infoStore.GetInfo(lastOccurePath, "", el);
					// The store returns the default "" when there is no value. That case is not
					// cached, so later calls read the store again.
					if (lastOccure != "")
					{
						result = DateTime.ParseExact(lastOccure, new string[] { "G", "g" }, _invariantCulture, DateTimeStyles.AllowWhiteSpaces);
						lock (this._htLastOccuredByScheduleID)
						{
							this._htLastOccuredByScheduleID[ySchedulePlanID] = result;
						}
					}
				}
			}
			catch (Exception exc)
			{
				el.AddExceptionInfo(new ExceptionInfo(exc));
			}
			if (el.HasCatchedExceptions)
			{
				DebugLog.WriteLine(ScheduleManager._logChannel, "Fehler beim Lesen des letzten Auftretens von Schedule {0}:\r\n{1}", ySchedulePlanID, el);
			}
			return result;
		}
		/// <summary>
		/// Löscht den Eintrag des zuletzt durchgeführten Schedule.
		/// </summary>
		/// <param name="ySchedulePlanID"></param>
		public void RemoveLastOccuranceDateTime(Guid ySchedulePlanID)
		{
			ExceptionListener el = new ExceptionListener("RemoveLastOccuranceDateTime");
			try
			{
				lock (this._htLastOccuredByScheduleID)
				{
					if (this._htLastOccuredByScheduleID.ContainsKey(ySchedulePlanID))
					{
						this._htLastOccuredByScheduleID.Remove(ySchedulePlanID);
					}
				}
				InfoNodePath lastOccurePath = this._lastOccuredPath + ySchedulePlanID.ToString("D");
				this._infoStore.DeleteNode(lastOccurePath, el);
			}
			catch (Exception exc)
			{
				el.AddExceptionInfo(new ExceptionInfo(exc));
			}
			if (el.HasCatchedExceptions)
			{
				DebugLog.WriteLine(ScheduleManager._logChannel, "Fehler beim Löschen des letzten Auftretens von Schedule {0}:\r\n{1}", ySchedulePlanID, el);
			}
		}
		/// <summary>
		/// Hebt einen Eintrag des letzten erfolgreichen <see cref="Schedule"/> auf oder
		/// aktualisiert ihn.
		/// </summary>
		/// <param name="ySchedulePlanID"></param>
		/// <param name="yLastSuccess"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public bool SetLastSuccessDateTime(Guid ySchedulePlanID, DateTime yLastSuccess, ExceptionListener yListener)
		{
			bool result = false;
			ExceptionListener el = yListener.NewSubListener("SetLastSuccessDateTime");
			try
			{
				lock (this._htLastSuccessByScheduleID)
				{
					this._htLastSuccessByScheduleID[ySchedulePlanID] = yLastSuccess;
				}
				InfoNodePath lastSuccessPath = this._lastSuccessPath + ySchedulePlanID.ToString("D");
				// Same format as the last-run time, so both can be parsed the same way.
				string lastSuccess = yLastSuccess.ToString("G", _invariantCulture);
				result = this._infoStore.SetInfo(lastSuccessPath, lastSuccess, Guid.Empty, el);
			}
			catch (Exception exc)
			{
				el.AddExceptionInfo(new ExceptionInfo(exc));
			}
			if (el.HasCatchedExceptions)
			{
				DebugLog.WriteLine(ScheduleManager._logChannel, "Fehler beim Speichern des letzten erfolgreichen Auftretens von Schedule {0}:\r\n{1}", ySchedulePlanID, el);
			}
			return result;
		}
		/// <summary>
		/// Liefert den Eintrag des zuletzt erfolgreich durchgeführten Schedule.
		/// </summary>
		/// <param name="ySchedulePlanID"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public DateTime GetLastSuccessDateTime(Guid ySchedulePlanID, ExceptionListener yListener)
		{
			// DateTime.MinValue means no successful run has been recorded.
			DateTime result = DateTime.MinValue;
			ExceptionListener el = yListener.NewSubListener("GetLastSuccessDateTime");

			try
			{
				bool fetch = false;
				lock (this._htLastSuccessByScheduleID)
				{
					if (this._htLastSuccessByScheduleID.ContainsKey(ySchedulePlanID))
					{
						result = (DateTime)this._htLastSuccessByScheduleID[ySchedulePlanID];
					}
					else
					{
						fetch = true;
					}
				}
				if (fetch)
				{
					InfoNodePath lastSuccessPath = this._lastSuccessPath + ySchedulePlanID.ToString("D");
					string lastSuccess = this._infoStore.GetInfo(lastSuccessPath, "", el);
					// An empty value means no success has been stored. It is not cached, so later
					// calls read the store again.
					if (lastSuccess != "")
					{
						result = DateTime.ParseExact(lastSuccess, new string[] { "G", "g" }, _invariantCulture, DateTimeStyles.AllowWhiteSpaces);
						lock (this._htLastSuccessByScheduleID)
						{
							this._htLastSuccessByScheduleID[ySchedulePlanID] = result;
						}
					}
				}
			}
			catch (Exception exc)
			{
				el.AddExceptionInfo(new ExceptionInfo(exc));
			}
			if (el.HasCatchedExceptions)
			{
				DebugLog.WriteLine(ScheduleManager._logChannel, "Fehler beim Lesen des letzten erfolgreichen Auftretens von Schedule {0}:\r\n{1}", ySchedulePlanID, el);
			}
			return result;
		}
		/// <summary>
		/// Löscht den Eintrag des zuletzt erfolgreich durchgeführten Schedule.
		/// </summary>
		/// <param name="ySchedulePlanID"></param>
		public void RemoveLastSuccessDateTime(Guid ySchedulePlanID)
		{
			ExceptionListener el = new ExceptionListener("RemoveLastSuccessDateTime");
			try
			{
				lock (this._htLastSuccessByScheduleID)
				{
					if (this._htLastSuccessByScheduleID.ContainsKey(ySchedulePlanID))
					{
						this._htLastSuccessByScheduleID.Remove(ySchedulePlanID);
					}
				}
				InfoNodePath lastSuccessPath = this._lastSuccessPath + ySchedulePlanID.ToString("D");
				this._infoStore.DeleteNode(lastSuccessPath, el);
			}
			catch (Exception exc)
			{
				el.AddExceptionInfo(new ExceptionInfo(exc));
			}
			if (el.HasCatchedExceptions)
			{
				DebugLog.WriteLine(ScheduleManager._logChannel, "Fehler beim Löschen des letzten erfolgreichen Auftretens von Schedule {0}:\r\n{1}", ySchedulePlanID, el);
			}
		}

		# endregion
	}
}
