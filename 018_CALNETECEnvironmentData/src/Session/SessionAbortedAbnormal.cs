using System;

namespace CALNETEC.Environment.Data.Session
{
	/// <summary>
	/// Gibt an, ob eine Session abnormal beendet wurde.
	/// </summary>
	[Serializable]
	public enum SessionAbortedAbnormal
	{
		/// <summary>
		/// Yes comes first, so the default value of an unset field is Yes.
		/// </summary>
		Yes,
		/// <summary>
		/// The session ended normally.
		/// </summary>
		No
	}
}
