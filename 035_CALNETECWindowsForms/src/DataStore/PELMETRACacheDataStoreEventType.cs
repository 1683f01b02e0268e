namespace CALNETEC.Windows.Forms.DataStore
{
	/// <summary>
	/// What changed in the <see cref="PELMETRACacheDataStore"/>.
	/// </summary>
	public enum PELMETRACacheDataStoreEventType
	{
		New,
		Removed,
		ClearAll
	}
}
