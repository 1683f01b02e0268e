using System;
using System.Runtime.InteropServices;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Window information filled by GetWindowInfo (winuser.h); cbSize must be set before the call.
	/// dwWindowStatus is WS_ACTIVECAPTION (1) while the window is active.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct WINDOWINFO
	{
		public uint cbSize;
		public APIsStructs.RECT rcWindow;
		public APIsStructs.RECT rcClient;
		public uint dwStyle;
		public uint dwExStyle;
		public uint dwWindowStatus;
		public uint cxWindowBorders;
		public uint cyWindowBorders;
		public ushort atomWindowType;
		public ushort wCreatorVersion;
	}
}
