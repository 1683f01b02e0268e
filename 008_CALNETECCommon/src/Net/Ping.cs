using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace CALNETEC.Common.Net
{
	public class Ping
	{
		public class IcmpPacket
		{
			// Summary:
			// Sets the Type to ICMPConst.ICMP_ECHO to indicate this is a ping ICMP packet.
			public byte Type;
			
			// Summary:
			// Sets the SubCode to 0 to indicate this is a ping ICMP packet.
			public byte SubCode;
			
			// Summary:
			// This field is a unique packet identifier.
			public ushort Identifier;
			
			// Summary:
			// This field is a checksum field that all of the 16bit values in the packet
			// must be added up to determine a checksum value that contains all 1's.
			public ushort CheckSum;
			
			// Summary:
			// Incremented by one for each Echo Request send (ICMPConst.ICMP_ECHO).  Not
			// used for each reply (ICMPCosnt.ICMP_ECHOREPLY) sent back.
			public ushort SequenceNumber;
			
			// Summary:
			// Any data that is contained in the packet.
			public byte[] Data;
		}

		private const int SOCKET_ERROR = -1;

		// Summary:
		// Specifies the ICMP type code for the ping operation. The Internet Control
		// Message Protocol (ICMP) is defined in RFC 792. Type 8 is an Echo Request operation
		// as described in RFC 777. Set this value to 0 to specify an Echo Reply operation.
		private const int ICMP_ECHO = 8;
		
		// Summary:
		// Serializes the ICMP_PACKET structure into a generic array of bytes.
		//
		// Parameters:
		// ThisPacket:
		// An ICMP_PACKET structure to serialize.
		//
		// Buffer:
		// The buffer to write the serialized data to.
		//
		// Returns:
		// Length of buffer used
		public static int Serialize(IcmpPacket ThisPacket,
			byte[] Buffer,
			int PacketSize,
			int PingData)
		{
			int cbReturn = 0;

			// serialize the struct into the array of bytes
			byte[] byType = new byte[1];
			byType[0] = ThisPacket.Type;
			byte[] byCode = new byte[1];
			byCode[0] = ThisPacket.SubCode;
			byte[] byCheckSum = BitConverter.GetBytes(ThisPacket.CheckSum);
			byte[] byIdentifier = BitConverter.GetBytes(ThisPacket.Identifier);
			byte[] bySeqNum = BitConverter.GetBytes(ThisPacket.SequenceNumber);

			// Now copy the array members into the buffer
			Array.Copy(byType, 0, Buffer, cbReturn, byType.Length);
			cbReturn += byType.Length;

			Array.Copy(byCode, 0, Buffer, cbReturn, byCode.Length);
			cbReturn += byCode.Length;

			Array.Copy(byCheckSum, 0, Buffer, cbReturn, byCheckSum.Length);
			cbReturn += byCheckSum.Length;

			Array.Copy(byIdentifier, 0, Buffer, cbReturn, byIdentifier.Length);
			cbReturn += byIdentifier.Length;

			Array.Copy(bySeqNum, 0, Buffer, cbReturn, bySeqNum.Length);
			cbReturn += bySeqNum.Length;

			Array.Copy(ThisPacket.Data, 0, Buffer, cbReturn, PingData);
			cbReturn += PingData;

			if (cbReturn != PacketSize)
			{
				return SOCKET_ERROR;
			}

			return cbReturn;
		}

		// Summary:
		// Sets and computes the CheckSum field in the structure.
		public static ushort CheckSum(ushort[] BufferToChecksum)
		{
			int csum = 0;

			for (uint cycles=0; cycles < BufferToChecksum.Length; cycles++)
			{
				csum = csum + Convert.ToInt32(BufferToChecksum[cycles]);
			}

			// Folds the carries back into 16 bits twice, since the first fold can itself carry,
			// e.g. 0x1FFFF becomes 0x10000 and then 0x0001.
			csum = (csum >> 16)+(csum & 0xFFFF);
			csum = csum + (csum >> 16);

			return (ushort)~csum;
		}

		// Summary:
		// Send's a ping request to a specified host name.
		//
		// Parameters:
		// HostNameOrAddress:
		// Host name or IP address to ping.
		//
		// PingCount:
		// Number of echo requests to send; 0 keeps pinging without end.
		//
		// Returns:
		// True if a response was received in time, false if not.
		public static bool PingHost(System.Net.IPAddress yIpAddress, uint lngPingCount)
		{
			return PingHost(yIpAddress, lngPingCount, 1000);
		}

		/// <summary>
		/// Needs permission to open raw sockets. The result is true if any cycle got a reply within
		/// yTimeOut milliseconds. A count of 0 loops forever.
		/// </summary>
		public static bool PingHost(System.Net.IPAddress yIpAddress, uint lngPingCount, int yTimeOut)
		{
			bool blnRetVal = false;
			bool blnEndless = false;
			int PACKET_SIZE = 32;
			int recv = 0;	// 0 until success happens
			int iStartTicks = 0, iEndTicks = 0;

			Ping.IcmpPacket PING_OUT = new Ping.IcmpPacket();

			long lngSent = 0;
			long lngReceived = 0;
			long lngPingTotal = 0;
			int iPingMin = int.MaxValue;
			int iPingMax = int.MinValue;

			uint unsignedPingCount = 0;

			// EndPoint to Send to
			EndPoint ep = new IPEndPoint(yIpAddress, 0);
			// EndPoint Sending/Receiving from
			EndPoint epFrom = new IPEndPoint(IPAddress.Any, 0);

			int PacketSize = 0;

			// construct the packet to send
			PING_OUT.Type = ICMP_ECHO;	// ICMP_ECHO == 8
			PING_OUT.SubCode = 0;
			PING_OUT.CheckSum = UInt16.Parse("0");
			PING_OUT.Identifier  = UInt16.Parse("45");
			PING_OUT.SequenceNumber = UInt16.Parse("0");
			PING_OUT.Data = new Byte[PACKET_SIZE];

			// Initilized the Byte array with junk...not required
			for(int i=0; i<PACKET_SIZE; i++)
			{
				PING_OUT.Data[i] = (byte)'#';
			}
			
			// We need to specify how many bytes our packet;
			// is the ICMP header ICMP_MIN == 8 (changed to this)
			// ICMP data, perhaps set later with a property to 32
			PacketSize = PACKET_SIZE + 8;
			// set the size of the array to the packet size
			byte[] icmp_pkt_buffer = new Byte[PacketSize];
			
			// Serialize the Request packet into a byte array
			int Ret = 0;
			Ret = Ping.Serialize(PING_OUT, icmp_pkt_buffer, PacketSize, PACKET_SIZE );

			// check on how many bytes were serialized into the array
			if (Ret == SOCKET_ERROR)
			{
				return false;
			}
			
			// create an array of ushorts to be used by the checksum method
			ushort[] cksum_buffer = new ushort[Convert.ToInt32(Math.Ceiling(Convert.ToDouble(Ret)/2))];
			int icmp_header_buffer_index = 0;
			for (int i=0; i<cksum_buffer.Length; i++)
			{
				cksum_buffer[i] = BitConverter.ToUInt16(icmp_pkt_buffer, icmp_header_buffer_index);
				icmp_header_buffer_index += 2;
			}

			// we are going to now set the packets CheckSum field
			PING_OUT.CheckSum = Ping.CheckSum(cksum_buffer);
			
			// 'Serialzie' the structure again and place into the buffer
			byte[] XferBuffer = new byte[PacketSize];

			// Serialize the Request packet into a byte array
			Ret = Ping.Serialize(PING_OUT, XferBuffer, PacketSize, PACKET_SIZE);
			// check on how many bytes were serialized into the array
			if (Ret == SOCKET_ERROR)
			{
				return false;
			}

			if (lngPingCount == 0)
			{
				blnEndless = true;
			}
			do
			{
				bool blnCycleSuccess = false;
				// cycles so the whole thing happens n number of times

				// set to private scope for use with error checking
				Socket mySocket = new Socket(AddressFamily.InterNetwork, SocketType.Raw,
					ProtocolType.Icmp);

				// set timeout period 
				mySocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, yTimeOut );
				mySocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, yTimeOut );
				// set ReceiveBuffer to 64K-1 so any ICMP reply fits
				byte[] ReceiveBuffer = new byte[(1024*64)-1];

				// get the ticks before sending the packet so we can
				// determine a roundtrip time based on ticks....
				iStartTicks = System.Environment.TickCount;

				// increment the sent packets
				lngSent ++;

				// Now send the packet
				Ret = mySocket.SendTo(XferBuffer, PacketSize, 
					SocketFlags.None, ep);

				// check on how many bytes were serialized into the array
				if (Ret == SOCKET_ERROR)
				{
					blnRetVal = false;
				}

				recv = 0;
				
				while (!blnCycleSuccess)
				{
					try
					{
						// wait till we get data back from the remote host
						recv = mySocket.ReceiveFrom(ReceiveBuffer, UInt16.MaxValue, SocketFlags.None, ref epFrom);

						string ss1 = epFrom.ToString();
						int ppi = ss1.IndexOf(":");
						if (ppi > 0) {
							ss1 = ss1.Substring(0, ppi);
							if (!System.Net.IPAddress.Parse(ss1).Equals(yIpAddress)) {
								// Antwort kommt nicht von dem angepingten Host...
								recv = 0;
							}
						}
					}
					catch
					{
						blnCycleSuccess = false;
						break;
					}

					if (recv == SOCKET_ERROR)
					{
						blnCycleSuccess = false;
						break;
					}
					if (recv > 0)
					{
						blnCycleSuccess = true;
						// get the end ticks time
						iEndTicks = System.Environment.TickCount;

						// get the total time for the roundtrip
						lngPingTotal = iEndTicks - iStartTicks;

						// A reply slower than the timeout counts as a failure, and the loop waits
						// one more timeout before the next cycle.
						if (lngPingTotal <= yTimeOut) {
							break;
						}

						// reply, but too late...
						blnCycleSuccess = false;
						EngineThread.Sleep(TimeSpan.FromMilliseconds((double)yTimeOut));
						break;
					}
				} // while (!blnCycleSuccess)

				if (blnCycleSuccess)
				{
					// setup so we can determine max, min and avg ping in ms;
					lngReceived ++;

					if (lngPingTotal > iPingMax)
					{
						iPingMax = (int)lngPingTotal;
					}
					if (lngPingTotal < iPingMin)
					{
						iPingMin = (int)lngPingTotal;
					}

					blnRetVal = true;
				}

				// increment, and check it again.....
				unsignedPingCount ++;
				// The pause between requests applies only after a success; after a timeout the
				// next request goes out at once.
				if ((blnCycleSuccess) && ((blnEndless) || (unsignedPingCount < lngPingCount)))
				{
					// wait before the next request
					EngineThread.Sleep(TimeSpan.FromMilliseconds((double)yTimeOut));
				}

				mySocket.Shutdown(SocketShutdown.Both);
				mySocket.Close();
			} while (blnEndless || (unsignedPingCount < lngPingCount));

			return blnRetVal;
		}
	}
}
