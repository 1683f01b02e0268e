/*
 * COM import of an IUnknown-based interface whose only method returns a class Guid through an out
 * parameter.
 */
namespace CALNETEC.Common.IFilters
{
	using System ;
	using System.Runtime.InteropServices ;

	[ComImport]
	[Guid ( "0000010c-0000-0000-c000-000000000046" )]
	[InterfaceType ( ComInterfaceType.InterfaceIsIUnknown )]
	internal interface IPersist
	{
		[PreserveSig]
		void GetClassID ( out Guid pClassID ) ;
	}
}
