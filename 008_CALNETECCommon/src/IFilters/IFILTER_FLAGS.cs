/*
 * Internal flags enum with a single bit, which IFilter.Init returns through its out parameter.
 */
namespace CALNETEC.Common.IFilters
{
	using System ;

	[Flags]
	internal enum IFILTER_FLAGS
	{
		IFILTER_FLAGS_OLE_PROPERTIES = 0x1
	}
}
