/*
 * Data contract pairing two WSVersion values, one for the CoreAdmin service and one for the web
 * service. It is marked only as DataContract, not as Serializable, and can wrap System.Version
 * inputs on construction.
 */
using System;
using System.Runtime.Serialization;

namespace CALNETEC.CAClient.Web.Remoting.WebService
{
	#region Class WSVersionInfo

	/// <summary>
	/// Hält Versionsinformationen.
	/// </summary>
	[DataContract(Name="WSVersionInfo", Namespace="http://www.vendor.example/WebServices/Login")]
	[CALNETEC.Common.WCF.WsdlDescription("Stellt Versionsinformationen über den CoreAdmin und das Login-WebService dar.")]
	public class WSVersionInfo
	{
		private WSVersion _coreAdmin = null;
		private WSVersion _webService = null;

		#region Constructors

		/// <summary>
		/// Wraps each System.Version in a new WSVersion. A null argument throws while its
		/// components are read.
		/// </summary>
		public WSVersionInfo(System.Version yCoreAdminVersion, System.Version yWebServiceVersion)
			: this(new WSVersion(yCoreAdminVersion), new WSVersion(yWebServiceVersion))
		{}

		public WSVersionInfo(WSVersion yCoreAdminVersion, WSVersion yWebServiceVersion)
		{
			this._coreAdmin = yCoreAdminVersion;
			this._webService = yWebServiceVersion;
		}

		#endregion

		#region public Properties

		[CALNETEC.Common.WCF.WsdlDescription("Die Version des CoreAdmin-Dienstes."), DataMember(Name="CoreAdmin")]
		public WSVersion CoreAdmin 
		{
			get { return _coreAdmin; }
			set { _coreAdmin=value; }
		}

		[CALNETEC.Common.WCF.WsdlDescription("Die Version des WebServices."), DataMember(Name="WebService")]
		public WSVersion WebService 
		{
			get { return _webService; }
			set { _webService=value; }
		}

		#endregion
	}

	#endregion
}
