namespace CALNETEC.CAClient.Web.Remoting.WebApp
{
	/// <summary>
	/// Enthält alle Schlüssel, welche in der WebApp-Config verwendet werden können.
	/// </summary>
	public class PELMETRAWebAppSettingsNames
	{
		/// <summary>
		/// Keys are looked up in appSettings; a missing or empty key falls back to a default in
		/// PELMETRAWebApplicationSettings.
		/// </summary>
		public const string     MandantID   = "PELMETRAMandantID";
		public const string     LangCulture = "LanguageCulture";
		public const string		SingleWorkstation = "SingleWorkstation";
		public const string		UseSingleWorkstation = "UseSingleWorkstation";
	}
}
