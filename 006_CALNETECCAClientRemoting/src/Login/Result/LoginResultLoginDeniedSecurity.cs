/*
 * Password-denial result with Guid.Empty as session id. It builds its German reason text from a
 * count of wrong attempts and a count of remaining attempts.
 */
using System;
using System.Text;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	[Serializable]
	public class LoginResultLoginDeniedSecurity : LoginResult
	{
		private int _wrongCount = 0;
		private int _remainingCount = 0;

		public LoginResultLoginDeniedSecurity(int yWrongCount, int yRemainingCount)
			: base(Guid.Empty, LoginResultType.LoginDeniedSecurityPassword)
		{
			this._wrongCount = yWrongCount;
			this._remainingCount = yRemainingCount;
		}

		public override string Reason
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("Benutzername oder Paßwort ungültig. ");
				sb.Append("Überprüfen Sie, ob Sie nicht die Feststelltaste unbeabsichtigt betätigt haben.");
				// The remaining-attempts line takes precedence. The repeat count is shown only
				// when no attempts remain and there has been more than one wrong try. Examples:
				// (3, 2) adds "noch 2", (3, 0) adds "zum 3. Mal", and (1, 0) adds nothing.
				if (this._remainingCount > 0)
				{
					sb.Append(string.Format("\r\n(Sie haben noch {0} Anmeldeversuche!)", this._remainingCount));
				}
				else if (this._wrongCount > 1)
				{
					sb.Append(string.Format("\r\n(Das ist bereits zum {0}. Mal passiert!)", this._wrongCount));
				}
				return sb.ToString(); 
			}
		}

		public override string ReasonLocalizationPath
		{
			get
			{
				return "Login/Results/LoginDeniedSecurityPassword";
			}
        }
    }
}
