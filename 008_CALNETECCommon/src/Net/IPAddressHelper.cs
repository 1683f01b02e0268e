/*
 * Static helpers for IPv4 addresses held as IPAddress, text, byte arrays or long numbers. Two
 * numeric layouts appear: FromIPAddress and FromBytes put the first octet in the lowest byte, as
 * the IPAddress(long) constructor expects, while ConvertIPAddressToComparable puts it in the
 * highest byte so numeric order follows address order for range checks and arithmetic. On these
 * rest text validation, common-prefix subnet masks, private and link-local range tests, choice of
 * a preferred local address, MAC address text conversion and byte-order reversal for integer
 * types.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;
using System.Globalization;

namespace CALNETEC.Common.Net
{
	/// <summary>
	/// Zusammenfassung für IPAddressHelper.
	/// </summary>
	public class IPAddressHelper
	{
		private static System.Text.RegularExpressions.Regex _ip4Regex;
		
		public static Regex IP4Regex
		{
			get
			{
				if(_ip4Regex == null)
				{
					// The pattern is not anchored, so IsIP4Address compares the match against the
					// whole text itself.
					_ip4Regex = new Regex(@"(?<IP1>[0-9][0-9]*)\.(?<IP2>[0-9][0-9]*)\.(?<IP3>[0-9][0-9]*)\.(?<IP4>[0-9][0-9]*)", RegexOptions.Compiled);
				}
				return IPAddressHelper._ip4Regex;
			}
		}

		public static bool IsIP4Address(string yIPAddressText)
		{
			string text = yIPAddressText.Trim();
			bool ip4Match = false;
			foreach(Match match in IP4Regex.Matches(text))
			{
				if(match.Success && match.Value == text)
				{
					ip4Match = true;
					foreach(string groupName in new string[]{"IP1","IP2","IP3","IP4"})
					{
						if(!GroupIsIntAndInLimit(match, groupName, 0, 255))
						{
							ip4Match = false;
							break;
						}
					}
				}
			}
			return ip4Match;
		}

		private static bool GroupIsIntAndInLimit(Match yMatch, string yGroupName, int yMin, int yMax)
		{
			System.Text.RegularExpressions.Group group = yMatch.Groups[yGroupName];
			if(group != null)
			{
				// An octet that ConvertToInt turns into -1 fails any range whose minimum is 0 or
				// more.
				int grValue = DataHelpers.ConvertToInt(group.Value, -1);
				return (grValue >= yMin) && (grValue <= yMax);
			}
			else
			{
				return false;
			}
		}

		public static long FromIPAddress(IPAddress yIPA)
		{
			long iplong = 0;
			byte[] ipbytes = yIPA.GetAddressBytes();
			for(int i = 0; i < ipbytes.Length; i++)
			{
				long j = 1 << i*8;
				iplong += j * ipbytes[i];
			}
			return iplong;
		}

		public static IPAddress FromLong(long yIPA)
		{
			return new IPAddress(yIPA);
		}

		public static IPAddress CalcSubNetMask(params IPAddress[] yAdresses)
		{
			long calcMask = 0;
			if(yAdresses.Length > 0)
			{
				ArrayList erg = new ArrayList();
				foreach(IPAddress address in yAdresses)
				{
					erg.Add(FromIPAddress(address));
				}
				long[] ipas = erg.ToArray(typeof(long)) as long[];
				bool maskoverflow = false;
				for(int i = 0; i < 8 && !maskoverflow; i++)
				{
					for(int j = 7; j >= 0; j--)
					{
						long current = (uint)(1 << (i*8 + j));
						bool found = true;
						long compare = ipas[0] & current;
						for(int z = 1; z < ipas.Length; z++)
						{
							if((ipas[z] & current) != compare)
							{
								found = false;
								break;
							}
						}
						if(found)
						{
							calcMask |= current;
						}
						else
						{
							maskoverflow = true;
							break;
						}
						if(maskoverflow)
						{
							break;
						}
					}
				}
			}
			return IPAddressHelper.FromLong(calcMask);
		}

		public static bool CheckSubNetMask(IPAddress ySubNetMask, params IPAddress[] yAdresses)
		{
			long calcmask = FromIPAddress(IPAddressHelper.CalcSubNetMask(yAdresses));
			long compareMask = FromIPAddress(ySubNetMask);
			for(int i = 0; i < 64; i++)
			{
				long current = 1 << i;
				if((compareMask & current) == current && (calcmask & current) != current)
				{
					return false;
				}
			}
			return true;
		}

		public static IPAddress FromBytes(byte[] yBuffer)
		{
			long buffer = 0;
			// BinaryReader reads little-endian, so byte 0 becomes the lowest byte, as
			// IPAddress(long) expects; buffers of any other length give 0.0.0.0.
			if(yBuffer.Length == 4)
			{
				buffer = (long)(new BinaryReader(new MemoryStream(yBuffer))).ReadUInt32();
			}
			return new IPAddress(buffer);
		}

		public static long ConvertIPAddressToComparable(IPAddress yIPA)
		{
			long ipAsComparable = 0;
			byte[] ipbytes = yIPA.GetAddressBytes();
			for(int i = 0; i < ipbytes.Length; i++)
			{
				long j = 1 << (3 - i)*8;
				ipAsComparable += j * ipbytes[i];
			}
			return ipAsComparable;
		}

		public static IPAddress ConvertComparableToIPAddress(long yComparable)
		{
			long result = yComparable;
			long ipraw = 0;
			for(int i = 0; i < 4; i++)
			{
				// Takes each octet from its big-endian position and moves it to the low-first
				// layout of IPAddress(long), undoing ConvertIPAddressToComparable.
				long j = (Convert.ToInt64(Convert.ToByte((((result) & (255 << ((3 - i)*8))) >> ((3 - i)*8))))) << ((i)*8);
				ipraw += j;
			}
			return new IPAddress(ipraw);
		}

		public static bool IsIPAddressInRange(IPAddress yAddress, IPAddress yIPStart, IPAddress yIPEnd)
		{
			long lowVal = IPAddressHelper.ConvertIPAddressToComparable(yIPStart);
			long highVal = IPAddressHelper.ConvertIPAddressToComparable(yIPEnd);
			long testVal = IPAddressHelper.ConvertIPAddressToComparable(yAddress);
			
			// Both bounds are inclusive.
			return (lowVal <= testVal && testVal <= highVal);
		}

		public static bool IsIPAddressIn192Range(IPAddress yAddress)
		{
			return IPAddressHelper.IsIPAddressInRange(yAddress, IPAddress.Parse("192.168.0.0"), IPAddress.Parse("192.168.255.255"));
		}

		public static bool IsIPAddressIn172Range(IPAddress yAddress)
		{
			return IPAddressHelper.IsIPAddressInRange(yAddress, IPAddress.Parse("172.16.0.0"), IPAddress.Parse("172.31.255.255"));
		}

		public static bool IsPrivateIP(IPAddress yAddress)
		{
			return 
				IPAddressHelper.IsIPAddressInRange(yAddress, IPAddress.Parse("10.0.0.0"), IPAddress.Parse("10.255.255.255")) || // 10.0.0.0/8
				IPAddressHelper.IsIPAddressInRange(yAddress, IPAddress.Parse("172.16.0.0"), IPAddress.Parse("172.31.255.255")) || // 172.16.0.0/12
				IPAddressHelper.IsIPAddressInRange(yAddress, IPAddress.Parse("192.168.0.0"), IPAddress.Parse("192.168.255.255")); //192.168.0.0/16
		}

		public static bool IsZeroConfIP(IPAddress yAddress)
		{
			return IPAddressHelper.IsIPAddressInRange(yAddress, IPAddress.Parse("169.254.1.0"), IPAddress.Parse("169.254.254.255")); // 169.254.0.0/16
		}

		public static bool IsLoopBack(IPAddress yAddress)
		{
			return yAddress.Equals(IPAddress.Loopback);
		}

		public static IPAddress GetPreferredIPAddress()
		{
			return GetPreferredIPAddress(NetworkAdapterInfo.GetLocalIPAddressesByNAI(), IPAddress.Loopback);
		}

		public static IPAddress GetPreferredIPAddress(IPAddress[] yAddresses, IPAddress yFallback)
		{
			// IPAddress.Any marks a slot as still empty; each slot keeps the first address of its
			// kind.
			IPAddress ipPrivate = IPAddress.Any;
			IPAddress ipZeroConf = IPAddress.Any;
			IPAddress ipPublic = IPAddress.Any;

			foreach(IPAddress yAddress in yAddresses)
			{
				if(!IPAddressHelper.IsLoopBack(yAddress))
				{
					// Once a zero-conf address is stored, a later one fails this test and the
					// private test, so it can fill the public slot.
					if(IPAddressHelper.IsZeroConfIP(yAddress) && ipZeroConf.Equals(IPAddress.Any))
					{
						ipZeroConf = yAddress;
					}
					else if(IPAddressHelper.IsPrivateIP(yAddress) && ipPrivate.Equals(IPAddress.Any))
					{
						ipPrivate = yAddress;
					}
					else if(ipPublic.Equals(IPAddress.Any)) // public ip
					{
						ipPublic = yAddress;
					}
				}
			}
			
			// The order of preference is private, then zero-conf, then public, then yFallback,
			// which is also returned for an empty array or for loopback addresses only.
			if(!ipPrivate.Equals(IPAddress.Any))
			{
				return ipPrivate;
			}
			else if(!ipZeroConf.Equals(IPAddress.Any))
			{
				return ipZeroConf;
			}
			else if(!ipPublic.Equals(IPAddress.Any))
			{
				return ipPublic;
			}
			else
			{
				return yFallback;
			}
		}

		public static string MACAddressToTring(byte[] yMACAddress)
		{
			// Short input is filled with zero bytes at the end and long input is cut to six bytes:
			// {0x00, 0x1A, 0x2B} becomes "001A2B000000", twelve uppercase hex digits without
			// separators.
			byte[] adr = new byte[6];
			if(yMACAddress.Length != 6)
			{
				int l = yMACAddress.Length;
				if(l > 6)
				{
					l = 6;
				}
				Array.Copy(yMACAddress, 0, adr, 0, l);
			}
			else
			{
				adr = yMACAddress;
			}
			StringBuilder erg = new StringBuilder();
			foreach(byte ch in adr)
			{
				erg.AppendFormat("{0:X2}", ch);
			}
			return erg.ToString();
		}

		public static byte[] MACAddressFromString(string yText)
		{	
			byte[] erg = new byte[6];
			// Short text is padded with '0' on the left, so "1A2B" gives 00 00 00 00 1A 2B. A
			// character that is not a hex digit, such as ':', makes Byte.Parse throw.
			string text = StringHelpers.Left(yText, 12).PadLeft(12, '0');
			for(int i = 0; i < 6; i++)
			{
				erg[i] = Byte.Parse(text.Substring(i*2, 2), NumberStyles.HexNumber);
			}
			return erg;
		}

		public static IPAddress IPAddressAdd(IPAddress yAddress, int yAdditive)
		{
			long adresse = ConvertIPAddressToComparable(yAddress);
			adresse += yAdditive;
			return ConvertComparableToIPAddress(adresse);
		}

		public static String FormatIPAddress(IPAddress yIP)
		{
			if(yIP.AddressFamily == AddressFamily.InterNetworkV6)
			{
				// The brackets keep the IPv6 colons apart from a following port, as in URIs.
				return String.Format("[{0}]", yIP.ToString());
			}
			else
			{
				return yIP.ToString();
			}
		}

		public static IPAddress SelectFirstIPAddress(IPAddress[] yIPs)
		{
			IPAddress ipVersion4 = null;
			IPAddress ipOther = null;
			// Gives the first IPv4 address, else the first address of any family, else null for an
			// empty array.
			foreach (IPAddress ip in yIPs)
			{
				if (ipVersion4 == null && ip.AddressFamily == AddressFamily.InterNetwork)
				{
					ipVersion4 = ip;
				}
				if (ipOther == null)
				{
					ipOther = ip;
				}
			}
			if(ipVersion4 != null)
			{
				return ipVersion4;
			}
			else
			{
				return ipOther;
			}
		}

		public static String FormatFirstSelectedIPAddress(IPAddress[] yIPs)
		{
			string ipVersion4 = null;
			string ipOther = null;
			foreach (IPAddress ip in yIPs)
			{
				if (ipVersion4 == null && ip.AddressFamily == AddressFamily.InterNetwork)
				{
					ipVersion4 = FormatIPAddress(ip);
				}
				if (ipOther == null)
				{
					ipOther = FormatIPAddress(ip);
				}
			}
			string erg;
			if(ipVersion4 != null)
			{
				erg = ipVersion4;
			}
			else
			{
				erg = ipOther;
			}
			// Unlike SelectFirstIPAddress, an empty array gives "" rather than null.
			if(erg == null)
			{
				erg = "";
			}
			return erg;
		}

		public static UInt64 NetworkToHostOrder(UInt64 yWert)
		{
			UInt64 erg = 0;
			// Reverses the byte positions whatever the machine's byte order, so 0x1122334455667788
			// becomes 0x8877665544332211. NetworkToHostOrder and HostToNetworkOrder share
			// identical bodies, so applying either one twice restores the input.
			for(int wIndex = 0; wIndex < 8; wIndex++)
			{
				UInt64 mask = Convert.ToUInt64(255) << (wIndex*8);
				UInt64 Unter = yWert & mask;
				erg += (Unter >> (wIndex*8)) << ((7 - wIndex) * 8);
			}
			return erg;
		}

		public static Int64 NetworkToHostOrder(Int64 yWert)
		{
			Int64 erg = 0;
			for(int wIndex = 0; wIndex < 8; wIndex++)
			{
				Int64 mask = Convert.ToInt64(255) << (wIndex*8);
				Int64 Unter = yWert & mask;
				// The & 255 is needed because >> on a negative value fills with sign bits, which
				// would spill into the higher bytes of erg.
				erg += ((Unter >> (wIndex*8)) & 255) << ((7 - wIndex) * 8);
			}
			return erg;
		}

		public static UInt32 NetworkToHostOrder(UInt32 yWert)
		{
			UInt32 erg = 0;
			for(int wIndex = 0; wIndex < 4; wIndex++)
			{
				UInt32 mask = Convert.ToUInt32(255) << (wIndex*8);
				UInt32 Unter = yWert & mask;
				// Example: 0x12345678 becomes 0x78563412.
				erg += (Unter >> (wIndex*8)) << ((3 - wIndex) * 8);
			}
			return erg;
		}

		public static Int32 NetworkToHostOrder(Int32 yWert)
		{
			Int32 erg = 0;
			for(int wIndex = 0; wIndex < 4; wIndex++)
			{
				Int32 mask = Convert.ToInt32(255) << (wIndex*8);
				Int32 Unter = yWert & mask;
				erg += ((Unter >> (wIndex*8)) & 255) << ((3 - wIndex) * 8);
			}
			return erg;
		}

		public static UInt16 NetworkToHostOrder(UInt16 yWert)
		{
			// Computed in UInt32; erg never exceeds 0xFFFF, so Convert.ToUInt16 cannot overflow.
			UInt32 Kl = Convert.ToUInt32(yWert);
			UInt32 erg = 0;
			for(int wIndex = 0; wIndex < 2; wIndex++)
			{
				UInt32 mask = Convert.ToUInt32(255) << (wIndex*8);
				UInt32 Unter = Kl & mask;
				erg += (Unter >> (wIndex*8)) << ((1 - wIndex) * 8);
			}
			return Convert.ToUInt16(erg);
		}

		public static Int16 NetworkToHostOrder(Int16 yWert)
		{
			// erg stays within 0..0xFFFF, and the unchecked cast maps values above 0x7FFF to
			// negatives: 0x0080 becomes 0x8000, which is -32768.
			Int32 Kl = Convert.ToInt32(yWert);
			Int32 erg = 0;
			for(int wIndex = 0; wIndex < 2; wIndex++)
			{
				Int32 mask = Convert.ToInt32(255) << (wIndex*8);
				Int32 Unter = Kl & mask;
				erg += (Unter >> (wIndex*8)) << ((1 - wIndex) * 8);
			}
			return unchecked((Int16)erg);
		}

		/// <summary>
		/// Same reversal as NetworkToHostOrder for each width; the overloads below differ only in
		/// type.
		/// </summary>
		public static UInt64 HostToNetworkOrder(UInt64 yWert)
		{
			UInt64 erg = 0;
			for(int wIndex = 0; wIndex < 8; wIndex++)
			{
				UInt64 mask = Convert.ToUInt64(255) << (wIndex*8);
				UInt64 Unter = yWert & mask;
				erg += (Unter >> (wIndex*8)) << ((7 - wIndex) * 8);
			}
			return erg;
		}

		public static Int64 HostToNetworkOrder(Int64 yWert)
		{
			Int64 erg = 0;
			for(int wIndex = 0; wIndex < 8; wIndex++)
			{
				Int64 mask = Convert.ToInt64(255) << (wIndex*8);
				Int64 Unter = yWert & mask;
				erg += ((Unter >> (wIndex*8)) & 255) << ((7 - wIndex) * 8);
			}
			return erg;
		}

		public static UInt32 HostToNetworkOrder(UInt32 yWert)
		{
			UInt32 erg = 0;
			for(int wIndex = 0; wIndex < 4; wIndex++)
			{
				UInt32 mask = Convert.ToUInt32(255) << (wIndex*8);
				UInt32 Unter = yWert & mask;
				erg += (Unter >> (wIndex*8)) << ((3 - wIndex) * 8);
			}
			return erg;
		}

		public static Int32 HostToNetworkOrder(Int32 yWert)
		{
			Int32 erg = 0;
			for(int wIndex = 0; wIndex < 4; wIndex++)
			{
				Int32 mask = Convert.ToInt32(255) << (wIndex*8);
				Int32 Unter = yWert & mask;
				erg += ((Unter >> (wIndex*8)) & 255) << ((3 - wIndex) * 8);
			}
			return erg;
		}

		public static UInt16 HostToNetworkOrder(UInt16 yWert)
		{
			UInt32 Kl = Convert.ToUInt32(yWert);
			UInt32 erg = 0;
			for(int wIndex = 0; wIndex < 2; wIndex++)
			{
				UInt32 mask = Convert.ToUInt32(255) << (wIndex*8);
				UInt32 Unter = Kl & mask;
				erg += (Unter >> (wIndex*8)) << ((1 - wIndex) * 8);
			}
			return Convert.ToUInt16(erg);
		}

		public static Int16 HostToNetworkOrder(Int16 yWert)
		{
			Int32 Kl = Convert.ToInt32(yWert);
			Int32 erg = 0;
			for(int wIndex = 0; wIndex < 2; wIndex++)
			{
				Int32 mask = Convert.ToInt32(255) << (wIndex*8);
				Int32 Unter = Kl & mask;
				erg += (Unter >> (wIndex*8)) << ((1 - wIndex) * 8);
			}
			return unchecked((Int16)erg);
		}
	}
}
