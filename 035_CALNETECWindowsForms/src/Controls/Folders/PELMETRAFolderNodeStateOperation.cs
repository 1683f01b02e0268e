using System;

namespace CALNETEC.Windows.Forms.Controls.Folders
{
	/// <summary>
	/// Which tree nodes PELMETRAFolderNode.PELMETRACreateTreeNode expands.
	/// </summary>
	[Serializable]
	public enum PELMETRAFolderNodeStateOperation
	{
		/// <summary>
		/// Every folder.
		/// </summary>
		ExpandAll,
		/// <summary>
		/// Only the root folder.
		/// </summary>
		ExpandRootOnly,
		/// <summary>
		/// The root and every folder whose IsExpanded is set.
		/// </summary>
		ExpandAccording,
	}
}
