namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Control whose stored GUI state is kept under its own name instead of its control name.
	/// </summary>
	public interface IGUIStateTagged
	{
		string GUIStateName { get; }
	}
}
