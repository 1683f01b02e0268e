/*
 * Manages Windows service and daemon cores through several nested helper types that share the
 * manager's static log channels. CallBacker is a remoting sponsor that writes progress reasons
 * from a core update into the manager's job queue. CoreCheckToDoJobQueue tracks one check job per
 * core name, matched case-insensitively, with Working, Done and Error flags, and a self-restarting
 * timer that removes finished and stale jobs. KeyProviderGetter loads a key provider assembly from
 * its bytes to read a private key or to add config entries. CoreInstallationServiceController
 * gives a Windows service and a daemon the same status and start/stop surface, and
 * CoreServiceInstaller installs or uninstalls a service assembly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Lifetime;
using System.Security;
using System.ServiceProcess;
using System.Timers;
using CALNETEC.CAClient.Remoting;
using CALNETEC.Common;
using static CALNETEC.Common.Crypt;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.Zip;
using CALNETEC.Environment;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Environment.UpdatePackages;
using CALNETEC.Environment.WatchDog;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Security;
using static CALNETEC.Update.UpdateManager;
using CALNETEC.WebService.Login;
using Microsoft.Win32;
using LogChannel = CALNETEC.Common.DebugLog.LogChannel;

namespace CALNETEC.CoreAdmin.CoreInstallation
{
	public partial class CoreInstallationManager : MarshalByRefObject, IWatchDogInstallerProvider, ICorePlugInManager, IGCCProvider, IAdminPoolAssemblyInfoManagerProvider, ICoreInstallationManager, ISponsor
	{
		public static bool _loadPoolManagerInAnotherAppDomain = true;
		private static string _CopyHookExeAssemblyName = "CopyHook";

		/// <summary>
		/// Static log channels shared by the manager and all its nested classes, so the entries of
		/// every helper below land in the same named channels.
		/// </summary>
		private static LogChannel _logChannelCheckMandantAvailability = LogChannel.GetLogChannel("CheckMandantAvailability");
		private static LogChannel _logChannelCoreInstallation = LogChannel.GetLogChannel("CoreInstallation");
		private static LogChannel _logChannelCoreDeInstallation = LogChannel.GetLogChannel("CoreDeInstallation");
		private static LogChannel _logChannelCoreAdminDelivery = LogChannel.GetLogChannel("CoreAdminDelivery");

		/// <summary>
		/// Remoting sponsor and reason sink bound to one core: TellReason writes progress text into
		/// that core's job in the manager's queue, and Renewal keeps its own lease alive until
		/// Close is called.
		/// </summary>
		public class CallBacker : MarshalByRefObject, ISponsor, IUpdatePerformReasonTellSink
		{
			private CoreInstallationManager _manager;
			private string _coreName = string.Empty;
			private bool _isAlive = true;
			public CallBacker(CoreInstallationManager yPapa, string yCoreName)
			{
				_manager = yPapa;
				_coreName = yCoreName;
				DebugLog.WriteLine(_logChannelCoreInstallation, "UpdatePerformingTellReasonCallBacker instanziert.");
			}

			/// <summary>
			/// A lease can only be configured while it is still in the Initial state; registering
			/// this object as its own sponsor means Renewal is asked whenever the one-minute lease
			/// runs out.
			/// </summary>
			public override object InitializeLifetimeService()
			{
				ILease ilease = (ILease)base.InitializeLifetimeService();
				if (ilease.CurrentState == LeaseState.Initial)
				{
					ilease.Register(this);
					ilease.InitialLeaseTime = TimeSpan.FromMinutes(1.0);
					ilease.RenewOnCallTime = TimeSpan.FromMinutes(1.0);
					ilease.SponsorshipTimeout = TimeSpan.FromMinutes(1.0);
				}
				return ilease;
			}

			/// <summary>
			/// After this call Renewal returns zero, so the lease is not extended at its next
			/// expiry and the object can be released.
			/// </summary>
			public void Close()
			{
				_isAlive = false;
				DebugLog.WriteLine(_logChannelCoreInstallation, "UpdatePerformingTellReasonCallBacker wurde abgedreht, beim nächsten GC.Collect wird er verworfen.");
			}

			/// <summary>
			/// Uses info level 20. The core name is matched case-insensitively, and if the queue
			/// holds no job for it nothing changes.
			/// </summary>
			public void TellReason(string yReason)
			{
				_manager._jobQueue.SetCoreNameJustDoing(_coreName, yReason, 20);
			}

			/// <summary>
			/// Returning five minutes extends the lease while the object is alive; TimeSpan.Zero
			/// ends the sponsorship.
			/// </summary>
			TimeSpan ISponsor.Renewal(ILease lease)
			{
				if (_isAlive)
				{
					return TimeSpan.FromMinutes(5);
				}
				return TimeSpan.Zero;
			}

		}


		/// <summary>
		/// Source and destination path pair, marked Serializable so it is passed by value across
		/// remoting or app domain boundaries.
		/// </summary>
		[Serializable()]
		private class AssemblyDelivery
		{
			private string _sourcePath = string.Empty;
			private string _destPath = string.Empty;
			public AssemblyDelivery(string ySourcePath, string yDestPath)
			{
				_sourcePath = ySourcePath;
				_destPath = yDestPath;
			}
			public string SourcePath
			{
				get
				{
					return _sourcePath;
				}
				set
				{
					_sourcePath = value;
				}
			}
			public string DestinationPath
			{
				get
				{
					return _destPath;
				}
				set
				{
					_destPath = value;
				}
			}
		}

		/// <summary>
		/// Untyped CollectionBase of AssemblyDelivery entries; DeliveryPossible starts true and is
		/// serialized along with the entries.
		/// </summary>
		[Serializable()]
		private class AssemblyDeliveryCollection : System.Collections.CollectionBase
		{
			public void Add(string yQuelle, string yZiel)
			{
				List.Add(new AssemblyDelivery(yQuelle, yZiel));
			}

			public bool DeliveryPossible
			{
				get
				{
					return _deliveryPossible;
				}
				set
				{
					_deliveryPossible = value;
				}
			}
			private bool _deliveryPossible = true;
		}



		/// <summary>
		/// Per-core check jobs kept in one ArrayList whose instance is also the lock object, plus
		/// an args table, and a timer that prunes finished jobs every 30 seconds.
		/// </summary>
		[Serializable]
		private class CoreCheckToDoJobQueue
		{
			/// <summary>
			/// Every lock in the queue takes this list, either directly or through SyncRoot.
			/// Monitor locks are re-entrant, so methods that call each other while locked, such as
			/// ContainsCoreName calling ClearDoneJobs and the indexer, don't deadlock.
			/// </summary>
			System.Collections.ArrayList List = new System.Collections.ArrayList();
			/// <summary>
			/// AutoReset is false and the handler restarts the timer at its end, so cleanup runs
			/// never overlap.
			/// </summary>
			System.Timers.Timer _cleanUpTimer = new System.Timers.Timer(30000);
			/// <summary>
			/// Keyed by the trimmed upper-case core name. Entries stay here after their job is
			/// removed, so a core added again reuses its old args object, and AddCoreNameToCheck
			/// then overwrites all five option values.
			/// </summary>
			private Hashtable _htCoreCheckArgsByUpperName = new Hashtable(); // 2008-07-18: Für die MandantenID mitgeben... Nur temporär in der CoreCheckToDoJobQueue gehalten.

			public CoreCheckToDoJobQueue()
			{
				_cleanUpTimer.AutoReset = false;
				_cleanUpTimer.Elapsed += new ElapsedEventHandler(_cleanUpTimer_Elapsed);
				_cleanUpTimer.Enabled = true;

			}

			/// <summary>
			/// Returns true only when no live job exists for the name. ContainsCoreName first drops
			/// Done jobs, so a core whose previous check finished or failed can be queued again.
			/// Example: with job "Core1" marked Done, AddCoreNameToCheck("CORE1", ...) removes it,
			/// adds a fresh job and returns true; with "Core1" still pending it returns false and
			/// leaves the stored args unchanged.
			/// </summary>
			public bool AddCoreNameToCheck(string yCoreName, Guid yMandantId, bool yOverrideCheckTime, bool yDontStopIfSessions, Guid ySessionID, bool yDontStopIfRunning)
			{
				bool retVal = false;
				lock (SyncRoot)
				{
					if (! ContainsCoreName(yCoreName))
					{
						CoreCheckToDoJob job = new CoreCheckToDoJob();
						job.Name = yCoreName;
						List.Add(job);
						CoreCheckArgs args = this.GetArgsForCore(yCoreName);
						args.MandantenID = yMandantId;
						args.OverrideCheckTime = yOverrideCheckTime;
						args.OnlyStopCoreIfSessionExclusive = yDontStopIfSessions;
						args.DontStopIfRunning = yDontStopIfRunning;
						args.SessionID = ySessionID;
						retVal = true;
					}
					else
						retVal = false;
				}
				return retVal;
			}

			/// <summary>
			/// Returns the first job whose name matches case-insensitively, or null. Duplicates
			/// don't arise through AddCoreNameToCheck.
			/// </summary>
			public CoreCheckToDoJob GetJob(string yCoreName)
			{
				CoreCheckToDoJob job = null;
				lock (List)
				{
					foreach (CoreCheckToDoJob j in List)
					{
						if (j.Name.ToUpper() == yCoreName.ToUpper())
						{
							job = j;
							break;
						}
					}
				}
				return job;
			}


			/// <summary>
			/// Done jobs are cleared before the lookup, so a finished job counts as absent.
			/// </summary>
			public bool ContainsCoreName(string yCoreName)
			{
				bool Contains = false;
				lock (List)
				{
					this.ClearDoneJobs();
					if (this[yCoreName] != null)
					{
						Contains = true;
					}
				}
				return Contains;
			}

			/// <summary>
			/// Case-insensitive lookup without trimming that returns the last match, or null when
			/// no job matches. GetArgsForCore trims its key, so "Core1 " and "Core1" are two jobs
			/// here but share one args entry.
			/// </summary>
			public CoreCheckToDoJob this[string yCoreName]
			{
				get
				{
					CoreCheckToDoJob job = null;
					lock (this.SyncRoot)
					{
						foreach (CoreCheckToDoJob j in List)
						{
							if (j.Name.ToUpper() == yCoreName.ToUpper())
							{
								job = j;
							}
						}
					}
					return job;
				}
			}

			/// <summary>
			/// 2008-07-18: Für die MandantenID mitgeben... Nur temporär in der CoreCheckToDoJobQueue gehalten.
			/// </summary>
			/// <param name="yCoreName"></param>
			/// <returns></returns>
			public CoreCheckArgs GetArgsForCore(string yCoreName)
			{
				// Gets or creates the args entry under the list lock, so two concurrent calls for
				// the same core end up with the same instance.
				lock (this.SyncRoot)
				{
					// Example: " core1 " and "Core1" both give the key "CORE1".
					string k = yCoreName.Trim().ToUpper();
					CoreCheckArgs args = _htCoreCheckArgsByUpperName[k] as CoreCheckArgs;
					if (args == null)
					{
						args = new CoreCheckArgs(yCoreName);
						_htCoreCheckArgsByUpperName[k] = args;
					}
					return args;
				}
			}

			/// <summary>
			/// Options for one queued check: mandant, session, whether the check time is
			/// overridden, and the two conditions under which the core is not stopped.
			/// AddCoreNameToCheck fills them in when it queues the core.
			/// </summary>
			public class CoreCheckArgs
			{
				private bool _overrideCheckTime = false;
				private bool _onlyStopCoreIfSessionExclusive = false;
				// 2022-06-08
				private bool _dontStopIfRunning = false;
				private string _coreName = "";
				private Guid _mandantenID = Guid.Empty;
				private Guid _sessionID = Guid.Empty;

				public CoreCheckArgs(string yCoreName)
				{
				}

				public string CoreName
				{
					get
					{
						return _coreName;
					}
				}

				public Guid MandantenID
				{
					get
					{
						return _mandantenID;
					}
					set
					{
						_mandantenID = value;
					}
				}

				public bool OverrideCheckTime
				{
					get
					{
						return _overrideCheckTime;
					}
					set
					{
						_overrideCheckTime = value;
					}
				}

				public bool OnlyStopCoreIfSessionExclusive
				{
					get
					{
						return _onlyStopCoreIfSessionExclusive;
					}
					set
					{
						_onlyStopCoreIfSessionExclusive = value;
					}
				}

				public Guid SessionID
				{
					get
					{
						return _sessionID;
					}
					set
					{
						_sessionID = value;
					}
				}

				public bool DontStopIfRunning
				{
					get
					{
						return _dontStopIfRunning;
					}
					set
					{
						_dontStopIfRunning = value;
					}
				}
			}

			/// <summary>
			/// State of one queued core check. Working, Done and Error decide whether
			/// GetCoreNamesToCheck hands the core out, and StartTime drives the five-day expiry in
			/// the cleanup timer.
			/// </summary>
			[Serializable]
			public class CoreCheckToDoJob
			{
				private string _name = string.Empty;
				public string Name
				{
					get
					{
						return _name;
					}
					set
					{
						_name = value;
					}
				}

				private bool _working = false;
				public bool Working
				{
					get
					{
						return _working;
					}
					set
					{
						_working = value;
					}
				}

				/// <summary>
				/// Set when the job object is created and never changed afterwards, so the job's
				/// age counts from when it was queued.
				/// </summary>
				private DateTime _startTime = DateTime.Now;

				private bool _done = false;
				public bool Done
				{
					get
					{
						return _done;
					}
					set
					{
						_done = value;
					}
				}

				private bool _error = false;
				public bool Error
				{
					get
					{
						return _error;
					}
					set
					{
						_error = value;
					}
				}

				public DateTime StartTime
				{
					get
					{
						return _startTime;
					}
				}

				private string _justDoing = "";
				/// <summary>
				/// JustDoing has its own lock because the remote CallBacker writes it from another
				/// thread while status readers may read it.
				/// </summary>
				private object _lockObjectJustDoing = new object();

				public string JustDoing
				{
					get
					{
						lock (_lockObjectJustDoing)
						{
							return _justDoing;
						}
					}
					set
					{
						lock (_lockObjectJustDoing)
						{
							_justDoing = value;
						}
					}
				}
				private int _justDoingInfoLevel = 0;
				public int JustDoingInfoLevel
				{
					get
					{
						return _justDoingInfoLevel;
					}
					set
					{
						_justDoingInfoLevel = value;
					}
				}
			}
			/// <summary>
			/// Marks success. Done makes the next ClearDoneJobs remove the job, and the core can be
			/// queued again after that.
			/// </summary>
			public void SetCoreNameChecked(String yCoreName)
			{
				lock (this.SyncRoot)
				{
					CoreCheckToDoJob job = this[yCoreName];
					if (job != null)
					{
						job.Done = true;
						job.Working = false;
						job.Error = false;
					}
				}
			}

			/// <summary>
			/// A Working job is skipped by GetCoreNamesToCheck, so the same core is not handed out
			/// twice while it is being checked.
			/// </summary>
			public void SetCoreNameWorking(String yCoreName)
			{
				lock (this.SyncRoot)
				{
					CoreCheckToDoJob job = this[yCoreName];
					if (job != null)
					{
						job.Working = true;
					}
				}
			}


			/// <summary>
			/// Error also sets Done, so a failed job is removed at the next clear just like a
			/// successful one.
			/// </summary>
			public void SetCoreNameError(String yCoreName)
			{
				lock (this.SyncRoot)
				{
					CoreCheckToDoJob job = this[yCoreName];
					if (job != null)
					{
						job.Error = true;
						job.Working = false;
						job.Done = true;
					}
				}
			}

			/// <summary>
			/// Unlike the indexer, this loops over the list and updates every job with a matching
			/// name.
			/// </summary>
			public void SetCoreNameJustDoing(String yCoreName, string yJustDoing, int yInfoLevel)
			{
				lock (this.SyncRoot)
				{
					foreach (CoreCheckToDoJob job in this.List)
					{
						if (job.Name.ToUpper() == yCoreName.ToUpper())
						{
							job.JustDoing = yJustDoing;
							job.JustDoingInfoLevel = yInfoLevel;
						}
					}
				}
			}

			public object SyncRoot
			{
				get
				{
					return List;
				}
			}

			/// <summary>
			/// Returns the names of jobs that are neither Working, Done nor Error, and never null.
			/// Example: jobs A (Working), B (pending) and C (Done) give ["B"], and C is removed
			/// from the list on the way.
			/// </summary>
			public string[] GetCoreNamesToCheck()
			{
				ArrayList workList = new ArrayList();
				string[] retCores = null;
				lock (this.SyncRoot)
				{
					this.ClearDoneJobs();
					foreach (CoreCheckToDoJob job in List)
					{
						if ((! job.Working) && (! job.Done) && ! job.Error)
						{
							workList.Add(job.Name);
						}
					}
				}
				// workList is local, so it is copied after the lock has been released.
				if (workList.Count > 0)
				{
					retCores = new string[workList.Count];
					workList.CopyTo(retCores);
				}
				else
				{
					retCores = new string[0];
				}
				return retCores;
			}

			/// <summary>
			/// Loops over a copy because removing from an ArrayList while enumerating it throws
			/// InvalidOperationException.
			/// </summary>
			private void ClearDoneJobs()
			{
				lock (this.SyncRoot)
				{
					foreach (CoreCheckToDoJob job in new ArrayList(List))
					{
						if (job.Done && (List.Contains(job)))
						{
							List.Remove(job);
						}
					}
				}
			}

			/// <summary>
			/// Runs on a thread pool thread. It drops Done jobs and any job older than five days,
			/// whatever its flags, and then restarts the timer.
			/// </summary>
			private void _cleanUpTimer_Elapsed(object sender, ElapsedEventArgs e)
			{
				try
				{
					lock (this.SyncRoot)
					{
						this.ClearDoneJobs();
						for (int i = 0; i < List.Count; i++)
						{
							CoreCheckToDoJob job = (CoreCheckToDoJob)List[i];
							// Example: a job started at 10:00 on day 1 is removed by the first run
							// after 10:00 on day 6. The i-- after RemoveAt keeps the next element
							// from being skipped.
							if (job.StartTime.AddDays(5) < DateTime.Now)
							{
								List.RemoveAt(i);
								i--;
							}
						}
					}
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Aufräumen der Core-Check-Jobs:\r\n{0}", new ExceptionInfo(ex));
				}
				// Waits for enough free pool threads before the timer is restarted.
				CALNETEC.Common.ThreadPoolHelper.DebugLogThreadPoolState(_logChannelCoreInstallation);
				CALNETEC.Common.ThreadPoolHelper.WaitForMinimumPoolThreadsAvailableForTimer(_logChannelCoreInstallation);

				// Sits outside the try, so the timer keeps running even after a failed cleanup.
				_cleanUpTimer.Start();
			}

		}

		/// <summary>
		/// MarshalByRefObject so it can be used by reference across remoting or app domain
		/// boundaries. Each method loads the provider assembly from its bytes and creates the named
		/// KeyProviderBase class.
		/// </summary>
		public class KeyProviderGetter : MarshalByRefObject
		{
			/// <summary>
			/// Sets the logging flag in whatever domain hosts this object.
			/// </summary>
			public virtual void Connect(bool yEnableLogs)
			{
				CALNETEC.Common.DebugLog.DoLogging = yEnableLogs;
			}

			/// <summary>
			/// Reads the whole file into memory and loads the assembly from those bytes, so the
			/// loader does not keep the file open. Any failure, including a class name that
			/// CreateInstance cannot resolve, is logged and gives null.
			/// </summary>
			public PrivateRSAKey GetPrivateKey(string yKeyProviderAssemblyFile, string yKeyProviderClass)
			{
				PrivateRSAKey retKey = null;
				try
				{
					FileStream fs = File.OpenRead(yKeyProviderAssemblyFile);
					Byte[] ayAssemblyCode = new Byte[0];
					if (fs.Length > 0)
					{
						ayAssemblyCode = new Byte[fs.Length];
						fs.Read(ayAssemblyCode, 0, ayAssemblyCode.Length);
					}
					fs.Close();
					Assembly assem = System.Reflection.Assembly.Load(ayAssemblyCode);
					DebugLog.WriteLine(_logChannelCoreInstallation, "AssemblyFile: {0}, ClassName: {1}", yKeyProviderAssemblyFile, yKeyProviderClass);
					KeyProviderBase kp = (KeyProviderBase)assem.CreateInstance(yKeyProviderClass);
					DebugLog.WriteLine(_logChannelCoreInstallation, "KEYPROVIDERGETTER: " + kp.ToString());
					retKey = kp.GetPrivateKey();
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Einlesen des Private Core Keys:\n" + new ExceptionInfo(ex));
				}
				return retKey;
			}

			/// <summary>
			/// Loads the config from yFilePath into an edit manager, lets the provider add its
			/// entries, and saves back to the same path. Errors are logged and not rethrown; if
			/// anything before Save fails, the file is left as it was.
			/// </summary>
			public void AddSpecialConfigSettings(CoreDynamicConfiguration yCoreConfig, string yKeyProviderAssemblyFile, string yKeyProviderClass, string yFilePath)
			{
				try
				{
					FileStream fs = File.OpenRead(yKeyProviderAssemblyFile);
					Byte[] ayAssemblyCode = new Byte[0];
					if (fs.Length > 0)
					{
						ayAssemblyCode = new Byte[fs.Length];
						fs.Read(ayAssemblyCode, 0, ayAssemblyCode.Length);
					}
					fs.Close();
					Assembly assem = System.Reflection.Assembly.Load(ayAssemblyCode);
					DebugLog.WriteLine(_logChannelCoreInstallation, "AssemblyFile: {0}, ClassName: {1}", yKeyProviderAssemblyFile, yKeyProviderClass);
					KeyProviderBase kp = (KeyProviderBase)assem.CreateInstance(yKeyProviderClass);
					DebugLog.WriteLine(_logChannelCoreInstallation, "KEYPROVIDERGETTER: " + kp.ToString());
					CoreConfigEditManager cManager = new CoreConfigEditManager(yCoreConfig);
					cManager.Load(yFilePath);
					kp.AddSpecialConfigEntries(cManager);
					cManager.Save(yFilePath);
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Eintragen in die CoreStaticConfig:\n" + new ExceptionInfo(ex));
				}
			}
		}

		/// <summary>
		/// Numeric values are explicit, so the status keeps its meaning when passed as a number.
		/// </summary>
		[Serializable()]
		public enum CoreServiceRunningStatus
		{
			NotInstalled = 0,
			InstalledButNotRunning = 1,
			RunningStoppable = 2,
			RunningNotStoppable = 3,
			Error = 4
		}

		/// <summary>
		/// Wraps either a Windows ServiceController or a daemon controller. Each member tries _svc
		/// first, then _demCont, and falls back to a default when neither is set.
		/// </summary>
		[Serializable()]
		public class CoreInstallationServiceController : MarshalByRefWithLifetimeManagement
		{
			private ServiceController _svc = null;

			// 2006-06-21: für DaemonController-Unterstützung in der CoreInstallation.
			private CALNETEC.Common.Daemons.PELMETRADaemonController _demCont = null;

			private string _name = "";

			public CoreInstallationServiceController(ServiceController ySVC, String yName)
			{
				_svc = ySVC;
			}
			// 2006-06-21: für DaemonController-Unterstützung in der CoreInstallation.
			public CoreInstallationServiceController(CALNETEC.Common.Daemons.PELMETRADaemonController yDemCont, String yName)
			{
				_demCont = yDemCont;
			}
			/// <summary>
			/// Disposes and clears both backings, so afterwards the status members return their
			/// defaults and Start and Stop do nothing.
			/// </summary>
			protected override void Dispose(bool yInDispose)
			{
				base.Dispose(yInDispose);
				if (_svc != null)
					_svc.Dispose();
				_svc = null;
				if (_demCont != null)
					_demCont.Dispose();
				_demCont = null;
			}


			/// <summary>
			/// Tests the Running bit of the status; access errors and a missing backing both give
			/// false.
			/// </summary>
			public bool IsRunning
			{
				get
				{
					bool IsRunning = false;
					try
					{
						if (_svc != null)
						{
							if ((_svc.Status & ServiceControllerStatus.Running) == ServiceControllerStatus.Running)
							{
								IsRunning = true;
							}
						}
						else if (_demCont != null)
						{
							if (_demCont.DaemonIsRunning(null) == true)
							{
								IsRunning = true;
							}
						}
					}
					catch { }
					return IsRunning;
				}
			}

			/// <summary>
			/// Only the exact Stopped state counts, so during a StartPending or StopPending state,
			/// or after an error, IsRunning and IsStopped are both false.
			/// </summary>
			public bool IsStopped
			{
				get
				{
					bool IsStopped = false;
					try
					{
						if (_svc != null)
						{
							IsStopped = (_svc.Status == ServiceControllerStatus.Stopped);
						}
						else if (_demCont != null)
						{
							IsStopped = (_demCont.DaemonIsRunning(null) == false);
						}
					}
					catch { }
					return IsStopped;
				}
			}

			/// <summary>
			/// Mapping: Running with CanStop gives RunningStoppable, Running without it gives
			/// RunningNotStoppable, and any other state gives InstalledButNotRunning. A running
			/// daemon always counts as stoppable. An access error, or having no backing at all,
			/// gives Error.
			/// </summary>
			public CoreServiceRunningStatus RunningStatus
			{
				get
				{
					CoreServiceRunningStatus rStatus = CoreServiceRunningStatus.Error;

					try
					{
						if (_svc != null)
						{
							if ((_svc.Status & ServiceControllerStatus.Running) == ServiceControllerStatus.Running)
							{
								if (_svc.CanStop)
								{
									rStatus = CoreServiceRunningStatus.RunningStoppable;
								}
								else
								{
									rStatus = CoreServiceRunningStatus.RunningNotStoppable;
								}
							}
							else
							{
								rStatus = CoreServiceRunningStatus.InstalledButNotRunning;
							}
						}
						else if (_demCont != null)
						{
							if (_demCont.DaemonIsRunning(null) == true)
							{
								rStatus = CoreServiceRunningStatus.RunningStoppable;
							}
							else
							{
								rStatus = CoreServiceRunningStatus.InstalledButNotRunning;
							}
						}
					}
					catch
					{
						//sonst kein Zugriff auf den Service
						rStatus = CoreServiceRunningStatus.Error;
					}
					DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetCoreServiceRunningStatus für Core {0}: {1}", _name, rStatus);
					return rStatus;
				}
			}

			public ServiceControllerStatus SVCStatus
			{
				get
				{
					// 0 is not a defined ServiceControllerStatus member (Stopped is 1), so it
					// marks a failed query or a missing backing.
					ServiceControllerStatus retStatus = 0; // = 0
					try
					{
						if (_svc != null)
						{
							retStatus = _svc.Status;
						}
						else if (_demCont != null)
						{
							if (_demCont.DaemonIsRunning(null) == true)
							{
								retStatus = ServiceControllerStatus.Running;
							}
							else
							{
								retStatus = ServiceControllerStatus.Stopped;
							}
						}
					}
					catch
					{
						retStatus = 0;
					}
					DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetCoreServiceRunningStatus für Core {0}: {1}", _name, retStatus);
					return retStatus;
				}
			}
			public String Name
			{
				get
				{
					return _name;
				}
			}

			/// <summary>
			/// Exceptions from the service or daemon reach the caller here, unlike in the status
			/// properties. ServiceController.Start returns without waiting for the Running state.
			/// </summary>
			public void Start()
			{
				if (_svc != null)
				{
					_svc.Start();
				}
				else if (_demCont != null)
				{
					_demCont.StartDaemon(null);
				}
			}


			public void Stop()
			{
				if (_svc != null)
				{
					_svc.Stop();
				}
				else if (_demCont != null)
				{
					_demCont.StopDaemon(null);
				}
			}
		}
	}


	/// <summary>
	/// Installs and uninstalls a service assembly through AssemblyInstaller, and can add a code
	/// access security policy when installation fails with a SecurityException.
	/// </summary>
	public class CoreServiceInstaller : MarshalByRefObject
	{
		/// <summary>
		/// Walks the InnerException chain recursively; the self-reference check stops an exception
		/// that names itself as its own inner exception.
		/// </summary>
		public static bool ExceptionIsOrHasSecurityException(Exception yEx)
		{
			if (yEx is SecurityException)
			{
				return true;
			}
			if (yEx.InnerException != null && (yEx.InnerException != yEx))
			{
				return ExceptionIsOrHasSecurityException(yEx.InnerException);
			}
			return false;
		}

		public static void InstallSecurityPolicy(string yAssemblyFilePath)
		{
			try
			{
				DebugLog.WriteLine("CoreServiceInstaller: Installiere SecurityPolicy für Assembly \"{0}\"...", yAssemblyFilePath);
				string AssDirectory = Path.GetDirectoryName(yAssemblyFilePath);
				AssDirectory = Path.Combine(AssDirectory, "*");
				string urlstr = string.Format("file://{0}", AssDirectory);
				string arguments = string.Format(@"-q -m -ag 1 -url ""{0}"" FullTrust", urlstr);
				Assembly mscorlib_assembly = typeof(bool).Assembly;
				DebugLog.WriteLine("CoreServiceInstaller: System-Assembly liegt in Pfad \"{0}\".", mscorlib_assembly.Location);
				string CasPol = Path.Combine(Path.GetDirectoryName(mscorlib_assembly.Location), "CASPOL.EXE");
				DebugLog.WriteLine("CoreServiceInstaller: Starte nun Process mit \"{0} {1}\"...", CasPol, arguments);
				ProcessStartInfo psi = new ProcessStartInfo(CasPol, arguments);
				psi.UseShellExecute = false;
				psi.RedirectStandardOutput = true;
				Process p = Process.Start(psi);
				p.WaitForExit(5000);
				string PrInfo = p.StandardOutput.ReadToEnd();
				DebugLog.WriteLine("CoreServiceInstaller: CASPOL-Prozess gab folgendes aus:\r\n{0}", PrInfo);
				DebugLog.WriteLine("CoreServiceInstaller: CASPOL-Prozess hatte ExitCode {0}.", p.ExitCode);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("CoreServiceInstaller: Fehler beim Installieren der erforderlichen Security-Policy für Pfad \"{0}\": {1}", yAssemblyFilePath, new ExceptionInfo(ex));
			}

		}

		private string _assemblyFileName = string.Empty;
		private string _machineName = string.Empty;
		/// <summary>
		/// "." denotes the local machine and is stored as an empty name.
		/// </summary>
		public CoreServiceInstaller(string yServiceAssemblyFile, string yMachineName, bool yEnableLogs)
		{
			CALNETEC.Common.DebugLog.DoLogging = yEnableLogs;

			_assemblyFileName = yServiceAssemblyFile;
			_machineName = yMachineName;
			if (_machineName == ".")
			{
				_machineName = string.Empty;
			}
		}
		public bool IsLocalMachine
		{
			get
			{
				return CoreInstallationManager.IsCoreMachineLocalMachine(this._machineName);
			}
		}

		public CoreServiceInstallerResult InstallService(bool yTryCASPol, ExceptionListener yListener)
		{
			return InternInstallService(yTryCASPol, yListener);
		}
		/// <summary>
		/// Install followed by Commit gives OK. A SecurityException, direct or nested, with
		/// yTryCasPol set installs the policy and gives ErrorRetry, with no rollback and nothing
		/// recorded. Any other install failure gives Error, is recorded in yListener and is rolled
		/// back. The outer catch handles failures before Install, such as constructing the
		/// installer, where no rollback is attempted.
		/// </summary>
		private CoreServiceInstallerResult InternInstallService(bool yTryCasPol, ExceptionListener yListener)
		{
			CoreServiceInstallerResult sRes = CoreServiceInstallerResult.Undefined;
			// The returned sub-listener is not kept, so exceptions below are added to yListener
			// itself.
			yListener.NewSubListener("InstallService");
			try
			{
				DebugLog.WriteLine("CoreServiceInstaller: Das Assembly {0} soll nun installiert werden...", _assemblyFileName);
				DebugLog.WriteLine("CoreServiceInstaller: Instanziere AssemblyInstaller...");
				AssemblyInstaller aInstaller = new AssemblyInstaller(_assemblyFileName, new string[] { });
				aInstaller.UseNewContext = true;
				Hashtable context = new Hashtable();
				DebugLog.WriteLine("AssemblyInstaller instanziert.");
				try
				{
					DebugLog.WriteLine("CoreServiceInstaller: AssemblyInstaller, starte Install...");
					// Install and Commit share the same context table, which Rollback also
					// receives if either of them fails.
					aInstaller.Install(context);
					aInstaller.Commit(context);
					sRes = CoreServiceInstallerResult.OK;
					DebugLog.WriteLine("CoreServiceInstaller: AssemblyInstaller, Install fertig.");
					// Pauses five seconds after a successful install before the result is
					// returned.
					System.Threading.Thread.Sleep(5000);
				}
				catch (Exception iex)
				{
					sRes = CoreServiceInstallerResult.Error;
					bool doReturnSetCas = false;
					//SecurityPolicy für Core-Stuffs setzen:
					if (yTryCasPol && ExceptionIsOrHasSecurityException(iex))
					{
						// Let's Setuppen uns für die Core-Stuffs:
						InstallSecurityPolicy(_assemblyFileName);
						sRes = CoreServiceInstallerResult.ErrorRetry;
						doReturnSetCas = true;
					}
					if (!doReturnSetCas)
					{
						DebugLog.WriteLine("CoreServiceInstaller: Fehler beim Aufrufen der Install/Commit Methode des Installers:\r\n{0}", new ExceptionInfo(iex));
						yListener.AddExceptionInfo(new ExceptionInfo(iex));
						try
						{
							aInstaller.Rollback(context);
						}
						catch (Exception rex)
						{
							DebugLog.WriteLine("CoreServiceInstaller: Fehler beim Aufrufen der RollBack Methode des Installers:\r\n{0}", new ExceptionInfo(rex));
							yListener.AddExceptionInfo(new ExceptionInfo(rex));
						}
					}
				}
			}
			catch (Exception ex)
			{
				sRes = CoreServiceInstallerResult.Error;
				bool doReturnSetCas = false;
				if (yTryCasPol && ExceptionIsOrHasSecurityException(ex))
				{
					// Let's Setuppen uns für die Core-Stuffs:
					InstallSecurityPolicy(_assemblyFileName);
					sRes = CoreServiceInstallerResult.ErrorRetry;
					doReturnSetCas = true;
				}
				if (!doReturnSetCas)
				{
					DebugLog.WriteLine("CoreServiceInstaller: Fehler beim Installieren:\r\n{0}", new ExceptionInfo(ex));
					yListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			}
			return sRes;
		}

		/// <summary>
		/// Returns true only when Uninstall completes without an exception. Failures are recorded
		/// in a sub-listener named "UnInstallService", and no rollback is attempted.
		/// </summary>
		public bool UnInstall(ExceptionListener yExListener)
		{
			bool retVal = false;

			ExceptionListener eLi = yExListener.NewSubListener("UnInstallService");
			try
			{
				AssemblyInstaller aInstaller = new AssemblyInstaller(_assemblyFileName, new string[] { });
				aInstaller.UseNewContext = true;
				Hashtable context = new Hashtable();
				aInstaller.Uninstall(context);
				System.Threading.Thread.Sleep(5000);
				retVal = true;
			}
			catch (Exception ex)
			{
				eLi.AddExceptionInfo(new ExceptionInfo(ex));
			}

			return retVal;
		}
	}
}
