/*
 * Declares the Windows API functions and structures the library calls through platform invoke:
 * hook installation, removal and chaining from user32, the current thread id from kernel32, and
 * theme drawing from uxtheme. HookProc is the managed callback type handed to SetWindowsHookEx.
 * RECT turns a drawing rectangle into the edge form that DrawThemeBackground takes.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CALNETEC.Runtime.InteropServices
{
	/// <summary>
	/// Windows API functions used by the controls of this library.
	/// </summary>
	public class NativeMethods
	{
		private NativeMethods()
		{
		}

		/// <summary>
		/// The data passed to a WH_CALLWNDPROC hook.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct CWPSTRUCT
		{
			/// <summary>
			/// Sequential layout keeps these fields in the order Windows writes them, lParam first;
			/// reordering them would misread the hook data.
			/// </summary>
			public IntPtr lParam;
			public IntPtr wParam;
			public int message;
			public IntPtr hwnd;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;

			/// <summary>
			/// Right and Bottom are Left+Width and Top+Height, so a rectangle at (10,20) of size
			/// 30x40 gives right 40 and bottom 60.
			/// </summary>
			public RECT(System.Drawing.Rectangle rect)
			{
				left = rect.Left;
				top = rect.Top;
				right = rect.Right;
				bottom = rect.Bottom;
			}
		}

		public delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

		public const int WH_CALLWNDPROC = 4;

		/// <summary>
		/// The low 32 bits of a pointer sized value, so that message parameters read the same in
		/// 32 and 64 bit processes.
		/// </summary>
		public static int ConvertPointerTo32bit(IntPtr value)
		{
			// ToInt64 works in both process sizes, and the unchecked cast drops the high 32 bits:
			// 0x100000005 becomes 5 instead of throwing, and -1 stays -1.
			return unchecked((int)value.ToInt64());
		}

		[DllImport("user32.dll")]
		public static extern IntPtr GetFocus();

		[DllImport("user32.dll")]
		public static extern short GetKeyState(int nVirtKey);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetKeyboardState(byte[] lpKeyState);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern int ToUnicode(uint wVirtKey, uint wScanCode, byte[] lpKeyState, [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszBuff, int cchBuff, uint wFlags);

		/// <summary>
		/// SetLastError lets a caller read the failure code with Marshal.GetLastWin32Error when the
		/// call returns IntPtr.Zero.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool UnhookWindowsHookEx(IntPtr hhk);

		[DllImport("user32.dll")]
		public static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("kernel32.dll")]
		public static extern int GetCurrentThreadId();

		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr OpenThemeData(IntPtr hwnd, string pszClassList);

		[DllImport("uxtheme.dll")]
		public static extern int CloseThemeData(IntPtr hTheme);

		[DllImport("uxtheme.dll")]
		public static extern int DrawThemeBackground(IntPtr hTheme, IntPtr hdc, int iPartId, int iStateId, ref RECT pRect, IntPtr pClipRect);

		[DllImport("uxtheme.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool IsThemeActive();

		[DllImport("uxtheme.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool IsAppThemed();
	}
}
