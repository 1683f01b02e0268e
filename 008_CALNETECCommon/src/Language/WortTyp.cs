/*
 * Serializable word kinds, with Undefiniert as zero.
 */
namespace CALNETEC.Common.Language
{
	using System;

	[Serializable]
	public enum WortTyp
	{
		Undefiniert, 
		Substantiv, 
		Artikel
	}
}
