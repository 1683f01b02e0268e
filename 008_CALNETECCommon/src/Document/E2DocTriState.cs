namespace CALNETEC.Common.Document
{
	using System;

	/// <summary>
	/// A font switch that can be on, off or left open. NotSpecified lets the value come from the
	/// font it is laid over (see PELMETRADocFont.MakeMoreSpecificByOverride).
	/// </summary>
	[Serializable]
	public enum E2DocTriState
	{
		NotSpecified = 0,
		OFF = 1,
		ON = 2,

		/// <summary>
		/// The same three values under the names that other parts use.
		/// </summary>
		E2NotSet = NotSpecified,
		E2False = OFF,
		E2True = ON,
		True = ON
	}
}
