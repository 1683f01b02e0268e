using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Admin.WebService;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.CoreAdmin.WebService
{
	/// <summary>
	/// Anker des Login-WebService im CoreAdmin: gehostet werden die WebServiceInfos der dynamischen
	/// CoreAdmin-Konfiguration, solange der WebService dort eingeschaltet ist; die Transport-Anmeldung prüft
	/// Benutzer und Passwort über die Benutzerverwaltung.
	/// </summary>
	public class CoreAdminWebServiceAnchor : IWebServiceAnchor
	{
		private CAServiceRunTimeEnvironment _rtEnvironment;

		public CoreAdminWebServiceAnchor(CAServiceRunTimeEnvironment yRTEnvironment)
		{
			_rtEnvironment = yRTEnvironment;
		}

		public WebServiceInfo[] GetWSIsToHost()
		{
			CoreAdminDynamicConfiguration config = _rtEnvironment.CoreAdminDynamicConfiguration;
			return config != null && config.WebServiceEnabled ? config.WebServiceInfos : new WebServiceInfo[0];
		}

		public bool ValidateUserNamePasswordWebServiceTransport(string yUserName, string yPassword, WebServiceInfo yCalledWebService)
		{
			ExceptionListener listener = new ExceptionListener("ValidateUserNamePasswordWebServiceTransport");
			CheckUserIdentityResult result = _rtEnvironment.Environment.AuthenticationManager.CheckUserIdentityAdvanced(yUserName, yPassword, SecurityPasswortTransport.Plain, SecurityLayerType.WebServiceTransport, 0, listener);
			listener.DebugLogIfCatchedExceptions();
			return result.ResultType == CheckUserIdentityResultType.Validated;
		}

		/// <summary>
		/// Der Anker lebt im Prozess des CoreAdmins und ist damit immer erreichbar.
		/// </summary>
		public bool CheckConnection()
		{
			return true;
		}
	}
}
