/*
 * Holds multiline text and reads or writes it as one String or as lines.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public interface IE2KMultiLineTextHolder
	{
		String MultiLineText { get; set; }

		Boolean IsMultiLineText ();

		String GetFirstLineOfMultiLineText (Boolean yEllipsis = false);

		String GetMultiLineText ();
		void SetMultiLineText (String yText);
		void SetMultiLineText (String yText, PELMETRAMultiLineTransformOptions yOptions);

		void SetMultiLines (System.Collections.Generic.IEnumerable<String> yLines);
		/// <summary>
		/// The default StringSplitOptions.None keeps empty entries; pass RemoveEmptyEntries to drop
		/// them.
		/// </summary>
		String[] GetMultiLines (StringSplitOptions yStringSplitOptions = StringSplitOptions.None);
	}
}
