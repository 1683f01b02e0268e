using System;

namespace CALNETEC.CAClient.Remoting.ServiceInfo
{
	/// <summary>
	/// One service of the CoreAdmin as the ServiceInfoService lists it in Ergebnis.ELMeldungen:
	/// where a client reaches it.
	/// </summary>
	[Serializable]
	public class ServiceInfo
	{
		private string _name;
		private ServiceInfoTypes _sType;
		private string _transportProtokoll;
		private string _applicationName = string.Empty;
		private string _description = string.Empty;
		private string _instanceName = string.Empty;
		private int _portNumber;
		private string _hostName = string.Empty;

		public ServiceInfo(string yName, ServiceInfoTypes yServiceType, string yTransportProtokoll)
		{
			_name = yName;
			_sType = yServiceType;
			_transportProtokoll = yTransportProtokoll;
		}

		public ServiceInfoTypes SType { get { return _sType; } }

		public string ApplicationName { get { return _applicationName; } set { _applicationName = value; } }

		public string Description { get { return _description; } set { _description = value; } }

		public string InstanceName { get { return _instanceName; } set { _instanceName = value; } }

		public int PortNumber { get { return _portNumber; } set { _portNumber = value; } }

		public string HostName { get { return _hostName; } set { _hostName = value; } }

		/// <summary>
		/// The URL of the well-known object: protocol://host:port/ApplicationName/InstanceName,
		/// as the CoreAdmin registers it under its RemotingConfiguration.ApplicationName.
		/// </summary>
		public string GetWellKnownServiceUrl()
		{
			return _transportProtokoll + "://" + _hostName + ":" + _portNumber.ToString() + "/" + _applicationName + "/" + _instanceName;
		}
	}
}
