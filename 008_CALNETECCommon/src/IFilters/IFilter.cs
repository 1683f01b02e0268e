/*
 * COM import of an IUnknown-based filter interface. Every method has PreserveSig, so a failure
 * comes back as an IFilterReturnCodes value rather than an exception, and callers must check it.
 */
namespace CALNETEC.Common.IFilters
{
	using System ;
	using System.Runtime.InteropServices ;

	[ComImport]
	[Guid ( "89BCB740-6119-101A-BCB7-00DD010655AF" )]
	[InterfaceType ( ComInterfaceType.InterfaceIsIUnknown )]
	internal interface IFilter
	{
		[PreserveSig]
		IFilterReturnCodes Init ( IFILTER_INIT grfFlags, int cAttributes, IntPtr aAttributes, out IFILTER_FLAGS pdwFlags ) ;

		[PreserveSig]
		IFilterReturnCodes GetChunk ( out STAT_CHUNK pStat ) ;

		/// <summary>
		/// pcwcBuffer is passed by ref, so the caller supplies the capacity of awcBuffer and reads
		/// back the count that the filter reports.
		/// </summary>
		[PreserveSig]
		IFilterReturnCodes GetText ( ref uint pcwcBuffer, [Out, MarshalAs ( UnmanagedType.LPArray )] char[] awcBuffer ) ;

		[PreserveSig]
		IFilterReturnCodes GetValue ( ref IntPtr PropVal ) ;

		[PreserveSig]
		IFilterReturnCodes BindRegion ( ref FILTERREGION origPos, ref Guid riid, ref object ppunk ) ;
	}
}
