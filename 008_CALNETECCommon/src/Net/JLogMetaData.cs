using System;
using System.Net;
using System.Runtime.Remoting.Messaging;

using CALNETEC.Common.Net;

namespace CALNETEC.Common.JLog
{
	/// <summary>
	/// Metadaten eines Remoting-Aufrufs für JLog-Einträge: Client-IP, authentifizierter Windows-Benutzer
	/// und autorisierter Client-Endpunkt, wie sie die ClientEndpointDeterminationServerSink und das
	/// RemotingAutorizationModule im CallContext ablegen.
	/// </summary>
	[Serializable]
	public class JLogMetaData
	{
		private const string TAG_JLOG_METADATA = "JLogMetaData";

		private IPAddress _clientIPAddress;
		private string _clientWindowsUser;
		private string _clientEndPoint;

		private JLogMetaData()
		{
		}

		public IPAddress ClientIPAddress
		{
			get { return _clientIPAddress; }
		}

		public string ClientWindowsUser
		{
			get { return _clientWindowsUser; }
		}

		public string ClientEndPoint
		{
			get { return _clientEndPoint; }
		}

		/// <summary>
		/// Liest die Metadaten aus dem aktuellen CallContext und legt sie dort für die JLog-Einträge dieses
		/// Aufrufs ab. Ist darum nach jedem Setzen der CallContext-Daten zu rufen.
		/// </summary>
		public static JLogMetaData GetCurrentMetaData()
		{
			JLogMetaData metaData = new JLogMetaData();
			metaData._clientIPAddress = CallContext.GetData(ClientEndpointDeterminationServerSink.TAG_CLIENT_IP_ADDRESS) as IPAddress;
			metaData._clientWindowsUser = CallContext.GetData(ClientEndpointDeterminationServerSink.TAG_CLIENT_AUTHENTICATED_WINDOWS_USER) as string;
			metaData._clientEndPoint = RemotingAutorizationModule.ClientEndPoint();
			CallContext.SetData(TAG_JLOG_METADATA, metaData);
			return metaData;
		}
	}
}
