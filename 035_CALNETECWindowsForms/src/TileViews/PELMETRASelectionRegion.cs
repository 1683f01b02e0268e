/*
 * Selection regions, where ClipRectangle (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.TileViews
{
	[Serializable]
	public enum PELMETRASelectionRegion
	{
		ClipRectangle = 0,
		AreaBounds = 1
	}
}
