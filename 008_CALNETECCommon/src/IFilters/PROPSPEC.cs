namespace CALNETEC.Common.IFilters
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// propid and lpwstr share offset 4; ulKind decides which one holds the value.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	internal struct PROPSPEC
	{
		[FieldOffset(0)]
		public int ulKind;
		[FieldOffset(4)]
		public int propid;
		[FieldOffset(4)]
		public IntPtr lpwstr;
	}
}
