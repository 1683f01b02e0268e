using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// How the list of a ListViewDropDown selects: one line, several lines, or by check boxes.
	/// </summary>
	[Serializable]
	public enum ListViewSelectStyle
	{
		SingleLine,
		Multiselect,
		Checkboxes
	}
}
