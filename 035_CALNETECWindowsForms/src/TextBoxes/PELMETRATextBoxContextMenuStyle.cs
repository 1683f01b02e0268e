/*
 * Context menu styles, with Edit (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	[Serializable]
	public enum PELMETRATextBoxContextMenuStyle
	{
		Edit = 0,
		ReadOnly = 1
	}
}
