/*
 * Viewer contract to clear content or fill it from plain text, RTF, or a file read with an
 * Encoding.
 */
using System;
using System.Text;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	public interface IE2KRTFTextViewerControl : IE2KControlBase
	{
		void PELMETRAClearText ();
		void PELMETRASetPlainText (String yPlainText);
		void PELMETRASetRTFText (String yRTFText);
		void PELMETRASetTextFile (String yFileName, Encoding yEncoding);
	}
}
