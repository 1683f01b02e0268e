/*
 * Denial result with Guid.Empty as session id, used when every licence for the Mandant is already
 * in use. The localization key it returns is "Login/Results/LoginDeniedLicensNotEnough", and
 * lookups must use that exact string.
 */
using System;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	[Serializable]
	public class LoginResultLoginDeniedLicenseNotEnough : LoginResult
	{
		public LoginResultLoginDeniedLicenseNotEnough()
			: base(Guid.Empty, LoginResultType.LoginDeniedLicenseNotEnough)
		{
        }

		public override string Reason
		{
			get
			{

				return "Für diesen Mandanten sind schon alle Lizenzen aufgebraucht. Klären Sie mit einem Kollegen ab, ob er seine Sitzung noch geöffnet benötigt oder warten Sie, bis eine Lizenz verfügbar wird.";
			}
		}

		public override string ReasonLocalizationPath
		{
			get
			{

				return "Login/Results/LoginDeniedLicensNotEnough";
			}
        }
    }
}
