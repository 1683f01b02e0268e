/*
 * Generic error outcome whose reason text and localization path come from the caller. The session
 * id is always Guid.Empty and the type is always LoginError.
 */
using System;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	[Serializable]
	public class LoginResultError : LoginResult
	{
		private string _reasonText = string.Empty;
		private string _reasonPath = string.Empty;

		public LoginResultError(string yReason, string yReasonPath)
			: base(Guid.Empty, LoginResultType.LoginError)
		{
			this._reasonText = yReason;
			this._reasonPath = yReasonPath;
		}

		public override string Reason
		{
			get
			{
				return this._reasonText;
			}
		}

		public override string ReasonLocalizationPath
		{
			get
			{
				return this._reasonPath;
			}
        }
    }
}
