namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Summary description for QueryAllowedPositionsEventHandler.
	/// </summary>
	public delegate void QueryAllowedPositionsEventHandler(object sender, 
		QueryAllowedPositionsEventArgs args);
}
