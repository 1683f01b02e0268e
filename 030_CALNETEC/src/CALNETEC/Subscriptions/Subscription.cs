/*
 * Models one named subscription as a remotable object for a workstation and session, whose
 * remoting lease an optional sponsor keeps alive. The remoting runtime calls
 * InitializeLifetimeService when the object is first marshaled, which sets the lease times and
 * registers the sponsor. ActivateSubscription hands one shared SubscriptionActivationArgs to every
 * Activated handler asynchronously, and EndActivateSubscription completes each call.
 * GetReconnectionUrls joins the object's URI to each registered channel URL.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using CALNETEC.Common.Net;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;


namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Zusammenfassung für Subscription.
	/// </summary>
	public sealed class Subscription : MarshalByRefObject, IDisposable
	{

		internal Subscription(string yName, Guid yWorkstationId, Guid ySessionID, ISponsor ySponsor)
		{
			_name = yName;
			_workstationId = yWorkstationId;
			_sponsor = ySponsor;
			_sessionId = ySessionID;
			
			if (_lease != null) {
				SubsDebugLogP.WriteLine("Subscription: Sponsor im Konstruktor registriert.");
				_lease.Register(_sponsor);
			}
			// Gives each instance a distinct URI made of the name plus a fresh GUID in N format
			// (32 hex digits, no hyphens), e.g. name 'Orders' yields 'Orders_' followed by 32 hex
			// digits.
			_uniqueURI = String.Format("{0}_{1:N}", _name, Guid.NewGuid());

		}

		/// <summary>
		/// Gets the unique URI.
		/// </summary>
		/// <value>The unique URI.</value>
		public string UniqueURI
		{
			get { return _uniqueURI; }
		}

		public Guid Id
		{
			get { return _id; }
		}
		
		public Guid WorkstationId 
		{
			get { return _workstationId; }
			set { _workstationId = value; }
		}

		public ILease Lease
		{
			get { return _lease; }
		}

		
		public override object InitializeLifetimeService()
		{
			ILease myLease = (ILease)base.InitializeLifetimeService();
			// Lease settings can only be changed in the Initial state, so later calls return the
			// existing lease untouched.
			if (myLease.CurrentState == LeaseState.Initial)
			{
				// The lease first runs five minutes, a sponsor gets one minute to answer a renewal
				// request, and each remote call raises the remaining time to at least two minutes.
				myLease.InitialLeaseTime = System.TimeSpan.FromMinutes(5);
				myLease.SponsorshipTimeout = System.TimeSpan.FromMinutes(1);
				myLease.RenewOnCallTime = System.TimeSpan.FromMinutes(2);
				// The lease is kept for the Lease property, and registering the sponsor lets it
				// renew the lease when the lease runs out.
				_lease = myLease;
				if (_sponsor != null) {
					SubsDebugLogP.WriteLine("Subscription: Sponsor bei InitializeLifetimeService registriert.");
					_lease.Register(_sponsor);
				} 
			}
			return myLease;
		}

		public string Name
		{
			get { return _name; }
		}

		public Guid SessionId
		{
			get { return _sessionId; }
			set { _sessionId = value; }
		}

		//------------------------------------------------------------------------------
		// Member
		//------------------------------------------------------------------------------

		private bool _useUDPDelivery;
		private int _udpPortNumber;
		private string _name = string.Empty;
		private Guid _workstationId = Guid.Empty;
		private Guid _sessionId = Guid.Empty;
		private Guid _id = Guid.NewGuid();
		private ISponsor _sponsor;

		
		private ILease _lease;
		
		private string _uniqueURI = "";

		
		/// <summary>
		/// Event, das geworfen wird, wenn die Subscription aktiviert wird.
		/// </summary>
		public event SubscriptionRaisedDelegate Activated;

		[OneWay()]
		public void ActivateSubscription()
		{
			// The call is OneWay, so remote callers neither wait nor see exceptions; the empty
			// array gives the args an empty parameter set.
			ActivateSubscription(new DictionaryEntry[0]);
		}

		[OneWay()]
		public void ActivateSubscription(DictionaryEntry[] yParameters)
		{
			try
			{
				if (Activated != null)
				{
					SubscriptionActivationArgs myArgs = new SubscriptionActivationArgs(_name);
					myArgs.SetParameters(yParameters);
					foreach (SubscriptionRaisedDelegate myHandler in Activated.GetInvocationList())
					{
						// Each handler is started on its own so a slow or failing one does not
						// hold up the others; all share one args instance, which locks its own
						// table.
						myHandler.BeginInvoke(myArgs, new AsyncCallback(EndActivateSubscription), myHandler);
					}
				}
			}
			catch (Exception ex)
			{
				SubsDebugLogE.WriteLine("Fehler beim Aktivieren einer Subscription {0}:\r\n{1}", this.ToString(), new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
		}

		private void EndActivateSubscription(IAsyncResult yResult)
		{
			try
			{
				// The handler travels as the async state so EndInvoke runs on the delegate that
				// began the call; exceptions from a handler surface here and are dropped.
				SubscriptionRaisedDelegate myHandler = yResult.AsyncState as SubscriptionRaisedDelegate;
				if (myHandler != null)
				{
					myHandler.EndInvoke(yResult);
				}
			}
			catch {}
		}

		public bool CheckIsAlive()
		{
			// A successful remote call proves the object is reachable and, through
			// RenewOnCallTime, also renews its lease.
			return true;
		}

		public string[] GetReconnectionUrls()
		{
			ArrayList urls = new ArrayList();
			
			String myUri = RemotingServices.GetObjectUri(this);
			// GetObjectUri gives null or empty while the object is not marshaled, and then an
			// empty array is returned.
			if ((myUri != null) && (myUri != "")) {
				foreach (string myRegisteredUrl in CALNETEC.Common.Net.RemotingUtilities.GetCurrentlyRegisteredChannelsUrls()) {
					// Url fuer ueber Remoting bereitgestellte Objekte aufbauen
					string myReconnectionUrl = myRegisteredUrl + myUri;
					urls.Add(myReconnectionUrl);
				}
			}
			SubsDebugLogI.WriteLine("SubscriptionReconnectionUrls: {0}", CALNETEC.Common.CommaSeparated.GetList(urls));
			return urls.ToArray(typeof(string)) as string[];
		}

		//------------------------------------------------------------------------------

		/// <summary>
		/// When true, Subscription will be delivered with UDP protocol.
		/// </summary>
		public bool UseUDPDelivery
		{
			get { return _useUDPDelivery; }
			set { _useUDPDelivery = value; }
		}

		/// <summary>
		/// UDP port number used in conjunction with UseUDPDelivery==true.
		/// </summary>
		public int UdpPortNumber
		{
			get { return _udpPortNumber; }
			set { _udpPortNumber = value; }
		}

		public override string ToString()
		{
			return String.Format("Subscription '{0}', ID={1}, Workstation={2}, Session={3}", _name, _id, _workstationId, _sessionId);
		}

		public void Dispose()
		{
		}
	}

}
