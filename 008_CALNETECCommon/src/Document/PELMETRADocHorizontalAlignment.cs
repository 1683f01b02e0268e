namespace CALNETEC.Common.Document
{
	using System;

	/// <summary>
	/// Horizontal alignment of a paragraph. The numbers are stored in the XML form of a paragraph
	/// (attribute "HAlign"), so Left, the value of a new paragraph, is 0.
	/// </summary>
	[Serializable]
	public enum PELMETRADocHorizontalAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2,
		Justified = 3,

		/// <summary>
		/// Justified under the name that other parts use.
		/// </summary>
		Justify = Justified
	}
}
