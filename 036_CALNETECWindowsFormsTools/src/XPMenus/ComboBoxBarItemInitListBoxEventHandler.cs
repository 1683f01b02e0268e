namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for ComboBoxBarItemInitListBoxEventHandler.
	/// </summary>
	public delegate void ComboBoxBarItemInitListBoxEventHandler(object sender, ComboBoxBarItemInitListBoxEventArgs args);
}
