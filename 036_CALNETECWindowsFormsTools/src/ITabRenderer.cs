/*
 * Declares the renderer for a single tab. It carries ITabData, bounds, alignment, visibility and
 * hot-track state, measures and paints itself, and hit-tests points against its area.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
namespace CALNETEC.Windows.Forms.Tools
{
	public interface ITabRenderer
	{
		bool Visible { get; set; }
		System.Drawing.SizeF GetPreferredSize(Graphics g);
		
		bool IsTextShrunk();

		ITabData TabData { get; set; }
		System.Drawing.RectangleF Bounds { get; set; }

		bool HotTrack { get; set; }
		bool HitTest(System.Drawing.PointF mousePosition);

		/// <summary>
		/// This is declared alongside Bounds and GetCurrentBounds, so callers pick the rectangle
		/// they need.
		/// </summary>
		RectangleF GetRedrawBounds();

		RectangleF GetCurrentBounds();

		TabAlignment TabAlignment { get; set; }
		void OnPaint(System.Drawing.Graphics g, System.Drawing.Rectangle clipRect);
        void TabPropertyChanged();
		DrawItemCallback DrawItemCallback { get; set; }
	}
}
