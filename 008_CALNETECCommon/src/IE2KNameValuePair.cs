namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IE2KDictionaryEntry.
	/// </summary>
	public interface IE2KNameValuePair
	{
		/// <summary>
		/// Both name and value are strings, so callers convert any other types themselves.
		/// </summary>
		string Name { get; set; }
		string Value { get; set; }
	}
}
