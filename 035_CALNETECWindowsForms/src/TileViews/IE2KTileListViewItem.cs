/*
 * Tile list item contract: takes its parent view, computes an effective size, and exposes
 * clipping, effective bounds, mouse state and a resize flag.
 */
using System;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.TileViews
{
	public interface IE2KTileListViewItem 
	{
		void SetParent (PELMETRATileListView yParent);

		/// <summary>
		/// yGraphics defaults to null, so callers may omit it.
		/// </summary>
		System.Drawing.Size GetSizeEffective (System.Drawing.Size yContentPanel, System.Drawing.Graphics yGraphics=null);

		System.Drawing.Rectangle ClipRectangle { get; }

		int TopEffective { get; set; }
		int BottomEffective { get; set; }

		Boolean IsMouseOver { get; }
		Boolean IsMouseDown { get; }

		Boolean ResizeNeeded { get; set; }
	}
}
