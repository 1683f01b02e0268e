using System;
using System.Collections;

using CALNETEC.Common.Net;

namespace CALNETEC.Subscriptions
	{
	/// <summary>
	/// Class to listen to SubscriptionEvents. Each class that wants to listen to arbitrary events
	/// should instantiate this class and perform the following steps:
	/// 
	/// 1. Connect() to a manager
	/// 2. AddNewSubscrition() for each static Subscription name of interest
	/// 3. Receive callback events of interest in event OnSubscriptionRaised
	/// 
	/// Alternatively, explicit create Subscriptions at runtime by creating a Subscription class.
	/// </summary>
	public sealed class SubscriptionListener : MarshalByRefObject, ISubscriptionsAndNames, IDisposable, ISubscriptionManagerProvider
		{
            /// <summary>
            /// Konstruktor.
            /// </summary>
            /// <remarks>
            /// ACHTUNG: vor Verwendung MUSS die Eigenschaft SubscriptionManager gesetzt werden!
            /// </remarks>
            /// <param name="yWorkstationId">
            /// Verwendete workstationid beim Anmelden. Konventionsgemäß sollte hier die Id
            /// der Workstation eingetragen werden.
            /// </param>
            /// <param name="ySessionID">
            /// Verwendete sessionid beim Anmelden. Konventionsgemäß sollte hier die Id
            /// der Session der Applikation eingetragen werden.
            /// </param>
            [Obsolete("Bitte Überladung mit ISubscriptionManagerProvider verwenden!!!")]
            public SubscriptionListener(Guid yWorkstationId, Guid ySessionID) : this(null, yWorkstationId, ySessionID, false, 0, 0)
                {
                }

            /// <summary>
            /// Konstruktor.
            /// </summary>
            /// <param name="ySubscriptionManagerProvider">
            /// Manager Provider des zu verwendenden Subscription Managers.
            /// </param>
            /// <param name="yWorkstationId">
            /// Verwendete workstationid beim Anmelden. Konventionsgemäß sollte hier die Id
            /// der Workstation eingetragen werden.
            /// </param>
            /// <param name="ySessionID">
            /// Verwendete sessionid beim Anmelden. Konventionsgemäß sollte hier die Id
            /// der Session der Applikation eingetragen werden.
            /// </param>
            /// <param name="yUseUDPIfPossible">
            /// Bestimmt ob für den Feuer- & Registrierungsprozess, sofern der Dienst dafür verwendet wird, UDP anstelle
            /// von TCP/IP verwendet werden soll, sofern der Dienst UDP unterstützt.
            /// Bei einem Wert von true (empfohlener Standardwert: true) spricht man von Hybrid-Modus.
            /// </param>
            /// <param name="yUdpMinPortNumber">
            /// Niedrigste benutzte UDP-Port-Nummer bei UDP-Verwendung.
            /// </param>
            /// <param name="yUdpMaxPortNumber">
            /// Höchste benutzte UDP-Port-Nummer bei UDP-Verwendung.
            /// </param>
            public SubscriptionListener(ISubscriptionManagerProvider ySubscriptionManagerProvider, Guid yWorkstationId, Guid ySessionID, bool yUseUDPIfPossible, int yUdpMinPortNumber, int yUdpMaxPortNumber)
                {
                // Workstation and session ids are fixed here and sent with every subscription this
                // listener registers, including the names replayed when the client is recreated.
                _workstationId = yWorkstationId;
                _sessionID = ySessionID;
                this._useUDPIfPossible = yUseUDPIfPossible;
                this._udpMinPortNumber = yUdpMinPortNumber;
                this._udpMaxPortNumber = yUdpMaxPortNumber;

                // The manager client is not created here, only the provider is stored; the client
                // is built lazily on the first event handler registration or broadcast.
                if (ySubscriptionManagerProvider != null)
                    this.Connect(ySubscriptionManagerProvider);
                }

            //----------------------- Privates --------------------------

			private Guid        	_workstationId = Guid.Empty;
			private Guid        	_sessionID = Guid.Empty;
			/// <summary>
			/// Names are kept locally so they can be replayed onto a newly created manager client.
			/// Duplicates are allowed here, because AddNewSubscription adds without checking.
			/// </summary>
			private ArrayList		_alRegisteredSubscriptionNames = new ArrayList();

            /// <summary>
            /// Null until EnsureSubscriptionManagerClient runs, and reset to null by CloseAll so
            /// that the next handler registration or broadcast builds a fresh client.
            /// </summary>
            private SubscriptionManagerClient __subscriptionManagerClient;
            private ISubscriptionManagerProvider _smp;
            private bool _useUDPIfPossible;

            private int _udpMinPortNumber;
            private int _udpMaxPortNumber;

			//----------------------- Events --------------------------

            private System.ComponentModel.EventHandlerList _events = new System.ComponentModel.EventHandlerList();
            private object _eventKeySubscriptionRaised = new object();

            /// <summary>
            /// Event SubscriptionRaised handler.
            /// </summary>
            public event SubscriptionRaisedDelegate SubscriptionRaised
                {
                add {
                    _events.AddHandler(this._eventKeySubscriptionRaised, value);
                    // Adding a handler creates the client and replays every stored name, so
                    // callbacks start as soon as someone listens. Removing the last handler does
                    // not close the client.
                    this.EnsureSubscriptionManagerClient();
                    }

                remove
                    {
                    _events.RemoveHandler(this._eventKeySubscriptionRaised, value);
                    }
                }

			//----------------------- Functions --------------------------

            /// <summary>
            /// Raises the SubscriptionRaised Event.
            /// </summary>
            void OnSubscriptionRaised(SubscriptionActivationArgs e)
                {
                // EventHandlerList returns null when no handler was ever added for the key, or
                // when all were removed, so a raised event is then dropped silently.
                SubscriptionRaisedDelegate subscriptionRaisedHandler = _events[this._eventKeySubscriptionRaised] as SubscriptionRaisedDelegate;
                if (subscriptionRaisedHandler != null)
                    subscriptionRaisedHandler(e);
                }

            /// <summary>
            /// Verbindet den Listener mit dem Provider eines Managers.
            /// </summary>
            public void Connect(ISubscriptionManagerProvider ySubscriptionManagerProvider)
                {
                this._smp = ySubscriptionManagerProvider;
                }

            /// <summary>
            /// Disconnects from all managers and unsubscribes all current subscriptions.
            /// </summary>
            public void CloseAll()
                {
                // CloseAll keeps the stored names, so a later EnsureSubscriptionManagerClient
                // registers them again on the new client.
                if (this.__subscriptionManagerClient != null)
                    {
                    this.__subscriptionManagerClient.Close();
                    this.__subscriptionManagerClient = null;
                    }
                }

            /// <summary>
            /// Subscribes to a new event message on all connected managers. The subscription
            /// is performed for the WorkStationId parameter of the manager.
            /// </summary>
            public void AddNewSubscription(string yName)
                {
                // Adding the name before the client check means it is replayed when the client is
                // created later. When the client already exists, the name is also sent to it right
                // away.
                lock (this._alRegisteredSubscriptionNames)
                    this._alRegisteredSubscriptionNames.Add(yName);

                if (this.__subscriptionManagerClient != null)
                    this.__subscriptionManagerClient.AddNewSubscription(yName, this._workstationId, this._sessionID);
                }

            /// <summary>
            /// UnSubscribes to a new event message on all connected managers of the current WorkStation.
            /// </summary>
            public void RemoveSubscription(string yName)
                {
                // This lock is on SyncRoot, but AddNewSubscription locks the list itself. The two
                // locks are different objects, so they do not exclude each other.
                lock (_alRegisteredSubscriptionNames.SyncRoot)
                    {
                    // Iterating over a copy lets the loop remove from the list without
                    // invalidating the enumerator. The match ignores case, and only the first
                    // match is removed.
                    foreach (string subscr in _alRegisteredSubscriptionNames.ToArray())
                        {
                        // Throws NullReferenceException if yName or any stored name is null.
                        if (subscr.ToUpper() == yName.ToUpper())
                            {
                            _alRegisteredSubscriptionNames.Remove(subscr);
                            break;
                            }
                        }
                    }
                // The client is told about the removal even when no local name matched.
                if (this.__subscriptionManagerClient != null)
                    this.__subscriptionManagerClient.RemoveSubscription(yName);
                }

            /// <summary>
            /// Entfernt alle Subscriptions.
            /// </summary>
            public void ClearSubscriptions()
                {
                // The client is closed and set to null, so the next handler registration or
                // broadcast lets EnsureSubscriptionManagerClient build a fresh one.
                lock (_alRegisteredSubscriptionNames.SyncRoot)
                    {
                    _alRegisteredSubscriptionNames.Clear();
                    }

                if (this.__subscriptionManagerClient != null)
                    {
                    this.__subscriptionManagerClient.Close();
                    this.__subscriptionManagerClient = null;
                    }
                }

            /// <summary>
            /// Perform a simple SubscriptionEvent Broadcast.
            /// </summary>
            /// <param name="ySubscriptionName">An arbitrary subscription message</param>
            public void PerformSubscriptionEventBroadCast(string ySubscriptionName)
                {
                // Broadcasting creates the client on demand, which also replays all stored names
                // as subscriptions.
                this.EnsureSubscriptionManagerClient();
                this.__subscriptionManagerClient.PerformSubscriptionEventBroadCast(ySubscriptionName);
                }

            /// <summary>
            /// Perform a SubscriptionEvent Broadcast using SubscriptionActivationArgs
            /// </summary>
            /// <param name="yArgs">A valid SubscriptionActivationArgs params collection</param>
            public void PerformSubscriptionEventBroadCast(SubscriptionActivationArgs yArgs)
                {
                this.EnsureSubscriptionManagerClient();
                this.__subscriptionManagerClient.PerformSubscriptionEventBroadCast(yArgs);
                }

            private void EnsureSubscriptionManagerClient()
                {
                if (this.__subscriptionManagerClient == null)
                    {
                    // The client is built with this listener as its ISubscriptionManagerProvider.
                    // A manager set through Connect after this point is only seen by the client
                    // through that interface property.
                    this.__subscriptionManagerClient = new SubscriptionManagerClient(this,
                        this._useUDPIfPossible, this._udpMinPortNumber, this._udpMaxPortNumber);

                    // The handler is attached before the names are replayed, so an activation that
                    // arrives during the replay is still forwarded.
                    this.__subscriptionManagerClient.SubscriptionActivated += new SubscriptionActivationEventHandler(_subscriptionManagerClient_SubscriptionActivated);
                    lock (this._alRegisteredSubscriptionNames.SyncRoot)
                        {
                        foreach (string sName in _alRegisteredSubscriptionNames)
                            __subscriptionManagerClient.AddNewSubscription(sName, _workstationId, _sessionID);
                        }
                    }
                }

            private void _subscriptionManagerClient_SubscriptionActivated(object ySender, SubscriptionActivatedEventArgs yArgs)
                {
                OnSubscriptionRaised(yArgs.ActivationArgs);
                }

            #region IDisposable Members

            /// <summary>
            /// Führt anwendungsspezifische Aufgaben durch, die mit dem Freigeben, Zurückgeben oder Zurücksetzen von nicht verwalteten Ressourcen zusammenhängen.
            /// </summary>
            public void Dispose()
                {
                // The client is closed before the handler list is disposed, so the client still
                // has a target while it shuts down.
                this.CloseAll();
                this._events.Dispose();
                }

            #endregion

            SubscriptionManager ISubscriptionManagerProvider.SubscriptionManager
                {
                get
                    {
                    // Returns null until Connect has been called, for example after the obsolete
                    // constructor, which passes a null provider.
                    if (_smp != null)
                        return _smp.SubscriptionManager;
                    else
                        return null;
                    }
                }
            }
	}
