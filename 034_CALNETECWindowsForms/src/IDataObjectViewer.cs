using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Viewer of data objects registered with the DataObjectViewerManager; the manager asks each one
	/// whether it shows an item and tells all of them about viewers coming and going.
	/// </summary>
	public interface IDataObjectViewer
	{
		bool IsResponsible(Guid yItemID);
		bool ActivateItem(Guid yItemID);
		bool TerminateViewer(Guid yItemID);
		void ViewerRegistered(IDataObjectViewer yViewer);
		void ViewerUnregistered(IDataObjectViewer yViewer);
	}
}
