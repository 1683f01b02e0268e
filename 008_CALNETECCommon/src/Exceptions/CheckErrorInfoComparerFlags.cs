namespace CALNETEC.Common.Exceptions
{
	using System ;

	/// <summary>
	/// None is zero, the value when no comparison flag is set.
	/// </summary>
	[Serializable]
	[Flags]
	public enum CheckErrorInfoComparerFlags
	{
		None,
		Typ = 0x0001,
		TypReverse = 0x0002,
		Name = 0x0010,
		Occurred = 0x0020,
		/// <summary>
		/// 0x21 holds the Occurred and the Typ bits, so a test for either flag matches it.
		/// </summary>
		OccurredReverse = 0x0021,
	}
}
