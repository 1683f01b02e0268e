using System;

namespace CALNETEC.Windows.Forms.Documents
{
	/// <summary>
	/// How the editor shows the text region when a text width is set: Standard leaves the box as
	/// it is, ShowInRTFBox greys the region outside the text inside the box, and the two RTFBox
	/// values pad the box to the text width, left-aligned or centred.
	/// </summary>
	[Serializable]
	public enum PELMETRADocumentEditRegionStyle
	{
		Standard = 0,
		ShowInRTFBox = 1,
		RTFBoxLeftAlign = 2,
		RTFBoxCenter = 3,
	}

	/// <summary>
	/// Edit style of the document editor; the editor only stores it.
	/// </summary>
	[Serializable]
	public enum PELMETRADocumentEditStyle
	{
	}

	/// <summary>
	/// How the sidebar width is worked out: what the document width leaves free, a percentage of
	/// the editor width, or a fixed pixel width.
	/// </summary>
	[Serializable]
	public enum PELMETRADocumentSidebarSizeStyle
	{
		DocumentDimension = 0,
		Percentage = 1,
		FixedWidth = 2,
	}
}
