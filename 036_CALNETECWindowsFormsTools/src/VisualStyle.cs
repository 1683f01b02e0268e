namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// The look in which menus and toolbars are drawn: the plain look of the development
	/// environment (IDE) or the shaded look of Office 2003.
	/// </summary>
	public enum VisualStyle
	{
		IDE,
		Office2003
	}
}
