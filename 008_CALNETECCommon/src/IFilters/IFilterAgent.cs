/*
 * Contract for reading a file through filters, probing a filter for a file, and resetting a cache.
 */
namespace CALNETEC.Common.IFilters
{
	public interface IFilterAgent
	{
		bool CanUseIFilterAgent () ;
		FilterReaderResult GetFileIFilterResult ( string yFilePath ) ;
		FilterReaderResult ProbeIFilter ( string yFilePath ) ;
		void ResetCache () ;
	}
}
