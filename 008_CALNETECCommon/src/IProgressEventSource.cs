namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IProgressEventSource.
	/// </summary>
	public interface IProgressEventSource
	{
		/// <summary>
		/// Pushes progress to subscribers together with the sender.
		/// </summary>
		event ProgressHandlerDelegate HandleProgress;
	}

	public interface IProgressEventSourceProvider
	{
		IProgressEventSource ProgressSource { get; }
	}

}
