namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für JobStoppedEventArgs.
	/// </summary>
	public delegate void JobStoppedEventHandler(object ySender, JobStoppedEventArgs yArgs);
}
