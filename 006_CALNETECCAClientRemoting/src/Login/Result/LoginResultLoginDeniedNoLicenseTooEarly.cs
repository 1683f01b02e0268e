/*
 * Denial result with Guid.Empty as session id, used when the access licence or permission for the
 * Mandant is not yet valid. Its German text and its localization key are fixed.
 */
using System;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	[Serializable]	
	public class LoginResultLoginDeniedNoLicenseTooEarly : LoginResult
	{
		public LoginResultLoginDeniedNoLicenseTooEarly()
			: base(Guid.Empty, LoginResultType.LoginDeniedNoLicenseTooEarly)
		{
		}

		public override string Reason
		{
			get
			{

				return "Für diesen Mandanten gilt die Zugriffslizenz/Berechtigung noch nicht. "+
					"Daher ist es Ihnen nicht möglich, auf diesen Mandanten zuzugreifen.";
			}
		}

		public override string ReasonLocalizationPath
		{
			get
			{

				return "Login/Results/LoginDeniedNoLicenseTooEarly";
			}
		}
	}
}
