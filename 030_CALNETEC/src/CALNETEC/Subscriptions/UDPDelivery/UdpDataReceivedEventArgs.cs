using System;
using System.Net;

namespace CALNETEC.Subscriptions.UDPDelivery
{
	/// <summary>
	/// Handler für das Event DataReceived des UDPClientPool.
	/// </summary>
	public delegate void UdpDataReceivedEventHandler(object ySender, UdpDataReceivedEventArgs yArgs);

	/// <summary>
	/// Ein vom UDPClientPool empfangenes Datagramm.
	/// </summary>
	public class UdpDataReceivedEventArgs : EventArgs
	{
		private long _timestamp;
		private byte[] _data;
		private IPEndPoint _receivedFrom;

		public UdpDataReceivedEventArgs(long yTimestamp, byte[] yData, IPEndPoint yReceivedFrom)
		{
			_timestamp = yTimestamp;
			_data = yData;
			_receivedFrom = yReceivedFrom;
		}

		/// <summary>
		/// Unix-Zeitstempel des Empfangs.
		/// </summary>
		public long Timestamp
		{
			get { return _timestamp; }
		}

		public byte[] Data
		{
			get { return _data; }
		}

		public IPEndPoint ReceivedFrom
		{
			get { return _receivedFrom; }
		}
	}
}
