using System;
using System.Runtime.InteropServices;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Win32 structures used with the APIs* declarations.
	/// </summary>
	public static class APIsStructs
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;
			public int y;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SIZE
		{
			public int cx;
			public int cy;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct MSG
		{
			public IntPtr hwnd;
			public int message;
			public IntPtr wParam;
			public IntPtr lParam;
			public uint time;
			public POINT pt;
		}

		/// <summary>
		/// 64-bit file time in 100 ns ticks since 1601, split into two DWORDs.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct FILETIME
		{
			public uint nFileTimeLow;
			public uint nFileTimeHigh;
		}

		/// <summary>
		/// NOTIFYICONDATAW (shellapi.h, version 5 layout) for Shell_NotifyIcon.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct NOTIFYICONDATA
		{
			public uint cbSize;
			public IntPtr hWnd;
			public int uID;
			public int uFlags;
			public int uCallbackMessage;
			public IntPtr hIcon;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string szTip;
			public uint dwState;
			public uint dwStateMask;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
			public string szInfo;
			public uint uTimeoutOrVersion;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string szInfoTitle;
			public uint dwInfoFlags;
		}

		/// <summary>
		/// FORMATETC (objidl.h) as a class, so IOleDataObject takes it by reference.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class FORMATETC
		{
			public ushort cfFormat = 0;
			public IntPtr ptd = IntPtr.Zero;
			public int dwAspect = 0;
			public int lindex = 0;
			public int tymed = 0;
		}

		/// <summary>
		/// STGMEDIUM (objidl.h) as a class, so IOleDataObject fills it in place; release it with
		/// APIsOle32.ReleaseStgMedium.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class STGMEDIUM
		{
			public int tymed = 0;
			public IntPtr unionmember = IntPtr.Zero;
			public IntPtr pUnkForRelease = IntPtr.Zero;
		}

		/// <summary>
		/// Head of the "FileGroupDescriptorW" clipboard format; cItems FILEDESCRIPTORW follow it.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct FILEGROUPDESCRIPTORW
		{
			public uint cItems;
		}

		/// <summary>
		/// One entry of "FileGroupDescriptorW" (shlobj.h).
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct FILEDESCRIPTORW
		{
			public uint dwFlags;
			public Guid clsid;
			public SIZE sizel;
			public POINT pointl;
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string cFileName;
		}

		/// <summary>
		/// One entry of the ANSI "FileGroupDescriptor" (shlobj.h).
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct FILEDESCRIPTORA
		{
			public uint dwFlags;
			public Guid clsid;
			public SIZE sizel;
			public POINT pointl;
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string cFileName;
		}

		/// <summary>
		/// A file descriptor read from either the Unicode or the ANSI group descriptor.
		/// </summary>
		public class FILEDESCRIPTOR
		{
			public uint dwFlags;
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			public string cFileName = "";

			public void Import(FILEDESCRIPTORW yDescriptor)
			{
				dwFlags = yDescriptor.dwFlags;
				dwFileAttributes = yDescriptor.dwFileAttributes;
				ftCreationTime = yDescriptor.ftCreationTime;
				ftLastAccessTime = yDescriptor.ftLastAccessTime;
				ftLastWriteTime = yDescriptor.ftLastWriteTime;
				nFileSizeHigh = yDescriptor.nFileSizeHigh;
				nFileSizeLow = yDescriptor.nFileSizeLow;
				cFileName = yDescriptor.cFileName;
			}

			public void Import(FILEDESCRIPTORA yDescriptor)
			{
				dwFlags = yDescriptor.dwFlags;
				dwFileAttributes = yDescriptor.dwFileAttributes;
				ftCreationTime = yDescriptor.ftCreationTime;
				ftLastAccessTime = yDescriptor.ftLastAccessTime;
				ftLastWriteTime = yDescriptor.ftLastWriteTime;
				nFileSizeHigh = yDescriptor.nFileSizeHigh;
				nFileSizeLow = yDescriptor.nFileSizeLow;
				cFileName = yDescriptor.cFileName;
			}
		}
	}
}
