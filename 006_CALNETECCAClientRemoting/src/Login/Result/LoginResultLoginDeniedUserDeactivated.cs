/*
 * Describes a login refused for a deactivated user: every instance carries Guid.Empty, the
 * LoginDeniedUserDeactivated type, a fixed German message and a fixed localization path.
 */
using System;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	/// <summary>
	/// Anmeldung abgelehnt, weil der Benutzer deaktiviert ist.
	/// </summary>
	[Serializable]
	public class LoginResultLoginDeniedUserDeactivated : LoginResult
	{
		/// <summary>
		/// With no parameters, every instance passes the same two values to the base constructor.
		/// </summary>
		public LoginResultLoginDeniedUserDeactivated() : base(Guid.Empty, LoginResultType.LoginDeniedUserDeactivated)
		{
		}
		public override string Reason
		{
			get
			{
				return "Der Benutzer wurde deaktiviert und darf sich nicht (mehr) anmelden! Bitte kontaktieren Sie Ihren Administrator!";
			}
		}
		public override string ReasonLocalizationPath
		{
			get
			{
				return "Login/Results/LoginDeniedUserDeactivated";
			}
		}
	}
}
