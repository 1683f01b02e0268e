/*
 * Draws a task-bar box through the visual-style theme by mapping its header, item area,
 * expand/collapse glyph and text onto ThemedListView part values for the base drawing and
 * measuring calls. The box given to the constructor is kept so the glyph can follow its HeaderHit
 * state. Measuring methods create and dispose their own Graphics from that box, while drawing
 * methods use the caller's.
 */
using System.Drawing;

using CALNETEC.Windows.Forms;
using CALNETEC.Documentation;
using CALNETEC.Runtime.InteropServices;

namespace CALNETEC.Windows.Forms.Tools
{
	[ DocumentationExclude ]
	public class ThemedXPTaskBarBoxDrawing : ThemedControlDrawing
	{
		private const int DT_LEFT = 0x00000000;
		private const int DT_VCENTER = 0x00000004;
		private const int DT_WORDBREAK = 0x00000010;
		private const int DT_CALCRECT = 0x00000400;
		private const int TMT_TEXTCOLOR = 3803;

		private XPTaskBarBox taskBarBox = null;

		public ThemedXPTaskBarBoxDrawing(XPTaskBarBox control, string classList ) : base( classList  )
		{
			taskBarBox = control;
		}

		public void DrawHeader( Graphics g, Rectangle rect )
		{
			DrawThemeBackground( g, (int) ThemedListView.Header, 0, rect );
		}

		public void DrawItemsBG( Graphics g, Rectangle rect )
		{
			DrawThemeBackground( g, (int) ThemedListView.Item, 0, rect );
		}

		public void DrawButton( Graphics g, Rectangle rect, bool expand )
		{
			// The state starts normal, becomes hot while HeaderHit is set, and becomes pressed
			// only when the left button alone is down; the equality test means left plus another
			// button stays hot.
			int state = (int) ThemedListView.GlyphNormal;
			
			if ( taskBarBox.HeaderHit ) state = (int) ThemedListView.GlyphHot;
			if ( ( System.Windows.Forms.Control.MouseButtons == System.Windows.Forms.MouseButtons.Left ) &&
				 ( taskBarBox.HeaderHit ) ) state = (int) ThemedListView.GlyphPressed;

			// An expanded box shows the collapse glyph and a collapsed box shows the expand glyph.
			DrawThemeBackground( g, 
								 expand ? 
								 (int) ThemedListView.CollapseButton : 
								 (int) ThemedListView.ExpandButton,
								 state , 
								 rect );
		}

		public Size GetHeaderButtonSize()
		{
			Graphics g = taskBarBox.CreateGraphics();
			Size s = GetPartSize(g, (int) ThemedListView.CollapseButton, (int) ThemedListView.GlyphHot, 2 );
			g.Dispose();
			return s;
		}

		public Rectangle GetBarTextExtent( string text, Rectangle boundingRect, bool forheader )
		{
			Graphics g = taskBarBox.CreateGraphics();
			// DT_CALCRECT makes the theme return the rectangle the word-wrapped text would need
			// inside boundingRect's width, without drawing it.
			Rectangle rect = GetTextExtent(g,
										   forheader ? (int) ThemedListView.Header : (int) ThemedListView.Item,
										   0,
										   text, 
										   boundingRect, 
										   DT_CALCRECT | DT_WORDBREAK );
			g.Dispose();
			return rect;
		}

		public void DrawBarText( Graphics g, string text, Rectangle boundingRect, bool forheader, bool hot )
		{
			DrawThemeText( g, forheader ? 
						      (int) ThemedListView.Header : 
							  (int) ThemedListView.Item, 
						      0, 
							  text, 
							  boundingRect, 
							  DT_LEFT | DT_VCENTER, 
							  0 );
		}

		public Color GetTextThemeColor( bool header, bool hot )
		{
			int part = header ? (int) ThemedListView.Header : (int) ThemedListView.Item;
			int state = 0;

			// GetThemeColor fills colorref by reference, so it stays 0 if the call writes nothing.
			ulong colorref = 0;
			NativeMethods.GetThemeColor( this.HTheme,
										 part,
										 state,
										 TMT_TEXTCOLOR,
										 ref colorref );


			int rgb = NativeMethods.COLORREFToRGB( (int) colorref );

			

			// The three-argument FromArgb gives an opaque colour, because alpha is set to 255.
			return Color.FromArgb( NativeMethods.GetRValue( rgb ),
								   NativeMethods.GetGValue( rgb ),
								   NativeMethods.GetBValue( rgb ) );
		}
	}
}
