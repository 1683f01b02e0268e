/*
 * Internal uint-based enum of three stat flag values, 0 to 2.
 */
namespace CALNETEC.Common.IFilters
{
	internal enum STATFLAG : uint
	{
		STATFLAG_DEFAULT = 0,
		STATFLAG_NONAME = 1,
		STATFLAG_NOOPEN = 2
	}
}
