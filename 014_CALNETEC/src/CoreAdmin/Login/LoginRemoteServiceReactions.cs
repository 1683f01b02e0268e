using System.Diagnostics;

namespace CALNETEC.CoreAdmin.Login
{
	/// <summary>
	/// Verbindet den über Remoting instanzierten LoginRemoteService mit dem CoreAdmin-Dienst: der Dienst
	/// (ServerForLoginService) setzt EventLog und DebugLevel und beantwortet die Frage nach der Laufzeitumgebung.
	/// </summary>
	public class LoginRemoteServiceReactions
	{
		#region Logging
		public static EventLog Eventlog = null;
		public static int DebugLevel = 0;
		#endregion

		public static event CAServiceRunTimeEnvironmentTellDelegate RequestForCAServiceRuntimeEnvironment;

		/// <summary>
		/// Die Laufzeitumgebung des CoreAdmins; null, solange kein Dienst sich angemeldet hat. Bei mehreren
		/// Anmeldungen gilt die Antwort der zuletzt angemeldeten.
		/// </summary>
		public static CAServiceRunTimeEnvironment CAServiceRuntimeEnvironment
		{
			get
			{
				CAServiceRunTimeEnvironmentTellDelegate request = RequestForCAServiceRuntimeEnvironment;
				return request != null ? request() : null;
			}
		}
	}
}
