namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für ICancelSource.
	/// </summary>
	public interface ICancelSource
	{
		/// <summary>
		/// Running work polls this, and true means it should stop.
		/// </summary>
		bool ShouldCancel { get; }
	}
}
