using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für CleanupDelegate.
	/// </summary>
	[global::System.Serializable]
	public delegate void CleanupCallbackDelegate();
}
