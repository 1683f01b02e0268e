/*
 * Caption styles 0 to 2, with Plain (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.Validation
{
	[Serializable]
	public enum PELMETRAValidationCaptionStyle
	{
		Plain												= 0,
		AddItemName											= 1,
		AddItemOrigin										= 2,
	}
}
