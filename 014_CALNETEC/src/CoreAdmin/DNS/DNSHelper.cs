/*
 * Sends hand-built DNS queries over UDP and parses the replies without a resolver library.
 * QueryRecords encodes the question with BuildQuery, tries each DNS server found by GetDnsServers
 * in turn, and returns the first reply whose ID matches, as parsed by ParseAnswer. ParseAnswer
 * relies on ReadUShort for big-endian fields and on ReadName for labels and compression pointers.
 * GetMXServersByDNS builds on this by filtering the MX records and ordering them by preference.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace CALNETEC.Common.Net.DNS
{
	/// <summary>
	/// DNS-Typen der abgefragten Records (Typcodes des DNS-Protokolls).
	/// </summary>
	[Serializable()]
	public enum DnsType
	{
		A = 1,
		MX = 15
	}

	/// <summary>
	/// Ein Record aus der Antwort eines DNS-Servers.
	/// </summary>
	[Serializable()]
	public class DnsRecordBase
	{
		private string _name;
		private int _type;
		private DnsClass _class;
		private int _timeToLive;
		private string _data;
		private int _preference;

		public DnsRecordBase(string yName, int yType, DnsClass yClass, int yTimeToLive, string yData, int yPreference)
		{
			_name = yName;
			_type = yType;
			_class = yClass;
			_timeToLive = yTimeToLive;
			_data = yData;
			_preference = yPreference;
		}

		public string Name { get { return _name; } }
		public DnsType Type { get { return (DnsType)_type; } }
		public DnsClass Class { get { return _class; } }
		public int TimeToLive { get { return _timeToLive; } }
		/// <summary>
		/// Inhalt des Records: Adresse bei A, Mailserver bei MX, sonst die Rohdaten hexadezimal.
		/// </summary>
		public string Data { get { return _data; } }
		/// <summary>
		/// Priorität eines MX-Records (kleiner ist bevorzugt).
		/// </summary>
		public int Preference { get { return _preference; } }

		public override string ToString()
		{
			// A type with no DnsType member is shown by number; for example, a record of type 16
			// prints as "TYPE16".
			string type = Enum.IsDefined(typeof(DnsType), _type) ? ((DnsType)_type).ToString() : "TYPE" + _type;
			return _type == (int)DnsType.MX
				? string.Format("{0} {1} {2} {3} {4} {5}", _name, _timeToLive, _class, type, _preference, _data)
				: string.Format("{0} {1} {2} {3} {4}", _name, _timeToLive, _class, type, _data);
		}
	}

	/// <summary>
	/// Kopf der Antwort eines DNS-Servers.
	/// </summary>
	[Serializable()]
	public class DnsResponse
	{
		private DnsReturnCode _returnCode;
		public DnsResponse(DnsReturnCode yReturnCode) { _returnCode = yReturnCode; }
		public DnsReturnCode ReturnCode { get { return _returnCode; } }
	}

	/// <summary>
	/// Ergebnis einer DNS-Abfrage.
	/// </summary>
	[Serializable()]
	public class DnsQueryResult
	{
		private DnsResponse _response;
		private bool _authoritativeAnswer;
		private DnsRecordBase[] _records;

		public DnsQueryResult(DnsResponse yResponse, bool yAuthoritativeAnswer, DnsRecordBase[] yRecords)
		{
			_response = yResponse;
			_authoritativeAnswer = yAuthoritativeAnswer;
			_records = yRecords;
		}

		public DnsResponse Response { get { return _response; } }
		public bool AuthoritativeAnswer { get { return _authoritativeAnswer; } }
		/// <summary>
		/// Die Records der Antwort-Sektion.
		/// </summary>
		public DnsRecordBase[] Records { get { return _records; } }
	}

	/// <summary>
	/// DNS-Abfragen über UDP an die DNS-Server der Netzwerkschnittstellen dieser Maschine.
	/// </summary>
	public static class DNSHelper
	{
		private const int DnsPort = 53;
		private const int TimeOutMilliseconds = 5000;

		/// <summary>
		/// Ein Hostname ohne Domäne wird um die DNS-Domäne dieser Maschine ergänzt.
		/// </summary>
		public static string EnsureDomainName(string yHostName)
		{
			// A name that already holds a dot counts as qualified and is returned unchanged.
			if (yHostName.IndexOf('.') >= 0)
			{
				return yHostName;
			}
			string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
			// With the domain "example.org", "srv" becomes "srv.example.org". Without a domain,
			// the name stays bare.
			return string.IsNullOrEmpty(domain) ? yHostName : yHostName + "." + domain;
		}

		/// <summary>
		/// Die Mailserver der Domäne, nach Priorität geordnet.
		/// </summary>
		public static string[] GetMXServersByDNS(string yDomainName)
		{
			List<DnsRecordBase> mxRecords = new List<DnsRecordBase>();
			// Records of other types that come in the answer section are dropped here.
			foreach (DnsRecordBase record in QueryRecords(yDomainName, DnsType.MX).Records)
			{
				if (record.Type == DnsType.MX)
				{
					mxRecords.Add(record);
				}
			}
			// Sorts ascending by Preference, so preferences 20 and 10 give the server with 10
			// first. The order of equal preferences is not fixed, because List.Sort is not stable.
			mxRecords.Sort(delegate(DnsRecordBase x, DnsRecordBase y) { return x.Preference.CompareTo(y.Preference); });
			return mxRecords.ConvertAll<string>(delegate(DnsRecordBase r) { return r.Data; }).ToArray();
		}

		/// <summary>
		/// Fragt die Records des Typs yType für yDomainName beim ersten antwortenden DNS-Server ab.
		/// Wirft, wenn kein Server antwortet.
		/// </summary>
		public static DnsQueryResult QueryRecords(string yDomainName, DnsType yType)
		{
			byte[] query = BuildQuery(yDomainName, yType);
			// Seeded so that, when no server is known, this exception is the one thrown at the
			// end.
			Exception lastError = new InvalidOperationException("Es ist kein DNS-Server bekannt.");
			foreach (IPAddress server in GetDnsServers())
			{
				try
				{
					using (UdpClient client = new UdpClient(server.AddressFamily))
					{
						// Without this timeout, Receive would block forever on a silent server.
						// When it runs out, the SocketException is caught and the next server is
						// tried.
						client.Client.ReceiveTimeout = TimeOutMilliseconds;
						client.Send(query, query.Length, new IPEndPoint(server, DnsPort));
						IPEndPoint remote = null;
						byte[] answer = client.Receive(ref remote);
						// Needs at least the 12-byte header and the same two ID bytes as the
						// query. A reply that fails this leaves lastError unchanged and moves on
						// to the next server.
						if (answer.Length >= 12 && answer[0] == query[0] && answer[1] == query[1])
						{
							return ParseAnswer(answer);
						}
					}
				}
				catch (Exception ex)
				{
					lastError = ex;
				}
			}
			throw lastError;
		}

		private static List<IPAddress> GetDnsServers()
		{
			List<IPAddress> servers = new List<IPAddress>();
			foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
			{
				// Interfaces that are down are skipped. Interfaces whose state is Unknown are
				// still asked for DNS servers.
				if (ni.OperationalStatus != OperationalStatus.Up && ni.OperationalStatus != OperationalStatus.Unknown)
				{
					continue;
				}
				foreach (IPAddress address in ni.GetIPProperties().DnsAddresses)
				{
					// The same server listed on several interfaces is tried only once, at the
					// place where it first appears.
					if (!servers.Contains(address))
					{
						servers.Add(address);
					}
				}
			}
			return servers;
		}

		private static byte[] BuildQuery(string yDomainName, DnsType yType)
		{
			List<byte> query = new List<byte>();
			// The random ID fills the first two header bytes. QueryRecords uses it to match the
			// reply to this query.
			int id = new Random().Next(ushort.MaxValue);
			query.AddRange(new byte[] { (byte)(id >> 8), (byte)id, 0x01, 0x00, 0, 1, 0, 0, 0, 0, 0, 0 });
			// Each label is written as a length byte followed by its ASCII bytes. For example,
			// "a.bc." becomes 1 'a' 2 'b' 'c' and then the closing zero byte added below.
			foreach (string label in yDomainName.TrimEnd('.').Split('.'))
			{
				byte[] bytes = Encoding.ASCII.GetBytes(label);
				query.Add((byte)bytes.Length);
				query.AddRange(bytes);
			}
			query.Add(0);
			query.AddRange(new byte[] { 0, (byte)yType, 0, (byte)DnsClass.IN });
			return query.ToArray();
		}

		private static DnsQueryResult ParseAnswer(byte[] yAnswer)
		{
			// Reads the flag bits of the header. The AA bit sits in byte 2, and the return code is
			// the low four bits of byte 3.
			bool authoritative = (yAnswer[2] & 0x04) != 0;
			DnsReturnCode returnCode = (DnsReturnCode)(yAnswer[3] & 0x0F);
			int questions = ReadUShort(yAnswer, 4);
			int answers = ReadUShort(yAnswer, 6);
			int offset = 12;
			for (int i = 0; i < questions; i++)
			{
				ReadName(yAnswer, ref offset);
				// Skips the QTYPE and QCLASS that follow each echoed question name.
				offset += 4;
			}
			List<DnsRecordBase> records = new List<DnsRecordBase>();
			for (int i = 0; i < answers; i++)
			{
				string name = ReadName(yAnswer, ref offset);
				int type = ReadUShort(yAnswer, offset);
				DnsClass dnsClass = (DnsClass)ReadUShort(yAnswer, offset + 2);
				// The 32-bit TTL is put together from two 16-bit halves. The offset then jumps
				// over the 10 fixed bytes: type, class, TTL and data length.
				int ttl = (ReadUShort(yAnswer, offset + 4) << 16) | ReadUShort(yAnswer, offset + 6);
				int length = ReadUShort(yAnswer, offset + 8);
				offset += 10;
				string data;
				int preference = 0;
				if (type == (int)DnsType.A && length == 4)
				{
					data = new IPAddress(new byte[] { yAnswer[offset], yAnswer[offset + 1], yAnswer[offset + 2], yAnswer[offset + 3] }).ToString();
				}
				else if (type == (int)DnsType.MX)
				{
					preference = ReadUShort(yAnswer, offset);
					// Uses a copy of the offset, so that ReadName cannot move past the record. The
					// record is left only through the offset += length below.
					int dataOffset = offset + 2;
					data = ReadName(yAnswer, ref dataOffset);
				}
				else
				{
					// Other data is kept as hex with dashes, such as "0A-1B".
					data = BitConverter.ToString(yAnswer, offset, length);
				}
				offset += length;
				records.Add(new DnsRecordBase(name, type, dnsClass, ttl, data, preference));
			}
			return new DnsQueryResult(new DnsResponse(returnCode), authoritative, records.ToArray());
		}

		private static int ReadUShort(byte[] yData, int yOffset)
		{
			// Big-endian: the bytes 0x01 0x02 give 258.
			return (yData[yOffset] << 8) | yData[yOffset + 1];
		}

		private static string ReadName(byte[] yData, ref int yOffset)
		{
			StringBuilder name = new StringBuilder();
			int offset = yOffset;
			bool jumped = false;
			while (yData[offset] != 0)
			{
				// Two top bits set mark a compression pointer. Its low 14 bits give an absolute
				// offset; for example, 0xC0 0x0C points to offset 12, just after the header.
				if ((yData[offset] & 0xC0) == 0xC0)
				{
					if (!jumped)
					{
						// Only the first pointer decides where the caller continues, two bytes
						// after it. Pointers followed later do not move the caller's offset.
						yOffset = offset + 2;
					}
					offset = ((yData[offset] & 0x3F) << 8) | yData[offset + 1];
					jumped = true;
					continue;
				}
				int length = yData[offset];
				if (name.Length > 0)
				{
					name.Append('.');
				}
				name.Append(Encoding.ASCII.GetString(yData, offset + 1, length));
				offset += length + 1;
			}
			if (!jumped)
			{
				// A name with no pointer ends at its zero byte, so the caller continues one byte
				// after that byte.
				yOffset = offset + 1;
			}
			return name.ToString();
		}
	}
}
