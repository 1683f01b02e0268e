using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Controls.Folders
{
	/// <summary>
	/// The control that owns a folder tree (root, current folder, folder dialogs) as seen by the
	/// navigator and the tree view it hands itself to through PELMETRASetFolderNodeManagerControl.
	/// </summary>
	public interface IE2KFolderNodeManagerControl
	{
		PELMETRAFolderNode RootNode { get; }

		PELMETRAFolderNode CurrentFolder { get; }

		Guid CurrentFolderID { get; }

		/// <summary>
		/// Makes yFolder the current folder; yRebuildTreeNodes rebuilds the tree nodes, expanded
		/// after each folder's IsExpanded when yExpandAccording is set.
		/// </summary>
		void PELMETRASetCurrentFolder(PELMETRAFolderNode yFolder, bool yRebuildTreeNodes = false, bool yExpandAccording = false);

		void PELMETRASetParentFolder();

		void PELMETRARefreshCurrentFolder();

		DialogResult PELMETRACreateNewFolder(PELMETRAFolderNode yParentFolder);

		DialogResult PELMETRAEditFolder(PELMETRAFolderNode yFolder);

		/// <summary>
		/// Returns false when yFolder must not be deleted.
		/// </summary>
		bool OnPELMETRABeforeDeleteFolder(PELMETRAFolderNode yFolder);

		void OnPELMETRAFolderStructureChanged();
	}
}
