namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IChangeMonitorable.
	/// </summary>
	public interface IChangeMonitorable
	{
		bool Changed { get; }
		/// <summary>
		/// Clears the flag, so Changed then reports only later modifications.
		/// </summary>
		void ResetChangedStatus();
	}
}
