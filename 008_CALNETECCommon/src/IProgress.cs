using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IProgress.
	/// </summary>
	#region IProgress Delegates
	public delegate void ProgressTellerDelegate(IProgress yProgress);
	#endregion
}
