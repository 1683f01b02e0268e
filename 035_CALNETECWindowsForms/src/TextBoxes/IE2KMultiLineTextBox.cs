/*
 * Multiline text box contract mirroring TextBox settings such as AcceptsReturn, WordWrap,
 * ScrollBars and MaxLength, plus prompt text and correction settings.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public interface IE2KMultiLineTextBox
	{
		Boolean AcceptsReturn { get; set; }
		Boolean AcceptsTab { get; set; }
		Boolean WordWrap { get; set; }

		ScrollBars ScrollBars { get; set; }

		String PromptText { get; set; }

		Int32 MaxLength { get; set; }

		PELMETRAMultiLineTextCorrectionSettings MTXCorrectionSettings { get; }
	}
}
