using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für Nummerierung.
	/// </summary>

	#region Nummerierung

	[Serializable]
	public class Nummerierung
	{
		/// <summary>
		/// Empty class with no members or state.
		/// </summary>
		public Nummerierung()
		{

		}
	}

	#endregion
}
