namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für PerformShutdownDelegate.
	/// </summary>
	public delegate void PerformShutdownDelegate();
}
