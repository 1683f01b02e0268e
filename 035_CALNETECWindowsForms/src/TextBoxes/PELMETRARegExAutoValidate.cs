/*
 * Regex auto-validation timing, with None (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	[Serializable]
	public enum PELMETRARegExAutoValidate
	{
		None					= 0,
		OnTextChange			= 1,
		OnValidate				= 2
	}
}
