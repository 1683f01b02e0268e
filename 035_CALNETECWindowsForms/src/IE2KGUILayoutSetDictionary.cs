namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// A layout set whose values are kept in a dictionary under their names (see E2KGUILayoutSetBase).
	/// </summary>
	public interface IE2KGUILayoutSetDictionary
	{
		object this[string yName] { get; set; }

		bool ContainsKey(string name);
	}
}
