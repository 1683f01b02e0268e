namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for ContainmentChangedEventHandler.
	/// </summary>
	public delegate void ContainmentChangedEventHandler(object sender, ContainmentChangedEventArgs args);
}
