namespace CALNETEC.Common
{
	/// <summary>
	/// Hilfsroutinen für Web-Zugriffe.
	/// </summary>
	public static class WebHelper
	{
		/// <summary>
		/// Der MIME-Typ zu einem Dateinamen nach seiner Endung, z. B. "video/mp4"; unbekannte Endungen ergeben
		/// "application/octet-stream".
		/// </summary>
		public static string GetMimeMapping(string yFileName)
		{
			return System.Web.MimeMapping.GetMimeMapping(yFileName);
		}
	}
}
