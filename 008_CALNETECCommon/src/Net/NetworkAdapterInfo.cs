/*
 * Reads the machine's network adapter configuration through WMI and wraps each adapter in a
 * NetworkAdapterInfo that keeps every non-null property in a table keyed by upper-case property
 * name. GetNetworkAdapterInfos builds that list once, sorts it by IP connection metric and keeps
 * it in a static field, so later adapter changes are not seen. Typed properties convert the stored
 * raw values on each read. When a value is missing or cannot be converted, they fall back to
 * IPAddress.Any, an empty string, false or DateTime.MinValue. Separate helpers list local
 * addresses through DNS or through the adapter list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Net;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Net
{
	/// <summary>
	/// Instances come only from GetNetworkAdapterInfos, since the constructor is private.
	/// </summary>
	[Serializable]
	public class NetworkAdapterInfo : IComparable, IComparable<NetworkAdapterInfo>
	{
		/// <summary>
		/// Maps upper-cased property names to raw WMI values, with array values kept as
		/// System.Array.
		/// </summary>
		private Hashtable _otherInfos = new Hashtable();
		/// <summary>
		/// Used as a set of the same names in their original case, every value null, to feed
		/// OtherInfosNames.
		/// </summary>
		private Hashtable _htNames = new Hashtable();
		/// <summary>
		/// Once set, it is returned to every caller; an empty array after a failed query is cached
		/// too.
		/// </summary>
		private static NetworkAdapterInfo[] _cachedAdapterInfos;

		private NetworkAdapterInfo()
		{
		}
		
		/// <summary>
		/// Resolves the local host name through DNS; on failure the error is logged and an empty
		/// array returned rather than null.
		/// </summary>
		public static IPAddress[] GetAllLocalIPAdresses()
		{
			ArrayList list = new ArrayList();
			try
			{
				var ipHostEntry = Dns.GetHostEntry(Dns.GetHostName());
				list.AddRange(ipHostEntry.AddressList);
			}
			catch(Exception ex)
			{
				DebugLogE.WriteLine("Fehler beim Ermitteln des eigenen IPHostEntry:\r\n"+new ExceptionInfo(ex).ToString());
			}
			return list.ToArray(typeof(IPAddress)) as IPAddress[];
		}
		
		/// <summary>
		/// Gives one endpoint per DNS-resolved local address, all on the same port.
		/// </summary>
		public static IPEndPoint[] GetAllLocalEndpoints(int yPortNr)
		{
			ArrayList list = new ArrayList();
			foreach(IPAddress ip in GetAllLocalIPAdresses())
			{
				list.Add(new IPEndPoint(ip, yPortNr));
			}
			
			IPEndPoint[] eps = list.ToArray(typeof(IPEndPoint)) as IPEndPoint[];
			return eps;
		}

		public static NetworkAdapterInfo[] GetNetworkAdapterInfos()
		{

			if (_cachedAdapterInfos != null)
			{
				return _cachedAdapterInfos;
			}

			List<NetworkAdapterInfo> li = new List<NetworkAdapterInfo>();

			try
			{
				ManagementObjectSearcher ManObj_Searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
				ManagementObjectCollection ManObj_MC = ManObj_Searcher.Get();

				foreach (ManagementObject ManObj_info in ManObj_MC)
				{
					// Only configurations with both a MAC address and an IP address entry become
					// adapters.
					if ((ManObj_info["MACAddress"] != null) && (ManObj_info["IPAddress"] != null))
					{
						NetworkAdapterInfo ai = new NetworkAdapterInfo();

						foreach (PropertyData PD in ManObj_info.Properties)
						{
							if (PD.Value != null)
							{
								if ((PD.IsArray) && (PD.Value is System.Array))
								{
									System.Array PD_Array = (System.Array)PD.Value;
									ai._otherInfos[PD.Name.ToUpper()] = PD_Array;
								}
								else
								{
									ai._otherInfos[PD.Name.ToUpper()] = PD.Value;
								}

								ai._htNames[PD.Name] = null;
							}
						}

						// Properties of the related Win32_NetworkAdapter objects are added only
						// under names not yet present, so configuration values win when both have
						// the same name.
						foreach (ManagementBaseObject MBO in ManObj_info.GetRelated("Win32_NetworkAdapter"))
						{
							foreach (PropertyData PD in ((ManagementObject)MBO).Properties)
							{
								if (PD.Value != null)
								{
									if (!ai._otherInfos.ContainsKey(PD.Name.ToUpper()))
									{
										if ((PD.IsArray) && (PD.Value is System.Array))
										{
											System.Array PD_Array = (System.Array)PD.Value;
											ai._otherInfos[PD.Name.ToUpper()] = PD_Array;
										}
										else
										{
											ai._otherInfos[PD.Name.ToUpper()] = PD.Value;
										}

										ai._htNames[PD.Name] = null;
									}
								}
							}
						}

						li.Add(ai);
					}
				} // foreach (ManagementObject ManObj_info in ManObj_MC)

			}
			catch(Exception ex)
			{
				// A WMI failure is logged; the adapters collected before it are still sorted and
				// cached.
				DebugLogE.WriteLine(ex.ToString());
			}

			// Sorts through CompareTo, lowest IPConnectionMetric first.
			li.Sort();
			_cachedAdapterInfos = li.ToArray();
			return _cachedAdapterInfos;
		}

		public static IPAddress[] GetLocalIPAddressesByNAI()
		{
			ArrayList list = new ArrayList();
			try
			{
				NetworkAdapterInfo[] infos = NetworkAdapterInfo.GetNetworkAdapterInfos();

				foreach (NetworkAdapterInfo info in infos)
				{
					// Uses only the first address of each IP-enabled adapter, and skips adapters
					// whose address came out as IPAddress.Any.
					if (info.IPEnabled && !info.IP.Equals(IPAddress.Any))
					{
						list.Add(info.IP);
					}
				}
			}
			catch(Exception ex)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
			return list.ToArray(typeof(IPAddress)) as IPAddress[];
		}

		public IPAddress IP
		{
			get
			{
				return GetSingleIPAddress("IPAddress");
			}
		}

		public string MAC
		{
			get
			{
				return GetStringValue("MACAddress");
			}
		}

		public bool Connected
		{
			get
			{
				// Requires NetConnectionStatus to equal 2, with a missing value counting as 0, and
				// a first IP address other than IPAddress.Any.
				return (Convert.ToInt32(GetValue("NetConnectionStatus", 0)) == 2 && !IP.Equals(IPAddress.Any));
			}
		}

		public string Name
		{
			get
			{
				return GetStringValue("NetConnectionID");
			}
		}

		public string ConnectionName
		{
			get
			{
				return GetStringValue("Name");
			}
		}

		public bool DHCPEnabled
		{
			get
			{
				return GetBooleanValue("DHCPEnabled");
			}
		}

		public DateTime DHCPLeaseExpires
		{
			get
			{
				return GetDateTimeValue("DHCPLeaseExpires");
			}
		}

		public DateTime DHCPLeaseObtained
		{
			get
			{
				return GetDateTimeValue("DHCPLeaseObtained");
			}
		}

		public string DNSDomainName
		{
			get
			{
				return GetStringValue("DNSDomain");
			}
		}

		public string[] DNSDomainSuffixSearchOrder
		{
			get
			{
				return GetStringArrayValue("DNSDomainSuffixSearchOrder");
			}
		}

		public IPAddress[] DNSServerSearchOrder
		{
			get
			{
				return GetIPAddressArrayValue("DNSServerSearchOrder");
			}
		}

		public IPAddress DHCPServer
		{
			get
			{
				return GetSingleIPAddress("DHCPServer");
			}
		}

		public int ConnectionMetrics
		{
			get
			{
				return Convert.ToInt32(GetValue("IPConnectionMetric", 0));
			}
		}

		public bool IsAvailable
		{
			get
			{
				// True only when Availability equals 3; a missing value counts as 0.
				return (Convert.ToInt32(GetValue("Availability", 0)) == 3);
			}
		}

		public bool IPEnabled
		{
			get
			{
				return GetBooleanValue("IPEnabled");
			}
		}

		public IPAddress StandardGateway
		{
			get
			{
				return GetSingleIPAddress("DefaultIPGateway");
			}
		}

		public IPAddress SubnetMask
		{
			get
			{
				return GetSingleIPAddress("IPSubnet");
			}
		}

		public IPAddress[] WINSServers
		{
			get
			{
				ArrayList list = new ArrayList();
				IPAddress ip = GetSingleIPAddress("WINSPrimaryServer");
				// Each WINS entry is added only if it parsed to an address other than
				// IPAddress.Any, so the array has zero to two items.
				if (!ip.Equals(IPAddress.Any))
				{
					list.Add(ip);
				}
				ip = GetSingleIPAddress("WINSSecondaryServer");
				if (!ip.Equals(IPAddress.Any))
				{
					list.Add(ip);
				}
				return list.ToArray(typeof(IPAddress)) as IPAddress[];
			}
		}

		public string[] OtherInfosNames
		{
			get
			{
				// Returns a sorted copy of the original-case names.
				ArrayList list = new ArrayList(this._htNames.Keys);
				list.Sort();
				return list.ToArray(typeof(string)) as string[];
			}
		}

		private object GetValue(string yName, object yDefault)
		{
			// Lookups are case-insensitive only because names are upper-cased both when stored and
			// when read.
			object val = this._otherInfos[yName.ToUpper()];
			if (val == null)
			{
				val = yDefault;
			}
			return val;
		}

		private string GetStringValue(string yName)
		{
			try
			{
				return Convert.ToString(GetValue(yName, ""));
			}
			catch
			{
			}
			return "";
		}

		private string[] GetStringArrayValue(string yName)
		{
			ArrayList list = new ArrayList();
			try
			{
				string[] strings = null;
				// A stored string[] is used as is; anything else is converted to a string, split
				// on commas and trimmed, so "a, b" gives "a" and "b". A missing value becomes ""
				// and yields one empty string.
				strings = this._otherInfos[yName.ToUpper()] as string[];
				if (strings == null)
				{
					strings = GetStringValue(yName).Split(',');
				}
				foreach (string st in strings)
				{
					list.Add(st.Trim());
				}
			}
			catch
			{
			}
			return list.ToArray(typeof(string)) as string[];
		}

		/// <summary>
		/// Entries that IPAddress.Parse rejects are dropped, so a missing value (a single "") gives
		/// an empty array.
		/// </summary>
		private IPAddress[] GetIPAddressArrayValue(string yName)
		{
			ArrayList list = new ArrayList();
			foreach (string val in GetStringArrayValue(yName))
			{
				try
				{
					IPAddress ip = IPAddress.Parse(val);
					list.Add(ip);
				}
				catch
				{
				}
			}
			return list.ToArray(typeof(IPAddress)) as IPAddress[];
		}

		/// <summary>
		/// Returns the first parsed address, or IPAddress.Any when none parses; the properties
		/// above treat Any as no address.
		/// </summary>
		private IPAddress GetSingleIPAddress(string yName)
		{
			IPAddress[] adrs = GetIPAddressArrayValue(yName);
			if (adrs.Length > 0)
			{
				return adrs[0];
			}
			return IPAddress.Any;
		}

		private bool GetBooleanValue(string yName)
		{
			try
			{
				return Convert.ToBoolean(GetValue(yName, false));
			}
			catch
			{
			}
			return false;
		}

		private DateTime GetDateTimeValue(string yName)
		{
			try
			{
				// The result of StringHelpers.Left with length 14 is parsed as yyyyMMddHHmmss, and
				// shorter text is padded with '0', so an 8-digit date becomes midnight of that
				// day. Empty or unparsable text gives DateTime.MinValue.
				string val = StringHelpers.Left(Convert.ToString(GetValue(yName, "")), 14);
				if (val != "")
				{
					val = val.PadRight(14, '0');
					return DateTime.ParseExact(val, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
				}
			}
			catch
			{
			}
			return DateTime.MinValue;
		}

		/// <summary>
		/// Gives the raw value by case-insensitive name, or null when absent; arrays come back as
		/// the stored System.Array.
		/// </summary>
		public object this[string yName]
		{
			get
			{
				return this._otherInfos[yName.ToUpper()];
			}
		}
		
		#region IComparable Members

		/// <summary>
		/// A non-adapter object becomes null through 'as' and is treated like null.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.CompareTo(obj as NetworkAdapterInfo);
		}

		/// <summary>
		/// A null other counts as smaller, so this instance sorts after it; otherwise adapters
		/// compare by ConnectionMetrics, with a missing metric counting as 0.
		/// </summary>
		public int CompareTo(NetworkAdapterInfo other)
		{
			if (other == null)
			{
				return 1;
			}
			return this.ConnectionMetrics.CompareTo(other.ConnectionMetrics);
		}

		#endregion
	}
}
