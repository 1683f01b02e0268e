namespace CALNETEC.Windows.Forms.DragDrop
{
	/// <summary>
	/// Put into the data object of a drag with files on demand: the receiving side of the drop asks
	/// it to start the download of the files (see PELMETRADragDropHandler.HandleTriggerIE2KDragDropHandlerInitiator).
	/// </summary>
	public interface IE2KDragDropHandlerInitiator
	{
		void InitiatePELMETRADragDropDownloadFilesOnDemandAfterDrop();
	}
}
