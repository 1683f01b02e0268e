using System;
using System.Runtime.InteropServices;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Result of SHGetFileInfo (shellapi.h): icon handle, icon index, attributes, display name
	/// and type name of a file.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string szTypeName;
	}
}
