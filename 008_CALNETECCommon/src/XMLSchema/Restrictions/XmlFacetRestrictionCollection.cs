/*
 * Holds an ordered list of facet restrictions for one schema type and answers lookups by
 * restriction type. Restrictions come in one at a time or are read from an
 * XmlSchemaObjectCollection, where enumeration facets and non-facet objects are skipped. Lookups
 * scan the list in insertion order, so the first restriction added of a type is the one
 * single-value queries return. The comment builder puts non-pattern sentences first, then all
 * patterns under one shared heading.
 */
using System;
using System.Collections;
using System.Xml.Schema;

namespace CALNETEC.Common.XMLSchema.Restrictions
{
    [Serializable()]
	public class XmlFacetRestrictionCollection : CollectionBase
	{
		public XmlFacetRestrictionCollection()
		{
		}

		/// <summary>
		/// Adds to the untyped CollectionBase list; only these signatures keep the list's entries
		/// of the type that the later foreach loops cast to.
		/// </summary>
		public void AddFacetRestriction(XmlFacetRestriction yRestriction)
		{
			this.List.Add(yRestriction);
		}

		public void AddFacetRestriction(XmlFacetRestrictionType yType, string yFacetValue)
		{
			XmlFacetRestriction Restriction = new XmlFacetRestriction(yType, yFacetValue);
			this.AddFacetRestriction(Restriction);
		}

		public void AddFacetsFromCollection(XmlSchemaObjectCollection yCollection)
		{
			// Objects that are not facets are passed over, and enumeration facets are left out as
			// well.
			foreach (XmlSchemaObject SchemaObject in yCollection) {
				XmlSchemaFacet SchemaFacet = SchemaObject as XmlSchemaFacet;
				if (SchemaFacet != null && !(SchemaFacet is XmlSchemaEnumerationFacet)) {
					this.AddFacetRestriction(new XmlFacetRestriction(SchemaFacet));
				}
			}
		}

		/// <summary>
		/// Gibt die Kommentare mit den Einschränkungen zurück
		/// </summary>
		public string GetFacetRestrictionComment()
		{
			string strResult = "";
			//First: Handle all facet restrictions except pattern
			foreach (XmlFacetRestriction Restriction in this.List) {
                if (Restriction.Type != XmlFacetRestrictionType.Pattern)
                {
                    strResult = strResult + Restriction.GetFacetRestrictionComment();
				}
			}

            string strPattern = "";
            foreach (XmlFacetRestriction Restriction in this.List)
            {
                if (Restriction.Type == XmlFacetRestrictionType.Pattern)
                {
                    strPattern = strPattern + Restriction.GetFacetRestrictionComment();
                }
            }
            if (strPattern != "")
            {
                strResult = strResult + "Eines der folgenden RegEx-Pattern muss eingehalten werden:\r\n" + strPattern;
            }
            return strResult;
		}

		/// <summary>
		/// Returns the first restriction of the type in insertion order, or null when there is
		/// none.
		/// </summary>
		public XmlFacetRestriction GetRestriction(XmlFacetRestrictionType yType)
		{
			XmlFacetRestriction[] Restrictions = this.GetRestrictions(yType);
			if (Restrictions.Length == 0) {
				return null;
			} else {
				return Restrictions[0];
			}
		}

		/// <summary>
		/// Returns the string value of the first matching restriction, or yDefault when the type is
		/// absent.
		/// </summary>
		public string GetRestrictionValue(XmlFacetRestrictionType yType, string yDefault)
        {
            XmlFacetRestriction Restriction = this.GetRestriction(yType);
            if (Restriction != null)
            {
                return Restriction.Value;
            }
            else
            {
                return yDefault;
            }
        }

		/// <summary>
		/// The default goes through the string overload and is converted back, e.g. with no
		/// MaxLength and yDefault 50 the text "50" is returned and converted to 50.
		/// </summary>
		public int GetRestrictionValue(XmlFacetRestrictionType yType, int yDefault)
		{
			return DataHelpers.ConvertToInt(this.GetRestrictionValue(yType, yDefault.ToString()));
        }

        public long GetRestrictionValue(XmlFacetRestrictionType yType, long yDefault)
        {
            return DataHelpers.ConvertToInt(this.GetRestrictionValue(yType, yDefault.ToString()));
        }

        /// <summary>
        /// Scans the whole list on each call and builds a new array, which is empty rather than
        /// null when nothing matches.
        /// </summary>
        public XmlFacetRestriction[] GetRestrictions(XmlFacetRestrictionType yType)
		{
			ArrayList RestrictionsOfType = new ArrayList();
			foreach (XmlFacetRestriction Restriction in this.List) {
				if (Restriction.Type == yType) {
					RestrictionsOfType.Add(Restriction);
				}
			}
			return RestrictionsOfType.ToArray(typeof(XmlFacetRestriction)) as XmlFacetRestriction[];
        }
	}
}
