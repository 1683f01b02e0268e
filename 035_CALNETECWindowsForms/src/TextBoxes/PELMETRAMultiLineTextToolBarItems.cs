/*
 * Toolbar item flags, one bit each from 0x0001 to 0x0100, with three preset combinations.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	[Serializable, Flags]
	public enum PELMETRAMultiLineTextToolBarItems
	{
		None				= 0x0000,
		StatusStrip			= 0x0001,
		VerticalRuler		= 0x0002,
		HorizontalRuler		= 0x0004,
		WordWrap			= 0x0008,
		ChangeTabSize		= 0x0010,
		ChangeFontSize		= 0x0020,
		TextFontCombo		= 0x0040,
		SearchTextBox		= 0x0080,
		CorrectText			= 0x0100,

		/// <summary>
		/// All is 0xFF = 255, the eight bits from StatusStrip to SearchTextBox, so CorrectText
		/// (0x0100) is not included.
		/// </summary>
		All					= StatusStrip | VerticalRuler | HorizontalRuler | WordWrap | ChangeTabSize | ChangeFontSize | TextFontCombo | SearchTextBox,
		/// <summary>
		/// Standard is 1 + 8 + 32 + 64 + 128 = 233 (0xE9).
		/// </summary>
		Standard			= StatusStrip | WordWrap | ChangeFontSize | TextFontCombo | SearchTextBox,
		/// <summary>
		/// FixText is 0x1EF = 495: All minus ChangeTabSize, plus CorrectText.
		/// </summary>
		FixText				= StatusStrip | VerticalRuler | HorizontalRuler | WordWrap | ChangeFontSize | TextFontCombo | SearchTextBox | CorrectText
	}
}
