/*
 * Internal interop enum of chunk break kinds numbered 0 to 4.
 */
namespace CALNETEC.Common.IFilters
{
	internal enum CHUNK_BREAKTYPE
	{
		CHUNK_NO_BREAK = 0,
		CHUNK_EOW = 1,
		CHUNK_EOS = 2,
		CHUNK_EOP = 3,
		CHUNK_EOC = 4
	}
}
