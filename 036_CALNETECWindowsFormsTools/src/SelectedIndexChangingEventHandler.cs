namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Summary description for SelectedIndexChangingEventHandler.
	/// </summary>

	public delegate void SelectedIndexChangingEventHandler(object sender, 
		SelectedIndexChangingEventArgs args);
}
