using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Capture.Native;

namespace CALNETEC.Windows.Forms.Capture
{
	/// <summary>
	/// Takes a picture of a control from the screen.
	/// </summary>
	public static class ScreenCapture
	{
		/// <summary>
		/// Copies the control as it is on the screen into a new bitmap: the whole window with its
		/// frame (yWholeWindow) or only the client area; yToClipboard also puts the picture on the
		/// clipboard.
		/// </summary>
		public static Bitmap Control(Control yControl, bool yWholeWindow, bool yToClipboard)
		{
			Rectangle bounds = yWholeWindow && yControl.Parent == null
				? yControl.Bounds
				: yControl.RectangleToScreen(yControl.ClientRectangle);
			Bitmap result = new Bitmap(Math.Max(1, bounds.Width), Math.Max(1, bounds.Height));
			using (Graphics target = Graphics.FromImage(result))
			{
				IntPtr targetDC = target.GetHdc();
				try
				{
					using (Graphics screen = Graphics.FromHwnd(IntPtr.Zero))
					{
						IntPtr screenDC = screen.GetHdc();
						try
						{
							GDI32.BitBlt(targetDC, 0, 0, bounds.Width, bounds.Height, screenDC, bounds.X, bounds.Y, GDI32.SRCCOPY);
						}
						finally
						{
							screen.ReleaseHdc(screenDC);
						}
					}
				}
				finally
				{
					target.ReleaseHdc(targetDC);
				}
			}
			if (yToClipboard)
			{
				Clipboard.SetImage(result);
			}
			return result;
		}
	}
}
