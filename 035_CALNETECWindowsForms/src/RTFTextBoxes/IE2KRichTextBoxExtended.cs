/*
 * Contract for rich text boxes that load content from plain text, RTF, a PELMETRADocument, a file
 * or a Stream. Text, file and stream sources also have WM overloads, some of which take a Single
 * width and a PELMETRARichTextBoxRightMarginStyle. File and stream loaders return a Boolean, while
 * the text setters, the document setter and PELMETRASetFileLimited return nothing.
 */
using System;
using System.IO;
using CALNETEC.Common.Document;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	public interface IE2KRichTextBoxExtended
	{
		/// <summary>
		/// The false default for ySkipSetTextEvent is compiled into each caller, so changing it
		/// means rebuilding callers.
		/// </summary>
		void PELMETRASetPlainText (String yPlainText, Boolean ySkipSetTextEvent = false);
		void PELMETRASetPlainTextWM (String yPlainText);
		void PELMETRASetPlainTextWM (String yPlainText, Single yWidthMM, PELMETRARichTextBoxRightMarginStyle yMarginStyle);

		void PELMETRASetRTFText (String yRTFText, Boolean ySkipSetTextEvent = false);
		void PELMETRASetRTFTextWM (String yRTFText);
		void PELMETRASetRTFTextWM (String yRTFText, Single yWidthMM, PELMETRARichTextBoxRightMarginStyle yMarginStyle);

		void PELMETRASetPELMETRADocument (PELMETRADocument yDocument);

		Boolean PELMETRASetFile (String yFileName);
		Boolean PELMETRASetFile (String yFileName, System.Text.Encoding yEncoding);
		Boolean PELMETRASetFileWM (String yFileName, System.Text.Encoding yEncoding);
		Boolean PELMETRASetFileWM (String yFileName, System.Text.Encoding yEncoding, Single yWidthMM, PELMETRARichTextBoxRightMarginStyle yMarginStyle);
		void PELMETRASetFileLimited (String yFileName, System.Text.Encoding yEncoding, Int32 yMaxLines);

		Boolean PELMETRASetStream (Stream yStream);
		Boolean PELMETRASetStream (Stream yStream, String yExtension, System.Text.Encoding yEncoding);
		Boolean PELMETRAStreamWM (Stream yStream, String yExtension, System.Text.Encoding yEncoding, Single yWidthMM, PELMETRARichTextBoxRightMarginStyle yMarginStyle);
	}
}
