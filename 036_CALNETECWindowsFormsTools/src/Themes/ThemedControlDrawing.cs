using System;
using System.Drawing;
using CALNETEC.Runtime.InteropServices;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Draws parts of a Windows theme class (for example "BUTTON"). The theme data is opened on
	/// the first drawing and closed by Dispose.
	/// </summary>
	public class ThemedControlDrawing : NonFinalizeDisposable
	{
		private string classNames;
		private IntPtr hTheme = IntPtr.Zero;

		public ThemedControlDrawing(string classNames)
		{
			this.classNames = classNames;
		}

		/// <summary>
		/// The open theme data, or IntPtr.Zero where the theme class is not available.
		/// </summary>
		protected IntPtr HTheme
		{
			get
			{
				if(hTheme == IntPtr.Zero)
					hTheme = NativeMethods.OpenThemeData(IntPtr.Zero, classNames);
				return hTheme;
			}
		}

		/// <summary>
		/// Draws the background of a theme part in a state; part and state are the ids of the
		/// theme class.
		/// </summary>
		public void DrawThemeBackground(Graphics g, int part, int state, Rectangle rect)
		{
			IntPtr theme = HTheme;
			if(theme == IntPtr.Zero)
				return;
			NativeMethods.RECT r = new NativeMethods.RECT(rect);
			IntPtr hdc = g.GetHdc();
			try
			{
				NativeMethods.DrawThemeBackground(theme, hdc, part, state, ref r, IntPtr.Zero);
			}
			finally
			{
				g.ReleaseHdc(hdc);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(hTheme != IntPtr.Zero)
			{
				NativeMethods.CloseThemeData(hTheme);
				hTheme = IntPtr.Zero;
			}
			base.Dispose(disposing);
		}
	}
}
