namespace CALNETEC.Common.Document
{
	using System ;

	/// <summary>
	/// Chooses what a PELMETRADocMerger does with a tag that is not among its possible tag names:
	/// Handle still asks the merger for its content, DontHandle gives no content (null), so the tag
	/// stays in the document.
	/// </summary>
	[Serializable]
	public enum HandleNotFoundTagsPolicy
	{
		Handle,
		DontHandle
	}
}
