/*
 * Draws tabs in a beveled "3D" style and registers that style with TabRendererFactory under the
 * name "3D" when the type is first used. Background and borders share one path: the bounds are
 * widened by OVERLAPY on a side chosen by alignment, the clip is narrowed to the original bounds,
 * and an eight-point outline with cut corners is built from the widened bounds. Afterwards the
 * saved clip is restored and the temporary region is disposed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	public class TabRenderer3D : TabRendererBase
	{
		public static readonly int OVERLAPX = 6;
		/// <summary>
		/// Depth in pixels of the lower corner cuts and of the widening past the tab edge.
		/// </summary>
		public static readonly int OVERLAPY = 3;
		/// <summary>
		/// Shared by every instance; the field initializer runs before the static constructor, so
		/// the extender registered there is not null.
		/// </summary>
		private static TabPanelProperty3D tabPanelPropertyExtender = new TabPanelProperty3D();

		public static TabPanelProperty3D TabPanelPropertyExtender
		{
			get
			{
				return tabPanelPropertyExtender;
			}
		}
		public static string TabStyleName
		{
			get
			{
				return "3D";
			}
		}

		static TabRenderer3D()
		{
			TabRendererFactory.RegisterTabType(
				TabStyleName,
				typeof(TabRenderer3D),
				TabPanelPropertyExtender);
		}

		public TabRenderer3D( ITabControl parent, ITabPanelRenderer panelRenderer ) : base( parent, panelRenderer )
		{
		}

		public override SizeF GetOverlapSize(SizeF tabSize)
		{
			return tabPanelPropertyExtender.GetOverlapSize(tabSize);
		}

		/// <summary>
		/// Returns the widened bounds and leaves g clipped to the old ones; the caller must restore
		/// its saved clip and then dispose yRegionToDispose. For Top, bounds (10,20,80,24) become
		/// (10,20,80,27), and rows below 44 are clipped away, so the lower corner cuts fall outside
		/// the visible area.
		/// </summary>
		protected RectangleF AdjustBoundsAndGraphicsForAlignment(Graphics g, 
			RectangleF oldBounds, TabAlignment align, out Region yRegionToDispose)
		{
			RectangleF newBounds = oldBounds;

			switch (align)
			{
				case TabAlignment.Top:
					newBounds.Height += OVERLAPY;
					break;
				case TabAlignment.Right:
					newBounds.Offset(-OVERLAPY, 0);
					newBounds.Width += OVERLAPY;
					break;
				case TabAlignment.Left:
					newBounds.Width += OVERLAPY;
					break;
				case TabAlignment.Bottom:
					newBounds.Offset(0, -OVERLAPY);
					newBounds.Height += OVERLAPY;
					break;
			}

			yRegionToDispose = new Region(oldBounds);
			g.SetClip(yRegionToDispose, CombineMode.Intersect);

			return newBounds;
		}

		/// <summary>
		/// Points run from lower-left up the left edge, over the top-left bevel and top, down the
		/// right side to the lower-right bevel and along the bottom; the right and bottom sides sit
		/// one pixel inside the bounds.
		/// </summary>
		public PointF[] GetPolygonFromBounds(RectangleF bounds)
		{
			PointF[] retPolygon = {
									  new PointF( bounds.Left, bounds.Bottom - OVERLAPY ),
									  new PointF( bounds.Left, bounds.Top + 2 ),
									  new PointF( bounds.Left + 2, bounds.Top ),
									  new PointF( bounds.Right - OVERLAPY, bounds.Top ),
									  new PointF( bounds.Right - 1, bounds.Top + 2),
									  new PointF( bounds.Right - 1, bounds.Bottom - OVERLAPY),
									  new PointF( bounds.Right - OVERLAPY, bounds.Bottom - 1),
									  new PointF( bounds.Left + 2, bounds.Bottom - 1)
								  };
			return retPolygon;
		}

		protected override void DrawBackground(DrawTabEventArgs drawItemInfo)
		{
			Graphics g = drawItemInfo.Graphics;
			RectangleF rect = drawItemInfo.Bounds;
			Region origClip = g.Clip;
			Region yRegionToDispose = null;
			

			rect = AdjustBoundsAndGraphicsForAlignment(g, rect, TabAlignment, out yRegionToDispose);

			if( XPThemes.IsThemedOS && 
				XPThemes.IsThemeActive &&
				TabControl.ThemesEnabled )
			{
				// Counts as selected only when some tab is selected (-1 means none) and that entry
				// is this renderer's TabData by reference.
				bool isSelected = 
					panelRenderer.TabPanelData.SelectedIndex != -1
					&& panelRenderer.TabPanelData.TabsData[panelRenderer.TabPanelData.SelectedIndex] == 
					(object)(TabData);
				TabControl.ThemedDrawing.DrawTabBackground( g, this, isSelected, Rectangle.Ceiling( rect ) );
			}
			else
			{
				PointF[] polyPoints = GetPolygonFromBounds(rect);

				using (Brush backBrush = new SolidBrush(
					 drawItemInfo.BackColor))
				{
					g.FillPolygon(backBrush, polyPoints);
				}
			}
		
			g.SetClip(origClip, CombineMode.Replace);
			if (yRegionToDispose != null) yRegionToDispose.Dispose();
		}

		protected override void DrawBorders(DrawTabEventArgs drawItemInfo)
		{
			
			// Returns before the clip is touched, so no region needs disposing on this path.
			if( XPThemes.IsThemedOS && 
				XPThemes.IsThemeActive &&
				TabControl.ThemesEnabled )
				return;
			Graphics g = drawItemInfo.Graphics;
			RectangleF rect = drawItemInfo.Bounds;
			Region origClip = g.Clip;
			Region yRegionToDispose = null;

			rect = AdjustBoundsAndGraphicsForAlignment(g, rect, TabAlignment, out yRegionToDispose);

			PointF[] polyPoints = GetPolygonFromBounds(rect);

			// Light pen traces points 0 to 3: left edge, top-left bevel and top.
			Pen hiPen = new Pen(SystemColors.ControlLightLight);
			try
			{
				g.DrawLine(hiPen, polyPoints[0], polyPoints[1]);
				g.DrawLine(hiPen, polyPoints[1], polyPoints[2]);
				g.DrawLine(hiPen, polyPoints[2], polyPoints[3]);
			}
			finally
			{
				if (hiPen != null) hiPen.Dispose();
			}
			// Dark pen traces points 4 to 7; the bevel's end is pushed one pixel down and right.
			hiPen = new Pen(SystemColors.ControlDarkDark);
			try
			{
				g.DrawLine(hiPen, polyPoints[4], polyPoints[5]);
				g.DrawLine(hiPen, polyPoints[5], polyPoints[6] + new Size(1,1));
				g.DrawLine(hiPen, polyPoints[6], polyPoints[7]);
			}
			finally
			{
				if (hiPen != null) hiPen.Dispose();
			}
			// DarkGray lines one pixel inside the right and bottom edges add shadow depth.
			hiPen = new Pen(Color.DarkGray);
			try
			{
				g.DrawLine(hiPen, new PointF(polyPoints[4].X - 1, polyPoints[4].Y - 1), new PointF(polyPoints[5].X - 1, polyPoints[5].Y + 2));
				g.DrawLine(hiPen, new PointF(polyPoints[6].X + 1, polyPoints[6].Y - 1), new PointF(polyPoints[7].X - 2, polyPoints[7].Y - 1));
			}
			finally
			{
				if (hiPen != null) hiPen.Dispose();
			}

			g.SetClip(origClip, CombineMode.Replace);
			if (yRegionToDispose != null) yRegionToDispose.Dispose();
		}

		protected override void DrawInterior(DrawTabEventArgs drawItemInfo)
		{
			Graphics g = drawItemInfo.Graphics;
			RectangleF rect = TabUtils.ApplyTransform(g, TabAlignment, drawItemInfo.BoundsInterior, true);

			// ResetTransform at the end clears this transform so later drawing on g is unaffected.
			ApplyTransform(g);
			DrawTextAndImage(g, rect, drawItemInfo);

			if ((drawItemInfo.State & DrawItemState.Focus) > 0)
				DrawFocusRect(g, Bounds, drawItemInfo.ForeColor, drawItemInfo.BackColor);
			g.ResetTransform();
		} //DrawInterior


	} // TabRenderer3D
}
