namespace CALNETEC.Version
{
	/// <summary>
	/// Indizes der Standard-Bilder in der ImageList des Konsolenbaums (ilTreeIcons in FrmAdministrationClient).
	/// </summary>
	public enum EDefaultImageIndex
	{
		ConfigNode = 1,
		ValueNode = 8,
		BackupNode = 22,
		EventsNode = 23,
		HistoryNode = 33,
	}
}
