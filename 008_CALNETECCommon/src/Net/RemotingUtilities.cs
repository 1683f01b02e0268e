using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Text.RegularExpressions;

namespace CALNETEC.Common.Net
{
	/// <summary>
	/// Hilfen rund um .NET-Remoting.
	/// </summary>
	public static class RemotingUtilities
	{
		/// <summary>
		/// Log-Kanal für die Remoting-Ausgaben.
		/// </summary>
		public static readonly DebugLog.LogChannel LogChannelRemoting = DebugLog.LogChannel.GetLogChannel("Remoting");

		private static int _maxUsedCounterNr = 0;

		/// <summary>
		/// Die höchste Zählernummer, die ein IPC-Channel bisher belegt hat.
		/// </summary>
		public static int MaxUsedCounterNr
		{
			get { return _maxUsedCounterNr; }
		}

		/// <summary>
		/// True, wenn yObject in der AppDomain des Aufrufers lebt und nicht über einen Remoting-Proxy erreicht wird.
		/// </summary>
		public static bool IsAppDomainNative(object yObject)
		{
			return !RemotingServices.IsTransparentProxy(yObject);
		}

		/// <summary>
		/// True für das Protokoll "tcp" (ohne Beachtung der Schreibweise).
		/// </summary>
		public static bool IsTCPChannel(string yProtokoll)
		{
			return string.Equals((yProtokoll ?? "").Trim(), "tcp", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Ausnahmen des Servers gehen mit allen Details auch an entfernte Aufrufer.
		/// </summary>
		public static void ConfigureRemotingForCustomErrorsOff()
		{
			RemotingConfiguration.CustomErrorsMode = CustomErrorsModes.Off;
		}

		/// <summary>
		/// Registriert einen TCP-Channel mit binärer Formatierung in beide Richtungen auf dem ersten freien Port
		/// zwischen yMinPort und yMaxPort.
		/// </summary>
		/// <returns>Der Channel, oder null, wenn kein Port frei war</returns>
		public static TcpChannel RegisterBiDirectionalBinaryTcpChannel(string yName, int yMinPort, int yMaxPort, bool yUseHostNames,
			string yBindTo, SocketCachePolicy ySocketCachePolicy, int ySocketCacheTimeoutSeconds, RemotingEncryptionLevel yEncryption,
			RemotingUtilitiesIPVersionMode yIPMode = RemotingUtilitiesIPVersionMode.Default)
		{
			for (int port = yMinPort; port <= yMaxPort; port++)
			{
				try
				{
					TcpChannel channel = RegisterSingleBiDirectionalBinaryTcpChannel(yName, port, yUseHostNames, yBindTo,
						ySocketCachePolicy, ySocketCacheTimeoutSeconds, yEncryption, yIPMode);
					if (channel != null)
						return channel;
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine(LogChannelRemoting, "Port {0} für Channel {1} nicht verfügbar: {2}", port, yName, ex.Message);
				}
			}
			DebugLog.WriteLine(LogChannelRemoting, "Kein freier Port zwischen {0} und {1} für Channel {2}.", yMinPort, yMaxPort, yName);
			return null;
		}

		/// <summary>
		/// Registriert einen TCP-Channel mit binärer Formatierung in beide Richtungen auf yPort; wirft, wenn der Port belegt ist.
		/// </summary>
		public static TcpChannel RegisterSingleBiDirectionalBinaryTcpChannel(string yName, int yPort, bool yUseHostNames,
			string yBindTo, SocketCachePolicy ySocketCachePolicy, int ySocketCacheTimeoutSeconds, RemotingEncryptionLevel yEncryption,
			RemotingUtilitiesIPVersionMode yIPMode = RemotingUtilitiesIPVersionMode.Default)
		{
			IDictionary props = new Hashtable();
			props["name"] = yName;
			props["port"] = yPort;
			props["useIpAddress"] = !yUseHostNames;
			props["socketCachePolicy"] = ySocketCachePolicy.ToString();
			if (ySocketCacheTimeoutSeconds >= 0)
				props["socketCacheTimeout"] = ySocketCacheTimeoutSeconds;
			if (yEncryption == RemotingEncryptionLevel.EncryptAndSignMessages)
				props["secure"] = true;
			IPAddress bindTo = CalculateLocalIPAddressFromBindToSyntax(yBindTo, null, yIPMode == RemotingUtilitiesIPVersionMode.IPv6andIPv4);
			if (!bindTo.Equals(IPAddress.Any))
				props["bindTo"] = bindTo.ToString();
			else if (yIPMode == RemotingUtilitiesIPVersionMode.IPv6andIPv4 && Socket.OSSupportsIPv6)
				props["bindTo"] = "[::]";

			BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
			serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
			TcpChannel channel = new TcpChannel(props, new BinaryClientFormatterSinkProvider(), serverProvider);
			ChannelServices.RegisterChannel(channel, false);
			DebugLog.WriteLine(LogChannelRemoting, "TCP-Channel {0} auf Port {1} registriert.", yName, yPort);
			return channel;
		}

		/// <summary>
		/// Registriert einen IPC-Channel in beide Richtungen unter dem ersten freien Zähler zwischen yMinCounterNr und
		/// yMaxCounterNr; MaxUsedCounterNr nennt danach den belegten Zähler.
		/// </summary>
		/// <returns>Der Channel, oder null, wenn kein Zähler frei war</returns>
		public static IpcChannel RegisterBiDirectionalBinaryIpcChannel(int yMinCounterNr, int yMaxCounterNr)
		{
			for (int counter = yMinCounterNr; counter <= yMaxCounterNr; counter++)
			{
				try
				{
					IDictionary props = new Hashtable();
					props["name"] = "ipc" + counter;
					props["portName"] = "CALNETEC" + counter;
					props["authorizedGroup"] = "Everyone";
					BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
					serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
					IpcChannel channel = new IpcChannel(props, new BinaryClientFormatterSinkProvider(), serverProvider);
					ChannelServices.RegisterChannel(channel, false);
					_maxUsedCounterNr = Math.Max(_maxUsedCounterNr, counter);
					DebugLog.WriteLine(LogChannelRemoting, "IPC-Channel {0} registriert.", props["portName"]);
					return channel;
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine(LogChannelRemoting, "IPC-Zähler {0} nicht verfügbar: {1}", counter, ex.Message);
				}
			}
			return null;
		}

		/// <summary>
		/// Beendet das Lauschen aller registrierten Channels und meldet sie ab.
		/// </summary>
		public static void StopAndUnregisterAllRegisteredChannels()
		{
			foreach (IChannel channel in ChannelServices.RegisteredChannels)
			{
				try
				{
					IChannelReceiver receiver = channel as IChannelReceiver;
					if (receiver != null)
						receiver.StopListening(null);
					ChannelServices.UnregisterChannel(channel);
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine(LogChannelRemoting, "Fehler beim Abmelden des Channels {0}: {1}", channel.ChannelName, ex.Message);
				}
			}
		}

		/// <summary>
		/// Die Basis-URLs aller registrierten, empfangenden Channels, z.B. "tcp://host:8000"; Basis + Objekt-URI ergibt
		/// die URL eines Objekts.
		/// </summary>
		public static string[] GetCurrentlyRegisteredChannelsUrls()
		{
			List<string> urls = new List<string>();
			foreach (IChannel channel in ChannelServices.RegisteredChannels)
			{
				IChannelReceiver receiver = channel as IChannelReceiver;
				if (receiver != null)
					AddChannelUris(receiver.ChannelData, urls);
			}
			return urls.ToArray();
		}

		/// <summary>
		/// Die vollständigen URLs, unter denen yObject erreichbar ist: bei einem Proxy die Kanäle seines ObjRef, bei einem
		/// hier veröffentlichten Objekt die registrierten Channels; leer, wenn es keine gibt.
		/// </summary>
		public static string[] GetRemoteObjectURLs(object yObject)
		{
			List<string> baseUrls = new List<string>();
			string uri = null;
			MarshalByRefObject mbr = yObject as MarshalByRefObject;
			if (mbr != null && RemotingServices.IsTransparentProxy(mbr))
			{
				ObjRef objRef = RemotingServices.GetObjRefForProxy(mbr);
				if (objRef != null)
				{
					uri = objRef.URI;
					if (objRef.ChannelInfo != null && objRef.ChannelInfo.ChannelData != null)
						foreach (object data in objRef.ChannelInfo.ChannelData)
							AddChannelUris(data, baseUrls);
				}
			}
			else if (mbr != null)
			{
				uri = RemotingServices.GetObjectUri(mbr);
				baseUrls.AddRange(GetCurrentlyRegisteredChannelsUrls());
			}
			List<string> result = new List<string>();
			if (string.IsNullOrEmpty(uri))
				return result.ToArray();
			if (uri.IndexOf("://", StringComparison.Ordinal) > 0)
			{
				result.Add(uri);
				return result.ToArray();
			}
			foreach (string baseUrl in baseUrls)
				result.Add(baseUrl.TrimEnd('/') + (uri.StartsWith("/") ? uri : "/" + uri));
			return result.ToArray();
		}

		private static void AddChannelUris(object yChannelData, List<string> yUrls)
		{
			ChannelDataStore store = yChannelData as ChannelDataStore;
			if (store != null && store.ChannelUris != null)
				yUrls.AddRange(store.ChannelUris);
		}

		/// <summary>
		/// Ermittelt die lokale Adresse aus einer BindTo-Angabe: leer, "*" oder "0.0.0.0" ergibt IPAddress.Any, eine IP-Adresse
		/// sich selbst, ein Muster mit "*" (z.B. "192.168.*.*") die erste passende Adresse dieses Rechners, sonst wird der
		/// Name aufgelöst. Ohne Treffer IPAddress.Any. Der Weg der Ermittlung wird in yLog geschrieben.
		/// </summary>
		public static IPAddress CalculateLocalIPAddressFromBindToSyntax(string yBindTo, TextWriter yLog, bool yAllowIPv6)
		{
			string bindTo = (yBindTo ?? "").Trim();
			IPAddress result = IPAddress.Any;
			IPAddress parsed;
			if (bindTo == "" || bindTo == "*" || bindTo == "0.0.0.0")
			{
				Log(yLog, "BindTo '{0}': alle Schnittstellen.", bindTo);
			}
			else if (IPAddress.TryParse(bindTo, out parsed))
			{
				result = parsed;
				Log(yLog, "BindTo '{0}': Adresse {1}.", bindTo, result);
			}
			else if (bindTo.IndexOf('*') >= 0)
			{
				Regex pattern = new Regex("^" + Regex.Escape(bindTo).Replace("\\*", "[0-9a-fA-F:]+") + "$");
				foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
					foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
						if (result.Equals(IPAddress.Any) && IsAllowed(address.Address, yAllowIPv6) && pattern.IsMatch(address.Address.ToString()))
							result = address.Address;
				Log(yLog, "BindTo-Muster '{0}': Adresse {1}.", bindTo, result);
			}
			else
			{
				try
				{
					foreach (IPAddress address in Dns.GetHostAddresses(bindTo))
						if (result.Equals(IPAddress.Any) && IsAllowed(address, yAllowIPv6))
							result = address;
				}
				catch (Exception ex)
				{
					Log(yLog, "BindTo '{0}' nicht auflösbar: {1}", bindTo, ex.Message);
				}
				Log(yLog, "BindTo-Name '{0}': Adresse {1}.", bindTo, result);
			}
			return result;
		}

		private static bool IsAllowed(IPAddress yAddress, bool yAllowIPv6)
		{
			return yAddress.AddressFamily == AddressFamily.InterNetwork || (yAllowIPv6 && yAddress.AddressFamily == AddressFamily.InterNetworkV6);
		}

		private static void Log(TextWriter yLog, string yFormat, params object[] yArgs)
		{
			if (yLog != null)
				yLog.WriteLine(yFormat, yArgs);
		}

		/// <summary>
		/// Schreibt alle registrierten Channels mit ihren URLs ins Log.
		/// </summary>
		public static void DebugLogAllRegisteredChannels()
		{
			foreach (IChannel channel in ChannelServices.RegisteredChannels)
			{
				List<string> urls = new List<string>();
				IChannelReceiver receiver = channel as IChannelReceiver;
				if (receiver != null)
					AddChannelUris(receiver.ChannelData, urls);
				DebugLog.WriteLine(LogChannelRemoting, "Channel {0} ({1}): {2}", channel.ChannelName, channel.GetType().Name, string.Join(", ", urls.ToArray()));
			}
		}

		/// <summary>
		/// Schreibt die registrierten Channels und die veröffentlichten Dienste (well known service types) ins Log.
		/// </summary>
		public static void WriteOutDebugInfosChannelsAndWKS()
		{
			DebugLogAllRegisteredChannels();
			foreach (WellKnownServiceTypeEntry entry in RemotingConfiguration.GetRegisteredWellKnownServiceTypes())
				DebugLog.WriteLine(LogChannelRemoting, "Dienst {0}: {1} ({2})", entry.ObjectUri, entry.TypeName, entry.Mode);
		}
	}
}
