using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using static CALNETEC.Common.DebugLog;

namespace CALNETEC.Subscriptions.UDPDelivery
{
	/// <summary>
	/// Pool von UdpClients (je Adressfamilie), über die der Server die Datagramme sendet. Jeder Client
	/// bleibt empfangsbereit, da die Empfangsbestätigungen an den sendenden Port zurückkommen; sie werden
	/// über DataReceived gemeldet.
	/// </summary>
	internal class UDPClientPool : MarshalByRefWithLifetimeManagement
	{
		private static LogChannel _logChannel = LogChannel.GetLogChannel("SubscriptionUDPClientPool");

		private int _minPortNummer;
		private int _maxPortNummer;
		private int _maxCountClients = 10;
		private int _timeoutWaitForFreeClientSeconds = 10;
		private List<UdpClient> _clients = new List<UdpClient>();
		private List<UdpClient> _freeClients = new List<UdpClient>();
		private bool _disposed;

		public event UdpDataReceivedEventHandler DataReceived;

		public UDPClientPool(int yMinPortNummer, int yMaxPortNummer)
		{
			_minPortNummer = yMinPortNummer;
			_maxPortNummer = yMaxPortNummer;
		}

		protected override void Dispose(bool yInDispose)
		{
			base.Dispose(yInDispose);
			lock (_clients)
			{
				_disposed = true;
				foreach (UdpClient client in _clients)
				{
					try
					{
						client.Close();
					}
					catch
					{ }
				}
				_clients.Clear();
				_freeClients.Clear();
				Monitor.PulseAll(_clients);
			}
		}

		#region Properties

		/// <summary>
		/// Untere Portnummer für neu erzeugte Clients.
		/// </summary>
		public int MinPortNummer
		{
			get { return _minPortNummer; }
			set { _minPortNummer = value; }
		}

		/// <summary>
		/// Obere Portnummer für neu erzeugte Clients.
		/// </summary>
		public int MaxPortNummer
		{
			get { return _maxPortNummer; }
			set { _maxPortNummer = value; }
		}

		/// <summary>
		/// Höchstzahl der Clients im Pool.
		/// </summary>
		public int MaxCountClients
		{
			get { return _maxCountClients; }
			set { _maxCountClients = value; }
		}

		/// <summary>
		/// So lange wird höchstens auf einen freien Client gewartet, wenn alle belegt sind.
		/// </summary>
		public int TimeoutWaitForFreeClientSeconds
		{
			get { return _timeoutWaitForFreeClientSeconds; }
			set { _timeoutWaitForFreeClientSeconds = value; }
		}

		#endregion

		/// <summary>
		/// Sendet die Daten an alle Endpunkte; true, wenn sie an mindestens einen gesendet wurden.
		/// </summary>
		public bool SendUdpData(byte[] yData, IPEndPoint[] yEndPoints)
		{
			bool result = false;
			foreach (IPEndPoint endPoint in yEndPoints)
			{
				UdpClient client = AcquireClient(endPoint.AddressFamily);
				if (client == null)
				{
					SubsDebugLogW.WriteLine(_logChannel, "Kein freier UDP-Client für {0} verfügbar!", endPoint);
					continue;
				}
				try
				{
					client.Send(yData, yData.Length, endPoint);
					result = true;
				}
				catch (Exception ex)
				{
					SubsDebugLogE.WriteLine(_logChannel, "Fehler beim Senden an {0}:\r\n{1}", endPoint, new ExceptionInfo(ex));
				}
				finally
				{
					ReleaseClient(client);
				}
			}
			return result;
		}

		/// <summary>
		/// Holt einen freien Client der Adressfamilie; erzeugt einen neuen, solange MaxCountClients nicht erreicht ist,
		/// sonst wird bis TimeoutWaitForFreeClientSeconds gewartet. Null, wenn keiner zu haben ist.
		/// </summary>
		private UdpClient AcquireClient(AddressFamily yAddressFamily)
		{
			DateTime deadline = DateTime.Now.AddSeconds(_timeoutWaitForFreeClientSeconds);
			lock (_clients)
			{
				while (!_disposed)
				{
					UdpClient free = _freeClients.Find(c => c.Client.AddressFamily == yAddressFamily);
					if (free != null)
					{
						_freeClients.Remove(free);
						return free;
					}
					if (_clients.Count < _maxCountClients)
					{
						UdpClient client = UDPUtilities.CreateUdpClient(_minPortNummer, _maxPortNummer, yAddressFamily, null);
						if (client == null)
							return null;
						_clients.Add(client);
						BeginReceive(client);
						return client;
					}
					TimeSpan wait = deadline.Subtract(DateTime.Now);
					if (wait <= TimeSpan.Zero || !Monitor.Wait(_clients, wait))
						return null;
				}
			}
			return null;
		}

		private void ReleaseClient(UdpClient yClient)
		{
			lock (_clients)
			{
				if (!_disposed && _clients.Contains(yClient))
				{
					_freeClients.Add(yClient);
					Monitor.PulseAll(_clients);
				}
			}
		}

		private void BeginReceive(UdpClient yClient)
		{
			try
			{
				yClient.BeginReceive(new AsyncCallback(ReceiveCallback), yClient);
			}
			catch (ObjectDisposedException)
			{
				// Pool geschlossen
			}
		}

		private void ReceiveCallback(IAsyncResult yResult)
		{
			UdpClient client = (UdpClient)yResult.AsyncState;
			IPEndPoint receivedFrom = null;
			byte[] data = null;
			try
			{
				data = client.EndReceive(yResult, ref receivedFrom);
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			catch (SocketException)
			{
				// z.B. ICMP "Port unreachable" einer früheren Sendung: weiter empfangen
			}

			if (data != null)
			{
				try
				{
					UdpDataReceivedEventHandler handler = DataReceived;
					if (handler != null)
						handler(this, new UdpDataReceivedEventArgs(UDPUtilities.GetCurrentTimeStamp(), data, receivedFrom));
				}
				catch (Exception ex)
				{
					SubsDebugLogE.WriteLine(_logChannel, "Fehler beim Behandeln empfangener Daten:\r\n{0}", new ExceptionInfo(ex));
				}
			}

			if (!_disposed)
				BeginReceive(client);
		}
	}
}
