using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Subscriptions.UDPDelivery
{
	/// <summary>
	/// Hilfen für die UDP-Auslieferung der Subscriptions: Sockets, Zerlegen der Aktivierungen in Datagramme
	/// und (De-)Serialisierung.
	/// </summary>
	internal static class UDPUtilities
	{
		/// <summary>
		/// Höchstzahl der Nutzbytes einer Aktivierung je Datagramm.
		/// </summary>
		public const int MaxDatagramBufferSize = 8000;

		/// <summary>
		/// Der aktuelle Unix-Zeitstempel (Sekunden).
		/// </summary>
		public static long GetCurrentTimeStamp()
		{
			return DataHelpers.ConvertUnixTimestamp(DateTime.Now);
		}

		/// <summary>
		/// Erzeugt einen UdpClient der Adressfamilie, gebunden an yPortNumber, falls angegeben und frei,
		/// sonst an den ersten freien Port zwischen yMinPortNumber und yMaxPortNumber. Null, wenn keiner frei ist.
		/// </summary>
		public static UdpClient CreateUdpClient(int yMinPortNumber, int yMaxPortNumber, AddressFamily yAddressFamily, int? yPortNumber)
		{
			List<int> ports = new List<int>();
			if (yPortNumber.HasValue)
				ports.Add(yPortNumber.Value);
			for (int port = yMinPortNumber; port <= yMaxPortNumber; port++)
				ports.Add(port);
			IPAddress any = (yAddressFamily == AddressFamily.InterNetworkV6) ? IPAddress.IPv6Any : IPAddress.Any;
			foreach (int port in ports)
			{
				UdpClient client = null;
				try
				{
					client = new UdpClient(yAddressFamily);
					if (yAddressFamily == AddressFamily.InterNetworkV6)
						client.Client.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, true);
					client.Client.Bind(new IPEndPoint(any, port));
					return client;
				}
				catch (SocketException)
				{
					// Port belegt oder Adressfamilie nicht verfügbar
					client?.Close();
					if (!Socket.OSSupportsIPv6 && yAddressFamily == AddressFamily.InterNetworkV6)
						return null;
				}
			}
			return null;
		}

		/// <summary>
		/// Der lokale Endpunkt des Clients, null ohne Client.
		/// </summary>
		public static IPEndPoint E2XIPEndPoint(UdpClient yClient)
		{
			return yClient?.Client?.LocalEndPoint as IPEndPoint;
		}

		/// <summary>
		/// Die lokale Portnummer des Clients, 0 ohne Client.
		/// </summary>
		public static int E2XPortNummer(UdpClient yClient)
		{
			return E2XIPEndPoint(yClient)?.Port ?? 0;
		}

		/// <summary>
		/// Die Endpunkte zu einer Url der Form "udp://host:port".
		/// </summary>
		public static IPEndPoint[] LookupEndpoints(string yURL)
		{
			Uri uri = new Uri(yURL);
			IPAddress address;
			if (IPAddress.TryParse(uri.DnsSafeHost, out address))
				return new IPEndPoint[] { new IPEndPoint(address, uri.Port) };
			List<IPEndPoint> result = new List<IPEndPoint>();
			foreach (IPAddress hostAddress in Dns.GetHostAddresses(uri.DnsSafeHost))
				result.Add(new IPEndPoint(hostAddress, uri.Port));
			return result.ToArray();
		}

		public static byte[] Serialize(object yObject, BinaryFormatter yFormy)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				yFormy.Serialize(ms, yObject);
				return ms.ToArray();
			}
		}

		private static object Deserialize(byte[] yData, BinaryFormatter yFormy)
		{
			using (MemoryStream ms = new MemoryStream(yData))
			{
				return yFormy.Deserialize(ms);
			}
		}

		/// <summary>
		/// Serialisiert die Aktivierung und zerlegt sie in Datagramme (höchstens 255).
		/// </summary>
		public static List<SubscriptionUDPDatagramData> CreateDatagramsForArgs(long yActivationId, long yTimestamp, SubscriptionActivationArgs yArgs, BinaryFormatter yFormy)
		{
			byte[] data = Serialize(yArgs, yFormy);
			int count = Math.Max(1, (data.Length + MaxDatagramBufferSize - 1) / MaxDatagramBufferSize);
			if (count > byte.MaxValue)
				throw new ArgumentException(String.Format("Die Aktivierung {0} ist mit {1} Bytes zu groß für die UDP-Auslieferung.", yArgs.Name, data.Length));
			List<SubscriptionUDPDatagramData> result = new List<SubscriptionUDPDatagramData>();
			for (int i = 0; i < count; i++)
			{
				int offset = i * MaxDatagramBufferSize;
				byte[] buffer = new byte[Math.Min(MaxDatagramBufferSize, data.Length - offset)];
				Array.Copy(data, offset, buffer, 0, buffer.Length);
				SubscriptionUDPDatagramData datagram = new SubscriptionUDPDatagramData();
				datagram.Id = yActivationId;
				datagram.Timestamp = yTimestamp;
				datagram.Sequence = (byte)i;
				datagram.SequenceCount = (byte)count;
				datagram.Buffer = buffer;
				result.Add(datagram);
			}
			return result;
		}

		/// <summary>
		/// Die Datagramme eines empfangenen Pakets (einzeln oder als Array serialisiert).
		/// </summary>
		public static SubscriptionUDPDatagramData[] DeserializeDatagramData(byte[] yData, IPEndPoint yReceivedFrom, BinaryFormatter yFormy)
		{
			object obj = Deserialize(yData, yFormy);
			SubscriptionUDPDatagramData[] result = obj as SubscriptionUDPDatagramData[];
			if (result == null)
				result = (obj is SubscriptionUDPDatagramData) ? new SubscriptionUDPDatagramData[] { (SubscriptionUDPDatagramData)obj } : new SubscriptionUDPDatagramData[0];
			foreach (SubscriptionUDPDatagramData dg in result)
				dg.ReceivedFrom = yReceivedFrom;
			return result;
		}

		/// <summary>
		/// Die Empfangsbestätigungen eines empfangenen Pakets (einzeln oder als Array serialisiert).
		/// </summary>
		public static List<SubscriptionUDPDatagramAcknowlegdeData> DeserializeAcknowlegdementData(byte[] yData, IPEndPoint yReceivedFrom, BinaryFormatter yFormy)
		{
			object obj = Deserialize(yData, yFormy);
			List<SubscriptionUDPDatagramAcknowlegdeData> result = new List<SubscriptionUDPDatagramAcknowlegdeData>();
			if (obj is SubscriptionUDPDatagramAcknowlegdeData[])
				result.AddRange((SubscriptionUDPDatagramAcknowlegdeData[])obj);
			else if (obj is SubscriptionUDPDatagramAcknowlegdeData)
				result.Add((SubscriptionUDPDatagramAcknowlegdeData)obj);
			foreach (SubscriptionUDPDatagramAcknowlegdeData ack in result)
				ack.ReceivedFrom = yReceivedFrom;
			return result;
		}

		/// <summary>
		/// Die Aktivierung aus den zusammengesetzten Daten; null, wenn sie nicht lesbar sind.
		/// </summary>
		public static SubscriptionActivationArgs DeserializeActivationArgs(SubscriptionUDPActivationData yData, BinaryFormatter yFormy, ExceptionListener yListener = null)
		{
			ExceptionListener _el = new ExceptionListener(nameof(DeserializeActivationArgs));
			try
			{
				return Deserialize(yData.ActivationData, yFormy) as SubscriptionActivationArgs;
			}
			catch (Exception ex)
			{
				_el.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				_el.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return null;
		}
	}
}
