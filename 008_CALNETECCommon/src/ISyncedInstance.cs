namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für ISyncedInstance.
	/// </summary>
	public interface ISyncedInstance
	{
		object SyncRoot { get; set; }
	}

	public interface ISyncedInstanceEx
	{
		/// <summary>
		/// Plays the same role as ISyncedInstance, but uses a reader-writer lock.
		/// </summary>
		RWLock SyncRoot { get; set; }
	}
}
