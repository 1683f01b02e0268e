namespace CALNETEC.Common.IFilters
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// propid and lpwstr share the union slot after ulKind; ulKind decides which one holds the value.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct PROPSPEC
	{
		public int ulKind;
		public IntPtr lpwstr;

		public int propid
		{
			get { return unchecked((int)lpwstr.ToInt64()); }
			set { lpwstr = new IntPtr(value); }
		}
	}
}
