using CALNETEC.Common.Infos;

namespace CALNETEC.Environment.Data.Session
{
	/// <summary>
	/// Infrastructure is set to 99 so that new values can be added after WebApplication without
	/// changing its number.
	/// </summary>
	[System.Serializable]
	public enum ClientSessionType
	{
		/// <summary>
		/// Noch kein Typ gesetzt (z.B. von einem älteren Client, der keinen Session-Typ sendet).
		/// </summary>
		Nothing = -1,
		/// <summary>
		/// Die Standard-Session SEITE2000 vom Typ .EXE.
		/// </summary>
		Standard,
		/// <summary>
		/// Die Webservice-Session vom Typ WebService.
		/// </summary>
		WebService,
		/// <summary>
		/// Die Webanwendungs-Session vom Typ WebApplication.
		/// </summary>
		WebApplication,
		/// <summary>
		/// Eine Infrastruktur-Session, die bei Updatevorgängen oder diesen nichtgroßzielenden Vorgängen verwendet wird.
		/// </summary>
		Infrastructure = 99
	}

}
