using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Paragraph alignment of the rich edit control; the values are the PFA_ codes of
	/// PARAFORMAT.wAlignment, so AdvRichTextBox casts them directly.
	/// </summary>
	[Serializable]
	public enum RichTextAlignment
	{
		Left = 1,
		Right = 2,
		Center = 3,
		Justify = 4
	}
}
