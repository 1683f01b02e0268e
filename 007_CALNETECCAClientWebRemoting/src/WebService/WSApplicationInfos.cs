/*
 * Two WCF data contracts that report which application web services a core offers.
 * WSApplicationInfos carries the session ID, the core name and an array of WSAppServiceInfo
 * entries. Each entry gives a service's version, type name, URL, local-only flag and metric. Both
 * classes are plain property bags marked Serializable and DataContract. The DataMember names set
 * the wire names independently of the C# property names, so ServiceInfos travels as "ServiceInfo".
 */
using System;
using System.Runtime.Serialization;

namespace CALNETEC.CAClient.Web.Remoting.WebService
{
	#region Class WSApplicationInfos

	/// <summary>
	/// Haltet Informationen über die gefundenen Applikations-WebServices
	/// </summary>
	[Serializable]
	[DataContract(Name="WSApplicationInfos", Namespace="http://www.vendor.example/WebServices/Login")]
	[CALNETEC.Common.WCF.WsdlDescription("Stellt Informationen über alle Applikations-WebServices eines Cores (des CALNETEC Engine Applikationsdienstes) bereit.")]
	public class WSApplicationInfos
	{
		private string _coreName = null;
		private WSAppServiceInfo[] _serviceInfos = null;
		private Guid _sessionID = Guid.Empty;

		#region Constructors

		/// <summary>
		/// Nothing is validated. A null core name or a null array is accepted, and the array
		/// reference is stored without copying, so later changes to the caller's array show up
		/// here.
		/// </summary>
		public WSApplicationInfos(Guid ySessionID, string yCoreName, WSAppServiceInfo[] yServiceInfos)
		{
			this._sessionID = ySessionID;
			this._coreName = yCoreName;
			this._serviceInfos = yServiceInfos;
		}

		#endregion

		#region public Properties

		[CALNETEC.Common.WCF.WsdlDescription("Name des Cores auf den verbunden wird."), DataMember(Name="CoreName")]
		public string CoreName 
		{
			get { return _coreName; }
			set { _coreName=value; }
		}

		[CALNETEC.Common.WCF.WsdlDescription("Infos darüber, welche WebServices für den Mandanten der Sitzung zur Verfügung stehen."), DataMember(Name="ServiceInfo")]
		public WSAppServiceInfo[] ServiceInfos
		{
			get { return _serviceInfos; }
			set { _serviceInfos=value; }
		}

		/// <summary>
		/// Returns the session ID that was passed to the constructor or set later.
		/// </summary>
		[CALNETEC.Common.WCF.WsdlDescription("Redundant. Die abgefragte Session-ID."), DataMember(Name="SessionID")]
		public Guid SessionID
		{
			get { return _sessionID; }
			set { _sessionID=value; }
		}

		#endregion
	}

	#endregion

	#region Class WSAppServiceInfo

	/// <summary>
	/// Hält Informationen über ein eventuelles WebService. - Gefunden oder nicht, das steht in IsAvailable.
	/// </summary>
	[Serializable]
	[DataContract(Name="WSAppServiceInfo", Namespace="http://www.vendor.example/WebServices/Login")]
	[CALNETEC.Common.WCF.WsdlDescription("Stellt Informationen über ein Applikations-WebService bereit.")]
	public class WSAppServiceInfo
	{
		private WSVersion _version = null;
		private string _typeName = null;
		private string _url = null;
		private bool _local = false;
		private int _metrik = 0;
		#region Constructors

		/// <summary>
		/// Stores all five values unchecked. yVersion may be null and yMetrik may be any int,
		/// including a negative one.
		/// </summary>
		public WSAppServiceInfo(
			WSVersion yVersion, 
			string yWSTypeName, 
			string yUrl, 
			bool yLocal,
			int yMetrik)
		{
			this._version = yVersion;
			this._typeName = yWSTypeName;
			this._url = yUrl;
			this._local = yLocal;
			this._metrik = yMetrik;
		}
	
		#endregion

		#region public Properties

		[CALNETEC.Common.WCF.WsdlDescription("Die Version des WebServices."), DataMember(Name="Version")]
		public WSVersion Version 
		{
			get { return _version; }
			set { _version=value; }
		}

		[CALNETEC.Common.WCF.WsdlDescription("Der Name des Typs, der die Fähigkeiten des WebServices beschreibt."), DataMember(Name="TypeName")]
		public string TypeName 
		{
			get { return _typeName; }
			set { _typeName=value; }
		}

		[CALNETEC.Common.WCF.WsdlDescription("Die Url des WebServices."), DataMember(Name="Url")]
		public string Url 
		{
			get { return _url; }
			set { _url=value; }
		}

		[CALNETEC.Common.WCF.WsdlDescription("Ein Kennzeichen, welches hinterlegt wurde, um kennzuzeichnen, dass das WebService nur innerhalb des lokalen Netzes erreichbar ist."), DataMember(Name="Local")]
		public bool Local 
		{
			get { return _local; }
			set { _local=value; }
		}

		/// <summary>
		/// The attributes are split over two lines, which is the same as the combined form used on
		/// the other properties.
		/// </summary>
		[CALNETEC.Common.WCF.WsdlDescription("Eine Zahl die die Metrik der URL/des Endpoints (also eine Art technischer Auwahlparameter, stellt \"virtuelle Kosten\" dar, eine niedrigere Metrik wird vorzugweise ausgewählt) bestimmt.")]
		[DataMember(Name="Metrik")]
		public int Metrik 
		{
			get { return _metrik; }
			set { _metrik=value; }
		}

		#endregion
	}

	#endregion
}
