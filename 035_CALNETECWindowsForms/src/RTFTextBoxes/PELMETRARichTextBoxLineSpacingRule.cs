/*
 * Six line-spacing rules numbered 0 to 5; 0 is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	[Serializable]
	public enum PELMETRARichTextBoxLineSpacingRule
	{
		Einfach			= 0,
		Eineinhalbfach	= 1,
		Doppelt			= 2,
		Mindestens		= 3,
		Genau			= 4,
		Mehrfach		= 5
	}
}
