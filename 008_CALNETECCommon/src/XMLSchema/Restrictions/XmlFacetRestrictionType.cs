/*
 * Numbers the XML Schema constraining facets from Length (1) to Pattern (11), with Undefiniert as
 * 0 for the default value.
 */
using System;

namespace CALNETEC.Common.XMLSchema.Restrictions
{
	using System.Diagnostics.CodeAnalysis;
	#region [ Restriction Type ]

	[Serializable]
	public enum XmlFacetRestrictionType
	{
		Undefiniert			=  0,

		Length				=  1,

		MinLength			=  2,

		MaxLength			=  3,

		FractionDigits		=  4,

		TotalDigits			=  5,

		MinInclusive		=  6,

		MaxInclusive		=  7,

		MinExclusive		=  8,

		MaxExclusive		=  9,

		WhiteSpace			= 10,

		Pattern				= 11
	}
	#endregion
}
