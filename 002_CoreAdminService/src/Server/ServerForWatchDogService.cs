/*
 * Runs the in-process half of a mutual watchdog pair that monitors a separate dedicated WatchDog
 * service or daemon and restarts it when it stops responding. The constructor publishes a remoting
 * singleton and subscribes to the static events of WatchDogServerReactions, through which incoming
 * calls from the other watchdog arrive. The first two calls measure the partner's calling
 * interval. That interval then arms two one-shot timers: one calls the partner back, the other
 * checks that calls keep arriving. A missed check or a failed callback leads to HandleBreakDown,
 * which stops, reinstalls and restarts the service unless ReallyHandleBreakDown has been cleared.
 */
using System;
using System.ServiceProcess;
using System.Runtime.Remoting;
using CALNETEC.Common;
using System.Diagnostics;
using CALNETEC.Environment.WatchDog;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.WindowsService;
using CALNETEC.Environment.Data;
using System.Threading;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using System.Data.Odbc;
using System.Data.OleDb;
using System.IO;
using CALNETEC.CoreAdmin;
using CALNETEC.Common.Daemons;

namespace CoreAdminService.Server
{
    public delegate void YetAnotherDelegate();

    /// <summary>
    /// Shared state is guarded by _lockBreakDown because timer callbacks run on thread-pool threads
    /// while remoting calls arrive on other threads.
    /// </summary>
    public class ServerForWatchDogService: MarshalByRefObject, IDisposable, IWatchDogExtendedController
    {
        #region Felder

        private string _watchDogServiceName = "WatchDog";
        /// <summary>
        /// One-shot timer for calling the dedicated watchdog; it is re-armed in its Elapsed handler
        /// only after a successful call.
        /// </summary>
        System.Timers.Timer _timerCallOtherWatchDog = new System.Timers.Timer();
        /// <summary>
        /// One-shot timer that fires after three measured call intervals to verify that at least
        /// one call has arrived since the previous check.
        /// </summary>
        System.Timers.Timer _timerCheckIfCalled = new System.Timers.Timer();
        private ICoreAdminDynamicConfigProvider _caConfigProvider;
        private CoreAdminDirectories _directories;
        private EventLog myEventLog;
        private IWatchDogInstallerProvider _installerProvider;

        private readonly DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("IntegratedWatchDog");

        /// <summary>
        /// Calls counted since the last reset; the value 1 marks the call on which the interval is
        /// measured.
        /// </summary>
        private Int64 _anzahlCalled;
        /// <summary>
        /// Calls received since the last check; CheckForBreakDown zeroes it after each check and
        /// treats zero as a breakdown.
        /// </summary>
        private Int64 _anzahlSeitLetztemPrüfen;
        private Boolean _breakDownState;
        private double _callIntervall;
        private object _lockBreakDown = new object();
        private DateTime _lastCallTime = DateTime.MinValue;
        /// <summary>
        /// While false, HandleBreakDown does nothing, so explicit stop or restart requests are not
        /// undone by a timer noticing the missing partner.
        /// </summary>
        private Boolean reallyHandleBreakDown = true;
        #endregion

        #region Konstruktion und temporäre Zeug
        public ServerForWatchDogService(ICoreAdminDynamicConfigProvider yCAConfigProvider, EventLog yEmergencyEventLog, IWatchDogInstallerProvider yInstallerProvider, CoreAdminDirectories yDirectories, string yWatchDogServiceName)
        {
            // AutoReset is off so each timer fires once; the Elapsed handlers decide whether to
            // start it again.
            _timerCallOtherWatchDog.AutoReset = false;
            _timerCheckIfCalled.AutoReset = false;
            _timerCheckIfCalled.Elapsed += _timerCheck_Elapsed;
            _timerCallOtherWatchDog.Elapsed += _timerCallOtherWatchDog_Elapsed;
            _directories = yDirectories;
            
            _watchDogServiceName = yWatchDogServiceName;

            DebugLog.WriteLine(_logChannel, "Initialisiere Integrated WatchDog Service...");

            _caConfigProvider = yCAConfigProvider;
            _installerProvider = yInstallerProvider;
            myEventLog = yEmergencyEventLog;

            // These are static members, so every instance of this class shares the same event log
            // and debug level.
            WatchDogServerReactions.myEventLog = myEventLog;
            WatchDogServerReactions.DebugMode = CAConfig.DebugLevel;

            String instanceName = CAConfig.WatchDogConfig.InstanceName;

            try
            {
                // The remote object is a singleton published under the configured instance name,
                // and the other watchdog reaches it there.
                WellKnownServiceTypeEntry tstte = new WellKnownServiceTypeEntry(typeof(WatchDogServerRemoteObject), instanceName, WellKnownObjectMode.Singleton);
                
                DebugLog.WriteLine(_logChannel, "WatchDog auf Instanz {0} bereitgestellt.", instanceName);

                RemotingConfiguration.RegisterWellKnownServiceType(tstte);

                // The event subscriptions only happen if the registration above did not throw; on
                // failure the error is logged and the constructor still completes without the
                // handlers attached.
                WatchDogServerReactions.WatchDogWatchOccuredEvent += new WatchDogWatchDelegate(IntegratedWatchDogServerReactions_WatchDogWatchOccuredEvent);
                WatchDogServerReactions.WatchDogClientWasToldEvent += new WatchDogClientToldDelegate(WatchDogServerReactions_WatchDogClientWasToldEvent);
            }
            catch (Exception e)
            {
                Diag.ExceptionEventLogEntry(myEventLog, e, GetType());
                DebugLog.WriteLine(_logChannel, "Fehler beim Bereitstellen des RemoteServices:\r\n" + new ExceptionInfo(e));
            }
            DebugLog.WriteLine(_logChannel, "Integrated WatchDog Service initialisiert.");
        }




        #endregion

        #region Properties




        public Int64 AnzahlCalled
        {
            get { 
                return _anzahlCalled;
            }
            set
            {
                _anzahlCalled = value;
            }
        }

        public Int64 AnzahlSeitLetztemPrüfen
        {
            get
            {
                return _anzahlSeitLetztemPrüfen;
            }
            set { _anzahlSeitLetztemPrüfen = value; }
        }

        public DateTime LastCallTime { 
            get
            {
                return _lastCallTime;
            }
            set
            {
                _lastCallTime = value;
            }
        
        
        }

        public double CallIntervall
        {
            get
            {
                return _callIntervall;
            }
            set
            {
                _callIntervall = value;
            }
        }


        

        /// <summary>
        /// Both accessors lock _lockBreakDown; any change of value zeroes both counters. The nested
        /// lock taken by ResetCallAndCheckCounts is allowed because Monitor locks are reentrant.
        /// </summary>
        public Boolean BreakDownState
        {
            get
            {
                lock (_lockBreakDown)
                {
                    return _breakDownState;
                }
            }
            set
            {
                lock (_lockBreakDown)
                {
                    if (value != _breakDownState)
                    {
                        ResetCallAndCheckCounts();
                    }

                    _breakDownState = value;
                }
                DebugLog.WriteLine("BreakDown hat nun Status {0}", _breakDownState);
            }
        }

        public string WatchDogServiceName
        {
            get { return _watchDogServiceName; }
        }

        public Boolean ReallyHandleBreakDown
        {
            get
            {
                return reallyHandleBreakDown;
            }
            set
            {
                reallyHandleBreakDown = value;
            }
        }

        /// <summary>
        /// Read through the provider on every access rather than stored, so each use sees whatever
        /// configuration the provider currently returns.
        /// </summary>
        public CoreAdminDynamicConfiguration CAConfig
        {
            get
            {
                return _caConfigProvider.CoreAdminDynamicConfiguration;
            }
        }

        #endregion

        #region Lifecycle
        public void Dispose()
        {}
        #endregion

        #region Dienst anhalten, starten

        /// <summary>
        /// Stoppt den WatchDog-Dienst...
        /// </summary>
        private void StopWatchDogService()
        {
            DebugLog.WriteLine(_logChannel, "Versuche Dienst {0} zu stoppen...", WatchDogServiceName);
            try
            {
                // Ohne Dienststeuerung (Daemon-Modus) läuft der WatchDog als Daemon, der über seine Pipe gestoppt wird.
                if (_caConfigProvider is CAServiceRunTimeEnvironment runTimeEnvironment && runTimeEnvironment.DaemonMode)
                {
                    DebugLog.WriteLine(_logChannel, "Daemon {0} gestoppt: {1}", WatchDogServiceName,
                        PELMETRADaemonBase.StopDaemon(WatchDogServiceName, null, new ExceptionListener("StopWatchDogDaemon")));
                    return;
                }
                ServiceController watchDogServiceController = new ServiceController();
                watchDogServiceController.ServiceName = WatchDogServiceName;

                // The Stop request is only sent when the status value contains the Running bit;
                // otherwise stopping is skipped and only logged.
                if (((watchDogServiceController.Status & ServiceControllerStatus.Running) == ServiceControllerStatus.Running))
                {
                    DebugLog.WriteLine(_logChannel, "Dienst {0} wird nun gestoppt...", WatchDogServiceName);
                    watchDogServiceController.Stop();
                    // WaitForStatus throws a timeout exception after 30 seconds, which lands in
                    // the catch below rather than in the status check that follows.
                    watchDogServiceController.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
                    DebugLog.WriteLine(_logChannel, "Dienst {0} hat RunningStatus {1}", WatchDogServiceName, watchDogServiceController.Status);
                    if (watchDogServiceController.Status != ServiceControllerStatus.Stopped)
                    {
                        DebugLog.WriteLine(_logChannel, "Dienst {0} konnte nicht gestoppt werden.", WatchDogServiceName);
                    }
                }
                else
                {
                    DebugLog.WriteLine(_logChannel, "Dienst {0} läuft nicht, braucht daher nicht gestoppt werden.", WatchDogServiceName);
                }
            }
            catch (Exception fc)
            {
                EventLogWriter.WriteError(myEventLog, "Fehler beim Stoppen des WatchDogs:\r\n{0}", new ExceptionInfo(fc));
                DebugLog.WriteLine(_logChannel, "Fehler beim Stoppen des WatchDogs:\r\n{0}", new ExceptionInfo(fc));
            }
        }

        /// <summary>
        /// Counters are zeroed first, so after the restart the partner's interval is measured anew
        /// from its next two calls. Breakdown handling is switched back on at the end even when a
        /// caller turned it off beforehand.
        /// </summary>
        private void RestartWatchDogService()
        {
            ResetCallAndCheckCounts();
            EventLogWriter.WriteWarning(myEventLog, "Es wurde für notwendig empfunden, den Dienst {0} neu zu starten.", WatchDogServiceName);
            DebugLog.WriteLine(_logChannel, "Es wurde für notwendig empfunden, den Dienst {0} neu zu starten...", WatchDogServiceName);

            StopWatchDogService();

            DebugLog.WriteLine(_logChannel, "Installiere und starte Dienst {0} neu...", WatchDogServiceName);
            // Reinstallation and start are delegated to the injected installer provider; no
            // exception handling surrounds this call, so its failures propagate to the caller.
            _installerProvider.DoInstallAndStartWatchDog();

            ReallyHandleBreakDown = true;

            DebugLog.WriteLine(_logChannel, "Dienst {0} neu installiert und gestartet.", WatchDogServiceName);
        }

        #endregion

        #region Nachrichten
        /// <summary>
        /// Called for each incoming call from the dedicated watchdog; the returned WatchDogReturn
        /// with Status true is the answer sent back to it.
        /// </summary>
        private WatchDogReturn HandleMyWatchDogWasCalled(String yID)
        {
            DebugLog.WriteLine(_logChannel, "WatchDog wurde zum {0}.Mal angerufen.", AnzahlCalled + 1);
            // Any incoming call clears the breakdown flag; when the flag was true, this also
            // resets the counters.
            BreakDownState = false;
            // Here AnzahlCalled is still the value before this call is counted, so 1 means this is
            // the second call. Example: calls at 12:00:00 and 12:00:10 give difference 10000 ms.
            // The callback timer then fires every 10000 ms and the check timer every 30000 ms.
            if (AnzahlCalled == 1)
            {
                // Intervall bestimmt werden
                DateTime momentaneZeit = DateTime.Now;
                // On the very first call LastCallTime is still DateTime.MinValue, but that branch
                // is never reached then because AnzahlCalled is 0.
                TimeSpan difference = momentaneZeit.Subtract(LastCallTime);
                double differenceMillisec = difference.TotalMilliseconds;
                double timerMillisec = differenceMillisec * 3;

                if (CAConfig.WatchDogConfig.AutoAnswer)
                {
                    // Intervall für Antworten einstellen...
                    _timerCallOtherWatchDog.Interval = differenceMillisec;
                    _timerCallOtherWatchDog.Start();
                    DebugLog.WriteLine(_logChannel, "Daher wird nun das Intervall der automatischen Antwort auf {0} Sekunden gestellt.", differenceMillisec / 1000);
                }
                else
                {
                    DebugLog.WriteLine(_logChannel, "(AutoAnswer nicht aktiviert, Intervall würde {0} Sekunden betragen)", differenceMillisec / 1000);
                }

                // Intervall für Überprüfung einstellen
                AnzahlSeitLetztemPrüfen = 1;
                _timerCheckIfCalled.Interval = timerMillisec;
                _timerCheckIfCalled.Start();
                DebugLog.WriteLine(_logChannel, "Setze Prüfintervall {0} Sekunden.", timerMillisec / 1000);

                if (CAConfig.WatchDogConfig.AutoAnswer)
                {
                    EventLogWriter.WriteInfo(myEventLog, "WatchDog: Mein WatchDog wurde zum zweiten Mal angerufen. Da AutoAnswer eingeschaltet ist, werde ich in Intervallen von "
                                    + (differenceMillisec / 1000).ToString()
                                    + " Sekunden antworten. Ich werde in Intervallen von " + (timerMillisec / 1000).ToString() + "s die eingegangenen Anrufe überpüfen. AnrufID = " + yID);
                }
                else
                {
                    EventLogWriter.WriteInfo(myEventLog, "WatchDog: Mein WatchDog wurde zum zweiten Mal angerufen.  Letzter Anruf: " + this.LastCallTime.ToString() + " Da AutoAnswer ausgeschaltet ist, werde " +
                                    " ich nicht antworten. Ich werde in Intervallen von " + (timerMillisec / 1000).ToString() + "s die eingegangenen Anrufe überpüfen. AnrufID = " + yID);
                }
            }
            else if (AnzahlCalled <= 1)
            {
                DebugLog.WriteLine(_logChannel, "Benötige weiteren Anruf zur Ermittlung des Intervalls...");
                // Nicht genügend Anrufe zur Zeitermittlung
            }

            // Timestamp and count are updated after the branch above, so the interval is measured
            // against the previous call's time.
            LastCallTime = DateTime.Now;
            AnzahlCalled++;
            lock (_lockBreakDown)
            {
                AnzahlSeitLetztemPrüfen++;
            }

            return new WatchDogReturn(WatchDogServerReactions.MyID, true);
        }

        #region Break Down handeln
        /// <summary>
        /// Any number of calls above zero within one check period counts as healthy. The counter is
        /// zeroed after handling, so each period is judged only on its own calls.
        /// </summary>
        private void CheckForBreakDown()
        {
            DebugLog.WriteLine(_logChannel, "Prüfe nun, ob inzwischen Anrufe vom Dedicated WatchDog eingelangt sind...");
            Int64 anzahl = 0;
            lock (_lockBreakDown)
            {
                // The count is copied under the lock so the comparison is not affected by calls
                // arriving concurrently.
                anzahl = AnzahlSeitLetztemPrüfen;
            }
            if (anzahl > 0)
            {
                DebugLog.WriteLine(_logChannel, "Es sind inzwischen {0} Anrufe eingelangt.", anzahl);
                // alles okay...
            }
            else
            {
                DebugLog.WriteLine(_logChannel, "Vorsicht! Es sind seit dem letzten Prüfen keine Anrufe eingegangen. Nun wird reagiert...");
                HandleBreakDown();
            }

            lock (_lockBreakDown)
            {
                AnzahlSeitLetztemPrüfen = 0;
            }
        }

        /// <summary>
        /// Returns whether the partner answered with a valid status. A false result also triggers
        /// breakdown handling, and the callback timer then stays stopped.
        /// </summary>
        private Boolean DoCallOtherWatchDog()
        {
            String strID = "NoReaction";
            DebugLog.WriteLine(_logChannel, "Ich rufe nun beim dedizierten WatchDog an...");
            // Pre-set to Status false so that an exception from the remote call falls through to
            // the breakdown handling below.
            WatchDogReturn retDog = new WatchDogReturn(strID, false);
            try
            {
                retDog = WatchDogServerReactions.RequestWatchDog();
                DebugLog.WriteLine(_logChannel, "Beim dedizierten WatchDog angerufen, prinzipiell erfolgreich.");
            }
            catch (Exception fc)
            {
                Diag.ExceptionEventLogEntry(myEventLog.Source, fc, GetType());
                DebugLog.WriteLine(_logChannel, "Fehler beim Anrufen bim dedizierten WatchDog:\r\n{0}" + new ExceptionInfo(fc));
                
                // Anruf beim Anderswatchdog ging ein Fehler los, ergo ist der Watchdog auf der anderen Seite kaputtgegangen...
            }

            if (!retDog.Status)
            {
                // Schlechte Nachrichten, anderer Watchdog robust nicht aus...
                DebugLog.WriteLine(_logChannel, "Der dedizierte WatchDog hat keinen gültigen Status zurückgemeldet.");
                HandleBreakDown();
            }

            return retDog.Status;
        }

        /// <summary>
        /// Restarts the dedicated watchdog only while ReallyHandleBreakDown is true; otherwise the
        /// detected breakdown is silently ignored.
        /// </summary>
        private void HandleBreakDown()
        {
            if (ReallyHandleBreakDown)
            {
                EventLogWriter.WriteWarning(myEventLog, "WatchDog-BreakDown: Der dedizierte WatchDog ist momentan anscheinend nicht ansprechbar. Starte ihn daher neu.");
                RestartWatchDogService();
            }
        }

        
        #endregion

        #region Gegenseitigkeitsbroadcasts behandeln

        /// <summary>
        /// Zeroing AnzahlCalled makes HandleMyWatchDogWasCalled measure the interval again from the
        /// next two calls and re-arm both timers.
        /// </summary>
        private void ResetCallAndCheckCounts()
        {
            lock (_lockBreakDown)
            {
                DebugLog.WriteLine(_logChannel, "Setze Call- und Check-Counts zurück.");
                AnzahlCalled = 0;
                AnzahlSeitLetztemPrüfen = 0;
            }
        }
        #endregion


        #endregion

        #region Timers

        /// <summary>
        /// Es ist an der Zeit, den anderen WatchDog anzurufen...
        /// </summary>
        private void _timerCallOtherWatchDog_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer is re-armed only if the call succeeded and no breakdown is flagged. After
            // a failure, callbacks resume only when a fresh interval measurement starts the timer
            // again.
            if (DoCallOtherWatchDog())
            {
                if (!BreakDownState)
                {
                    _timerCallOtherWatchDog.Start();
                }
            }
        }

        /// <summary>
        /// Es ist an der Zeit, zu prüfen, ob in der letzten Intervallzeit ein Anruf des Dedicated WatchDog eingelangt ist...
        /// </summary>
        private void _timerCheck_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            DebugLog.WriteLine(_logChannel, "Check-Timer Elapsed, Intervall {0} ms", _timerCheckIfCalled.Interval);
            // The check runs before deciding on rescheduling, so a restart triggered inside it has
            // already zeroed the counters by the time BreakDownState is read.
            CheckForBreakDown();
            if (BreakDownState)
            {
                DebugLog.WriteLine(_logChannel, "Momentan ist BreakDown, daher wird die nächste Prüfung nicht getimed.");
            }
            else
            {
                DebugLog.WriteLine(_logChannel, "Es ist momentan kein BreakDown, daher nächste Prüfung timen, Interval {0} ms.", _timerCheckIfCalled.Interval);
                _timerCheckIfCalled.Start();
            }
        }
        #endregion

        #region WatchDog

        #region WatchDog delegate

        #region Callers
        /// <summary>
        /// Public handler attached to the static watch event; it forwards the caller's ID and
        /// returns the reply for the remote caller.
        /// </summary>
        public WatchDogReturn IntegratedWatchDogServerReactions_WatchDogWatchOccuredEvent(string yID)
        {
            return HandleMyWatchDogWasCalled(yID);
        }

        private void WatchDogServerReactions_WatchDogClientWasToldEvent(WatchDogClientRemoteObject yWatchDog)
        {
            DebugLog.WriteLine(_logChannel, "Der gegnerische WatchDog wurde soeben bekannt.");
        }
        #endregion

        #endregion

        #endregion

        #region IWatchDogExtendedController Members

        /// <summary>
        /// Delegates the liveness test to WatchDogServerReactions; the timers and counters here are
        /// not consulted.
        /// </summary>
        bool IWatchDogExtendedController.WatchDogUpAndRunning()
        {
            return WatchDogServerReactions.RequestForCheckConnection();
        }

        bool IWatchDogExtendedController.InitiateCoreAdminDelivery(TimeSpan yWaitBefore)
        {
            // binNew : CoreAdminBinNew
            // bin: CoreAdminServiceExeDirectory
            // binOld: {CoreAdminDirectory}\\bin.old
            string binNew = _directories.CoreAdminBinNew;
            string bin = _directories.CoreAdminServiceExeDirectory;
            // The backup folder is derived from CoreAdminDirectory, while the other two paths come
            // directly from the directories object.
            string binOld = Path.Combine(_directories.CoreAdminDirectory, @"bin.old");
            
            return WatchDogServerReactions.InitiateCoreAdminDelivery(yWaitBefore, binNew, bin, binOld);
        }

        void IWatchDogExtendedController.StopWatchDog()
        {
            // Breakdown handling is switched off before stopping, so the missing calls that follow
            // do not make the timers restart the service. Nothing in this method switches it back
            // on.
            ReallyHandleBreakDown = false;
            ResetCallAndCheckCounts();
            StopWatchDogService();
        }

        void IWatchDogExtendedController.ReStartWatchDog()
        {
            // Switched off only for the duration of the restart, because RestartWatchDogService
            // sets it back to true once the service has been reinstalled and started.
            ReallyHandleBreakDown = false;
            RestartWatchDogService();
        }
        #endregion


    }
}
