namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Summary description for PopupCalculatorClosingEventHandler.
	/// </summary>

	public delegate void PopupCalculatorClosingEventHandler(object sender, CalculatorClosingEventArgs args);
}
