namespace CALNETEC.Common
{
	/// <summary>
	/// Key stays a string even when it holds a number.
	/// </summary>
	public interface IE2KSelectionListDataItem : IE2KListDataItem
	{
		string Key { get; set; } //Typically an Integer cast to string
	}
}
