using System.Security.Principal;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zugriff auf Windows-Konten: Name des aktuellen Benutzers und Umsetzung zwischen Kontoname und SID.
	/// </summary>
	public static class WindowsSecurity
	{
		/// <summary>
		/// Der aktuelle Windows-Benutzer in der Form "DOMÄNE\Benutzer".
		/// </summary>
		public static string GetCurrentUserSpec()
		{
			using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
				return identity.Name;
		}

		/// <summary>
		/// Die SID (z. B. "S-1-5-21-...") zu einem Kontonamen ("DOMÄNE\Benutzer" oder "benutzer@domäne").
		/// Ein unbekanntes Konto löst eine IdentityNotMappedException aus.
		/// </summary>
		public static string GetSIDByName(string yName)
		{
			NTAccount account = new NTAccount(yName);
			return ((SecurityIdentifier)account.Translate(typeof(SecurityIdentifier))).Value;
		}

		/// <summary>
		/// Der Kontoname ("DOMÄNE\Benutzer") zu einer SID.
		/// </summary>
		public static string GetNameBySID(string ySID)
		{
			SecurityIdentifier sid = new SecurityIdentifier(ySID);
			return ((NTAccount)sid.Translate(typeof(NTAccount))).Value;
		}
	}
}
