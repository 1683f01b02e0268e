namespace CALNETEC.Common.IFilters
{
	using System ;
	using System.Runtime.InteropServices ;
	using System.Runtime.InteropServices.ComTypes ;

	/// <summary>
	/// Method order must match the native vtable up to Load (IPersist.GetClassID, IsDirty, Load).
	/// </summary>
	[ComImport]
	[Guid ( "00000109-0000-0000-C000-000000000046" )]
	[InterfaceType ( ComInterfaceType.InterfaceIsIUnknown )]
	internal interface IPersistStream
	{
		void GetClassID ( out Guid pClassID ) ;

		[PreserveSig]
		int IsDirty () ;

		void Load ( [In, MarshalAs ( UnmanagedType.Interface )] IStream pStm ) ;
	}
}
