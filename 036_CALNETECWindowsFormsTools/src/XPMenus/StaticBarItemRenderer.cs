/*
 * Renders an item that never takes part in interaction: it is never hot or active, it ignores
 * mouse movement, it uses the bar's back color and it draws a flat border in the item's
 * FlatBorderColor.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Grid;

namespace CALNETEC.Windows.Forms.Tools.XPMenus {
	/// <exclude/>
	[CALNETEC.Documentation.DocumentationExclude]
	public class StaticBarItemRenderer : BarItemRenderer {
		public StaticBarItemRenderer(IBarRenderer parent) 
			: base(parent)
		{}

		public StaticBarItem StaticBarItem {
			get {
				return BarItem as StaticBarItem;
			}
		}

		public override bool HotTrack {
			get {
				return false;
			}
			set {}
		}

		public override bool Active {
			get {
				return false;
			}
			set {
			}
		}


		public override void OnMouseMove(System.Drawing.Point pointMouseMove)
		{}

		protected override System.Drawing.Color GetBGColor()
		{
			return this.parent.GetBarControl().GetControl().BackColor;
		}
	
		protected override void DrawBorders(DrawToolbarItemEventArgs drawItemInfo, bool useThemes)
		{
			Graphics g = drawItemInfo.Graphics;
			using(Pen p = new Pen(StaticBarItem.FlatBorderColor)) {
				Rectangle  r = drawItemInfo.Bounds;
				r.Width -= 1;
				r.Height -= 1;
				// The border is trimmed by 1 pixel on the right and bottom to fit DrawRectangle,
				// and is inset 1 pixel on the left and right.
				r.Inflate(-1,0);
				g.DrawRectangle(p, r);
			}
		}
	}
}
