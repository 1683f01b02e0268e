/*
 * Runs the core of a Windows service. The constructor builds the runtime environment, probes the
 * main SQL database in a retry loop that the dialog path can end, and checks the database
 * structure. StartWaiting then runs InitializeAllTheServices on its own thread: it applies
 * configuration, registers TCP remoting channels, creates the host teller, service info, login and
 * watchdog servers, starts cores, writes RUNNING.TXT and then blocks on _waitingObject.
 * StopWaiting shuts components down, sets _dontLock, pulses that object and joins the thread,
 * which then disables login, unregisters channels and deletes RUNNING.TXT. Watchdog control calls
 * are forwarded to the watchdog server.
 */
using System;
using System.Net;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using CALNETEC.Common;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.WindowsService;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Environment;
using CALNETEC.Environment.WatchDog;
using CALNETEC.CoreAdmin;
using CoreAdminService.Server;

using System.Windows.Forms;

// Hauptklasse des "Server"-Anteils im Windows-Dienst. :)

namespace CoreAdminService
{
	/// <summary>
	/// Derives from MarshalByRefObject so remoting can reach it by reference. It implements
	/// IWatchDogExtendedController by forwarding every member to _watchDogServer.
	/// </summary>
	public class MainService : MarshalByRefObject, IWatchDogExtendedController
	{
		/// <summary>
		/// Only StopWaiting sets this, and nothing here resets it. Once set, the main thread's wait
		/// can be skipped but never entered again.
		/// </summary>
		private bool _dontLock;
		private CAServiceRunTimeEnvironment _runTimeEnvironment;
		/// <summary>
		/// Monitor object the main service thread waits on after startup. StopWaiting pulses it to
		/// start the shutdown sequence.
		/// </summary>
		private object _waitingObject = new object();
		/// <summary>
		/// Created by StartWaiting to run InitializeAllTheServices, and joined by StopWaiting. It
		/// is null until StartWaiting has run.
		/// </summary>
		EngineThread _mainServiceThread;

		private string _myOwnHostName;
		private EventLog _eventLog;

		private ServerForHostTeller _hostTellerServer;
		private ServerForCoreAdminServiceInfo _coreAdminServiceInfoServer;
		private ServerForLoginService _loginServiceServer;
		private ServerForWatchDogService _watchDogServer;
		private MethodInvoker _deleteRunningFileDelegate;

        /// <summary>
        /// Bound to ShowDBErrorDialog in the constructor and run asynchronously by
        /// ShowDialogForProblemsWithConnectToDBAndWaitMaximalSecs.
        /// </summary>
        DialogResultGetterDelegate _delegateShowDialog;
		/// <summary>
		/// Once StartChannelsDebugTimer has run, it fires every 60 seconds and OnTimer handles it
		/// on a thread-pool thread.
		/// </summary>
		System.Timers.Timer _timerDebugLogChannels = new System.Timers.Timer();
		/// <summary>
		/// EndShowDialog signals this when the asynchronous dialog call completes. It is reset
		/// before each new call.
		/// </summary>
		ManualResetEvent _eventDialogEnded = new ManualResetEvent(false);
		/// <summary>
		/// IAsyncResult captured by EndShowDialog. EndInvoke needs it to read the dialog's result.
		/// </summary>
		IAsyncResult _showDialogResult;

        /// <summary>
        /// Raised from the finally block of InitializeAllTheServices, so subscribers hear it
        /// whether startup succeeded or threw.
        /// </summary>
        public event EventHandler UpAndRunningStateReached;

        /// <summary>
        /// Falls back to 0 when reading the level throws, for example when the constructor failed
        /// before _runTimeEnvironment was assigned. Callers use a level above 0 to decide whether
        /// to write informational event log entries.
        /// </summary>
        public int DebugLevel
        {
            get
            {
                int iDebug = 0;
                try
                {
                    iDebug = _runTimeEnvironment.DebugLevel;
                }
                catch
                {
                    iDebug = 0;
                }

                return iDebug;
            }
        }

        public CAServiceRunTimeEnvironment RunTimeConfiguration
		{
			get
			{
				return _runTimeEnvironment;
			}
		}

		public string MyOwnHostName
		{
			get
			{
				return _myOwnHostName;
			}
		}

		public EventLog EventLog
		{
			get
			{
				return _eventLog;
			}
		}

		
		/// <summary>
		/// Builds the runtime environment and runs the startup database checks. Any exception from
		/// that sequence is written to the event log and debug log and swallowed, so the object is
		/// still created, possibly with _runTimeEnvironment null or only partly set up. The channel
		/// debug timer starts in every case.
		/// </summary>
		public MainService(CoreAdminStaticConfiguration yStaticConfig, EventLog yEventLog, bool yDaemonMode)
		{
			_delegateShowDialog = new DialogResultGetterDelegate(ShowDBErrorDialog);

			_eventLog = yEventLog;
			_myOwnHostName = Dns.GetHostName();
			try
			{
				_runTimeEnvironment = new CAServiceRunTimeEnvironment(yStaticConfig, _eventLog, this);
				_runTimeEnvironment.DaemonMode = yDaemonMode;

				// Check Datenbankverbindung
				try
				{
					DebugLog.WriteLine("Teste Datenbankconnectivität...");
					ExceptionListener eList = new ExceptionListener("CheckHauptDatenbankverbindung");
					bool bDBConnectionTrialSucceeded = false;
					// Repeats until a connection check succeeds or the dialog path returns Cancel.
					// When the server is reported unreachable and not restoring, the loop goes
					// round again without a dialog.
					while (!bDBConnectionTrialSucceeded)
					{
						SQLDatabaseState daba = SQLDatabaseState.Online;
						bool bServerReachable = true;
						// With WaitForAvailableDBs off, daba stays Online and bServerReachable
						// stays true, so the code goes straight to the connection checks.
						if (_runTimeEnvironment.StaticConfiguration.WaitForAvailableDBs)
						{
							ExceptionListener exList = new ExceptionListener("WaitForDBAvailable");
							bServerReachable = SqlServerConnectionData.WaitForDBAvailable(_runTimeEnvironment.StaticConfiguration.SqlServerDaten, 10000, 600, out daba, exList);
							exList.DebugLogIfCatchedExceptions();
						}

						// A database in the Restoring state still gets a connection attempt, even
						// when the wait reported it unreachable.
						if (bServerReachable || daba == SQLDatabaseState.Restoring)
						{
							// The Pooling and Database changes below are made on the Clone()
							// result, not on SqlServerDaten itself.
							SqlServerConnectionData sqlConnData = _runTimeEnvironment.StaticConfiguration.SqlServerDaten.Clone() as SqlServerConnectionData;
							sqlConnData.Pooling = false;
							bDBConnectionTrialSucceeded = sqlConnData.CheckConnection(eList);
							if (!bDBConnectionTrialSucceeded)
							{
								// Second attempt with Database cleared. eList is emptied first so
								// the logged exceptions belong to this attempt only.
								sqlConnData.Database = "";
								eList.Clear();
								bDBConnectionTrialSucceeded = sqlConnData.CheckConnection(eList);
							}
							if (eList.HasCatchedExceptions)
							{
								DebugLog.WriteLine("Fehler beim Testen der Haupt-DB-Server-Verbindung:\r\n{0}", eList);
							}
							// ShowDBErrorDialog returns Cancel, and so does the waiting method
							// when the dialog does not finish within 60 seconds. Because of that,
							// a failed check here ends the loop.
							if (!bDBConnectionTrialSucceeded && ShowDialogForProblemsWithConnectToDBAndWaitMaximalSecs(60) == DialogResult.Cancel)
								break;
						}
						else
						{
							DebugLog.WriteLine("Datenbankzugriff nicht möglich!!! Status={0}", daba);
							bServerReachable = false;
						}
					}
				}
				catch (Exception exDBCheck)
				{
					DebugLog.WriteLine("Fehler beim Testen der DB-Connection {0}:\r\n{1}", _runTimeEnvironment.StaticConfiguration.SqlServerDaten, new ExceptionInfo(exDBCheck)); 
				}

				// Check auf Ausliefersituation
				bool bCoreAdminDeliveryStateNow = _runTimeEnvironment.CoreInstallationManager.CoreAdminNeedsDelivery();
				DebugLog.WriteLine("Auslieferzustand CoreAdmin: CoreAdminNeedsDelivery={0}", bCoreAdminDeliveryStateNow);

				// Check CoreAdmin-DB-Struktur
				CheckCoreAdminDatabaseStructure();
			}
			catch (Exception exInitEnv)
			{
				EventWriter.WriteException(_eventLog, "Initialisieren des Laufzeit-Environments", exInitEnv);
				DebugLog.WriteLine("MainService: Fehler beim Laden der Dynamischen Config: " + exInitEnv.Message);
			}

			StartChannelsDebugTimer();
		}

		/// <summary>
		/// Sets a 60-second interval and starts the timer. OnTimer only writes channel debug
		/// information through RemotingUtilities. Each call adds another Elapsed handler, so
		/// calling this again makes OnTimer run more than once per tick.
		/// </summary>
		public void StartChannelsDebugTimer()
		{
			try
			{
				// Dient nur ums die Anzahl der aktivien RemoteChannels im Debug-Log auszugeben.
				_timerDebugLogChannels.Interval = 60000;
				_timerDebugLogChannels.Start();
				_timerDebugLogChannels.Elapsed += new System.Timers.ElapsedEventHandler(OnTimer); 
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		private void OnTimer(Object source, System.Timers.ElapsedEventArgs e)
		{
			RemotingUtilities.WriteOutDebugInfosChannelsAndWKS();
		}

		/// <summary>
		/// Starts ShowDBErrorDialog asynchronously and polls _eventDialogEnded until the callback
		/// sets it or ySecondsWaiting have passed. With 60 seconds, each round waits up to 500 ms
		/// on the event and sleeps 100 ms, which gives about 100 rounds at most. Cancel is the
		/// result when the dialog has not ended, when its result cannot be read, or when anything
		/// throws.
		/// </summary>
		private DialogResult ShowDialogForProblemsWithConnectToDBAndWaitMaximalSecs(int ySecondsWaiting)
		{
			DialogResult dlg = DialogResult.Cancel;
			try
			{
				_eventDialogEnded.Reset();
				_delegateShowDialog.BeginInvoke(EndShowDialog, null);
                // Despite its name, dtStart is the deadline: now plus ySecondsWaiting.
                DateTime dtStart = DateTime.Now.AddSeconds(ySecondsWaiting);
                while (!_eventDialogEnded.WaitOne(500, false) && DateTime.Now < dtStart)
				    Thread.Sleep(100);

				// This one-millisecond check tells whether the loop ended because the dialog
				// finished or because the deadline passed.
				if (_eventDialogEnded.WaitOne(1, false))
				{
					if (_showDialogResult != null)
					{
						try
						{
							// EndInvoke needs the IAsyncResult stored by EndShowDialog. An
							// exception from the dialog method would surface here and is ignored,
							// leaving Cancel.
							dlg = _delegateShowDialog.EndInvoke(_showDialogResult);
						}
						catch{}
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler beim Warten auf Bringen eines Dialogs:\r\n{0}", new ExceptionInfo(ex));
			}

			return dlg;
        }

		/// <summary>
		/// Completion callback for BeginInvoke. It stores the result before setting the event, so
		/// the waiting thread finds it when it wakes.
		/// </summary>
		private void EndShowDialog(IAsyncResult yResult)
		{
			_showDialogResult = yResult;
			_eventDialogEnded.Set();
		}

		/// <summary>
		/// Formats a message about the failed main database connection and writes it to the event
		/// log as an error. It shows no window and returns Cancel in every case, including when
		/// formatting or writing throws.
		/// </summary>
		private DialogResult ShowDBErrorDialog()
		{
			try
			{
				string strA = String.Format("Der Dienst {0} auf Maschine {1} konnte sich nicht zu seiner Hauptdatenbank \r\n({2})\r\nverbinden.\r\nSoll es nochmals versucht werden?",
					_runTimeEnvironment.StaticConfiguration.ServiceName, 
					_runTimeEnvironment.CoreAdminHostSpecification, 
					_runTimeEnvironment.StaticConfiguration.SqlServerDaten);
				
				EventLog.WriteEntry(strA, EventLogEntryType.Error);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler beim Warten auf Bringen eines Dialogs:\r\n{0}", new ExceptionInfo(ex));
			}

			return DialogResult.Cancel;
		}

		/// <summary>
		/// Runs on _mainServiceThread for the whole life of the service: startup steps in a fixed
		/// order, then a blocking wait, then shutdown. If a startup step without its own try
		/// throws, the remaining steps are skipped, UpAndRunningStateReached is raised from the
		/// finally, and the outer catch logs the error. In that case the wait and the shutdown
		/// steps after it do not run, and the thread ends.
		/// </summary>
		public void InitializeAllTheServices()
		{
			try
			{
				try
				{
					#region Infrastruktur
					// Directories are checked and the dynamic configuration applied before
					// anything below reads CoreAdminDynamicConfiguration.
					_runTimeEnvironment.Directories.CheckDirectories();
					_runTimeEnvironment.ApplyCADynamicConfig();
									
					_deleteRunningFileDelegate = new MethodInvoker(DeleteRunningFile);
					#endregion
					RemotingConfiguration.ApplicationName = _runTimeEnvironment.CoreAdminDynamicConfiguration.ApplicationName;
	                if (_runTimeEnvironment.CoreAdminDynamicConfiguration.AutoPerformUpdatePackages)
	                {
	                    _runTimeEnvironment.PerformKnownUpdatePackages();
	                }

					_runTimeEnvironment.InactivityManager.StartCheckingInactivity();

					// Channels are registered before the host teller, service info and login
					// servers are created.
					InitializeRemotingChannels();

					#region CoreAdmin-Services
					InitHostTeller();

	                InitServiceInfoService();

	                InitLoginService();

	                _runTimeEnvironment.InitCertPageHost();
					#endregion
					_runTimeEnvironment.InitAdminClient();

	                // Den AssemblyResolver *an* haben, für den Fall, dass eine Außerhalb von CoreAdmin installierte Assembly angefordert wird, die aber in
	                // der AssemblyDB vorhanden ist.
	                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

	                DebugLog.WriteLine("AssemblyResolver ist nun verknüpft.");

	                #region WatchDog-Service
	                // Must run before the watchdog thread below. When WatchDogEnabled is off, that
	                // thread reaches _watchDogServer through the interface forwarding.
	                InitWatchDog(_runTimeEnvironment.CoreInstallationManager);
					#endregion

	                _runTimeEnvironment.Environment.InitializeActiveComponentsAndEnsurePrincipals(_runTimeEnvironment.CoreAdminDynamicConfiguration);
					// Publishes the subscription manager at the configured URL, so it can be
					// reached over the channels registered earlier.
					RemotingServices.Marshal(_runTimeEnvironment.Environment.SubscriptionManager, _runTimeEnvironment.CoreAdminDynamicConfiguration.SubscriptionManager.SubscriptionManagerUrl);

	                // Prüfen/Starten des WatchDogs erst nachdem Assemblies gecheckt sind.
	                if (_runTimeEnvironment.CoreAdminDynamicConfiguration.WatchDogEnabled)
	                {
	                    // The watchdog start or stop runs on its own thread, so the rest of
	                    // startup does not wait for it.
	                    EngineThread thrCheckAndStartWatchDog = new EngineThread(new ThreadStart(CheckAndStartWatchDog));
	                    thrCheckAndStartWatchDog.Name = "WatchDogCheckAndStart";
	                    thrCheckAndStartWatchDog.Start();
	                }
	                else
	                {
	                    EngineThread thrCheckAndStartWatchDog = new EngineThread(new ThreadStart(StopWatchDog));
	                    thrCheckAndStartWatchDog.Name = "WatchDogStop";
	                    thrCheckAndStartWatchDog.Start();

	                }
					_runTimeEnvironment.InitActiveDirectorySettings();

	                // Prüfen/Starten der AutoStartCores erst nachdem Assemblies gecheckt sind.
	                StartAutoStartCores();

	                _runTimeEnvironment.InactivityManager.CheckChangeCoreAdmin(true);

	                _runTimeEnvironment.InitGCCollector();

	                if (DebugLevel > 0)
	                    EventLogWriter.WriteInfo(_eventLog, "Der CoreAdmin-Dienst läuft nun.");
					MandantenInfo[] mArr = _runTimeEnvironment.Environment.LizenzManager.GetAvailableMandanten("");
					// Warns when no mandant is returned, or when the only one is the system
					// mandant. Startup continues either way.
					if (mArr.Length < 1 || (mArr.Length == 1 && mArr[0].ID == MandantenInfo.SystemMandant.ID))
						EventLogWriter.WriteWarning(_eventLog, "Es wurden außer dem Systemmandanten keine Mandanteninformationen konfiguriert.Kein User wird sich anmelden können (außer Administrator).");


	                _runTimeEnvironment.WSHost.HandleConfigChanged();

	                // Diesen Aufruf immer als Letzten tätigen, er setzt einen Status, auf den Außen gewartet wird, bis Login wirklich bereit ist!
	                _runTimeEnvironment.Environment.AuthenticationManager.SetLoginEnabledInitialized();
	                // RUNNING.TXT is written only after login is enabled. DeleteRunningFile
	                // removes it at the end of the shutdown sequence.
	                EnsureRunningFile();
				}
	            finally
	            {
	                // Raised even when a startup step threw; that exception still reaches the
	                // outer catch after this block.
	                if (this.UpAndRunningStateReached != null)
	                    this.UpAndRunningStateReached(this, EventArgs.Empty);
	            }


				// StopWaiting sets _dontLock before it pulses, so a thread that only gets here
				// after the stop request skips the wait instead of blocking on a pulse it has
				// already missed. The flag is read under the lock that the pulse takes.
				lock (_waitingObject)
				{
					if (!_dontLock)
					{
						Monitor.Wait(_waitingObject);
					}
				}

				// Shutdown order after StopWaiting's pulse: login is disabled first, then the host
				// teller, the components and the channels are closed, and RUNNING.TXT is removed
				// last.
				_runTimeEnvironment.Environment.AuthenticationManager.PushDisableLogin("Hauptdienst wird beendet!");
				CloseHostTeller();

				RunTimeConfiguration.CloseAllActiveAndTimedComponents();

				RemotingUtilities.StopAndUnregisterAllRegisteredChannels();
				DeleteRunningFile();
			}
			catch (Exception ex)
			{
				EventWriter.WriteException(_eventLog, "Initialisieren der Services", ex);
				DebugLog.WriteLine("MainService: Fehler beim Initialisieren der Services:\r\n" + new ExceptionInfo(ex));
            }
		}

		/// <summary>
		/// Returns at once; the service's startup and later shutdown run on the new thread.
		/// </summary>
		public void StartWaiting()
		{
			DebugLog.WriteLine("CoreAdmin: Beginne auf Anforderungen zu warten...");

			_mainServiceThread = new EngineThread(new ThreadStart(InitializeAllTheServices));
			_mainServiceThread.Name = "CoreAdminMainRunningThread";
			_mainServiceThread.Start();
		}

		/// <summary>
		/// First waits up to 600 seconds for the inactivity manager's shutdown, then releases the
		/// main thread and joins it. It returns only after that thread's shutdown steps have run.
		/// If StartWaiting has not run, _mainServiceThread is null and the Join throws, which is
		/// logged like any other failure here.
		/// </summary>
		public void StopWaiting()
		{
			try
			{
				DebugLog.WriteLine("MainService: Stoppe Cores...");
				if (_runTimeEnvironment.InactivityManager.ShutDown(TimeSpan.FromSeconds(600)) == false)
					DebugLog.WriteLine("MainService: Konnte nicht alles innerhalb TimeOut beenden. (Siehe dazu Log des InactivityManagers)");
				else
					DebugLog.WriteLine("MainService: Alles beendet.");

				DebugLog.WriteLine("MainService: Beende CoreAdmin-Hauptdienste...");

				_dontLock = true;
				lock (_waitingObject)
				{
					Monitor.Pulse(_waitingObject);
				}
				// Join has no timeout: it waits until login disabling, component closing and
				// channel unregistering on the main thread have finished.
				_mainServiceThread.Join();
				if (DebugLevel > 0)
					EventLogWriter.WriteInfo(_eventLog, "Der CoreAdmin-Dienst wurde beendet.");
			}
			catch (Exception ex)
			{
				EventWriter.WriteException(_eventLog, "Herunterfahren des CoreAdmins", ex);
				DebugLog.WriteLine("Fehler beim Herunterfahren des CoreAdmins:\r\n" + new ExceptionInfo(ex));
			}

			DebugLog.WriteLine("MainService: CoreAdmin-Hauptdienste beendet.");
        }

		/// <summary>
		/// File.CreateText replaces an existing RUNNING.TXT, so after a successful start the file
		/// carries the latest start time. Failures are only logged.
		/// </summary>
		private void EnsureRunningFile()
		{
			try
			{
				string runningFile = Path.Combine(RunTimeConfiguration.Directories.CoreAdminServiceExeDirectory, "RUNNING.TXT");
				StreamWriter w = File.CreateText(runningFile); 
				w.WriteLine("Die CoreAdmin-Dienste wurden am {0} um {1} gestartet.", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString());
				w.Close();
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler beim Erzeugen des RUNNING-Files:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		/// <summary>
		/// File.Delete does not throw for a missing file. Other failures are only logged.
		/// </summary>
		private void DeleteRunningFile()
		{
			try
			{
				File.Delete(Path.Combine(RunTimeConfiguration.Directories.CoreAdminServiceExeDirectory, "RUNNING.TXT"));
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler beim Löschen des RUNNING-Files:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		private void EndDeleteRunningFile(IAsyncResult yResult)
		{
			_deleteRunningFileDelegate.EndInvoke(yResult);
		}

		/// <summary>
		/// Synchronises channel settings between the static and dynamic configuration, then
		/// registers one channel per dynamic entry. Static entries take priority: when present,
		/// they replace every dynamic channel. Otherwise the dynamic channels are copied into the
		/// static configuration and saved.
		/// </summary>
		private void InitializeRemotingChannels()
		{
			bool bChange = false;
			bool bChannelRegistered;

			// falls es eine statische Config mit Channels gibt, diese in die Dynamic-Config übernehmen
			if (_runTimeEnvironment.StaticConfiguration.ChannelConfigs.Count > 0)
			{
				DebugLog.WriteLine("MAINSERVICE: OVERRIDE der statischen Config in die dynamische Config bezüglich der RemoteChannels!!!");
				// bChange ensures BeginChange is called at most once. CommitChange below runs
				// whenever bChange is set.
				_runTimeEnvironment.CoreAdminDynamicConfiguration.BeginChange();
				bChange = true;

				_runTimeEnvironment.CoreAdminDynamicConfiguration.RemoteChannels.Clear();
				foreach (RemoteChannelStaticConfiguration remChleStaConfig in _runTimeEnvironment.StaticConfiguration.ChannelConfigs)
				{
					RemoteChannelDynamicConfiguration remChleConfig =_runTimeEnvironment.CoreAdminDynamicConfiguration.RemoteChannels.AddNew();
					remChleStaConfig.CopyToConfig(remChleConfig);
				}
			}
			else
			{
				// falls es keine RemoteChannels in der Statischen Config gibt, diese aus der dynamischen neu anlegen 
				// und die statische muss gespeichert werden
				foreach (RemoteChannelDynamicConfiguration dynamicConfig in _runTimeEnvironment.CoreAdminDynamicConfiguration.RemoteChannels)
				{
					// Each dynamic channel is added under its ChannelName and its settings are
					// copied in. SaveToLastSource then writes the static configuration to its last
					// source.
					RemoteChannelStaticConfiguration config = _runTimeEnvironment.StaticConfiguration.ChannelConfigs.AddNew(dynamicConfig.ChannelName);
					dynamicConfig.CopyToConfig(config);
				}
				_runTimeEnvironment.StaticConfiguration.SaveToLastSource();
			}

			// The static thread count overrides the dynamic one only when it is positive. For
			// example, static 0 leaves dynamic unchanged, while static 8 against dynamic 4 sets
			// dynamic to 8.
			if (_runTimeEnvironment.StaticConfiguration.SubscriptionActivatorMaximumThreadCount > 0 &&
				_runTimeEnvironment.CoreAdminDynamicConfiguration.SubscriptionManager.SubscriptionActivatorMaximumThreadCount != _runTimeEnvironment.StaticConfiguration.SubscriptionActivatorMaximumThreadCount)
			{
				if (!bChange)
				{
					_runTimeEnvironment.CoreAdminDynamicConfiguration.BeginChange();
					bChange = true;
				}
				_runTimeEnvironment.CoreAdminDynamicConfiguration.SubscriptionManager.SubscriptionActivatorMaximumThreadCount = _runTimeEnvironment.StaticConfiguration.SubscriptionActivatorMaximumThreadCount;
			}

			// Whenever the environment's encryption level differs from the dynamic
			// configuration's, the environment's level is copied over.
			if (_runTimeEnvironment.RemotingEncryptionLevel != _runTimeEnvironment.CoreAdminDynamicConfiguration.RemotingEncryptionLevel)
			{
				_runTimeEnvironment.CoreAdminDynamicConfiguration.RemotingEncryptionLevel = _runTimeEnvironment.RemotingEncryptionLevel;
				bChange = true;
			}
			
			if (bChange)
				_runTimeEnvironment.CoreAdminDynamicConfiguration.CommitChange();

			RemotingUtilities.ConfigureRemotingForCustomErrorsOff();

			bChannelRegistered = false;
			foreach (RemoteChannelDynamicConfiguration channelConfig in _runTimeEnvironment.CoreAdminDynamicConfiguration.RemoteChannels)
			{
				try
				{
					System.Runtime.Remoting.Channels.IChannel channel = null;
					// Only TCP protocols are registered. For any other protocol, channel stays
					// null and the entry is skipped without a log line.
					if (RemotingUtilities.IsTCPChannel(channelConfig.ChannelProtokoll) == true)
					{
						channel = RemotingUtilities.RegisterSingleBiDirectionalBinaryTcpChannel(channelConfig.ChannelName,
																						channelConfig.PortNumber,
																						this.RunTimeConfiguration.StaticConfiguration.UseHostNames,
																						channelConfig.BindTo,
																						channelConfig.SocketCachePolicy,
																						channelConfig.SocketCacheTimeOutSeconds,
																						RunTimeConfiguration.RemotingEncryptionLevel
																						);
					}
					if (channel != null)
					{
						bChannelRegistered = true;
						string strA = String.Format("Der Channel {0} wurde als {1}-Channel auf Port {2} registriert.",
							channelConfig.ChannelName, channelConfig.ChannelProtokoll, channelConfig.PortNumber);
						DebugLog.WriteLine(strA);

						EventLogWriter.WriteInfo(_eventLog, strA);
					}
				}
				catch (Exception ex)
				{
					string strA = String.Format("Beim Versuch den Channel {0} zu registrieren ist folgender Fehler in {1} aufgetreten: {2}",
						channelConfig.ChannelName, ex.Source, ex.Message);
					DebugLog.WriteLine(strA);
					EventLogWriter.WriteError(_eventLog, strA);
				}
			}

			// Startup continues without any channel; only a warning is written.
			if (!bChannelRegistered)
			{
				string strA = String.Format("Es wurde kein Channel registriert. Die Services des CoreAdmin werden nicht verfügbar sein. Bitte prüfen Sie die Konfiguration.");
				DebugLog.WriteLine(strA);
				EventLogWriter.WriteWarning(_eventLog, strA);
			}
		}

		/// <summary>
		/// Each Init method here catches construction errors, writes them to the event log and
		/// still logs completion. A failed server therefore leaves its field null, and startup goes
		/// on.
		/// </summary>
		private void InitHostTeller()
		{
			DebugLog.WriteLine("Initialisiere HostTeller...");
			try
			{
				_hostTellerServer = new ServerForHostTeller(_runTimeEnvironment, _eventLog);
			}
			catch (Exception ex)
			{
				EventWriter.WriteException(_eventLog, "Bereitstellen des HostTellers", ex);
			}
			DebugLog.WriteLine("HostTeller initialisiert.");
		}


		private void InitLoginService()
		{
			DebugLog.WriteLine("Initialisiere LoginService...");
			try
			{
				_loginServiceServer = new ServerForLoginService(_runTimeEnvironment, _eventLog);
			}
			catch (Exception ex)
			{
				EventWriter.WriteException(_eventLog, "Bereitstellen des LoginServices", ex);
            }
			DebugLog.WriteLine("LoginService inistialisiert.");
		}

		private void InitServiceInfoService()
		{
			DebugLog.WriteLine("Initialisiere ServiceInfoService...");
			try
			{
				_coreAdminServiceInfoServer = new ServerForCoreAdminServiceInfo(_runTimeEnvironment, _eventLog);
				if (_coreAdminServiceInfoServer == null)
					EventLogWriter.WriteWarning(_eventLog, "MainService, ServiceInfoService: Es wurde kein CoreAdminServiceInfoServer erstellt.");
			}
			catch (Exception ex)
			{
				EventWriter.WriteException(_eventLog, "Bereitstellen des ServiceInfoServices", ex);
            }
            DebugLog.WriteLine("ServiceInfoService initialisiert.");
        }

		private void InitWatchDog(IWatchDogInstallerProvider yProvider)
		{
            DebugLog.WriteLine("Initialsiere IntegratedWatchDog...");
            try
			{
				_watchDogServer = new ServerForWatchDogService(_runTimeEnvironment, _eventLog, yProvider, _runTimeEnvironment.Directories, _runTimeEnvironment.StaticConfiguration.WatchDogServiceName);
				if (_watchDogServer == null)
					EventLogWriter.WriteWarning(_eventLog, "MainService, WatchDog: Es wurde kein WatchDogServer erstellt.");
			}
			catch (Exception ex)
			{
				EventWriter.WriteException(_eventLog, "Bereitstellen des WatchDogServices", ex);
            }
            DebugLog.WriteLine("IntegratedWatchDog initialisiert.");
        }


		/// <summary>
		/// A null _hostTellerServer, left by a failed InitHostTeller, ends in the catch and is only
		/// logged.
		/// </summary>
		private void CloseHostTeller()
		{
			try
			{
				DebugLog.WriteLine("MainService: Schließe HostTeller");
				_hostTellerServer.Close();
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("MainService: Fehler beim Beenden des HostTellers:\r\n" + new ExceptionInfo(ex));
			}
		}


		/// <summary>
		/// The three update manager steps are guarded one by one, so a failure in one is logged and
		/// the next still runs. The host name assignment at the end is not guarded, and an
		/// exception there reaches the constructor's catch.
		/// </summary>
		private void CheckCoreAdminDatabaseStructure()
		{
			// Ohne dies tut sich nichts mehr im Cadmin, wenn Load und Neuerzeugung der wichtigsten Schemaanteile
			// bereits gestartet hat. Dann, wenn mehrere Aufrufe in kurzer Zeit rund um diese Methode gemacht werden.
			try
			{
				_runTimeEnvironment.InitAdditionalUpdateManagerStructures();
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("MainService: Fehler beim Definieren der Zusatz-Strukturen:\r\n" + new ExceptionInfo(ex));
			}

			try
			{
				_runTimeEnvironment.UpdateManager.StartActiveComponentsAndCheckMainDBStructure();
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler beim Checken der Struktur der CoreAdmin-Datenbank:\r\n" + new ExceptionInfo(ex));
			}

			try
			{
				_runTimeEnvironment.UpdateManager.StartAutoCatalog();
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("MainService: Fehler beim Starten des AutoKatalogisieren:\r\n" + new ExceptionInfo(ex));
			}


			_runTimeEnvironment.CoreAdminDynamicConfiguration.ServerHostName = _myOwnHostName;

		}

		/// <summary>
		/// Creates a temporary file through Path.GetTempFileName and writes a remoting
		/// configuration with customErrors set to Off. The name is returned even if writing failed,
		/// in which case the file stays as GetTempFileName made it.
		/// </summary>
		private string WriteOutRemotingConfigFileAndReturnFileName()
		{
			string strFileName = Path.GetTempFileName();
			try
			{
				using (StreamWriter sw = File.CreateText(strFileName))
				{
					sw.WriteLine("<configuration>");
					sw.WriteLine("<system.runtime.remoting>");
					sw.WriteLine("<customErrors mode=\"Off\" />");
					sw.WriteLine("</system.runtime.remoting>");
					sw.WriteLine("</configuration>");
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler beim schreiben von Dummyconfig:\r\n" + new ExceptionInfo(ex));
			}
			return strFileName;
		}

		/// <summary>
		/// Runs on the WatchDogCheckAndStart thread. Errors are logged and end only this thread.
		/// </summary>
		private void CheckAndStartWatchDog()
		{
			DebugLog.WriteLine("MainService: WatchDog soll nun geprüft und gestartet werden...");

			try
			{
				_runTimeEnvironment.CoreInstallationManager.DoInstallAndStartWatchDogNow();
				DebugLog.WriteLine("MainService: WatchDog geprüft/gestartet.");
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("MainService: Fehler beim Starten/prüfen des WatchDogs:\r\n" + new ExceptionInfo(ex));
			}
		}

		/// <summary>
		/// Called on the main thread after the watchdog thread has been started. Its errors are
		/// logged and startup continues.
		/// </summary>
		private void StartAutoStartCores()
		{
			DebugLog.WriteLine("MainService: AutoStartCores sollen nun gestartet werden...");

            try
            {
                _runTimeEnvironment.CoreInstallationManager.AutoStartCores();
                DebugLog.WriteLine("MainService: AutoStartCores gestartet.");
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("MainService: Fehler beim Starten der AutoStartCores:\r\n" + new ExceptionInfo(ex));
            }
        }


		/// <summary>
		/// Thread entry used when WatchDogEnabled is off. It goes through the explicit interface
		/// implementation, which forwards to _watchDogServer.
		/// </summary>
		private void StopWatchDog()
		{
			((IWatchDogExtendedController)this).StopWatchDog();
		}

		/// <summary>
		/// These interface members forward to _watchDogServer and need InitWatchDog to have created
		/// it. Otherwise the call throws NullReferenceException to the caller.
		/// </summary>
		bool IWatchDogExtendedController.WatchDogUpAndRunning()
		{
			return ((IWatchDogExtendedController)_watchDogServer).WatchDogUpAndRunning();
		}

		bool IWatchDogExtendedController.InitiateCoreAdminDelivery(TimeSpan yWaitBefore)
		{
			return ((IWatchDogExtendedController)_watchDogServer).InitiateCoreAdminDelivery(yWaitBefore);
		}

		void IWatchDogExtendedController.StopWatchDog()
		{
			((IWatchDogExtendedController)_watchDogServer).StopWatchDog();
		}

		void IWatchDogExtendedController.ReStartWatchDog()
		{
			((IWatchDogExtendedController)_watchDogServer).ReStartWatchDog();
		}

        /// <summary>
        /// Registered in InitializeAllTheServices. It passes the requested assembly name to the
        /// update manager's AssemblyImageProvider, using AssemblyResolveMode.Error.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            return AssemblyResolveHelper.ResolveAssemblyWithAIP(args.Name, AssemblyResolveMode.Error, this.RunTimeConfiguration.UpdateManager.AssemblyImageProvider);
        }
	}
}
