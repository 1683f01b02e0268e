/*
 * Internal enum of four storage kinds numbered 1 to 4; no member is zero.
 */
namespace CALNETEC.Common.IFilters
{
	internal enum STGTY
	{
		STGTY_STORAGE = 1,
		STGTY_STREAM = 2,
		STGTY_LOCKBYTES = 3,
		STGTY_PROPERTY = 4
	}
}
