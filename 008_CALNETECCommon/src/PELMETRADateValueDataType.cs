using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Type of the date - value.
	/// </summary>
	[global::System.Serializable]
	public enum PELMETRADateValueDataType
	{
		/// <summary>
		/// Undefined is zero, so a field that is never set reads as Undefined.
		/// </summary>
		Undefined = 0,
		String = 1,
		Date = 2,
		Integer = 3,
		Decimal = 4
	}
}
