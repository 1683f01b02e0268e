using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CALNETEC.Common.XMLSchema.Restrictions
{
    /// <summary>
    /// Prüft einen Wert gegen eine XML-Schema-Facet-Einschränkung. Der Wert wird dazu so in Text
    /// gewandelt, wie er mit dem Formathinweis ins XML geschrieben würde.
    /// </summary>
	public static class XmlFacetRestrictionHelper
	{
		public static XmlFacetRestrictionCheckResult CheckXMLFacetRestriction(XmlFacetRestrictionType yType, string yFacetValue, string yItemName, string[] yItemParentPath, object yValue, bool yIsNillable, XMLFormatHint yFormatHint)
		{
			XmlFacetRestrictionCheckResult result = new XmlFacetRestrictionCheckResult(yType, yItemName, yItemParentPath);
			result.FacetRestrictionValue = yFacetValue;
			result.FacetRestrictionVerbalized = new XmlFacetRestriction(yType, yFacetValue).GetFacetRestrictionComment();
			result.CheckedValue = yValue;

			// Ein fehlender Wert ist bei nillable-Elementen immer zulässig, sonst wird er als leerer Text geprüft.
			bool isNil = (yValue == null || yValue is DBNull);
			if (isNil && yIsNillable)
			{
				result.CheckOK = true;
				return result;
			}
			string text = isNil ? "" : XmlHelper.ConvertToString(yValue, yFormatHint);

			bool ok = true;
			switch (yType)
			{
				case XmlFacetRestrictionType.Length:
					ok = text.Length == result.FacetRestrictionValueInt;
					break;
				case XmlFacetRestrictionType.MinLength:
					ok = text.Length >= result.FacetRestrictionValueInt;
					break;
				case XmlFacetRestrictionType.MaxLength:
					ok = text.Length <= result.FacetRestrictionValueInt;
					break;
				case XmlFacetRestrictionType.Pattern:
					// XML-Schema-Muster gelten immer für den ganzen Wert
					ok = Regex.IsMatch(text, "^(?:" + yFacetValue + ")$");
					break;
				case XmlFacetRestrictionType.MinInclusive:
					ok = CompareValues(text, yFacetValue) >= 0;
					break;
				case XmlFacetRestrictionType.MinExclusive:
					ok = CompareValues(text, yFacetValue) > 0;
					break;
				case XmlFacetRestrictionType.MaxInclusive:
					ok = CompareValues(text, yFacetValue) <= 0;
					break;
				case XmlFacetRestrictionType.MaxExclusive:
					ok = CompareValues(text, yFacetValue) < 0;
					break;
				case XmlFacetRestrictionType.TotalDigits:
					ok = CountDigits(text, false) <= result.FacetRestrictionValueInt;
					break;
				case XmlFacetRestrictionType.FractionDigits:
					ok = CountDigits(text, true) <= result.FacetRestrictionValueInt;
					break;
				// WhiteSpace beschreibt nur die Normalisierung, Undefiniert schränkt nichts ein.
			}

			result.CheckOK = ok;
			if (!ok)
			{
				result.FacetRestrictionViolationVerbalized = string.Format("Der Wert \"{0}\" von {1} ist ungültig: {2}", text, yItemName, result.FacetRestrictionVerbalized);
			}
			return result;
		}

		/// <summary>
		/// Vergleicht numerisch, sonst als Datum, sonst als Text.
		/// </summary>
		private static int CompareValues(string yValue, string yFacetValue)
		{
			decimal decValue, decFacet;
			if (decimal.TryParse(yValue, NumberStyles.Float, CultureInfo.InvariantCulture, out decValue)
				&& decimal.TryParse(yFacetValue, NumberStyles.Float, CultureInfo.InvariantCulture, out decFacet))
			{
				return decValue.CompareTo(decFacet);
			}
			DateTime dtValue, dtFacet;
			if (DateTime.TryParse(yValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dtValue)
				&& DateTime.TryParse(yFacetValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dtFacet))
			{
				return dtValue.CompareTo(dtFacet);
			}
			return string.CompareOrdinal(yValue, yFacetValue);
		}

		/// <summary>
		/// Zählt die signifikanten Ziffern (ohne führende Nullen vor und abschließende Nullen nach dem Komma),
		/// mit yFractionOnly nur die Nachkommastellen.
		/// </summary>
		private static int CountDigits(string yValue, bool yFractionOnly)
		{
			string text = yValue.Trim().TrimStart('+', '-');
			string intPart = text;
			string fracPart = "";
			int posPoint = text.IndexOf('.');
			if (posPoint >= 0)
			{
				intPart = text.Substring(0, posPoint);
				fracPart = text.Substring(posPoint + 1);
			}
			fracPart = fracPart.TrimEnd('0');
			if (yFractionOnly)
			{
				return fracPart.Length;
			}
			return intPart.TrimStart('0').Length + fracPart.Length;
		}
	}
}
