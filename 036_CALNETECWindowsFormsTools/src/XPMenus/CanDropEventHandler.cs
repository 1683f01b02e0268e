namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for CanDropEventHandler.
	/// </summary>
	public delegate void CanDropEventHandler(object sender, CanDragDropEventArgs args);
}
