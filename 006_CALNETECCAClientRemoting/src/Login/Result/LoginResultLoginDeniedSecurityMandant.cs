/*
 * Denial result with Guid.Empty as session id, used when the user may not log in to this Mandant.
 * Its reason text and localization key are fixed.
 */
using System;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	[Serializable]
	public class LoginResultLoginDeniedSecurityMandant : LoginResult
	{
		public LoginResultLoginDeniedSecurityMandant()
			: base(Guid.Empty, LoginResultType.LoginDeniedSecurityMandant)
		{
        }

		public override string Reason
		{
			get
			{

				return "Sie dürfen sich bei diesem Mandanten nicht anmelden .";
			}
		}

		public override string ReasonLocalizationPath
		{
			get
			{

				return "Login/Results/LoginDeniedSecurityMandant";
			}
        }
    }
}
