namespace CALNETEC.Windows.Forms.Tools
{
	public enum TreeViewAdvAction 
	{
		/// <summary>
		/// Keyboard
		/// </summary>
		ByKeyboard=0,

		/// <summary>
		/// Mouse
		/// </summary>
		ByMouse=1,
		/// <summary>
		/// Collapse and Expand have no summaries, unlike the other members.
		/// </summary>
		Collapse=2,
		Expand=3,
		/// <summary>
		/// Unknown
		/// </summary>
		Unknown=4
	}
}
