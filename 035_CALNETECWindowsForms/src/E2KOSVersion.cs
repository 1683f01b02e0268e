namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Windows version as told by <see cref="E2KGUIManager.GetOSVersion"/>.
	/// </summary>
	public enum E2KOSVersion
	{
		Unknown,
		Windows7,
		Windows8
	}
}
