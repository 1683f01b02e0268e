/*
 * Holds one UDP-delivered subscription activation: an id, a Unix-based timestamp, raw activation
 * bytes and the sender's endpoint. FillFrom copies the datagram's metadata, and CreateArgsFromData
 * hands this object to UDPUtilities to build activation arguments.
 */
using System;

using System.Net.Sockets;
using System.Net;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Subscriptions.UDPDelivery
{
	[Serializable]
	public class SubscriptionUDPActivationData
	{
		#region Fields

		private long _id;
		private long _timestamp;
		private byte[] _activationData;
		private IPEndPoint _receivedFrom;

		#endregion Fields

		#region Constructors

		public SubscriptionUDPActivationData()
		{
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Copies only id, timestamp and sender; ActivationData is left as it was, so it has to be
		/// assigned separately.
		/// </summary>
		internal void FillFrom(SubscriptionUDPDatagramData yDataGram)
		{
			_id = yDataGram.Id;
			_timestamp = yDataGram.Timestamp;
			_receivedFrom = yDataGram.ReceivedFrom;
		}

		/// <summary>
		/// This instance, the formatter and the optional listener are passed straight to
		/// UDPUtilities.
		/// </summary>
		internal SubscriptionActivationArgs CreateArgsFromData(System.Runtime.Serialization.Formatters.Binary.BinaryFormatter yFormy, ExceptionListener yListener = null)
		{
			return UDPUtilities.DeserializeActivationArgs(this, yFormy, yListener);
		}

		#endregion Methods

		#region Properties

		public long Timestamp
		{
			get { return _timestamp; }
			set { _timestamp = value; }
		}

		/// <summary>
		/// Exposes the same stored long as Timestamp, converted to a DateTime; setting it
		/// overwrites Timestamp.
		/// </summary>
		public DateTime TimestampDT
		{
			get { return CALNETEC.Common.DataHelpers.ConvertUnixTimestamp(_timestamp); }
			set { _timestamp = CALNETEC.Common.DataHelpers.ConvertUnixTimestamp(value); }
		}

		public byte[] ActivationData
		{
			get { return _activationData; }
			set { _activationData = value; }
		}

		public long Id
		{
			get { return _id; }
			set { _id = value; }
		}

		public IPEndPoint ReceivedFrom
		{
			get { return _receivedFrom; }
			set { _receivedFrom = value; }
		}

		#endregion Properties
	}
}
