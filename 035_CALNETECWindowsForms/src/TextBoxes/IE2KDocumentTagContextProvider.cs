namespace CALNETEC.Windows.Forms.DocumentTags
{
	/// <summary>
	/// A parent (usually the form) that can show its document tags; text controls below it offer
	/// an entry to open them while CanShowFormDocumentTags is true.
	/// </summary>
	public interface IE2KDocumentTagContextProvider
	{
		bool CanShowFormDocumentTags();

		void ShowFormDocumentTags();
	}
}
