namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for BarControlBindingChangedEventHandler.
	/// </summary>
	public delegate void BarControlBindingChangedEventHanlder(object sender, BarControlBindingChangedArgs args);
}
