/*
 * Denial result with Guid.Empty as session id, used when the access licence or permission for the
 * Mandant has expired. Its German text and its localization key are fixed.
 */
using System;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	[Serializable]	
	public class LoginResultLoginDeniedNoLicenseExpired : LoginResult
	{
		public LoginResultLoginDeniedNoLicenseExpired()
			: base(Guid.Empty, LoginResultType.LoginDeniedNoLicenseExpired)
		{
		}

		public override string Reason
		{
			get
			{

				return "Für diesen Mandanten ist die Zugriffslizenz/Berechtigung abgelaufen. "+
					"Daher ist es Ihnen nicht möglich, auf diesen Mandanten zuzugreifen.";
			}
		}

		public override string ReasonLocalizationPath
		{
			get
			{

				return "Login/Results/LoginDeniedNoLicenseExpired";
			}
		}
	}
}
