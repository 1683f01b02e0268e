/*
 * Serializable grammatical cases: zero is Undefinativ, followed by six singular cases and then the
 * same six in plural.
 */
namespace CALNETEC.Common.Language
{
	using System;

 	[Serializable]
	public enum GrammarCase
	{
		Undefinativ, 
		Nominativ, 
		Genitiv, 
		Dativ, 
		Akkusativ, 
		Vocativ, 
		Ablativ, 
		PluralNominativ, 
		PluralGenitiv, 
		PluralDativ, 
		PluralAkkusativ, 
		PluralVocativ, 
		PluralAblativ
	}
}
