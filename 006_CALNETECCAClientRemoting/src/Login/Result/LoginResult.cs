/*
 * Abstract base for serializable login outcomes. It fixes a session id and a result type at
 * construction. Each subclass supplies a Reason text and a ReasonLocalizationPath key used to
 * localize it.
 */
using System;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	[Serializable]
	public abstract class LoginResult
	{
		private Guid _sessionId = Guid.Empty;
		private LoginResultType _resultType;

		public LoginResult(Guid ySessionId, LoginResultType yResultType)
		{
			this._sessionId = ySessionId;
			this._resultType = yResultType;
		}

		public Guid SessionId
		{
			get
			{
				return this._sessionId;
			}
		}

		public LoginResultType ResultType
		{
			get
			{
				return this._resultType;
			}
		}

		/// <summary>
		/// Text with details about error
		/// </summary>
		public abstract string Reason
		{
			get;
		}

		public abstract string ReasonLocalizationPath
		{
			get;
		}
	}
}
