using System;

namespace CALNETEC.Windows.Forms.Grid
{
	[Serializable]
	public enum GridBorderStyle
	{
		None,
		Solid
	}

	[Serializable]
	public enum GridVerticalAlignment
	{
		Top,
		Middle,
		Bottom
	}

	[Serializable]
	public enum GridHorizontalAlignment
	{
		Left,
		Center,
		Right
	}

	/// <summary>
	/// Editable lets the user type any text into a combo box cell; Exclusive only takes list entries.
	/// </summary>
	[Serializable]
	public enum GridDropDownStyle
	{
		Exclusive,
		Editable
	}
}
