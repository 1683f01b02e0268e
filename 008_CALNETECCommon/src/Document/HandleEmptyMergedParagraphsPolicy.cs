/*
 * Serializable choice of whether empty paragraphs after a merge stay as they are or are replaced.
 */
namespace CALNETEC.Common.Document
{
	using System ;

	[Serializable]
  	public enum HandleEmptyMergedParagraphsPolicy
  	{
		LeaveUnchanged,
		ReplaceEmptyParagraphs
	}
}
