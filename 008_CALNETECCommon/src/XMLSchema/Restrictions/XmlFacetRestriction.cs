/*
 * Wraps a single XML Schema facet (length, range, digit, pattern or whitespace restriction) as a
 * type code plus its string value. An instance is built either from an existing XmlSchemaFacet,
 * whose concrete class sets the type, or from a type and value, in which case the schema facet
 * object is built lazily on first use of Facet. The wrapper turns the restriction into a German
 * sentence for generated documentation. It hands value checks to XmlFacetRestrictionHelper with
 * its own type and value.
 */
using System;
using System.Xml.Schema;

namespace CALNETEC.Common.XMLSchema.Restrictions
{
    [Serializable()]
	public class XmlFacetRestriction
	{
		/// <summary>
		/// Type code taken from the facet class or passed in directly; it selects the facet class
		/// in CreateFacet and the sentence in GetFacetRestrictionComment.
		/// </summary>
		private XmlFacetRestrictionType _type;
        /// <summary>
        /// Not serialized, so after deserialization it is null and the Facet getter rebuilds it
        /// from _type and _facetValue.
        /// </summary>
        [NonSerialized()]
		private XmlSchemaFacet __underlyingFacet;
        /// <summary>
        /// Maps a type code to a new, empty facet of the matching System.Xml.Schema class and
        /// copies the value into it; Undefiniert matches no case, so null is returned and no value
        /// is set.
        /// </summary>
        private static XmlSchemaFacet CreateFacet(XmlFacetRestrictionType yType, string yValue)
        {
            XmlSchemaFacet SchemaFacet = null;
            switch (yType)
            {
                case XmlFacetRestrictionType.FractionDigits:
                    {
                        SchemaFacet = new XmlSchemaFractionDigitsFacet();
                        break;
                    }

                case XmlFacetRestrictionType.Length:
                    {
                        SchemaFacet = new XmlSchemaLengthFacet();
                        break;
                    }

                case XmlFacetRestrictionType.MaxExclusive:
                    {
                        SchemaFacet = new XmlSchemaMaxExclusiveFacet();
                        break;
                    }

                case XmlFacetRestrictionType.MaxInclusive:
                    {
                        SchemaFacet = new XmlSchemaMaxInclusiveFacet();
                        break;
                    }

                case XmlFacetRestrictionType.MaxLength:
                    {
                        SchemaFacet = new XmlSchemaMaxLengthFacet();
                        break;
                    }

                case XmlFacetRestrictionType.MinExclusive:
                    {
                        SchemaFacet = new XmlSchemaMinExclusiveFacet();
                        break;
                    }

                case XmlFacetRestrictionType.MinInclusive:
                    {
                        SchemaFacet = new XmlSchemaMinInclusiveFacet();
                        break;
                    }

                case XmlFacetRestrictionType.MinLength:
                    {
                        SchemaFacet = new XmlSchemaMinLengthFacet();
                        break;
                    }

                case XmlFacetRestrictionType.Pattern:
                    {
                        SchemaFacet = new XmlSchemaPatternFacet();
                        break;
                    }

                case XmlFacetRestrictionType.TotalDigits:
                    {
                        SchemaFacet = new XmlSchemaTotalDigitsFacet();
                        break;
                    }

                case XmlFacetRestrictionType.WhiteSpace:
                    {
                        SchemaFacet = new XmlSchemaWhiteSpaceFacet();
                        break;
                    }
            }
            if (SchemaFacet != null)
            {
                SchemaFacet.Value = yValue;
            }
            return SchemaFacet;
        }
        private string _facetValue = "";

        /// <summary>
        /// yFacet must not be null, because its Value is read before any type test. The original
        /// facet object is kept, so Facet later returns that same instance rather than a rebuilt
        /// one.
        /// </summary>
        public XmlFacetRestriction(XmlSchemaFacet yFacet)
		{
			__underlyingFacet = yFacet;
		    _facetValue = yFacet.Value;
			if (yFacet is XmlSchemaLengthFacet) {
				_type = XmlFacetRestrictionType.Length;
			} else if (yFacet is XmlSchemaFractionDigitsFacet) {
				_type = XmlFacetRestrictionType.FractionDigits;
			} else if (yFacet is XmlSchemaMinLengthFacet) {
				_type = XmlFacetRestrictionType.MinLength;
			} else if (yFacet is XmlSchemaMaxLengthFacet) {
				_type = XmlFacetRestrictionType.MaxLength;
			} else if (yFacet is XmlSchemaTotalDigitsFacet) {
				_type = XmlFacetRestrictionType.TotalDigits;
			} else if (yFacet is XmlSchemaMaxExclusiveFacet) {
				_type = XmlFacetRestrictionType.MaxExclusive;
			} else if (yFacet is XmlSchemaMinExclusiveFacet) {
				_type = XmlFacetRestrictionType.MinExclusive;
			} else if (yFacet is XmlSchemaMaxInclusiveFacet) {
				_type = XmlFacetRestrictionType.MaxInclusive;
			} else if (yFacet is XmlSchemaMinInclusiveFacet) {
				_type = XmlFacetRestrictionType.MinInclusive;
			} else if (yFacet is XmlSchemaPatternFacet) {
				_type = XmlFacetRestrictionType.Pattern;
			} else if (yFacet is XmlSchemaWhiteSpaceFacet) {
				_type = XmlFacetRestrictionType.WhiteSpace;
			} else {
				_type = XmlFacetRestrictionType.Undefiniert;
			}
		}


		/// <summary>
		/// The schema facet is left unset here and is only created when Facet is first read.
		/// </summary>
		public XmlFacetRestriction(XmlFacetRestrictionType yType, string yFacetValue)
		{
			_type = yType;
			_facetValue = yFacetValue;
            __underlyingFacet = null;
        }

		public XmlFacetRestrictionType Type
		{
			get { return _type; }
		}

		public string Value
		{
			get { return _facetValue; }
		}

		public int ValueAsInt
		{
			get { return DataHelpers.ConvertToInt(Value, 0); }
		}

		/// <summary>
		/// Builds the schema facet from type and value on first access and caches it; for
		/// Undefiniert the result stays null, so each access tries again and returns null.
		/// </summary>
		public XmlSchemaFacet Facet
		{
			get {
                if (__underlyingFacet == null)
                {
                    __underlyingFacet = CreateFacet(_type, _facetValue);
                }
                return __underlyingFacet;
            }
		}


		/// <summary>
		/// Erzeugt einen Kommentartext, der sich zum Dokumentieren in .Net (oberste Zeile /// in der c#-Datei) eignet
		/// Beispiel:   Der Wert darf nicht mehr als  ...
		/// </summary>
		public string GetFacetRestrictionComment()
		{
			string strResult = "";
			switch (Type) {
				case XmlFacetRestrictionType.Length:
					strResult = strResult + string.Format("Die Länge muss genau {0} betragen.\r\n", Value);
					break;
				case XmlFacetRestrictionType.MinLength:
					strResult = strResult + string.Format("Die Länge muss mindestens {0} betragen.\r\n", Value);
					break;
				case XmlFacetRestrictionType.MaxLength:
					strResult = strResult + string.Format("Die Länge darf maximal {0} betragen.\r\n", Value);
					break;
				case XmlFacetRestrictionType.Pattern:
					// Pattern yields only the escaped expression with no lead-in text, because the
					// collection writes one shared heading above all patterns.
					strResult = strResult + string.Format("{0}\r\n", StringHelpers.ConvertForQuotedUseInCSharp(Value));
					break;
				case XmlFacetRestrictionType.MinInclusive:
					strResult = strResult + string.Format("Der Wert muss zumindest {0} betragen.\r\n", Value);
					break;
				case XmlFacetRestrictionType.MinExclusive:
					strResult = strResult + string.Format("Der Wert muss größer als {0} sein.\r\n", Value);
					break;
				case XmlFacetRestrictionType.MaxInclusive:
					strResult = strResult + string.Format("Der Wert darf nicht größer als {0} sein.\r\n", Value);
					break;
				case XmlFacetRestrictionType.MaxExclusive:
					strResult = strResult + string.Format("Der Wert muss kleiner als {0} sein.\r\n", Value);
					break;
				case XmlFacetRestrictionType.TotalDigits:
					strResult = strResult + string.Format("Der Wert darf nicht mehr als {0} Ziffern aufweisen (unabhängig von der Position des Kommas).\r\n", Value);
					break;
				case XmlFacetRestrictionType.FractionDigits:
					strResult = strResult + string.Format("Der Wert darf nicht mehr als {0} Nachkommastellen aufweisen.\r\n", Value);
					break;
			}
			return strResult;
		}

		/// <summary>
		/// Passes this restriction's type and raw string value, together with the caller's item
		/// data, to XmlFacetRestrictionHelper, which builds the returned result.
		/// </summary>
		public XmlFacetRestrictionCheckResult CheckRestriction(string yItemName, string[] yItemParentPath, object yValue, bool yIsNillable, XMLFormatHint yFormatHint)
		{
			return XmlFacetRestrictionHelper.CheckXMLFacetRestriction(this.Type, this.Value, yItemName, yItemParentPath, yValue, yIsNillable, yFormatHint);
		}

	}
}
