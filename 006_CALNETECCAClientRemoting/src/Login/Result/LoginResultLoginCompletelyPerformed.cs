/*
 * Successful login outcome that carries the new session id and the user id. Its German reason text
 * and its localization path "Login/Results/LoginCompletelyPerformed" are fixed.
 */
using System;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	[Serializable]
	public class LoginResultLoginCompletelyPerformed : LoginResult
	{
		private Guid _userID = Guid.Empty;

		public LoginResultLoginCompletelyPerformed(Guid ySessionId, Guid yUserID)
			: base(ySessionId, LoginResultType.LoginPerformed)
		{
			this._userID = yUserID;
		}

		public override string Reason
		{
			get
			{
				return "Login erfolgreich vollständig durchgeführt.";
			}
		}

		public override string ReasonLocalizationPath
		{
			get
			{
				return "Login/Results/LoginCompletelyPerformed";
			}
		}

		public Guid UserID
		{
			get
			{
				return this._userID;
			}
		}
	}
}
