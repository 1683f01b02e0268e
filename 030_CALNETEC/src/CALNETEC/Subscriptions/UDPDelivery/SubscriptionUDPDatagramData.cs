/*
 * Carries a datagram's id, Unix timestamp, byte-sized Sequence and SequenceCount values and a byte
 * array Buffer, serialized through ISerializable under the short entry names ID, TS, S, SC and B.
 * The serialization constructor restores each field by matching those names, so entry order is
 * irrelevant, and any absent entry leaves its field at zero or null. ReceivedFrom is
 * non-serialized, so deserialization leaves it null until the receiver fills it in.
 */
namespace CALNETEC.Subscriptions.UDPDelivery
{
	using System;
	using System.Net;
	using System.Net.Sockets;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;
	using CALNETEC.Common;

	/// <summary>
	/// Diese Klasse implementiert ein Diagram in SubscriptionUDPActivationData.
	/// </summary>
	[Serializable]
	internal class SubscriptionUDPDatagramData : ISerializable
	{
		private static BinaryFormatter _formyx = new BinaryFormatter();

		#region properties

		private long _id;

		public long Timestamp
		{
			get => _timestamp;
			set => _timestamp = value;
		}
		
		/// <summary>
		/// Derived from _timestamp on every get and written back on set, so Timestamp and
		/// TimestampDT always share one stored value.
		/// </summary>
		public DateTime TimestampDT
		{
			get => DataHelpers.ConvertUnixTimestamp(_timestamp);
			set => _timestamp = DataHelpers.ConvertUnixTimestamp(value);
		}
		private long _timestamp;
		
		/// <summary>
		/// Sequence and SequenceCount are bytes, so each holds only 0 to 255, and the count of
		/// datagrams is limited to that range.
		/// </summary>
		public byte Sequence
		{
			get => _sequence;
			set => _sequence = value;
		}
		private byte _sequence;
		
		public byte SequenceCount
		{
			get => _sequenceCount;
			set => _sequenceCount = value;
		}
		private byte _sequenceCount;
		
		public byte[] Buffer
		{
			get => _buffer;
			set => _buffer = value;
		}
		private byte[] _buffer;
		#endregion

		public long Id
		{
			get => _id;
			set => _id = value;
		}
		
		[NonSerialized]
		private IPEndPoint _receivedFrom;
		public IPEndPoint ReceivedFrom
		{
			get { return _receivedFrom; }
			set { _receivedFrom = value; }
		}

		#region constructors

		// default constructor
		public SubscriptionUDPDatagramData()
		{
		}
		
		public SubscriptionUDPDatagramData(SerializationInfo info, StreamingContext context)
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
					case "S":
						this._sequence = ((byte)(item.Value));
						break;
					case "SC":
						this._sequenceCount = ((byte)(item.Value));
						break;
					// A buffer that was null when serialized comes back as null, because casting
					// null to byte[] succeeds.
					case "B":
						this._buffer = ((byte[])(item.Value));
						break;
				}
			}
		}
		#endregion

		#region public methods

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Each name and cast here must match a case in the serialization constructor, or that
			// field stays at its default after deserialization.
			info.AddValue("ID", (long)this._id);
			info.AddValue("TS", (long)this._timestamp);
			info.AddValue("S", (byte)this._sequence);
			info.AddValue("SC", (byte)this._sequenceCount);
			info.AddValue("B", (object)this._buffer);
		}
		#endregion
	}

}
