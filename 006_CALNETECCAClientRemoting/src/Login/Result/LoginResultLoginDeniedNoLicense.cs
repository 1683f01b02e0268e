/*
 * Denial result with Guid.Empty as session id, used when the Mandant has no access licence or
 * permission at all. Both its reason text and its localization key are fixed.
 */
using System;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	[Serializable]	
	public class LoginResultLoginDeniedNoLicense : LoginResult
	{
		public LoginResultLoginDeniedNoLicense()
			: base(Guid.Empty, LoginResultType.LoginDeniedNoLicense)
		{
		}

		public override string Reason
		{
			get
			{

				return "Für diesen Mandanten ist keine Zugriffslizenz/Berechtigung vorhanden. "+
					"Daher ist es Ihnen nicht möglich, auf diesen Mandanten zuzugreifen.";
			}
		}

		public override string ReasonLocalizationPath
		{
			get
			{

				return "Login/Results/LoginDeniedNoLicense";
			}
		}
	}
}
