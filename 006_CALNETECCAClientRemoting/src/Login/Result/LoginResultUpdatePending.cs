/*
 * Result that keeps the given session id. Its reason says login is blocked because an update can
 * only be activated once the Mandant's last user has logged off.
 */
using System;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	[Serializable]
	public class LoginResultUpdatePending : LoginResult
	{
		public LoginResultUpdatePending(Guid ySessionId)
			: base(ySessionId, LoginResultType.UpdatePending)
		{
		}

		public override string Reason
		{
			get
			{

				return "Die Anmeldung kann nicht durchgeführt werden, da inzwischen ein Update eingespielt wurde.\r\n"+
					"Dieses kann erst aktiviert werden, sobald sich der letzte Benutzer dieses Mandanten abgemeldet hat.";
			}
		}

		public override string ReasonLocalizationPath
		{
			get
			{

				return "Login/Results/UpdatePending";
			}
		}
	}
}
