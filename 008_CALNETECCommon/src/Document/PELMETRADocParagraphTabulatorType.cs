namespace CALNETEC.Common.Document
{
	using System;

	/// <summary>
	/// How text lines up at a tab stop: starting at it (Left), ending at it (Right) or centred on
	/// it (Center).
	/// </summary>
	[Serializable]
	public enum PELMETRADocParagraphTabulatorType
	{
		Left = 0,
		Right = 1,
		Center = 2
	}
}
