/*
 * Stores a long activation id and a long Unix timestamp, serialized through ISerializable under
 * the entry names "ID" and "TS". The serialization constructor matches entries by name, so their
 * order does not matter, and ReceivedFrom is non-serialized and left null until a caller sets it.
 */
namespace CALNETEC.Subscriptions.UDPDelivery
{
	using System;
	using System.Net;
	using System.Net.Sockets;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;
	using CALNETEC.Common;

	[Serializable]
	internal class SubscriptionUDPDatagramAcknowlegdeData : ISerializable
	{
		public long Timestamp
		{
			get => _timestamp;
			set => _timestamp = value;
		}
		
		/// <summary>
		/// Has no field of its own: it is converted from and back to _timestamp through
		/// DataHelpers.ConvertUnixTimestamp, so it always agrees with Timestamp.
		/// </summary>
		public DateTime TimestampDT
		{
			get => DataHelpers.ConvertUnixTimestamp(_timestamp);
			set => _timestamp = DataHelpers.ConvertUnixTimestamp(value);
		}
		private long _timestamp;
		
		public long ActivationId
		{
			get => _id;
			set => _id = value;
		}
		private long _id;
		
		[NonSerialized]
		private IPEndPoint _receivedFrom;
		public IPEndPoint ReceivedFrom
		{
			get { return _receivedFrom; }
			set { _receivedFrom = value; }
		}

		#region constructors

		// default constructor
		public SubscriptionUDPDatagramAcknowlegdeData()
		{
		}
		
		/// <summary>
		/// A missing entry leaves its field at zero, and a value not boxed as long makes the cast
		/// throw.
		/// </summary>
		public SubscriptionUDPDatagramAcknowlegdeData(SerializationInfo info, StreamingContext context)
		{
			SerializationInfoEnumerator sie = info.GetEnumerator();
			while (sie.MoveNext())
			{
				SerializationEntry item = ((SerializationEntry)(sie.Current));
				switch (item.Name)
				{
					case "ID":
						this._id = ((long)(item.Value));
						break;
					case "TS":
						this._timestamp = ((long)(item.Value));
						break;
				}
			}
		}
		#endregion

		#region public methods

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These names must match the constructor's cases, or that field comes back as zero.
			info.AddValue("ID", (long)this._id);
			info.AddValue("TS", (long)this._timestamp);
		}
		#endregion
	}

}
