namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Tells what kind of content a native drag and drop carries.
	/// </summary>
	public interface INativeDragDroppedFilesProvider
	{
		bool HasOutlookItems { get; }
		bool HasFiles { get; }
		bool HasDirectObjects { get; }
		NativeDragDroppedFile[] DragDroppedFiles { get; }
	}
}
