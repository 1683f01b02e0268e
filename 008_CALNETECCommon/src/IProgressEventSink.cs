namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IProgressEventSink.
	/// </summary>
	public interface IProgressEventSink
	{
		/// <summary>
		/// Raised to pull the current progress, and handlers return it as IProgress.
		/// </summary>
		event ProgressGetterDelegate NeedsProgress;
	}

	public interface IProgressEventSinkProvider
	{
		IProgressEventSink ProgressSource { get; }
	}
}
