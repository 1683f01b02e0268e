using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Ein Boolean mit drittem Zustand "nicht gesetzt", wie ihn XML-Attribute kennen.
	/// Es gibt genau drei Werte; die übrigen Namen sind gleichwertige Aliase.
	/// </summary>
	[Serializable]
	public enum XMLBoolean
	{
		/// <summary>
		/// Nicht gesetzt ist null, so a field that is never set reads as NotSet.
		/// </summary>
		NotSet = 0,
		True = 1,
		False = 2,

		Undefined = NotSet,
		Null = NotSet,
		NULL = NotSet,
		Indeterminate = NotSet,
		Inherited = NotSet,

		TRUE = True,
		Yes = True,
		TrueWire = True,

		FALSE = False,
		No = False,
		FalseWire = False,
	}
}
