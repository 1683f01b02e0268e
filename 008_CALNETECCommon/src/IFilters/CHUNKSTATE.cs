/*
 * Internal interop enum of chunk states, each a distinct bit value.
 */
namespace CALNETEC.Common.IFilters
{
	internal enum CHUNKSTATE
	{
		CHUNK_TEXT = 0x1,
		CHUNK_VALUE = 0x2,
		CHUNK_FILTER_OWNED_VALUE = 0x4
	}
}
