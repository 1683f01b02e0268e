/*
 * Internal interop struct of a chunk id with start and extent counts.
 */
namespace CALNETEC.Common.IFilters
{
	internal struct FILTERREGION
	{
		public int idChunk ;
		public int cwcStart ;
		public int cwcExtent ;
	}
}
