/*
 * Combinable flags that select comparison keys; None is zero and every other member has its own
 * bit, so Typ | Name gives 0x0011.
 */
namespace CALNETEC.Common.Exceptions
{
	using System ;

	[Serializable]
	[Flags]
	public enum CheckErrorInfoComparerFlags
	{
		None,
		Typ = 0x0001,
		TypReverse = 0x0002,
		Name = 0x0010,
		Occurred = 0x0020,
		OccurredReverse = 0x0040,
	}
}
