using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace CALNETEC.Common.Net
{
	/// <summary>
	/// Lauscht nach Start auf einem UDP-Port (IPv4 und, falls verfügbar, IPv6) und meldet jedes empfangene
	/// Datagramm als ASCII-Text über StringReceived. Der Handler läuft auf einem Threadpool-Thread.
	/// </summary>
	public class UdpListener : IDisposable
	{
		private int _port;
		private List<UdpClient> _clients = new List<UdpClient>();
		private bool _running = false;
		private object _syncRoot = new object();

		/// <summary>
		/// Callback für ein empfangenes Datagramm als Text
		/// </summary>
		public event UdpListenerStringCallBack StringReceived;

		public UdpListener(int yPort)
		{
			_port = yPort;
		}

		/// <summary>
		/// Bindet den Port und beginnt zu lauschen; ein zweiter Aufruf tut nichts.
		/// </summary>
		public void Start()
		{
			lock (_syncRoot)
			{
				if (_running)
				{
					return;
				}
				_running = true;

				UdpClient client = new UdpClient(AddressFamily.InterNetwork);
				client.Client.Bind(new IPEndPoint(IPAddress.Any, _port));
				_clients.Add(client);

				if (Socket.OSSupportsIPv6)
				{
					try
					{
						client = new UdpClient(AddressFamily.InterNetworkV6);
						// Nur IPv6, damit der Port nicht mit dem IPv4-Socket kollidiert.
						client.Client.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, true);
						client.Client.Bind(new IPEndPoint(IPAddress.IPv6Any, _port));
						_clients.Add(client);
					}
					catch (SocketException)
					{
						// IPv6 ist nicht nutzbar: es bleibt beim Lauschen über IPv4.
						client.Close();
					}
				}

				foreach (UdpClient c in _clients)
				{
					c.BeginReceive(new AsyncCallback(ReceiveCallback), c);
				}
			}
		}

		private void ReceiveCallback(IAsyncResult yResult)
		{
			UdpClient client = (UdpClient)yResult.AsyncState;
			IPEndPoint remoteEP = null;
			byte[] datagram = null;
			try
			{
				datagram = client.EndReceive(yResult, ref remoteEP);
			}
			catch (ObjectDisposedException)
			{
				// durch Dispose geschlossen
				return;
			}
			catch (SocketException)
			{
				// z.B. ICMP "Port unreachable" einer früheren Sendung: weiter lauschen
			}

			if (datagram != null)
			{
				UdpListenerStringCallBack handler = StringReceived;
				if (handler != null)
				{
					handler(remoteEP, Encoding.ASCII.GetString(datagram));
				}
			}

			lock (_syncRoot)
			{
				if (_running)
				{
					client.BeginReceive(new AsyncCallback(ReceiveCallback), client);
				}
			}
		}

		/// <summary>
		/// Beendet das Lauschen und gibt den Port frei.
		/// </summary>
		public void Dispose()
		{
			lock (_syncRoot)
			{
				_running = false;
				foreach (UdpClient client in _clients)
				{
					client.Close();
				}
				_clients.Clear();
			}
		}
	}
}
