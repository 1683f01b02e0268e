using System;
using System.Collections;
using CALNETEC.Common.XMLSchema.Restrictions;

namespace CALNETEC.Common.XMLSchema
{
	/// <summary>
	/// Sammelt die Verletzungen, die beim Prüfen einer Instanz gegen das Schema gefunden wurden:
	/// <see cref="SchemaOccuranceViolationResult"/> und fehlgeschlagene <see cref="XmlFacetRestrictionCheckResult"/>.
	/// </summary>
	[Serializable]
	public class ValidationResult : CollectionBase
	{
		public ValidationResult()
		{
		}

		/// <summary>
		/// fügt eine Verletzung der Vorkommensanzahl hinzu
		/// </summary>
		public void Add(SchemaOccuranceViolationResult yViolation)
		{
			List.Add(yViolation);
		}

		/// <summary>
		/// übernimmt alle Verletzungen eines anderen Ergebnisses
		/// </summary>
		public void AddOtherValidationResult(ValidationResult yOtherResult)
		{
			foreach (object LItem in yOtherResult)
				List.Add(LItem);
		}

		/// <summary>
		/// prüft den Wert gegen jede Einschränkung und übernimmt die, die er nicht erfüllt
		/// </summary>
		public void AddFacetRestrictionValidations(object yValue, string yItemName, string[] yParentPaths, XmlFacetRestrictionCollection yRestrictions, bool yIsNillable, XMLFormatHint yFormatHint)
		{
			foreach (XmlFacetRestriction LRestriction in yRestrictions)
			{
				XmlFacetRestrictionCheckResult ACheckResult = LRestriction.CheckRestriction(yItemName, yParentPaths, yValue, yIsNillable, yFormatHint);
				if (!ACheckResult.CheckOK)
					List.Add(ACheckResult);
			}
		}
	}

	/// <summary>
	/// Ein Element kommt öfter oder seltener vor, als das Schema erlaubt.
	/// </summary>
	[Serializable]
	public class SchemaOccuranceViolationResult
	{
		private int _count;
		private int _minOccurs;
		private int _maxOccurs;
		private string _itemName;
		private string[] _itemParentPaths;

		public SchemaOccuranceViolationResult(int yCount, int yMinOccurs, int yMaxOccurs, string yItemName, string[] yItemParentPaths)
		{
			_count = yCount;
			_minOccurs = yMinOccurs;
			_maxOccurs = yMaxOccurs;
			_itemName = yItemName;
			_itemParentPaths = yItemParentPaths;
		}
	}
}
