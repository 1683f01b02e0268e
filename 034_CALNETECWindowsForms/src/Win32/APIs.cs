using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Functions of user32.dll.
	/// </summary>
	public static class APIsUser32
	{
		/// <summary>
		/// Called by EnumWindows once per top-level window; returning false stops the enumeration.
		/// </summary>
		public delegate bool WinCallBack(IntPtr hwnd, int lParam);

		[DllImport("user32.dll")]
		public static extern bool EnumWindows(WinCallBack lpEnumFunc, int lParam);

		[DllImport("user32.dll")]
		public static extern bool IsIconic(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, APIsEnums.ShowWindowStyles nCmdShow);

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool BringWindowToTop(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool IsWindowVisible(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

		/// <summary>
		/// Copies at most nMaxCount characters of the window text into the buffer lpString and
		/// returns the number copied.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowText(IntPtr hWnd, IntPtr lpString, int nMaxCount);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetClassName(IntPtr hWnd, IntPtr lpClassName, int nMaxCount);

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, ref APIsStructs.RECT lpRect);

		[DllImport("user32.dll")]
		public static extern bool GetWindowInfo(IntPtr hwnd, ref WINDOWINFO pwi);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, APIsEnums.ListViewMessages Msg, int wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool PeekMessage(ref APIsStructs.MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, APIsEnums.PeekMessageFlags wRemoveMsg);

		/// <summary>
		/// Count of GDI (uiFlags 0) or USER (uiFlags 1) objects the process holds.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int GetGuiResources(IntPtr hProcess, int uiFlags);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern uint RegisterWindowMessage(string lpString);
	}

	/// <summary>
	/// Global memory functions of kernel32.dll.
	/// </summary>
	public static class APIsKernel32
	{
		[DllImport("kernel32.dll", EntryPoint = "GlobalAlloc", SetLastError = true)]
		private static extern IntPtr GlobalAllocNative(uint uFlags, UIntPtr dwBytes);

		public static IntPtr GlobalAlloc(uint uFlags, long dwBytes)
		{
			return GlobalAllocNative(uFlags, new UIntPtr((ulong)dwBytes));
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern IntPtr GlobalLock(HandleRef hMem);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool GlobalUnlock(HandleRef hMem);

		[DllImport("kernel32.dll", EntryPoint = "GlobalSize", SetLastError = true)]
		private static extern UIntPtr GlobalSizeNative(HandleRef hMem);

		public static uint GlobalSize(HandleRef hMem)
		{
			return (uint)GlobalSizeNative(hMem).ToUInt64();
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern IntPtr GlobalFree(HandleRef hMem);
	}

	/// <summary>
	/// Structured storage and medium functions of ole32.dll.
	/// </summary>
	public static class APIsOle32
	{
		[DllImport("ole32.dll")]
		public static extern void ReleaseStgMedium(APIsStructs.STGMEDIUM pmedium);

		[DllImport("ole32.dll")]
		public static extern void ReleaseStgMedium(ref System.Runtime.InteropServices.ComTypes.STGMEDIUM pmedium);

		[DllImport("ole32.dll", SetLastError = true)]
		public static extern int CreateILockBytesOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease, out COMInterfaces.ILockBytes ppLkbyt);

		[DllImport("ole32.dll", SetLastError = true)]
		public static extern int StgCreateDocfileOnILockBytes(COMInterfaces.ILockBytes plkbyt, APIsEnums.STGM grfMode, int reserved, out COMInterfaces.IStorage ppstgOpen);

		/// <summary>
		/// Returns the memory handle under the lock bytes; a failing HRESULT is thrown.
		/// </summary>
		[DllImport("ole32.dll", PreserveSig = false)]
		public static extern IntPtr GetHGlobalFromILockBytes(COMInterfaces.ILockBytes pLkbyt);
	}

	/// <summary>
	/// Functions of shell32.dll.
	/// </summary>
	public static class APIsShell
	{
		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		public static extern bool Shell_NotifyIcon(int dwMessage, ref APIsStructs.NOTIFYICONDATA lpData);

		/// <summary>
		/// With iFile -1 returns the number of dropped files, otherwise copies file iFile into
		/// lpszFile and returns its length.
		/// </summary>
		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		public static extern int DragQueryFile(IntPtr hDrop, int iFile, StringBuilder lpszFile, uint cch);
	}

	/// <summary>
	/// Functions of gdi32.dll.
	/// </summary>
	public static class APIsGdi
	{
		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);
	}
}
