/*
 * Paints tabs of a DockTabControl with the control's visual theme. The static constructor
 * registers the renderer with TabRendererFactory under TabStyleName. DrawBackground paints each
 * tab's themed background inside a clip rectangle, using one theme part and state for the selected
 * tab and another for the rest. DrawBorders draws its own edges only for the selected or hot-lit
 * tab, then paints a thin beveled strip along that tab's bottom edge through a native device
 * context. All other tabs use the base border drawing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Runtime.InteropServices;
using System.Drawing.Drawing2D;

namespace CALNETEC.Windows.Forms.Tools
{
    /// <summary>
    /// A tab renderer that draws a tab with a 3-dimensional appearance.
    /// </summary>
    public class DockTabThemedRenderer : TabRenderer3D
    {
        /// <summary>
        /// Runs once before the type is first used, so the factory can create this renderer by name
        /// with the base class's panel property extender.
        /// </summary>
        static DockTabThemedRenderer()
        {
            TabRendererFactory.RegisterTabType(TabStyleName,
                typeof(DockTabThemedRenderer), TabRenderer3D.TabPanelPropertyExtender);
        }

        /// <summary>
        /// This string is the factory registration key, so changing it changes which name selects
        /// this renderer.
        /// </summary>
        public static string TabStyleName
        {
            get
            {
                return "DockTabThemedRenderer";
            }
        }

        public DockTabThemedRenderer(ITabControl parent, ITabPanelRenderer panelRenderer)
            : base(parent, panelRenderer)
        {
        }

        /// <summary>
        /// The overlap is fixed and ignores tabSize: OVERLAPX horizontally and 1 pixel vertically.
        /// </summary>
        public override SizeF GetOverlapSize(SizeF tabSize)
        {
            return new SizeF(TabRenderer3D.OVERLAPX, 1);
        }

        protected override void DrawBackground(DrawTabEventArgs drawiteminfo)
        {
            Graphics graph = drawiteminfo.Graphics;
            Rectangle tabBounds = drawiteminfo.Bounds;
            var tabControl = TabControl.GetControl() as DockTabControl;

            // Selected tab: for bounds (10,20,50,18) the clip is (10,17,49,19). It starts 3 pixels
            // above the tab and ends at 36, 2 pixels above the bounds bottom of 38.
            if (drawiteminfo.Index == tabControl.SelectedIndex)
            {
                // Ignore the rounded corner.
                var clip = new Rectangle(tabBounds.Left, tabBounds.Top - 3, tabBounds.Width - 1, tabBounds.Height + 1);
                // ResetClip below removes the clip completely rather than restoring an earlier
                // one.
                graph.SetClip(clip);
                tabControl.ThemeDraw.DrawThemeBackground(graph, 5, 3, tabBounds);
                graph.ResetClip();
            }
            else
            {
                // Other tabs: the clip starts 2 pixels above the tab, is 1 pixel wider and ends 2
                // pixels above the bounds bottom.
                var clip = new Rectangle(tabBounds.Left, tabBounds.Top - 2, tabBounds.Width + 1, tabBounds.Height);

                // Moves the clip's left edge 3 pixels right for the tab just after the selected
                // one, which leaves its leftmost 3 pixels unpainted.
                if (drawiteminfo.Index == tabControl.SelectedIndex + 1)
                    clip.X += 3;

                graph.SetClip(clip);
                tabControl.ThemeDraw.DrawThemeBackground(graph, 1, 1, tabBounds);
                graph.ResetClip();
            }
        }
        protected override void DrawBorders(DrawTabEventArgs drawiteminfo)
        {
            var tabControl = TabControl.GetControl() as DockTabControl;

            if (drawiteminfo.Index == tabControl.SelectedIndex || drawiteminfo.State == DrawItemState.HotLight)
            {
                Graphics graph = drawiteminfo.Graphics;
                RectangleF tabBounds = drawiteminfo.Bounds;

                // Saved because AdjustBoundsAndGraphicsForAlignment may change the clip; it is put
                // back near the end of this method.
                Region startClip = graph.Clip;
                Region clipAfterAlignment = null;
                tabBounds = base.AdjustBoundsAndGraphicsForAlignment(graph, tabBounds, this.TabAlignment, out clipAfterAlignment);

                PointF[] points = GetPolygonFromBounds(tabBounds);

                using (Pen borderHighLightPen = new Pen(SystemColors.ControlLightLight))
                using (Pen borderShadowPen = new Pen(SystemColors.ControlDarkDark))
                using (Pen borderShadowPen2 = new Pen(Color.DarkGray))
                {
                    // Points 0 to 3 get the highlight colour and points 4 to 5 the dark shadow
                    // colour.
                    graph.DrawLine(borderHighLightPen, points[0], points[1]);
                    graph.DrawLine(borderHighLightPen, points[1], points[2]);
                    graph.DrawLine(borderHighLightPen, points[2], points[3]);
                    graph.DrawLine(borderShadowPen, points[4], points[5]);
                    // A second, dark gray shadow line runs 1 pixel left of the first, and its
                    // starting end is also 1 pixel higher.
                    graph.DrawLine(borderShadowPen2, new PointF(points[4].X - 1, points[4].Y - 1), new PointF(points[5].X - 1, points[5].Y));
                }

                // Drawing bottom part (rounding)
                var bounds = new Rectangle((int)tabBounds.Left, (int)tabBounds.Top, (int)tabBounds.Width, (int)tabBounds.Height);

                // Bounds for first test
                var rect = new Rectangle(bounds.Left - 2, bounds.Bottom - 3, bounds.Width + 4, 10);

                // Points for the clip-polygon region
                Point[] points2 = new Point[] {
					new Point(bounds.Left, bounds.Bottom - 3),
					new Point(bounds.Right - 1, bounds.Bottom - 3),
					new Point(bounds.Right - 4, bounds.Bottom),
					new Point(bounds.Left + 3, bounds.Bottom),
					new Point(bounds.Left, bounds.Bottom - 3)
				};

                // Setting up clip
                using (GraphicsPath pg = new GraphicsPath())
                {
                    // For bounds (10,20,50,18) the polygon is (10,35),(59,35),(56,38),(13,38).
                    // This is a 3-pixel strip at the bottom with both lower corners cut off at 45
                    // degrees.
                    pg.AddPolygon(points2);

                    using (Region clipRegion = new Region(pg))
                    {
                        // Convert to region
                        IntPtr hRegion = clipRegion.GetHrgn(graph);

						// While the HDC is held, Graphics methods cannot be used, so everything up
						// to the finally block goes through native calls.
						IntPtr nativeClip = graph.GetHdc();

						try
                        {
                            // Get the device-context clip-rgn. May be IntPtr.Zero if no clip.
                            IntPtr hRgn = IntPtr.Zero;
                            NativeMethods.GetClipRgn(nativeClip, hRgn);

                            // Set clip
                            NativeMethods.SelectClipRgn(nativeClip, hRegion);

                            // Draw themed background
                            NativeMethods.RECT rcPaint = new NativeMethods.RECT(rect);
                            NativeMethods.RECT rcExpose = new NativeMethods.RECT(rect);
                            // Uses the same theme part and state as the selected tab's background,
                            // so the strip matches it. The clip keeps only the beveled strip of
                            // the larger rect.
                            NativeMethods.DrawThemeBackground(tabControl.ThemeDraw.HTheme, nativeClip, 5, 3, ref rcPaint, ref rcExpose);

                            // Reset the device-context clip
                            NativeMethods.SelectClipRgn(nativeClip, hRgn);
                        }
                        finally
                        {
                            // Releases the HDC and the HRGN even if a native call throws.
                            graph.ReleaseHdc(nativeClip);
                            clipRegion.ReleaseHrgn(hRegion);
                        }
                    }
                }

                // Restore graphics clip
                graph.SetClip(startClip, CombineMode.Replace);

                // Disposes the region that the alignment adjustment returned.
                if (clipAfterAlignment != null)
                    clipAfterAlignment.Dispose();
            }
            else
            {
                // Tabs that are neither selected nor hot-lit keep the base border drawing.
                base.DrawBorders(drawiteminfo);
            }
        }
    }
}
