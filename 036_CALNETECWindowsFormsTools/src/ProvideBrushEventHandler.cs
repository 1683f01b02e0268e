namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Summary description for ProvideBrushEventHandler.
	/// </summary>

	public delegate void ProvideBrushEventHandler(object sender, ProvideBrushEventArgs args);

}
