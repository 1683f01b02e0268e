using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Typisierung
	/// </summary>
	[global::System.Serializable]
	public enum ErfolgStatusTyp
	{
		/// <summary>
		/// The implicit values are 0, 1 and 2. Inserting a member shifts every later number.
		/// </summary>
		OK,						//RVTyp.RC_OK
		Warning,				//RVTyp.RC_WARNING
		Error					//RVTyp.RC_ERROR
	}
}
