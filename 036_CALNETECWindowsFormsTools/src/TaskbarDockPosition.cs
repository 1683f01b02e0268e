namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Summary description for TaskbarDockPosition.
	/// </summary>
	internal enum TaskbarDockPosition
	{
		/// <summary>
		/// Internal; Bottom is 0 and therefore the default.
		/// </summary>
		Bottom,
		Left,
		Top,
		Right
	}

}
