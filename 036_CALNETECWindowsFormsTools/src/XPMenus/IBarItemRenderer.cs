/*
 * Declares the renderer for one BarItem within a bar. It measures through IGraphicsProvider and
 * holds bounds plus hot-track, active, visible, theme and style state. It paints itself or a
 * separator, takes mouse points, shows or hides a drop-down, and reacts to item property changes.
 * It extends IDisposable, so whoever owns one disposes it.
 */
using System;
using System.Drawing;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for IBarItemRenderer.
	/// </summary>
	[DocumentationExclude]
	public interface IBarItemRenderer:System.IDisposable
	{
		System.Drawing.SizeF GetPreferredSize(CALNETEC.Drawing.IGraphicsProvider gp);
		/// <summary>
		/// This is declared next to GetPreferredSize, so cached text measurements can be dropped
		/// before measuring again.
		/// </summary>
		void InvalidateCachedTextSizes();
		BarItem BarItem { get; set;}
		System.Drawing.RectangleF Bounds { get; set; }
		bool NeedCenterVAlign { get; }
		bool HotTrack { get; set; }
		bool Active{get;set;}
		bool Visible { get; set;}
		bool ShowingDropDown { get; }
		bool ThemesEnabled { get; set; }
		VisualStyle Style { get; set; }

		void DropDown(bool show, bool setDefaultSelection);

		bool HitTest(System.Drawing.PointF mousePosition);
		bool ShouldDrawText();

		void OnMouseUp(System.Drawing.Point pointMouseUp);
		void OnMouseDown(System.Drawing.Point pointMouseDown);
		void OnMouseMove(System.Drawing.Point pointMouseMove);


		void OnPaint(System.Drawing.Graphics g, System.Drawing.Rectangle clipRect);
		void DrawSeparator(System.Drawing.Graphics g);
		void BarItemPropertyChanged(CALNETEC.ComponentModel.CALNETECPropertyChangedEventArgs e);
	}
}
