/*
 * Declares P/Invoke entry points into gdi32.dll for working with memory device contexts and
 * bitmaps: create a compatible DC and bitmap, select the bitmap in, BitBlt pixels across, then
 * delete both.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Runtime.InteropServices;


namespace CALNETEC.Windows.Forms.Capture.Native
{
	internal class GDI32
	{								
		/// <summary>
		/// Raster operation code for BitBlt that copies the source pixels unchanged into the
		/// destination rectangle.
		/// </summary>
		public const int SRCCOPY = 0x00CC0020;
		[DllImport("gdi32.dll")]
		public static extern IntPtr DeleteDC(IntPtr hDc);

		[DllImport("gdi32.dll")]
		public static extern IntPtr DeleteObject(IntPtr hDc);

		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdcDest,int xDest,int yDest, int wDest, int hDest, IntPtr hdcSource,	int xSrc,	int ySrc,int RasterOp);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc,int nWidth, int nHeight);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr bmp);
	}
}
