using System;

namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Prüft Rechte-Masken auf gesetzte Bits.
	/// </summary>
	public static class RightsProbe
	{
		/// <summary>
		/// True, wenn jedes Bit von yProbeFor in yRights gesetzt ist.
		/// </summary>
		public static bool Contains(RightsType yRights, RightsType yProbeFor)
		{
			return (yRights & yProbeFor) == yProbeFor;
		}
	}
}
