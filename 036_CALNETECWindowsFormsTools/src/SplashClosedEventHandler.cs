namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Summary description for SplashClosedEventHandler.
	/// </summary>

	public delegate void SplashClosedEventHandler(object sender, SplashClosedEventArgs args);

}
