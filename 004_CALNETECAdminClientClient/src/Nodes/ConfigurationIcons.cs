namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Indizes der Bilder in der ImageList des Konsolenbaums (ilTreeIcons in FrmAdministrationClient).
	/// </summary>
	public enum ConfigurationIcons
	{
		ApplicationInstalled = 11,
		Info = 24,
		Warning = 25,
		Error = 26,
	}
}
