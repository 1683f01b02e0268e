/*
 * Wraps one server session that already exists, for use by the web application. The constructor
 * loads a cached snapshot of the session's data through PELMETRAWebSessionContext, then starts a
 * keep-alive client and a subscription client, and sends the subscription client's activations to
 * the owning session holder. The session acts as its own keep-alive service, remote manager, URL
 * source and subscription-manager provider, and each of those members forwards to the static
 * PELMETRAWebApplication.LoginServiceClient. Close, Dispose and the finalizer share one teardown
 * path that runs at most once and ends by logging the session out on the server.
 */
using System;
using System.ComponentModel;

using PELMETRAIf = CALNETEC.Common.Infos;
using PELMETRAEx = CALNETEC.Common.Exceptions;

using E2KCR = CALNETEC.CAClient.Remoting;
using E2KWR = CALNETEC.CAClient.Web.Remoting;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Subscriptions;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Common;

namespace CALNETEC.CAClient.Web.Remoting.WebApp
{
	/// <summary>
	/// Derives from MarshalByRefObject, so remoting callers in other application domains work on a
	/// proxy to this instance; IDisposable ends the server session through Close.
	/// </summary>
	[Serializable]
	public class PELMETRAWebSession : MarshalByRefObject, IDisposable, E2KCR.Login.IKeepAliveService, IRemoteManager, E2KCR.IUrlInfos, E2KCR.Login.IKeepAliveServiceProvider, ISubscriptionManagerProvider
	{
		private PELMETRAWebSessionContext _sessionContext = null;
		/// <summary>
		/// Also serves as the closed flag: Close sets it to null, and returns early when it is
		/// already null.
		/// </summary>
		private E2KCR.KeepAlive.KeepAliveClient _keepAliveClient = null;

		private PELMETRAWebApplication.SessionHolder _parentSessionHolder = null;

		SubscriptionManagerClient _subscriptionClient = null;

		/// <summary>
		/// Holds the SubscriptionOccured handlers under _eventKeySubscriptionOccured and is
		/// disposed in Close.
		/// </summary>
		private EventHandlerList _events = null;

		/// <summary>
		/// Used only as the lookup key into _events, where it is compared by reference.
		/// </summary>
		private object _eventKeySubscriptionOccured = new object();
		public event SubscriptionActivationEventHandler SubscriptionOccured
		{
			add
			{
				_events.AddHandler(_eventKeySubscriptionOccured, value);
			}
			remove
			{
				_events.RemoveHandler(_eventKeySubscriptionOccured, value);
			}
		}
		protected bool IsHookedSubscriptionOccured()
		{
			return (_events[_eventKeySubscriptionOccured] != null);
		}
		/// <summary>
		/// Reads the combined delegate stored under the key at the moment of the call, so it sees
		/// every handler added or removed up to then; with no handler registered, nothing is
		/// raised.
		/// </summary>
		protected virtual void OnSubscriptionOccured(object ySender, SubscriptionActivatedEventArgs yArgs)
		{
			SubscriptionActivationEventHandler handler = (_events[_eventKeySubscriptionOccured] as SubscriptionActivationEventHandler);
			if (handler != null)
				handler(ySender, yArgs);
		}
		/// <summary>
		/// Lets code in the same assembly raise SubscriptionOccured on this session; it only
		/// forwards to the overridable OnSubscriptionOccured.
		/// </summary>
		internal virtual void HandleSubscriptionOccured(object ySender, SubscriptionActivatedEventArgs yArgs)
		{
			OnSubscriptionOccured(ySender, yArgs);
		}



		/// <summary>
		/// When yUDPMinPortNumber or yUDPMaxPortNumber is null, the CoreDynamicConfiguration
		/// defaults are used instead; the same resolved ports and UDP flag go to both the
		/// keep-alive client and the subscription client.
		/// </summary>
		internal PELMETRAWebSession(System.Guid ySessionID, PELMETRAWebApplication.SessionHolder yHolder, bool yUseUDPSubscriptionsIfPossible = false, int? yUDPMinPortNumber = null, int? yUDPMaxPortNumber = null)
		{
			_events = new EventHandlerList();
			_parentSessionHolder = yHolder;
			// Must be created before the keep-alive client below, because its constructor
			// arguments read SessionID and the workstation id through this context.
			_sessionContext = new PELMETRAWebSessionContext(ySessionID);
			this._keepAliveClient = new E2KCR.KeepAlive.KeepAliveClient(this, this, this.SessionID, _sessionContext.ClientSessionContext.WorkStationId, yUseUDPSubscriptionsIfPossible, yUDPMinPortNumber ?? CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMinPortNumber, yUDPMaxPortNumber ?? CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMaxPortNumber);

			this._subscriptionClient = new SubscriptionManagerClient(this, yUseUDPSubscriptionsIfPossible, yUDPMinPortNumber ?? CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMinPortNumber, yUDPMaxPortNumber ?? CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMaxPortNumber);
			// Activations go to the parent holder's handler, not straight to SubscriptionOccured;
			// Close detaches this handler again.
			_subscriptionClient.SubscriptionActivated += _parentSessionHolder._subscriptionClient_SubscriptionActivated;
		}

		/// <summary>
		/// If the session was never disposed, this runs the same Close teardown, which includes the
		/// server logout.
		/// </summary>
		~PELMETRAWebSession()
		{
			DebugLog.WriteLine("WebSession zerstört!!");
			Close();
		}

		#region Session

		public System.Guid SessionID
		{
			get { return _sessionContext.SessionID; }
		}

		public void Close()
		{
			// A second call returns at once, so Dispose followed by finalization, or a repeated
			// Close, logs out only once.
			if (_keepAliveClient == null)
				return;

			_events.Dispose();
			_keepAliveClient.Close();
			_keepAliveClient = null;

			// A failure while detaching is swallowed, so that clearing the holder and the logout
			// below still run.
			try
			{
				_subscriptionClient.SubscriptionActivated -= _parentSessionHolder._subscriptionClient_SubscriptionActivated;
			}
			catch { }
			this._parentSessionHolder = null;

			// SessionID still works here because it reads from _sessionContext, which Close leaves
			// in place.
			PELMETRAWebApplication.LoginServiceClient.DoLogOut(this.SessionID);
		}

		#endregion

		#region IDisposable Member

		public void Dispose()
		{
			this.Close();
		}

		#endregion

		#region IKeepAliveService-KeepAlive

		/// <summary>
		/// These explicit implementations forward keep-alive requests to the login service client;
		/// KeepAliveSvc below exposes this session as that service.
		/// </summary>
		void E2KCR.Login.IKeepAliveService.DoKeepAlive(Guid ySessionId)
		{
			PELMETRAWebApplication.LoginServiceClient.DoKeepAlive(ySessionId);
		}

		bool E2KCR.Login.IKeepAliveService.DoKeepAliveSync(Guid ySessionId)
		{
			return PELMETRAWebApplication.LoginServiceClient.DoKeepAliveSync(ySessionId);
		}

		E2KCR.Login.IKeepAliveService E2KCR.Login.IKeepAliveServiceProvider.KeepAliveSvc
		{
			get { return this; }
		}

		#endregion

		#region IRemoteManager and IUrlInfos Member

		bool IRemoteManager.CheckConnection()
		{
			return PELMETRAWebApplication.LoginServiceClient.CheckConnection();
		}

		string E2KCR.IUrlInfos.SubscriptionManagerUrl
		{
			get { return PELMETRAWebApplication.LoginServiceClient.SubscriptionManagerUrl; }
		}

		SubscriptionManager ISubscriptionManagerProvider.SubscriptionManager
		{
			get { return PELMETRAWebApplication.LoginServiceClient.SubscriptionManager; }
		}

		#endregion
	}

	[Serializable]
	public class PELMETRAWebSessionContext
	{
		private Environment.Data.Session.ClientSessionContext _context = null;

		private Guid _sessionID = System.Guid.Empty;
		private PELMETRAIf.ApplicationInfo _applicationInfo = PELMETRAIf.ApplicationInfo.UndefinedApplication;
		private Guid _lizenzTicketID = System.Guid.Empty;
		private DateTime _sessionStarted = DateTime.MinValue;

		/// <summary>
		/// Makes two login-service calls during construction. One fetches the application info; the
		/// other reloads the client session data, and its context, ticket id and start time are
		/// copied into fields. The getters afterwards return these cached values without calling
		/// the service again, and the field initializers above apply only until this constructor
		/// overwrites them.
		/// </summary>
		public PELMETRAWebSessionContext(Guid ySessionID)
		{
			this._sessionID = ySessionID;
			this._applicationInfo = PELMETRAWebApplication.LoginServiceClient.GetApplicationInfo(_sessionID);
			ClientSessionData sessionData = PELMETRAWebApplication.LoginServiceClient.ReloadClientSessionData(_sessionID);
			this._context = sessionData.Context;
			this._lizenzTicketID = sessionData.LizenzTicketId;
			this._sessionStarted = sessionData.Started;
		}

		public System.Guid SessionID
		{
			get { return _sessionID; }
		}

		public PELMETRAIf.ApplicationInfo ApplicationInfo
		{
			get { return _applicationInfo; }
		}

		public Environment.Data.Session.ClientSessionContext ClientSessionContext
		{
			get { return _context; }
		}

		public System.Guid LizenzTicketID
		{
			get { return _lizenzTicketID; }
		}

		public DateTime SessionStarted
		{
			get { return _sessionStarted; }
		}
	}
}
