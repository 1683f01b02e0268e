/*
 * Serializable choice of comparing by original or mapped name; no member is zero, so a default
 * value matches neither.
 */
namespace CALNETEC.Common.Mapping
{
    using System ;

    [Serializable]
	public enum MappingEntryCompareType
	{
		OringinalName = 1,
		MappedName = 2
	}
}
