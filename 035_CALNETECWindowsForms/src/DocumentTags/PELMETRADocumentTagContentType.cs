using System;

namespace CALNETEC.Windows.Forms.DocumentTags
{
	/// <summary>
	/// Kind of content the merger produced for a tag: none, text, RTF, or a document part.
	/// </summary>
	[Serializable]
	public enum PELMETRADocumentTagContentType
	{
		NoContent = 0,
		PlainText = 1,
		RTFText = 2,
		PELMETRADocDocument = 3,
		PELMETRADocParagraph = 4,
		PELMETRADocTextRun = 5,
	}
}
