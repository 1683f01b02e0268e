using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// The 3 values of a true tristate. It can never be anything else.
	/// </summary>
	[global::System.Serializable]
	public enum ThreeState
	{
		/// <summary>
		/// Undefined is zero, so a field that is never set reads as Undefined.
		/// </summary>
		Undefined, //the value of the object is not defined and can only be defined by an UI call
		Yes,
		No
	}
}
