/*
 * Serializable markup node kinds, with Undefiniert as zero.
 */
namespace CALNETEC.Common.MarkupLanguage
{
	using System ;

	[Serializable]
	public enum MLNodeTyp
	{
		Undefiniert, 
		Document, 
		Element, 
		Literal, 
		Attribut, 
		Kommentar, 
		CDATASection
 	}
}
