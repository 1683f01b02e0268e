namespace CALNETEC.Windows.Forms.SideBars
{
	/// <summary>
	/// Marks a window that shows the content of a side bar group beside its side bar.
	/// </summary>
	public interface IE2KSideBarGroupHost
	{
	}
}
