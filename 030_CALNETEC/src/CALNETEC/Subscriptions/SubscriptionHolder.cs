using System;
using System.Collections;
using System.Runtime.Remoting;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Hält serverseitig eine beim SubscriptionManager registrierte Subscription eines Clients
	/// und liefert ihre Aktivierungen aus (per UDP, sofern möglich, sonst über Remoting).
	/// </summary>
	internal class SubscriptionHolder
	{
		private SubscriptionManager _manager;
		private Subscription _subscription;
		private string _lastUsedUrl = "";
		private string[] _reconnectionUrls = new string[0];

		// Die Werte der Subscription werden einmal gelesen, jeder Zugriff auf den Proxy ist ein Remote-Aufruf.
		private string _name;
		private Guid _workstationId;
		private Guid _sessionId;
		private Guid _subscriptionId;
		private bool _useUDPDelivery;
		private int _udpPortNumber;

		private int _errorCount;
		private DateTime _lastAlive = DateTime.Now;

		public SubscriptionHolder(SubscriptionManager yManager, Subscription ySubscription, string yObjectUrl)
		{
			_manager = yManager;
			_subscription = ySubscription;
			_lastUsedUrl = yObjectUrl ?? "";
			_name = ySubscription.Name;
			_workstationId = ySubscription.WorkstationId;
			_sessionId = ySubscription.SessionId;
			_subscriptionId = ySubscription.Id;
			_useUDPDelivery = ySubscription.UseUDPDelivery;
			_udpPortNumber = ySubscription.UdpPortNumber;
			try
			{
				_reconnectionUrls = ySubscription.GetReconnectionUrls() ?? new string[0];
			}
			catch (Exception ex)
			{
				SubsDebugLogW.WriteLine(SubscriptionManager._logChannel, "Reconnection-Urls von {0} nicht ermittelbar:\r\n{1}", this, new ExceptionInfo(ex));
			}
		}

		#region Properties

		public string Name
		{
			get { return _name; }
		}

		public Guid WorkstationId
		{
			get { return _workstationId; }
		}

		public Guid SessionId
		{
			get { return _sessionId; }
		}

		public Guid SubscriptionID
		{
			get { return _subscriptionId; }
		}

		/// <summary>
		/// Die Url, unter der die Subscription zuletzt erreicht wurde.
		/// </summary>
		public string LastUsedUrl
		{
			get { return _lastUsedUrl; }
		}

		public string[] ReconnectionUrls
		{
			get { return _reconnectionUrls; }
		}

		/// <summary>
		/// Anzahl der Fehler seit dem letzten erfolgreichen Kontakt zum Client.
		/// </summary>
		public int ErrorCount
		{
			get { return _errorCount; }
		}

		/// <summary>
		/// Zeitpunkt des letzten erfolgreichen Kontakts zum Client.
		/// </summary>
		public DateTime LastAlive
		{
			get { return _lastAlive; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Vermerkt, dass sich der Client zur Subscription gemeldet hat; ein neuer Proxy und seine Url werden übernommen.
		/// </summary>
		public void NoticeAlive(Subscription ySubscription, string yObjectUrl)
		{
			if (ySubscription != null)
				_subscription = ySubscription;
			if (!String.IsNullOrEmpty(yObjectUrl))
				_lastUsedUrl = yObjectUrl;
			_errorCount = 0;
			_lastAlive = DateTime.Now;
		}

		/// <summary>
		/// Liefert die Aktivierung an den Client aus und gibt die dafür benötigte Zeit zurück.
		/// </summary>
		public void ActivateSubscriptionOfHolder(DictionaryEntry[] yParameters, out double yDauerSecs)
		{
			DateTime start = DateTime.Now;
			try
			{
				// ActivateSubscription ist OneWay: ein Erfolg hier belegt nicht, dass der Client lebt.
				if (!SendPerUDP(yParameters))
				{
					_subscription.ActivateSubscription(yParameters);
				}
			}
			catch (Exception ex)
			{
				NoticeError(ex);
			}
			finally
			{
				yDauerSecs = DateTime.Now.Subtract(start).TotalSeconds;
			}
		}

		/// <summary>
		/// Prüft, ob der Client die Subscription noch erreichbar hält; ist der Proxy nicht mehr erreichbar,
		/// wird über die Reconnection-Urls neu verbunden. Jeder Versuch wartet höchstens ReconnectTimeOutSeconds.
		/// </summary>
		public bool CheckIsAlive()
		{
			if (CheckIsAlive(_subscription))
			{
				NoticeAlive(null, null);
				return true;
			}
			foreach (string url in _reconnectionUrls)
			{
				if (url == _lastUsedUrl)
					continue;
				try
				{
					Subscription s = (Subscription)RemotingServices.Connect(typeof(Subscription), url);
					if (CheckIsAlive(s))
					{
						SubsDebugLogP.WriteLine(SubscriptionManager._logChannelGC, "{0}: neu verbunden über {1}.", this, url);
						NoticeAlive(s, url);
						return true;
					}
				}
				catch (Exception ex)
				{
					SubsDebugLogW.WriteLine(SubscriptionManager._logChannelGC, "{0}: Reconnect über {1} fehlgeschlagen:\r\n{2}", this, url, new ExceptionInfo(ex));
				}
			}
			NoticeError(null);
			return false;
		}

		private static bool CheckIsAlive(Subscription ySubscription)
		{
			try
			{
				Func<bool> check = new Func<bool>(ySubscription.CheckIsAlive);
				IAsyncResult ar = check.BeginInvoke(null, null);
				if (!ar.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(SubscriptionManager.ReconnectTimeOutSeconds)))
					return false;
				return check.EndInvoke(ar);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Sendet die Aktivierung per UDP, sofern Client und Manager das vorsehen; gibt false zurück,
		/// wenn sie über Remoting auszuliefern ist.
		/// </summary>
		private bool SendPerUDP(DictionaryEntry[] yParameters)
		{
			if (!_useUDPDelivery || _udpPortNumber <= 0 || _manager == null || !_manager.UseUDPDelivery || String.IsNullOrEmpty(_lastUsedUrl))
				return false;
			string udpUrl = String.Format("udp://{0}:{1}", new Uri(_lastUsedUrl).Host, _udpPortNumber);
			SubscriptionActivationArgs args = new SubscriptionActivationArgs(_name);
			args.SetParameters(yParameters);
			return _manager.SendSubscriptionPerUDP(_sessionId, args, udpUrl);
		}

		private void NoticeError(Exception yException)
		{
			_errorCount++;
			if (yException != null)
				SubsDebugLogW.WriteLine(SubscriptionManager._logChannel, "{0}: Fehler Nr. {1}:\r\n{2}", this, _errorCount, new ExceptionInfo(yException));
			else
				SubsDebugLogW.WriteLine(SubscriptionManager._logChannel, "{0}: nicht erreichbar, Fehler Nr. {1}.", this, _errorCount);
			// Die Session wird beim nächsten GC-Lauf anhand ihres KeepAlive geprüft.
			if (_manager != null && _sessionId != Guid.Empty)
				_manager.AddFaultySessionID(_sessionId);
		}

		public override string ToString()
		{
			return String.Format("SubscriptionHolder '{0}', ID={1}, Workstation={2}, Session={3}, Url={4}", _name, _subscriptionId, _workstationId, _sessionId, _lastUsedUrl);
		}

		#endregion
	}
}
