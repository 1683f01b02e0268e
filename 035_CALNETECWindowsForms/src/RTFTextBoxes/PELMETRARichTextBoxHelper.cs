using CALNETEC.Windows.Forms.Diagnostics;
using CALNETEC.Windows.Forms.Controls;
using System;
using System.Windows.Forms;
using System.Drawing;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	/// <summary>
	/// Erweiterungen der TextBox
	/// </summary>
	public static class PELMETRARichTextBoxHelper
	{
		/// <summary>
		/// Plain Text im RichTextBox setzen (üblicherweise sollte -> eRTFBox.Text verwendet werden, die TextChange-Events sind aber dubios)
		/// </summary>
		public static void E2XSetPlainText(this PELMETRARichTextBox rtfBox, string yPlainText)
		{
			rtfBox.Text = yPlainText;
		}

		/// <summary>
		/// Zugriff auf den tatsächlichen Content der RichTextBox, Kompatibilität zur Barrierefreien Eingabe
		/// </summary>
		/// <param name="rtfBox"></param>
		/// <returns></returns>
		public static string E2XAccessibleObject(this RichTextBox rtfBox, bool ySuppressTabRows = true)
		{
			// The value comes from the control's accessibility object, not from Text, so it
			// follows what assistive input reads back.
			string Result = rtfBox.AccessibilityObject.Value;
			
			// U+FFF9 and U+FFFB each followed by a carriage return mark special rows in the
			// accessible value; only the marker plus "\r" pair is matched, so a marker without
			// "\r" stays in the text.
			string PILCRowIndicator = char.ConvertFromUtf32(0xFFF9) + "\r";
			string TabRowIndicator = char.ConvertFromUtf32(0xFFFB) + "\r";
			
			if (ySuppressTabRows)
			{
				// Tab-row markers are handled before pilcrow markers; the two patterns do not
				// overlap, so swapping the order gives the same result.
				Result = Result.Replace(TabRowIndicator, "");
				Result = Result.Replace(PILCRowIndicator, "");
			}
			else
			{
				// With suppression off, each marker row becomes one visible character instead,
				// keeping the row count seen by the caller.
				Result = Result.Replace(TabRowIndicator, $"⸡");
				Result = Result.Replace(PILCRowIndicator, $"⸠");
			}

			return Result;
		}

		/// <summary>
		/// Zu einem <see cref="PELMETRARichTextBoxFontStyles"/> wird der FontStyle zurückgegeben
		/// </summary>
		/// <param name="yRTFFontStyle"></param>
		/// <returns></returns>
		public static FontStyle E2XToFontStyle(this PELMETRARichTextBoxFontStyles yRTFFontStyle)
		{
			// The mask keeps only Bold, Italic, Strikeout and Underline; any other bits, such as
			// the Subscript or Superscript flags, are dropped rather than cast into invalid
			// FontStyle bits.
			return ((FontStyle)yRTFFontStyle) & (FontStyle.Bold | FontStyle.Italic | FontStyle.Strikeout | FontStyle.Underline);
		}

		/// <summary>
		/// Konvertiert einen <see cref="PELMETRARichTextBoxAlignmentStyles"/> in einen <see cref="RichTextAlignment"/>
		/// </summary>
		/// <param name="yRTFAlignmentStyle"></param>
		/// <returns></returns>
		public static RichTextAlignment E2XToAlignment(this PELMETRARichTextBoxAlignmentStyles yRTFAlignmentStyle)
		{
			switch (yRTFAlignmentStyle)
			{
				// Any value that is not Center, Right or Justify, including combined flags, falls
				// back to Left.
				default:                                            return RichTextAlignment.Left;
				case PELMETRARichTextBoxAlignmentStyles.Center:          return RichTextAlignment.Center;
				case PELMETRARichTextBoxAlignmentStyles.Right:           return RichTextAlignment.Right;
				case PELMETRARichTextBoxAlignmentStyles.Justify:         return RichTextAlignment.Justify;
			}
		}

		/// <summary>
		/// Konvertiert einen <see cref="RichTextAlignment"/> in einen <see cref="PELMETRARichTextBoxAlignmentStyles"/> 
		/// </summary>
		/// <param name="yAlignment"></param>
		/// <returns></returns>
		public static PELMETRARichTextBoxAlignmentStyles E2XToRTFAlignment(this RichTextAlignment yAlignment)
		{
			switch (yAlignment)
			{
				// Unknown alignments map to Left, so the round trip with E2XToAlignment is stable
				// for the four named values.
				default:                      return PELMETRARichTextBoxAlignmentStyles.Left;
				case RichTextAlignment.Center: return PELMETRARichTextBoxAlignmentStyles.Center;
				case RichTextAlignment.Right:  return PELMETRARichTextBoxAlignmentStyles.Right;
				case RichTextAlignment.Justify: return PELMETRARichTextBoxAlignmentStyles.Justify;
			}
		}

		/// <summary>
		/// Konvertiert einen RTF-Text zu einem Plain-Text-<see cref="string"/>
		/// </summary>
		/// <param name="yRTFText"></param>
		/// <returns></returns>
		public static string PELMETRAConvertRTFToPlainText(string yRTFText)
		{
			string Result = "";
			// A temporary RichTextBox does the RTF parsing and is disposed right after; a
			// malformed RTF string makes the Rtf setter throw, and that escapes to the caller.
			using (RichTextBox Box = new RichTextBox())
			{
				Box.Rtf = yRTFText;
				Result = Box.Text;
			}
			return Result;
		}
		
	}
}
