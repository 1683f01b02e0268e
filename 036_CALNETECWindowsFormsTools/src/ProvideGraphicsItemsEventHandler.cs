namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Summary description for ProvideGraphicsItemsEventHandler.
	/// </summary>
	public delegate void ProvideGraphicsItemsEventHandler(object sender,
		ProvideGraphicsItemsEventArgs arg);
}
