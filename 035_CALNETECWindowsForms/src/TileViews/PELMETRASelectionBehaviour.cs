/*
 * Selection trigger flags; LeftClick | Hover gives 1 | 8 = 9.
 */
using System;

namespace CALNETEC.Windows.Forms.TileViews
{
	[Serializable, Flags]
	public enum PELMETRASelectionBehaviour
	{
		None						= 0,
		LeftClick					= 1,
		LeftDoubleClick				= 2,
		RightClick					= 4,
		Hover						= 8,
		FallbackParentTileView		= 16
	}
}
