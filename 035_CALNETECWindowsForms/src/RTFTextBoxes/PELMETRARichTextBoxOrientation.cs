/*
 * Page orientation, with Portrait (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	[Serializable]
	public enum PELMETRARichTextBoxOrientation
	{
		Portrait = 0,
		Landscape = 1
	}
}
