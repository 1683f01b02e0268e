namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for BarItemClickedEventHandler.
	/// </summary>
	public delegate void BarItemClickedEventHandler(object sender, BarItemClickedEventArgs args);
}
