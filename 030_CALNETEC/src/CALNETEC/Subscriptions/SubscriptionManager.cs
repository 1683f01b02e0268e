using System;
using System.Threading;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Lifetime;

using System.Linq;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.Net;

using CALNETEC.Subscriptions.UDPDelivery;

namespace CALNETEC.Subscriptions
    {
    /// <summary>
    /// Die zentrale CALNETEC-Komponente des fuer das Subscription-Event-Konzept
    /// beteiligten Managerservers, die als .NET-Remoting Komponent bereitgestellt wird.
    /// Es gibt pro Server in der Regel nur eine Instanz dieser Klasse, die den Echtbetrieb
    /// aushalten muss.
    /// </summary>
    public sealed class SubscriptionManager : MarshalByRefObject, IRemoteManager
        {
        /// <summary>
        /// Die untere Portnummer eines Bereiches von möglichen UDP-Ports.
        /// </summary>
        public const int DEFAULT_UDP_MIN_PORT_NUMBER = 5301;

        /// <summary>
        /// Die obere Portnummer eines Bereiches von möglichen UDP-Ports.
        /// </summary>
        public const int DEFAULT_UDP_MAX_PORT_NUMBER = 5399;

		/// <summary>
		/// Dies ist der maximal überlebbare ErrorCount, nachdem die Subscription aus dem Dienst
		/// genommen wird.
		/// </summary>
		public const int MaxErrorCount = 3;

		/// <summary>
		/// Timeout for Reconnect attempts after an error or timeout has occurred.
		/// </summary>
		public const int ReconnectTimeOutSeconds = 15;

		/// <summary>
		/// Toleranz-Minuten für den Umgang mit wackeligen Client-Verbindungen, d.h. für die Zuverlässigkeit der KeepAlive-Meldungen.
        /// Bei einem Wert von x Minuten wird bei Subscription-Ereignissen für zunächst unerreichbare Session min. x Minuten gewartet,
        /// bevor sie als völlig unerreichbar eingestuft werden. In diesem Fall werden somit alle Subscriptions der Session entfernt.
        /// Der Effekt ist, dass nur in diesem Zeitraum die Normal-Clients den Dienst um explizites Subscription-Anmelden ersuchen
        /// müssen.
		/// </summary>
        public const double ToleranceAliveSessionLastKeepAliveMinutes = 5.0;

        /// <summary>
        /// Zero or negative means not set; the getter then derives the count from the processor
        /// count.
        /// </summary>
        int _maximumWorkerThreads;
        bool _useUDPDelivery;

        #region privates

        /// <summary>
        /// Applied only to a timer that already exists, and also read when StartActiveComponents
        /// creates the timer.
        /// </summary>
        private int _subscriptionGCIntervalSeconds = 50;
        private int _subscriptionActivationJobMaximumAgeMinutes = 10;
        private ThreadedTimerEx _timerGarbageCollector;
        private SubscriptionHolderCollection _subscriptionHolderCollection;
        private SubscriptionActivator _subsisActivator;
        private ISubscriptionManagerEnvironment _environment;

        /// <summary>
        /// Created with the default range 5301 to 5399; the port properties below change this
        /// instance in place.
        /// </summary>
        private SubscriptionsUDPServer _udpServer = new SubscriptionsUDPServer(DEFAULT_UDP_MIN_PORT_NUMBER, DEFAULT_UDP_MAX_PORT_NUMBER);

        #endregion

        #region fehlerbehaftete Session-ids für Recovery
        /// <summary>
        /// Used as a set: only the keys matter and values are always null, so adding an id twice
        /// keeps one entry. The garbage collection pass drains it.
        /// </summary>
        Hashtable _htFaultySessionIDs = new Hashtable();
        #endregion

        /// <summary>
        /// Initialisiert den Manager, muss gefolgt von StartUp(...) aufgerufen werden.
        /// </summary>
        /// <param name="yEnvironment">
        /// The subscription manager envioronment
        /// </param>
		public SubscriptionManager(ISubscriptionManagerEnvironment yEnvironment)
			{
			// Mach mich zum Globalen Manager-Objekt
			TheManager = this;

            _environment = yEnvironment;

			// Initialisiere den HolderCollection
			this._subscriptionHolderCollection = new SubscriptionHolderCollection(this);

            }

		/// <summary>
		/// Gibt den Activator zurueck.
		/// </summary>
		public SubscriptionActivator Activator
            {
            get
                {
                if (_subsisActivator == null)
                    {
                    // Created on first access with the thread limit that applies at that moment.
                    // Later changes to MaximumWorkerThreads are pushed into the existing instance.
                    _subsisActivator = new SubscriptionActivator(this.MaximumWorkerThreads);
                    }
                return _subsisActivator;
                }
            }

		/// <summary>
		/// Legt bzw. gibt das SubscriptionEvent-Garbage-Collection-Intervall in Sekunden zurueck.
		/// </summary>
		public int GCIntervalSeconds
			{
			get
				{
                return _subscriptionGCIntervalSeconds;
                }
            set
                {
                _subscriptionGCIntervalSeconds = value;
                if (this._timerGarbageCollector != null)
                    this._timerGarbageCollector.Interval = value * 1000;
                SubsDebugLogP.WriteLine(_logChannel, "Das GC-Interval wurde auf {0} Sekunden eingestellt.", value);
                }
			}

        /// <summary>
        /// Determines the number of threads availble in the Activator queue.
        /// </summary>
        /// <remarks>
		/// Das vom .Net-Framework vorgegebene Limit haengt von der Anzahl der verfuegbaren
		/// Prozessoren ab und ist normalerweise um den Faktor 10 zu niedrig eingestellt.
        /// </remarks>
        public int MaximumWorkerThreads
            {
            get
                {
                // The fallback is not stored, so each read recomputes it.
                if (_maximumWorkerThreads <= 0)
                    return CalcMaximumThreadCount();
                return _maximumWorkerThreads;
                }

            set
                {
                _maximumWorkerThreads = value;
                if (_subsisActivator != null)
                    _subsisActivator.MaximumWorkerThreads = this.MaximumWorkerThreads;
                }
            }

        private int CalcMaximumThreadCount()
            {

            // For example, 4 enabled processors give a limit of 40 worker threads.
            return ArchitectureHelper.ApplicationEnabledProcessorCount * 10;
            }

        /// <summary>
        /// Gibt oder setzt das Alter eines Subscription-Aktivierungsjobs.
        /// Muss mindestens 1 sein!
        /// </summary>
        public int SubscriptionActivationJobMaximumAgeMinutes
            {
            get
                {
                // Values below 1 read as 1, so jobs always expire at least one minute after
                // activation.
                if (_subscriptionActivationJobMaximumAgeMinutes < 1)
                    return 1;
                else
                    return _subscriptionActivationJobMaximumAgeMinutes;
                }
            set
                {
                _subscriptionActivationJobMaximumAgeMinutes = value;
                }
            }

        #region Debug-Flags
        /// <summary>
        /// Determines whether tracing of subscription activations (Channel I) occurs.
        /// </summary>
        public bool DebugLogIEnabled
            {
            get { return SubsDebugLogI.DoLogging; }
            set
                {
                SubsDebugLogI.DoLogging = value;
                }
            }

        /// <summary>
        /// Determines whether tracing of application control (Channel P) occurs.
        /// </summary>
        public bool DebugLogPEnabled
            {
            get { return SubsDebugLogP.DoLogging; }
            set
                {
                SubsDebugLogP.DoLogging = value;
                }

            }

        /// <summary>
        /// Determines whether tracing of "warnings" (Channel W) occurs.
        /// </summary>
        public bool DebugLogWEnabled
            {
            get { return SubsDebugLogW.DoLogging; }
            set
                {
                SubsDebugLogW.DoLogging = value;
                }

            }

        /// <summary>
        /// Determines whether tracing of "errors" (Channel E) occurs.
        /// </summary>
        public bool DebugLogEEnabled
            {
            get { return SubsDebugLogE.DoLogging; }
            set
                {
                SubsDebugLogE.DoLogging = value;
                }

            }

        /// <summary>
        /// Determines whether it's possible for clients to connect using a UDP delivery channel.
        /// </summary>
        public bool UseUDPDelivery
            {
            get { return this._useUDPDelivery; }
            set
                {
                this._useUDPDelivery = value;
                }

            }

        /// <summary>
        /// Gibt oder setzt die untere Portnummer des UDP-Portbereichs.
        /// </summary>
        public int UDPDeliveryMinPortNummer
            {
            get
                {
                return this._udpServer.MinPortNummer;
                }
            set
                {
                this._udpServer.MinPortNummer = value;
                }
            }

        /// <summary>
        /// Gibt oder setzt die obere Portnummer des UDP-Portbereichs.
        /// </summary>
        public int UDPDeliveryMaxPortNummer
            {
            get
                {
                return this._udpServer.MaxPortNummer;
                }
            set
                {
                this._udpServer.MaxPortNummer = value;
                }
            }


        #endregion

        /// <summary>
        /// Gets the environment of the subscription manager (server instance).
        /// </summary>
        public ISubscriptionManagerEnvironment Environment
            {
            get { return this._environment; }
            }
        /// <summary>
        /// Startet den Renewal des internen SubsisActivator.
        /// </summary>
        public void StartActivatorRenewal(CALNETEC.Common.Exceptions.ExceptionListener yListener)
			{
            // Errors from starting the thread are collected and logged, not thrown to the caller.
            ExceptionListener el = yListener.NewSubListener("StartActivatorRenewal");
            try
                {
                EngineThread t = new EngineThread(new ThreadStart(this.PerformActivatorRenewal));
                t.Name = "PerformActivatorRenewal";
                t.IsBackground = true;
                t.Start();
                }
            catch (System.Exception ex)
                {
                el.AddExceptionInfo(new ExceptionInfo(ex));
                }
            if (el.HasCatchedExceptions)
                {
                SubsDebugLogE.WriteLine(_logChannelActivatorRenewal, "Fehler:\r\n{0}", el);
                }
            }

        private void PerformActivatorRenewal()
            {
            // The renewal runs on a new thread, so known call context slots are cleared first to
            // avoid carrying data from the starting caller.
            Common.CallContextHelper.FreeAllKnownDataSlots();
            SubsDebugLogP.WriteLine(_logChannelActivatorRenewal, "Führe ActivatorRenewal durch!!!");
            try
                {
                // The replacement is published before the old activator is closed, so callers that
                // read the field afterwards get the new one. Nothing is renewed while no activator
                // exists yet.
                SubscriptionActivator curActivator = _subsisActivator;
                if (curActivator != null)
                    {
                    this._subsisActivator = new SubscriptionActivator(this.MaximumWorkerThreads);
                    curActivator.Close();
                    }
                }
            catch (System.Exception ex)
                {
                SubsDebugLogE.WriteLine(_logChannelActivatorRenewal, "Fehler bei PerformActivatorRenewal:\r\n{0}", new ExceptionInfo(ex));
                }
            }

        /// <summary>
        /// Returns true to indicate that this connection is alive. Dummy procedure!
        /// </summary>
        /// <returns>always returns true</returns>
        public bool CheckConnection()
            {
            return true;
            }

        #region Vom "Client" aufgerufene Nutzprozeduren:

        /// <summary>
        /// Feuert alle auf einen bestimmten Parameternamen (yName) registrierten Subscriptions.
        /// </summary>
        /// <param name="activationArgs">
        /// Parameter der Subscriptions (Fach-Parameternamen MUESSEN neben den Parametern WorkStationID und SessionID
        /// bei Methode Subscribe angegeben worden sein).
        /// </param>
        public void ActivateSubscription(SubscriptionActivationArgs activationArgs)
            {
            // The parameter text is built only for the two log lines below.
            string sParams = String.Empty;
            foreach (DictionaryEntry de in activationArgs.GetParameters())
                {
                if (sParams != String.Empty)
                    sParams += "\r\n";
                sParams += String.Format("{0}={1}", de.Key, de.Value);

                }

            // Each activation gets an expiry. For example, at 10:00 with a maximum age of 10
            // minutes, the job expires at 10:10.
            SubscriptionActivationInfoSet activationInfoCopy = new SubscriptionActivationInfoSet(activationArgs.GetParameters(), System.DateTime.Now.AddMinutes(this.SubscriptionActivationJobMaximumAgeMinutes));

            // Anlegen des Aktivierungsjobs
            SubsDebugLogI.WriteLine(_logChannel, "Das Feuern der Subscription {0} mit Parameter {1} wird nun durchgeführt...", activationArgs.Name, sParams);
            this._subscriptionHolderCollection.ActivateSubscription(activationArgs.Name, activationInfoCopy);
            SubsDebugLogI.WriteLine(_logChannel, "Die Subscription {0} mit Parameter {1} wurde nun gefeuert.", activationArgs.Name, sParams);
            }

        /// <summary>
        /// Eine (neue) Subscription registrieren.
        /// </summary>
        /// <param name="ySubscription">Der Subscription-Objektgraph</param>
        public void RegisterSubscription(Subscription ySubscription)
            {
            if (ySubscription == null)
                return;

            try
                {
                // Stays true when there is no session id or when the check throws, because
                // exceptions in the check are swallowed. In those cases the subscription is
                // registered anyway.
                bool blSessionIsActive = true;
                SubsDebugLogI.WriteLine(_logChannel, String.Format("SubscriptionManager: Registriere Subscription mit Namen {0} für {1} ...", ySubscription.Name, ySubscription.WorkstationId));
                string objectUrl = "";
                try
                    {
                    // The first remoting URL of the subscription identifies where it came from. If
                    // there is none, an empty string is stored.
                    string[] tmpUrls = CALNETEC.Common.Net.RemotingUtilities.GetRemoteObjectURLs(ySubscription);
                    if (tmpUrls.Length > 0)
                        objectUrl = tmpUrls[0];

                    //Wenn eine SessionID von der Subscription an den Aufrufer mitgeliefert wurde,
                    //dann prüfe ob die Session noch "aktiv" ist:
                    if (ySubscription.SessionId != Guid.Empty)
                        {
                        blSessionIsActive = _environment.GetClientSessionIsActive(ySubscription.SessionId);
                        //War die Session als nicht aktiv eingestuft worden, dann muss noch nicht aufgegeben werden.
                        //In diesem Fall wird versucht erneut zu überprüfen ob die Session wirklich nicht aktiv ist.
                        //Der SubsMan-Requirer soll sich daraufhin erneut anmelden und dann sollten wieder valide Daten heran
                        //gekommen sein und die Session als aktiv gelten.
                        if (blSessionIsActive == false)
                            {
                            // One attempt to revive the session is made before the registration is
                            // refused.
                            if (_environment.TryRespawnClientSession(ySubscription.SessionId) == true)
                                {
                                blSessionIsActive = true;
                                }
                            }
                        }

                    }
                catch
                    {
                    }

                if (blSessionIsActive == true)
                    {
                    _subscriptionHolderCollection.Add(ySubscription, objectUrl);
                    SubsDebugLogI.WriteLine(_logChannel, String.Format("SubscriptionManager: Subscription mit Namen {0} für {1} registriert (von Url {2}).", ySubscription.Name, ySubscription.WorkstationId, objectUrl));
                    }
                else
                    {
                    SubsDebugLogW.WriteLine(_logChannel, String.Format("SubscriptionManager: Subscription mit Namen {0} für {1} konnte nicht registriert werden, da Session {2} nicht als aktiv gilt!", ySubscription.Name, ySubscription.WorkstationId, ySubscription.SessionId));
                    }

                }
            catch (Exception ex)
                {
                SubsDebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(ex));
                }
            }

        /// <summary>
        /// Prüft, ob die Subscription aktiv ist - oder auf ungültig gestellt werden muss.
        /// </summary>
        public void CheckSubscription(Subscription ySubscription)
            {
            SubsDebugLogI.WriteLine(_logChannel, String.Format("SubscriptionManager: Prüfe Subscription mit Namen {0} für {1} ...", ySubscription.Name, ySubscription.WorkstationId));
            string objectUrl = "";
            try
                {
                string[] tmpUrls = CALNETEC.Common.Net.RemotingUtilities.GetRemoteObjectURLs(ySubscription);
                if (tmpUrls.Length > 0)
                    objectUrl = tmpUrls[0];
                }
            catch
                {
                }
            // URL lookup failures are ignored, so the check still runs, with an empty URL.
            _subscriptionHolderCollection.CheckSubscription(ySubscription, objectUrl);
            SubsDebugLogI.WriteLine(_logChannel, String.Format("SubscriptionManager: Subscription mit Namen {0} für {1} geprüft (Von Url {2}).", ySubscription.Name, ySubscription.WorkstationId, objectUrl));
            }

        /// <summary>
        /// Eine Subscription vom Manager lösen.
        /// </summary>
        /// <param name="ySubscriptionId">
        /// Die eindeutige Guid einer im SubscriptionManager registrierten Subscription.
        /// </param>
        public void ReleaseSubscription(Guid ySubscriptionId)
            {
            SubsDebugLogI.WriteLine(_logChannel, "SubscriptionManager: Entferne Subscription {0}...", ySubscriptionId);
            this._subscriptionHolderCollection.RemoveSubscriptionWithID(ySubscriptionId);
            SubsDebugLogI.WriteLine(_logChannel, "SubscriptionManager: Subscription {0} entfernt.", ySubscriptionId);

            SubsDebugLogI.WriteLine(_logChannel, "SubscriptionManager: Entferne Jobs für Subscription {0}...", ySubscriptionId);
            long removedActivations = 0;
            // If no activator was ever created there are no queued jobs, and the count stays 0.
            if (_subsisActivator != null)
                removedActivations = _subsisActivator.RemoveJobsForSubscription(ySubscriptionId);
            SubsDebugLogI.WriteLine(_logChannel, "SubscriptionManager: {0} Jobs für Subscription {1} entfernt.", removedActivations, ySubscriptionId);
            }

        /// <summary>
        /// Entfernt alle Subscriptions, die zu der angegebenen Session gehören.
        /// </summary>
        /// <param name="ySessionID">Gültige, nicht-leere Session-Id einer anderen Instanz</param>
        /// <returns>Die Anzahl der entfernten Subscriptions</returns>
        public int ReleaseSubscriptionsForSession(Guid ySessionID)
            {
            SubsDebugLogI.WriteLine(_logChannel, "SubscriptionManager: Entferne alle Subscriptions für Session {0}...", ySessionID);
            int nr = _subscriptionHolderCollection.RemoveAllWithSessionID(ySessionID);
            int removedActivations = 0;
            if (_subsisActivator != null)
                removedActivations = _subsisActivator.RemoveJobsForSession(ySessionID);
            // The return value below adds removed subscriptions and activator jobs, but not the
            // UDP activations counted here.
            long removedUDPActivations = this._udpServer?.RemoveJobsForSession(ySessionID) ?? 0;
            SubsDebugLogI.WriteLine(_logChannel, "SubscriptionManager: Alle Subscriptions (und {0} ActivatorJobs, {1} UDP-Activations) für Session {2} entfernt.", removedActivations, removedUDPActivations, ySessionID);
            return nr + removedActivations;
            }
        #endregion Vom Kunden aufgerufene Prozeduren:

        #region Handling von fehlerbehafteten Sessions
        internal void AddFaultySessionID(Guid ySessionId)
            {
            lock (_htFaultySessionIDs.SyncRoot)
                {
                // Re-adding an id only overwrites the entry. The session is judged on the next
                // garbage collection pass.
                _htFaultySessionIDs[ySessionId] = null;
                }
            }
        #endregion

        #region Lifecycle stuff
        public void StartActiveComponents()
            {
            if (this._timerGarbageCollector == null)
                {
                _timerGarbageCollector = new ThreadedTimerEx("SubscriptionGC", this.GCIntervalSeconds * 1000);
                // The timer is one-shot. OnTimerGarbageCollection restarts it at the end, so
                // passes never overlap.
                _timerGarbageCollector.AutoReset = false;
                _timerGarbageCollector.TimerElapsed += new ThreadedTimerElapsedEventHandler(OnTimerGarbageCollection);
                }

            _timerGarbageCollector.Enabled = true;

            _udpServer.StartActiveComponents();
            }

        public void Close()
            {
            if (_timerGarbageCollector != null)
                {
                _timerGarbageCollector.Enabled = false;
                try
                    {
                    _timerGarbageCollector.Dispose();
                    }
                catch
                    {
                    }
                _timerGarbageCollector = null;
                }

            if (_subsisActivator != null)
                _subsisActivator.Close();

            // After Close the UDP server is disposed, while the field still refers to it.
            _udpServer.Dispose();
            }

        #endregion

        #region Remoting Ueberladungen
        /// <summary>
		/// Basis-Remoting-Ueberladung.
		/// </summary>
        public override object InitializeLifetimeService()
			{
            ILease lease = (ILease)base.InitializeLifetimeService();
            if (lease.CurrentState == LeaseState.Initial)
            {	lease.InitialLeaseTime = TimeSpan.FromDays(9999.0);
			}
            return lease;
			}

        #endregion Remoting Ueberladungen
        /// <summary>
        /// Gets informations about subscriptions concerning their current state.
        /// </summary>
        /// <returns>Array of <see cref="SubscriptionDebugInfoHolder"/></returns>
        /// <remarks>
        /// No secure access to any information, use only for debugging purposes.
        /// </remarks>
        public SubscriptionDebugInfoHolder[] GetCurrentSubscriptionStates()
            {
            ArrayList al = new ArrayList();
            try
                {
                foreach (SubscriptionHolder holder in _subscriptionHolderCollection)
                    {
                    SubscriptionDebugInfoHolder deb = SubscriptionDebugInfoHolder.FromSubscriptionHolder(holder);
                    al.Add(deb);
                    }
                // Sorting relies on SubscriptionDebugInfoHolder being comparable. If it is not,
                // the exception is logged and an unsorted list is returned.
                al.Sort();
                }
            catch (Exception ex)
                {
                SubsDebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(ex));
                }
            return (SubscriptionDebugInfoHolder[])al.ToArray(typeof(SubscriptionDebugInfoHolder));
            }

        /// <summary>
        /// Gets the statistics of the subscription activator.
        /// </summary>
        public SubscriptionActivator.SubscriptionActivatorStatistics GetActivatorStatistics()
            {
            if (_subsisActivator != null)
                return _subsisActivator.GetStatistics();
            else
                return new SubscriptionActivator.SubscriptionActivatorStatistics();
            }

        private void OnTimerGarbageCollection(object sender, ThreadedTimerElapsedEventArgs e)
            {
            ThreadPoolHelper.DebugLogThreadPoolState(_logChannelGC);
            SubsDebugLogP.WriteLine(_logChannelGC, String.Format("SubscriptionManager: IsAliveTimer abgelaufen {0}, prüfe nun UnusedSubcriptions...", DateTime.Now));

            try
                {
                // The activator may still be null here; it is passed as it is.
                _subscriptionHolderCollection.ClearUnusedSubscriptions(this._subsisActivator);
                }
            catch (Exception ex)
                {
                SubsDebugLogE.WriteLine(_logChannelGC, "Fehler beim Prüfen auf nicht-aktive Subscriptions:\r\n{0}", new ExceptionInfo(ex));
                }

            #region recoveriung of faulty SessionIDs

            var faultySessionIDs = default(Guid[]);
            lock (_htFaultySessionIDs.SyncRoot)
                {
                // The ids are copied and cleared under the lock, so sessions reported while the
                // check below runs are kept for the next pass.
                faultySessionIDs = this._htFaultySessionIDs.Keys.OfType<Guid>().ToArray();
                this._htFaultySessionIDs.Clear();
                }

            if (faultySessionIDs.Length > 0)
                {
                try
                    {
                    SubsDebugLogE.WriteLine(_logChannelGC, $"{faultySessionIDs.Length} SessionIDs wurden als fehlerhaft eingestuft, prüfe nun Aktiv-Status!");

                    foreach (var sessionID in faultySessionIDs)
                        {
                        var lastSessionKeepAlive = _environment.GetClientSessionLastKeepAlive(sessionID);

                        SubsDebugLogE.WriteLine(_logChannelGC, $"Fehlerbehaftete Session {sessionID}: letzter KeepAlive {lastSessionKeepAlive:dd.MM.yyyy HH:mm:ss}.");

                        // For example, with a last keep-alive at 10:00 the session is released
                        // only after 10:05. A recent keep-alive keeps its subscriptions, and the
                        // id is not queued again.
                        if (lastSessionKeepAlive.AddMinutes(ToleranceAliveSessionLastKeepAliveMinutes) < DateTime.Now)
                            {
                            //wenn der KeepAlive nun insgesamt mehrere Minuten zurückliegt, dann wird die Subscription wirklich als deaktiviert eingestuft
                            var deletedObjects = ReleaseSubscriptionsForSession(sessionID);
                            SubsDebugLogE.WriteLine(_logChannelGC, $"Fehlerbehaftete Session {sessionID}: Wird als deaktiviert eingestuft, {deletedObjects} Subscriptions & anstehende Jobs entfernt.");
                            }
                        else
                            {
                            SubsDebugLogE.WriteLine(_logChannelGC, $"Fehlerbehaftete Session {sessionID}: Wird weiterhin als aktiv eingestuft.");
                            }

                        }
                    }
                catch (Exception ex)
                    {
                    SubsDebugLogE.WriteLine(_logChannelGC, "Fehler beim Prüfen fehlerbehafteter SessionIDs:\r\n{0}", new ExceptionInfo(ex));
                    }
                }
            #endregion

            // Restarting the timer last keeps a slow pass from overlapping the next one. The catch
            // blocks above mean errors do not stop the cycle.
            _timerGarbageCollector.Start();
            }

        /// <summary>
        /// Set by the most recent constructor call, so a second instance replaces the first one
        /// globally.
        /// </summary>
        internal static SubscriptionManager TheManager = null;

        internal static LogChannel _logChannel = LogChannel.GetLogChannel("SubscriptionManager");
        internal static LogChannel _logChannelGC = LogChannel.GetLogChannel("SubscriptionManagerGC");
        internal static LogChannel _logChannelSuperVisor = LogChannel.GetLogChannel("SubscriptionManagerSuperVisor");
        internal static LogChannel _logChannelActivatorRenewal = LogChannel.GetLogChannel("SubscriptionManagerActivatorRenewal");
        internal static LogChannel _logChannelStats = LogChannel.GetLogChannel("SubscriptionManagerStatistics");

        /// <summary>
        /// Sendet eine Subscription per UDP, sofern es diesen Kanal gibt.
        /// Wenn nicht, dann wird die Methode false zurückgeben.
        /// </summary>
        /// <param name="ySessionID">Die Session-Kennung welcher die Subscription anzugehören hat.</param>
        /// <param name="yArgs">
        /// Das Subscription-Ereignis-Arg.
        /// </param>
        /// <param name="yUDPUrl">
        /// Die Url für den Kanal.
        /// </param>
        internal bool SendSubscriptionPerUDP(Guid ySessionID, SubscriptionActivationArgs yArgs, string yUDPUrl)
            {
            // Returns false when no UDP channel is available, so the caller can fall back to
            // another delivery path.
            return this._udpServer.SendActivationArgs(ySessionID, yArgs, yUDPUrl, null);
            }
        }
    }
