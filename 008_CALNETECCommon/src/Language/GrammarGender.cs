/*
 * Serializable gender values, with Neutral as the zero default and Plural among them.
 */
namespace CALNETEC.Common.Language
{
	using System;

 	[Serializable]
	public enum GrammarGender
	{ 
		Neutral, 
		Female, 
		Male, 
		Plural
	}
}
