/*
 * Carries the outcome of checking one facet restriction against one item value. The facet type,
 * item name and parent path are fixed at construction; the pass flag, the restriction value, both
 * German texts and the checked value are filled in afterwards through setters.
 */
using System;

namespace CALNETEC.Common.XMLSchema.Restrictions
{
    [Serializable()]
	public class XmlFacetRestrictionCheckResult
	{
		private bool _checkOK;
		private XmlFacetRestrictionType _checkedRestriction;
		private string _facetRestrictionValue = "";
		private string _facetRestrictionVerbalized = "";
		private string _facetRestrictionViolationVerbalized = "";
		/// <summary>
		/// Starts as an empty string, not null, until a checked value is assigned.
		/// </summary>
		private object _checkedValue = "";
		private string _checkedItemName = "";
		private string[] _checkedItemParentPath = new string[0];


        /// <summary>
        /// The given parent path array replaces the empty default as is, so a null argument leaves
        /// the path null.
        /// </summary>
        public XmlFacetRestrictionCheckResult(XmlFacetRestrictionType yFacetType, string yItemName, string[] yItemParentPath)
		{
			_checkedRestriction = yFacetType;
			_checkedItemName = yItemName;
			_checkedItemParentPath = yItemParentPath;
        }

		/// <summary>
		/// False until a caller sets it.
		/// </summary>
		public bool CheckOK
		{
			get { return _checkOK; }
			set { _checkOK = value; }
        }

		public XmlFacetRestrictionType CheckedRestriction
		{
			get { return _checkedRestriction; }
		}

		public string FacetRestrictionValue
		{
			get { return _facetRestrictionValue; }
			set { _facetRestrictionValue = value; }
		}

		/// <summary>
		/// Converts the stored restriction value string to an int with DataHelpers.ConvertToInt on
		/// each read.
		/// </summary>
		public int FacetRestrictionValueInt
		{
			get { return DataHelpers.ConvertToInt(_facetRestrictionValue); }
		}

		public string FacetRestrictionVerbalized
		{
			get { return _facetRestrictionVerbalized; }
			set { _facetRestrictionVerbalized = value; }
		}

		public string FacetRestrictionViolationVerbalized
		{
			get { return _facetRestrictionViolationVerbalized; }
			set { _facetRestrictionViolationVerbalized = value; }
		}

		public object CheckedValue
		{
			get { return _checkedValue; }
			set { _checkedValue = value; }
		}

		public string CheckedItemName
		{
			get { return _checkedItemName; }
		}

		public string[] CheckedItemParentPaths
		{
			get { return _checkedItemParentPath; }
		}
	}
}
