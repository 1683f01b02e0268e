/*
 * Result that carries the session id of a login which has started but not yet finished. Its reason
 * text asks the user to wait.
 */
using System;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	[Serializable]
	public class LoginResultWaitForAvailability : LoginResult
	{
		public LoginResultWaitForAvailability( Guid ySessionId )
			: base( ySessionId, LoginResultType.WaitForAvailability )
		{
		}

		public override string Reason
		{
			get
			{

				return "Der Loginvorgang wurde gestartet. " +
					"Bitte warten Sie, bis der Vorgang abgeschlossen ist.";
			}
		}

		public override string ReasonLocalizationPath
		{
			get
			{

				return "Login/Results/WaitForAvailability";
			}
		}
	}
}
