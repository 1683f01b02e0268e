/*
 * Adds a user name and a Windows SID string to the successful-login result. Both default to empty
 * strings, but the constructor stores whatever it is passed, including null. The reason text and
 * localization path it returns are the same as those of its base class.
 */
using System;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	[Serializable]
	public class LoginResultLoginCompletelyPerformedWithWindowsSID : LoginResultLoginCompletelyPerformed
	{
		string _userName = "";
		string _windowsSID = "";

		public LoginResultLoginCompletelyPerformedWithWindowsSID(Guid ySessionId, Guid yUserID, string yUserName, string yWindowsSID)
			: base(ySessionId, yUserID)
		{
			this._userName = yUserName;
			this._windowsSID = yWindowsSID;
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

		public string UserName
		{
			get
			{
				return _userName;
			}
		}

		public string WindowsSID
		{
			get
			{
				return _windowsSID;
			}
		}
	}
}
