namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IE2KCheckedListDataItem.
	/// </summary>
	public interface IE2KCheckedListDataItem : IE2KSelectionListDataItem
	{
		/// <summary>
		/// Adds a check state to the selection list item.
		/// </summary>
		bool Checked { get; set; }
	}
}
