namespace CALNETEC.Common.Net
{
	using System ;

 	/// <summary>
	/// Flags that can be used with MAPILogoff and MAPILogon
	/// </summary>
	[Flags]
	[Serializable]
	public enum MAPILogonFlags
	{
  		/// <summary>
		/// Display logon UI
		/// </summary>
		MAPI_LOGON_UI = 1,
		/// <summary>
		/// Display screen to enter new password
		/// </summary>
		MAPI_PASSWORD_UI = 131072, 
		/// <summary>
		/// Request a new session
		/// </summary>
		MAPI_NEW_SESSION = 2, 
		/// <summary>
		/// Enforces full sync when receiving mails.
		/// </summary>
		MAPI_FORCE_DOWNLOAD = 4096,
		/// <summary>
		/// Informs MAPI that it should extend the logon UI
		/// </summary>
		MAPI_EXTENDED = 32, 
  		}
}
