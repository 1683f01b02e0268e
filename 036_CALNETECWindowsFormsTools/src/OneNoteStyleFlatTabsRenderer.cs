/*
 * Draws tabs in a flat style with rounded or chamfered top corners, using Office 2003 colours, and
 * registers itself under a style name with TabRendererFactory when the class is first used.
 * HitTest, DrawBackground and DrawBorders all build the tab outline through
 * GetBorderPathFromBounds, so the clickable area matches the painted shape. Each drawing method
 * first maps its bounds with TabUtils.ApplyTransform and then calls ApplyTransform on the
 * Graphics. It then draws and calls ResetTransform at the end, so later drawing on the same
 * Graphics starts from the identity transform.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Represents the one note style flat tabs renderer.
	/// </summary>
	public class OneNoteStyleFlatTabsRenderer : TabRenderer3D
	{
        /// <summary>
        /// Shared by every instance and created once in the static constructor; it supplies the
        /// overlap size and is passed to the factory at registration.
        /// </summary>
        private static OneNoteStyleFlatTabPanelProperty tabPropertyExtender;

        /// <summary>
        /// Gets the tab property extender.
        /// </summary>
        /// <value>The tab property extender.</value>
        public static OneNoteStyleFlatTabPanelProperty TabPanelPropertyExtender
        {
            get
            {
                return tabPropertyExtender;
            }
        }

        /// <summary>
        /// The name of this tab style.
        /// </summary>
        /// <value>The tab name.</value>
        public static string TabStyleName
        { 
            get
            {
                return "OneNoteFlatStyle";
            }
        }

        /// <summary>
        /// Initializes the <see cref="OneNoteStyleFlatTabsRenderer"/> class by registering it in 
        /// <see cref="TabRendererFactory"/>.
        /// </summary>
		static OneNoteStyleFlatTabsRenderer()
		{
            tabPropertyExtender = new OneNoteStyleFlatTabPanelProperty();
            // The property extender must be assigned before this call, because
            // TabPanelPropertyExtender only returns the static field.
            TabRendererFactory.RegisterTabType(TabStyleName, typeof(OneNoteStyleFlatTabsRenderer), TabPanelPropertyExtender);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="OneNoteStyleFlatTabsRenderer"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="panelRenderer">The panel renderer.</param>
		public OneNoteStyleFlatTabsRenderer(ITabControl parent, ITabPanelRenderer panelRenderer)
			: base (parent, panelRenderer)
		{ }
        
		/// <summary>
		/// This method needs to return a SizeF object that represents the consecutive overlapping of tabs.
		/// </summary>
		/// <param name="tabSize">Size of the tab.</param>
		/// <returns></returns>
		public override SizeF GetOverlapSize(SizeF tabSize)
		{
            // Overlap is taken from the shared property extender rather than computed here, so all
            // tabs of this style overlap by the same rule.
            return tabPropertyExtender.GetOverlapSize(tabSize);			
		}
	
		/// <summary>
		/// Perform hit test on the tab region.
		/// </summary>
		/// <param name="mousePosition">The mouse position.</param>
		/// <returns></returns>
		public override bool HitTest(PointF mousePosition)
		{
			// A tab counts as selected when its TabData is the entry at the panel's SelectedIndex,
			// so the hit shape matches the taller rounded outline drawn for the selected tab.
			bool selectedTab = panelRenderer.TabPanelData.TabsData[panelRenderer.TabPanelData.SelectedIndex]==TabData;

			using (GraphicsPath borderPath = GetBorderPathFromBounds(GetCurrentBounds(), selectedTab))
			{
				// The outline is open along the bottom, so it is closed here to give the region a
				// filled area.
				borderPath.CloseFigure();

				using (Region hitRegion = new Region(borderPath))
				{
					if (hitRegion.IsVisible(mousePosition))
						return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Draws the background.
        /// </summary>
        /// <param name="drawItemInfo">The draw item info.</param>
		protected override void DrawBackground(DrawTabEventArgs drawItemInfo)
		{
			Graphics g = drawItemInfo.Graphics;
			RectangleF bounds = new RectangleF(drawItemInfo.Bounds.Left, drawItemInfo.Bounds.Top, drawItemInfo.Bounds.Width, drawItemInfo.Bounds.Height);
			// The bounds are mapped for the tab alignment before the Graphics transform is
			// applied, so the path can be built as if the tab pointed up.
			bounds = TabUtils.ApplyTransform(g, TabAlignment, bounds, true);
			ApplyTransform(g);

            Color backgroundColor = drawItemInfo.BackColor;
			GraphicsPath borderPath = null;
				
			borderPath = GetBorderPathFromBounds(bounds, ((drawItemInfo.State & DrawItemState.Selected) > 0));
			borderPath.CloseFigure();

			// A hot-lit tab swaps its own back colour for the selection colour, which then feeds
			// both ends of the gradient.
			if ((drawItemInfo.State & DrawItemState.HotLight) > 0)
			{
                backgroundColor = Office2003Colors.SelColor;
			}

            // The gradient runs vertically from a very light tint at the top down to the base
            // colour at the bottom.
            using (Brush backBrush = new LinearGradientBrush(bounds, ControlPaint.LightLight(backgroundColor), backgroundColor, LinearGradientMode.Vertical))
            {
                g.FillPath(backBrush, borderPath);
            }

            g.ResetTransform();
		}

        /// <summary>
        /// Returns an outline with no bottom segment. For example, a selected tab with bounds Left
        /// 0, Top 0, Right 80, Bottom 20 rises from (0,19) to (0,5), curves to (5,0), runs to
        /// (74,0), curves from (73,0) to (79,5), and drops from (80,5) to (80,20).
        /// </summary>
        private GraphicsPath GetBorderPathFromBounds(RectangleF bounds, bool selectedTab)
        {
            GraphicsPath borderPath = new GraphicsPath();

            if (selectedTab)
            {
                borderPath.AddLine(bounds.Left, bounds.Bottom - 1, bounds.Left, bounds.Top + 5);
                borderPath.AddBezier(new PointF(bounds.Left, bounds.Top + 5),
                                 new PointF(bounds.Left + 1, bounds.Top + 3),
                                 new PointF(bounds.Left + 3, bounds.Top + 1),
                                 new PointF(bounds.Left + 5, bounds.Top));
                borderPath.AddLine(new PointF(bounds.Left + 5, bounds.Top), new PointF(bounds.Right - 6, bounds.Top));
                borderPath.AddBezier(new PointF(bounds.Right - 7, bounds.Top),
                                 new PointF(bounds.Right - 2, bounds.Top + 1),
                                 new PointF(bounds.Right - 1,bounds.Top + 4),
                                 new PointF(bounds.Right - 1,bounds.Top + 5));
                borderPath.AddLine(new PointF(bounds.Right, bounds.Top + 5), new PointF(bounds.Right, bounds.Bottom));
            }
            else
            {
                // Unselected tabs use straight 2-pixel chamfers instead of the 5-pixel Bezier
                // curves, so their corners look sharper.
                borderPath.AddLine(bounds.Left, bounds.Bottom - 1, bounds.Left, bounds.Top + 2);
                borderPath.AddLine(bounds.Left, bounds.Top + 2, bounds.Left + 2, bounds.Top);
                borderPath.AddLine(new PointF(bounds.Left + 2, bounds.Top), new PointF(bounds.Right - 2, bounds.Top));
                borderPath.AddLine(bounds.Right - 2, bounds.Top, bounds.Right, bounds.Top + 2);
                borderPath.AddLine(new PointF(bounds.Right, bounds.Top + 2), new PointF(bounds.Right, bounds.Bottom));
            }

            return borderPath;
        }

        /// <summary>
        /// Draws the borders.
        /// </summary>
        /// <param name="drawItemInfo">The draw item info.</param>
        protected override void DrawBorders(DrawTabEventArgs drawItemInfo)
        {
            bool selectedTab = ((drawItemInfo.State & DrawItemState.Selected) > 0);
            
            RectangleF bounds = new RectangleF(drawItemInfo.Bounds.Left, drawItemInfo.Bounds.Top, drawItemInfo.Bounds.Width, drawItemInfo.Bounds.Height);
			Graphics g = drawItemInfo.Graphics;
			bounds = TabUtils.ApplyTransform(g, TabAlignment, bounds, true);
			ApplyTransform(g);

            // The current smoothing mode is saved so that antialiasing is switched on only for
            // this outline and then restored.
            SmoothingMode oldSmoothingMode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;            

            using (Pen borderPen = new Pen(Office2003Colors.SelBorderColor, 1))
            {
                // The path is stroked without CloseFigure, so no line is drawn along the open
                // bottom edge.
                drawItemInfo.Graphics.DrawPath(borderPen, GetBorderPathFromBounds(bounds, selectedTab));
            }
			g.SmoothingMode = oldSmoothingMode;
            g.ResetTransform();
        }
      
        /// <summary>
        /// Draws the interior.
        /// </summary>
        /// <param name="drawItemInfo">The draw item info.</param>
		protected override void DrawInterior(DrawTabEventArgs drawItemInfo)
		{
			Graphics g = drawItemInfo.Graphics;
			Rectangle boundsInterior = drawItemInfo.BoundsInterior;
			// The integer interior rectangle is converted to RectangleF so it can pass through the
			// same alignment mapping as the outer bounds.
			RectangleF boundsInteriorR = RectangleF.FromLTRB(boundsInterior.Left, boundsInterior.Top, boundsInterior.Right, boundsInterior.Bottom);

			boundsInteriorR = TabUtils.ApplyTransform(g, TabAlignment, boundsInteriorR, true);
			ApplyTransform(g);

			// Text and image are drawn inside the transformed interior bounds, so their position
			// follows the tab alignment.
			DrawTextAndImage(g, boundsInteriorR, drawItemInfo);
			g.ResetTransform();
		}
    }
}
