/*
 * Image placements relative to text, marked Serializable, where the default is LeftOfText.
 */
using System;

namespace CALNETEC.Windows.Forms.Tools
{
	[Serializable]
	public enum RelativeImageAlignment
	{
		LeftOfText,
		RightOfText,
		AboveText,
		BelowText,
		Overlap
	}
}
