namespace CALNETEC.Windows.Forms.SideBars
{
	/// <summary>
	/// Marks a control that can be the content of a side bar group.
	/// </summary>
	public interface IE2KSideBarGroupContentControl
	{
	}
}
