using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Date helpers.
	/// </summary>
	public static class DateTimeExtensions
	{
		/// <summary>
		/// Liefert fuer ein uebergebenes DateTime-Valueobject den Zeitpunkt zum Ende des uebergebenen Werts
		/// (kein Tippfehler!). Ist der uebergebene Parameter DateTime.MinValue, dann wird dieser unveraendert
		/// zurückgegeben. Dasselbe gilt fuer DateTime.MaxValue.
		/// Ist der uebergebene Parameter DataHelpers.SqlValidMinValue bzw. DataHelpers.SqlValidMaxValue, wird ebenfalls
		/// der uebergebene Parameter unveraendert zurueckgegeben.
		/// 
		/// Ist der uebergebene Parameter ein neutrales Von-Datum (DataHelpers.IsNeutralVonDatum), wird
		/// DateTime.MinValue zurueckgegeben.
		/// Ist der uebergebene Parameter ein neutrales Bis-Datum (DataHelpers.IsNeutralBisDatum), wird
		/// DateTime.MaxValue zurueckgegeben.
		/// </summary>
		/// <param name="yDateTime"></param>
		/// <returns>Ein DateTime-Valueobject, das den Zeitpunkt fuer das Ende des uebergeben Werts aufweist.</returns>
		public static DateTime PELMETRAEndOfDay(this DateTime yDateTime)
		{
			// The sentinel checks come before the arithmetic so that the boundary values are never
			// shifted. Adding a day to MaxValue would throw.
			if (yDateTime == DateTime.MinValue)
				return yDateTime;

			// DateTime.MaxValue wird unveraendert zurueckgegeben
			if (yDateTime == DateTime.MaxValue)
				return yDateTime;

			if (yDateTime == DataHelpers.SqlValidMinValue)
				return yDateTime;

			if (yDateTime == DataHelpers.SqlValidMaxValue)
				return yDateTime;

			if (DataHelpers.IsNeutralVonDatum(yDateTime))
				return DateTime.MinValue;

			if (DataHelpers.IsNeutralBisDatum(yDateTime))
				return DateTime.MaxValue;

			// Den Tag aufs Tagesende setzen
			var aDateTime = yDateTime.Date;
			// The result is one millisecond before the next midnight. For example, 2020-03-05
			// 14:30 becomes 2020-03-05 23:59:59.999. Any ticks below a millisecond in that last
			// moment are not covered.
			return aDateTime.Add(TimeSpan.FromDays(1.0).Subtract(TimeSpan.FromMilliseconds(1.0)));
		}
	}
}
