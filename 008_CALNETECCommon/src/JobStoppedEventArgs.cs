namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für JobStoppedEventArgs.
	/// </summary>
	public delegate void JobStoppedEventHandler(object ySender, JobStoppedEventArgs yArgs);

	/// <summary>
	/// Arguments of the event that tells that a job has stopped.
	/// </summary>
	public class JobStoppedEventArgs : System.EventArgs
	{
	}
}
