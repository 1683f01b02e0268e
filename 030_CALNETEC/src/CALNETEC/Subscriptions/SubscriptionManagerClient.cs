/*
 * Runs the client side of a remoting-based subscription system. It connects to a subscription
 * manager through a provider, creates Subscription objects, publishes each one through .NET
 * Remoting, registers it with the manager and keeps it in a locked list. Activations arrive either
 * from a Subscription's Activated event or as UDP packets decoded by the UDP client, and both
 * paths go through InternalActivateSubscription, which notifies the legacy recipient and then the
 * SubscriptionActivated event. A one-shot timer, started after a successful registration,
 * periodically asks the manager to check each subscription and then re-arms itself with a random
 * interval. As lease sponsor it renews only leases of listed subscriptions, and Close releases
 * everything and disposes the timer, events and UDP client.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using CALNETEC.Common;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Subscriptions.UDPDelivery;
using Exceptions = CALNETEC.Common.Exceptions;

namespace CALNETEC.Subscriptions
{
    /// <summary>
    /// Subscriptions werden clientseitig verwaltet.
    /// </summary>
    public sealed class SubscriptionManagerClient : MarshalByRefObject, ISponsor
    {
        #region members

        /// <summary>
        /// Shared by all instances, because it is static, so every client writes to the same named
        /// log channel.
        /// </summary>
        private static LogChannel _logChannel = LogChannel.GetLogChannel("SubscriptionManagerClient");

        /// <summary>Speichert den aktuellen Verbindungsstatus</summary>
        private bool _isConnected;

        // Sponsor für die Leases der erzeugten Subscriptions
        private ClientSponsor _clientSponsor = new ClientSponsor(TimeSpan.FromMinutes(5));

        /// <summary>
        /// Holds the Subscription objects this client created. Every change to it, and every walk
        /// over it, happens under a lock on SyncRoot, because the timer thread, remoting callbacks
        /// and public callers can all touch it at the same time.
        /// </summary>
        private ArrayList _alSubscriptions = new ArrayList();

        /// <summary>
        /// Set by Connect, and reset to null when Connect fails or gets null. All later calls reach
        /// the manager through its SubscriptionManager property.
        /// </summary>
        private ISubscriptionManagerProvider _subscriptionManagerProvider;

        /// <summary>
        /// Speichert einen Verweis auf einen Recipient, wenn das EventModell verwendet
        /// wird, ist das hier nicht notwendig.
        /// </summary>
        private SubscriptionEventRecipient _sRecipient;

        /// <summary>
        /// Starts with a 60000 ms interval, so the first check runs about a minute after the first
        /// successful AddNewSubscription. Later intervals are chosen at random in the elapsed
        /// handler.
        /// </summary>
        private ThreadedTimerEx _checkSubscriptionsTimer = new ThreadedTimerEx("CheckSubscriptions", 60000);
        /// <summary>
        /// Supplies the random interval that re-arms the check timer after each run.
        /// </summary>
        private Random _randCheckTimerInterval = new Random();

        /// <summary>
        /// Created in the public constructor. AddNewSubscription reads its local endpoints to
        /// choose the UDP port that is announced to the manager.
        /// </summary>
        private UDPDelivery.SubscriptionUDPClient _udpClient;
        /// <summary>
        /// Controls whether new subscriptions are flagged for UDP delivery and whether the UDP
        /// client's active component is started at all.
        /// </summary>
        private bool _useUDPIfPossible;


        #endregion

        #region events

        // retrieve EventHandlerList object for event management
        private EventHandlerList _events = new EventHandlerList();


        // event key for the SubscriptionActivated event
        private Object _eventKeySubscriptionActivated = new Object();



        /// <summary>
        /// Dieses Event löst aus, wenn eine Subscription aktiviert wird.
        /// </summary>
        public event SubscriptionActivationEventHandler SubscriptionActivated
        {
            // Handlers are kept in the EventHandlerList under a private key object rather than in
            // a delegate field. OnSubscriptionActivated reads them back with the same key.
            add
            {
                _events.AddHandler(_eventKeySubscriptionActivated, value);
            }
            remove
            {
                _events.RemoveHandler(_eventKeySubscriptionActivated, value);
            }
        }

        #endregion

        /// <summary>
        /// Initialisiert ein neues Objekt.
        /// </summary>
        /// <param name="yRecipient"></param>
        [Obsolete("Bitte Konstruktor nur mit Angabe des ISubscriptionManagerProvider ohne EventReceipient und stattdessen Event-Modell verwenden!!!", true)]
        public SubscriptionManagerClient(SubscriptionEventRecipient yRecipient)
        {
            // The Obsolete attribute is marked as an error, so code that references this
            // constructor does not compile. This constructor only stores the legacy recipient.
            _sRecipient = yRecipient;
        }


        /// <summary>
        /// [veraltet] Stellt eine Verbindung der angegebenen Komponente zum angegebenen SubscriptionManager her. 
        /// </summary>
        /// <param name="yRecipient"></param>
        /// <param name="ySubscriptionManagerProvider"></param>
        /// <param name="ySubscriptionName"></param>
        /// <param name="yWorkstationId"></param>
        /// <param name="ySessionID"></param>
        [Obsolete("Bitte Konstruktor nur mit Angabe des ISubscriptionManagerProvider ohne EventReceipient und stattdessen Event-Modell verwenden!!!", true)]
        public SubscriptionManagerClient(SubscriptionEventRecipient yRecipient, ISubscriptionManagerProvider ySubscriptionManagerProvider, string ySubscriptionName, Guid yWorkstationId, Guid ySessionID)
        {
            _sRecipient = yRecipient;
            // The subscription is added only when Connect reports a live connection. A failed
            // connection leaves the object with no subscriptions.
            if (this.Connect(ySubscriptionManagerProvider))
            {
                this.AddNewSubscription(ySubscriptionName, yWorkstationId, ySessionID);
            }
        }

        /// <summary>
        /// Initialisiert ein neues Objekt.
        /// </summary>
        public SubscriptionManagerClient(ISubscriptionManagerProvider ySubscriptionManagerProvider,
            bool yUseUDPIfPossible, int yUdpMinPortNumber, int yUdpMaxPortNumber)
        {
            // The UDP client is always created, even when UDP is not wanted, because
            // AddNewSubscription enumerates its LocalEndPoints for every new subscription.
            _udpClient = new UDPDelivery.SubscriptionUDPClient(yUdpMinPortNumber, yUdpMaxPortNumber);
            _udpClient.ActivationsReceived += new SubscriptionUDPActivationsReceivedEventHandler(_udpClient_ActivationsReceived);


            // With AutoReset off, the timer fires once per Start. The elapsed handler starts it
            // again in its finally block, so a slow check run never overlaps the next one.
            _checkSubscriptionsTimer.AutoReset = false;
            _checkSubscriptionsTimer.TimerElapsed += new ThreadedTimerElapsedEventHandler(_checkSubscriptionsTimer_TimerElapsed);

            _useUDPIfPossible = yUseUDPIfPossible;

            // The result is ignored. A failed connection is only logged by Connect, while a null
            // provider makes Connect throw out of this constructor.
            this.Connect(ySubscriptionManagerProvider);
            if (yUseUDPIfPossible)
            {
                // Incoming UDP activations are only received once the active component runs.
                // Without it, activations come solely through the remoting path.
                _udpClient.StartActiveComponent();
            }
        }


        #region public functions

        /// <summary>
        /// Stellt eine Verbindung mit demangegebenen Subscription-Manager her.
        /// </summary>
        public bool Connect(ISubscriptionManagerProvider ySubscriptionManagerProvider)
        {
            bool bRet = false;
            // A null provider clears the connection state before throwing, so a client that was
            // connected before ends up disconnected.
            if (ySubscriptionManagerProvider != null)
            {
                _subscriptionManagerProvider = ySubscriptionManagerProvider;
                try
                {
                    // The connection state comes directly from the manager's CheckConnection
                    // answer. A remote exception counts as not connected, and the provider is
                    // dropped so it is not used afterwards.
                    _isConnected = _subscriptionManagerProvider.SubscriptionManager.CheckConnection();
                    bRet = _isConnected;
                }
                catch (Exception ex)
                {
                    SubsDebugLogE.WriteLine(_logChannel, "SubscriptionManagerClient: Fehler beim Verbinden zum SubscriptionManager:\r\n" + new Exceptions.ExceptionInfo(ex));
                    _isConnected = false;
                    _subscriptionManagerProvider = null;
                }
            }
            else
            {
                _isConnected = false;
                _subscriptionManagerProvider = null;
                throw new ArgumentNullException("yManager", "Der SubscriptionManager wurde nicht initialisiert!");
            }
            return bRet;

        }

        /// <summary>
        /// Trennt die Verbindung zum Subscription-Manager.
        /// </summary>
        public void Close()
        {
            // Releases every subscription at the manager first, then disposes the local resources.
            // Errors in either phase are logged rather than thrown, so Close always reaches the
            // end.
            SubsDebugLogP.WriteLine(_logChannel, "SubscriptionManagerClient: Schließe alle Subscriptions ({0} Stück)...", _alSubscriptions.Count);
            try
            {
                // The list stays locked for the whole release loop, so no subscription can be
                // added or renewed halfway through.
                lock (_alSubscriptions.SyncRoot)
                {
                    foreach (Subscription s in _alSubscriptions)
                    {
                        try
                        {
                            SubsDebugLogP.WriteLine(_logChannel, "Entferne Subscription {0}...", s);
                            // remove subscription from subscription manager:
                            _subscriptionManagerProvider.SubscriptionManager.ReleaseSubscription(s.Id);
                            SubsDebugLogP.WriteLine(_logChannel, "Subscription entfernt: {0}", s);
                        }
                        catch (Exception ex)
                        {
                            SubsDebugLogE.WriteLine(_logChannel, "SubscriptionManagerClient: Fehler bei ReleaseSubscription:\r\n" + new Exceptions.ExceptionInfo(ex));
                        }
                    }
                    // Cleared even when some releases failed, because a failure for one
                    // subscription only skips that subscription's release. After this, Renewal
                    // finds no leases and returns zero for all of them.
                    _alSubscriptions.Clear();
                }
            }
            catch (Exception ex)
            {
                SubsDebugLogE.WriteLine(_logChannel, "SubscriptionManagerClient: Fehler beim Schließen:\r\n" + new Exceptions.ExceptionInfo(ex));
            }
            // The event list is disposed and set to null, and the timer and UDP client are
            // disposed, which ends the periodic checks and UDP reception.
            if (_events != null)
            {
                _events.Dispose();
                _events = null;
            }
            if (_checkSubscriptionsTimer != null)
            {
                _checkSubscriptionsTimer.Dispose();
            }
            _checkSubscriptionsTimer = null;
            if (_udpClient != null)
            {
                // Removing a newly created delegate works because delegates compare equal when
                // both target and method match the one subscribed in the constructor.
                _udpClient.ActivationsReceived -= new SubscriptionUDPActivationsReceivedEventHandler(_udpClient_ActivationsReceived);
                IDisposable udpDisposable = _udpClient;
                if (udpDisposable != null)
                {
                    udpDisposable.Dispose();
                }
            }
            SubsDebugLogP.WriteLine(_logChannel, "SubscriptionManagerClient: Alle Subscriptions geschlossen.");
        }

        /// <summary>
        /// Sendet ein Signal an alle Clients, die an dem Ereignis interessiert sind.
        /// </summary>
        public void PerformSubscriptionEventBroadCast(string ySubscriptionName)
        {
            // Wraps the bare name in activation arguments and passes them to the overload below,
            // which forwards them to the manager.
            SubscriptionActivationArgs saArgs = new SubscriptionActivationArgs(ySubscriptionName);
            this.PerformSubscriptionEventBroadCast(saArgs);
        }


        /// <summary>
        /// Sendet ein Signal an alle Clients, die mit diesem SubscriptionManager verbunden sind.
        /// </summary>
        public void PerformSubscriptionEventBroadCast(SubscriptionActivationArgs yArgs)
        {
            try
            {
                // The manager distributes the activation. Any failure, including a missing
                // provider, is logged and swallowed, so callers get no signal that the broadcast
                // did not happen.
                _subscriptionManagerProvider.SubscriptionManager.ActivateSubscription(yArgs);
            }
            catch (Exception ex)
            {
                SubsDebugLogE.WriteLine(_logChannel, "Fehler bei PerformSubscriptionEventBroadCast:\r\n" + new Exceptions.ExceptionInfo(ex));
            }



        }

        /// <summary>
        /// Fügt eine neue aktive Subscription dem SubscriptionManager hinzu.
        /// </summary>
        /// <returns>wurde erfolgreich hinzugefügt?</returns>
        public bool AddNewSubscription(string ySubscriptionName, Guid yWorkstationId, Guid ySessionID)
        {
            // Returns true only when every step succeeded, including the remote registration. Any
            // exception is logged and gives false.
            bool bRet = false;
            try
            {
                SubsDebugLogP.WriteLine(_logChannel, "Registriere neue Subscription {0},WSID={1},SessionID={2} ....", ySubscriptionName, yWorkstationId, ySessionID);

                // The Subscription gets this client as a reference, which ties it to this object
                // as its lease sponsor.
                Subscription s = new Subscription(ySubscriptionName, yWorkstationId, ySessionID, this);

                // Nach erzeugung einer Subscriptions
                // UDP Auslieferung vorbereiten



                foreach (System.Net.IPEndPoint endpoint in _udpClient.LocalEndPoints)
                {
                    // Takes the first local endpoint with a real port. For example, endpoints
                    // bound to ports 0 and 47000 give UdpPortNumber 47000. The loop stops there.
                    if (endpoint.Port > 0)
                    {
                        // The port is recorded even when UDP delivery is off. Only UseUDPDelivery
                        // depends on _useUDPIfPossible.
                        s.UdpPortNumber = endpoint.Port;
                        if (_useUDPIfPossible)
                        {
                            s.UseUDPDelivery = true;
                        }
                        SubsDebugLogP.WriteLine(_logChannel, String.Format("UDP Port {0}, UseUDPDelivery={1}", endpoint.Port, s.UseUDPDelivery));
                        break;
                    }
                }

                // When UDP was requested but no endpoint had a port above zero, the subscription
                // still goes ahead with remoting delivery, and the problem is only logged.
                if (_useUDPIfPossible && !s.UseUDPDelivery)
                {
                    SubsDebugLogE.WriteLine(_logChannel, "Konnte UDP Auslieferung nicht aktivieren!");
                }
                // dem Remotingsystem mitteilen, dass es einen heißen Kandidaten gibt:
                RemotingServices.Marshal(s, s.UniqueURI, typeof(Subscription));

					
                // zuerst den SubscriptionManager informieren
                _subscriptionManagerProvider.SubscriptionManager.RegisterSubscription(s);


                // Wenn die Subscription aktiviert wird, erhalten wir eine Nachricht,
                // das müssen wir allerdings auch noch "behandeln"
                // tun wir auch:
                s.Activated += new SubscriptionRaisedDelegate(InternalActivateSubscription);

                // The subscription enters the local list only after marshaling, remote
                // registration and event hookup have succeeded. A failure before this point leaves
                // it out of checks, renewals and Close.
                lock (_alSubscriptions.SyncRoot)
                {
                    _alSubscriptions.Add(s);
                }
                
                bRet = true;
                SubsDebugLogP.WriteLine(_logChannel, "Neue Subscription {0},WSID={1} registriert.", ySubscriptionName, yWorkstationId);
            }
            catch (Exception ex)
            {
                SubsDebugLogE.WriteLine(_logChannel, "SubscriptionManagerClient: Fehler beim Hinzufügen einer Subscription: \r\n" + new Exceptions.ExceptionInfo(ex));
            }
            // The check timer is started only after a successful registration, so a client without
            // subscriptions never starts checking.
            if (bRet)
            {
                _checkSubscriptionsTimer.Start();
            }
            return bRet;

        }

        /// <summary>
        /// Entfernt die Subscription vom lokalen Subscription-Client und trennt sie vom Remotingsystem.
        /// </summary>
        /// <param name="ySubscriptionName"></param>
        public void RemoveSubscription(string ySubscriptionName)
        {
            // Works only on the local side. The subscription is disconnected from remoting and
            // unhooked, but the manager is not told here. Close does that through
            // ReleaseSubscription.
            lock (_alSubscriptions.SyncRoot)
            {
                // Iterates over a copy, so removing items from _alSubscriptions does not break the
                // enumeration. Every subscription whose name matches is removed, not just the
                // first.
                foreach (Subscription s in new ArrayList(_alSubscriptions))
                {
                    // The names are compared case-insensitively by upper-casing both sides, so
                    // "Orders" and "ORDERS" match.
                    if (s.Name.ToUpper() == ySubscriptionName.ToUpper())
                    {
                        SubsDebugLogP.WriteLine(_logChannel, "Entferne Subscription mit Namen {0}...", ySubscriptionName);
                        // remove from local client
                        _alSubscriptions.Remove(s);
                        try
                        {
                            // Errors from Disconnect are ignored on purpose, so the event handler
                            // below is still detached.
                            RemotingServices.Disconnect(s);
                        }
                        catch
                        { }
                        try
                        {
                            s.Activated -= new SubscriptionRaisedDelegate(InternalActivateSubscription);
                        }
                        catch (Exception ex)
                        {
                            SubsDebugLogE.WriteLine(_logChannel, "SubscriptionManagerClient: Fehler beim Entfernen der Subscription {0}: \r\n" +
                                new Exceptions.ExceptionInfo(ex), ySubscriptionName);
                        }
                        SubsDebugLogP.WriteLine(_logChannel, "Subscription mit Namen {0} entfernt.", ySubscriptionName);
                    }
                }
            }
        }

        #endregion

        #region private function



        /// <summary>
        /// Behandelt alle bei der Activierung einer Subscription auftauchenden
        /// Ereignisse.
        /// Rechnen mit einer weiteren Verarbeitung der Ereignisse
        /// </summary>
        private void InternalActivateSubscription(SubscriptionActivationArgs e)
        {

            try
            {
                // The legacy recipient is only set by the obsolete constructors. When it throws,
                // the error is logged and rethrown, so the event-model handlers below do not run
                // for that activation.
                if (_sRecipient != null)
                {
                    _sRecipient.OnSubscriptionActivated(this, e);
                }
            }
            catch (Exception ex)
            {
                SubsDebugLogE.WriteLine(_logChannel, "Fehler bei InternalActivateSubscription:\r\n{0}", new Exceptions.ExceptionInfo(ex));
                throw;
            }

            // auch aus dem Event-Modell auslösen:
            try
            {
                // Errors from event-model handlers are logged and swallowed. A failing subscriber
                // does not stop the caller, whether that is a Subscription's Activated event or
                // the UDP receive handler.
                SubscriptionActivatedEventArgs saArgs = new SubscriptionActivatedEventArgs(e);
                this.OnSubscriptionActivated(saArgs);
            }
            catch (Exception ex)
            {
                SubsDebugLogE.WriteLine(_logChannel, "InternalActivateSubscription, Event-Modell:\r\n{0}", new Exceptions.ExceptionInfo(ex));
            }


        }

        /// <summary>
        /// Prüft alle Subscriptions, fragt also den SubscriptionManager ab um welche es sich handelt
        /// und ob die Subscription ggf. ausgelöst werden soll.
        /// </summary>
        private void CheckAllSubscriptions()
        {
            // The list is copied under the lock so the slow remote CheckSubscription calls run
            // without holding it. AddNewSubscription, RemoveSubscription and Renewal are not
            // blocked during a check run.
            ArrayList alToCheck = null;

            lock (_alSubscriptions.SyncRoot)
            {
                alToCheck = new ArrayList(_alSubscriptions);
            }

            SubsDebugLogP.WriteLine(_logChannel, "Soll nun {0} Subscriptions prüfen...", _alSubscriptions.Count);
            DateTime startTime = DateTime.Now;
            // Each subscription is checked on its own, so an exception for one is logged and the
            // rest are still checked.
            foreach (Subscription s in alToCheck)
            {
                try
                {
                    _subscriptionManagerProvider.SubscriptionManager.CheckSubscription(s);
                }
                catch (Exception ex)
                {
                    SubsDebugLogP.WriteLine(_logChannel,
                        "Fehler beim Prüfen einer Subscription:\r\n{0}",
                        new Exceptions.ExceptionInfo(ex));
                }
            }
            SubsDebugLogP.WriteLine(_logChannel, "{0} Subscriptions in {1}s geprüft.",
                _alSubscriptions.Count,
                DateTime.Now.Subtract(startTime).TotalSeconds);

        }


        #endregion

        #region events


        /// <summary>Löst das SubscriptionActivatedEvent aus.</summary>
        /// <param name="yArgs"></param>
        private void OnSubscriptionActivated(SubscriptionActivatedEventArgs yArgs)
        {
            // Looks up the combined delegate stored under the event key. The result is null when
            // no handler is attached, and then nothing is raised.
            SubscriptionActivationEventHandler saHandler = _events[_eventKeySubscriptionActivated] as SubscriptionActivationEventHandler;
            if (saHandler != null)
            {
                saHandler(this, yArgs);
            }
        }

        #endregion events


        #region ISponsor implementation

        /// <summary>
        /// Called by the remoting lease manager when a lease it sponsors is about to expire. A
        /// lease is extended only if it belongs to a subscription still in the list.
        /// </summary>
        TimeSpan ISponsor.Renewal(ILease yLease)
        {
            bool foundLease = false;
            try
            {
                lock (_alSubscriptions.SyncRoot)
                {
                    foreach (Object o in _alSubscriptions)
                    {
                        // Leases are matched by reference, so a lease object that equals a listed
                        // one in value but is a different instance does not count as found.
                        if (((Subscription)o).Lease == yLease)
                        {
                            foundLease = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SubsDebugLogE.WriteLine(_logChannel, "SubscriptionManagerClient: Fehler bei ISponsor.Renewal:\r\n" + new Exceptions.ExceptionInfo(ex));
            }
            // Zero is returned for unknown leases and when the lookup fails. That means no
            // renewal, so leases of removed or closed subscriptions can run out.
            TimeSpan timeRet = TimeSpan.Zero;
            if (foundLease)
            {
                // Hands the renewal to the ClientSponsor, which was created with five minutes, so
                // a found lease is extended by that period.
                timeRet = _clientSponsor.Renewal(yLease);
            }
            SubsDebugLogP.WriteLine(_logChannel, "ISPONSOR: Es wurde ein Lease um " + timeRet.TotalSeconds.ToString() + " verlängert.");
            return timeRet;
        }
        #endregion



        #region UPD Auslieferung

        /// <summary>
        /// Raised by the UDP client for received packets. One event can carry several activations,
        /// and each one is converted and handled in turn.
        /// </summary>
        void _udpClient_ActivationsReceived(object sender, SubscriptionUDPActivationsReceivedEventArgs yUDPActivationArgs)
        {
            foreach (SubscriptionUDPActivationData d in yUDPActivationArgs.Activations)
            {
                // Activations that cannot be turned into arguments (null) are skipped without
                // logging. Valid ones take the same path as remoting activations.
                SubscriptionActivationArgs sa = d.CreateArgsFromData(_formy, null);
                if (sa != null)
                {
                    InternalActivateSubscription(sa);
                }
            }
        }


        /// <summary>
        /// The BinaryFormatter is shared across all UDP activations of this client. Field
        /// initializers run before the constructor body, so it already exists when the UDP handler
        /// is hooked up.
        /// </summary>
        private BinaryFormatter _formy = new BinaryFormatter();






        /// <summary>Wird ausgelöst, wenn das Timer-Interval erreicht wurde.</summary>
        /// <param name="ySender"></param>
        /// <param name="yArgs"></param>
        private void _checkSubscriptionsTimer_TimerElapsed(object ySender, ThreadedTimerElapsedEventArgs yArgs)
        {
            // The finally block re-arms the timer even when CheckAllSubscriptions throws, so
            // periodic checking does not stop after one failed run.
            try
            {
                CheckAllSubscriptions();
            }
            finally
            {
                // Random.Next excludes the upper bound, so the next check follows in 50000 to
                // 119999 ms. This spreads out the check times of many clients.
                int interval = _randCheckTimerInterval.Next(50000, 120000);// 50 Sekunden bis 2 Minuten
                _checkSubscriptionsTimer.Interval = interval;
                _checkSubscriptionsTimer.Start();
            }
        }

        #endregion
    }
}
