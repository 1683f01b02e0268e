namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for BarControlBindingChangeType.
	/// </summary>
	public enum BarControlBindingChangeType
	{
		/// <summary>
		/// Reports whether a bar control is being unparented or has been parented.
		/// </summary>
		Unparenting,
		Parented
	}
}
