/*
 * Declares the contract for a renderer of a whole tab panel. It holds ITabPanelData and a list of
 * per-tab renderers, and lays them out within Bounds. It also paints, hit-tests tabs by index,
 * scrolls, and handles mouse and focus input. NeedLayout and NeedMouseMove let callers ask whether
 * layout or mouse-move forwarding is needed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Runtime.CompilerServices;

namespace CALNETEC.Windows.Forms.Tools
{
	public interface ITabPanelRenderer
	{
		bool NeedMouseMove { get; }
		bool NeedLayout { get; }
		/// <summary>
		/// fromPaint tells the implementer whether layout is being requested during a paint pass.
		/// </summary>
		void Layout(System.Drawing.Graphics g, bool fromPaint);
		ITabPanelData TabPanelData { get; set; }
		ArrayList Renderers { get; }
		System.Drawing.RectangleF Bounds { get; set; }

		// Scrolling stuff
		bool ScrollingSupported { get; }
		bool CanScrollLeft { get; }
		bool CanScrollRight { get; }
		/// <summary>
		/// Each call names one step size, a tab or a page, and one direction, left or right.
		/// </summary>
		void Scroll(ScrollIncrement increment, ScrollDirection direction);

		void GetPreferredSize(Graphics g, ref SizeF size);
		Rectangle GetTabBounds(int i);

		bool IsBackgroundSolid();
		Color TabPanelBackColor { get; }
		void OnPaintPanelBackground(Graphics g, Color backColor, Rectangle rect);

		void OnPaint(System.Drawing.Graphics g, System.Drawing.Rectangle clipRect);

		/// <summary>
		/// inTransformedCoOrds states which coordinate space mousePosition is in, and the result is
		/// an int tab index.
		/// </summary>
		int HitTestTabs(PointF mousePosition, bool inTransformedCoOrds);

		void OnMouseMove(System.Windows.Forms.MouseEventArgs e);
		void OnMouseLeave(System.EventArgs e);
		void OnMouseDown(System.Windows.Forms.MouseEventArgs e);
		void OnMouseUp(System.Windows.Forms.MouseEventArgs e);
		void OnGotFocus(EventArgs e);
		void OnLostFocus(EventArgs e);
		bool IsMovingTab();
		void CancelTabDrag();

        void ValidateScrollOffset(bool makeSelectedTabVisible, bool invalidate);
	}
}
