/*
 * Filter tree contract: builds TreeNode arrays, checks responsibility for a
 * PELMETRATreeNodeDescriptor, and processes the current one.
 */
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TreeViews
{
	public interface IE2KFilterTreeViewEnabledControl
	{
		TreeNode[] CreateFilterTreeViewNodes ();

		bool IsResponsibleForTreeNode (PELMETRATreeNodeDescriptor yTreeNodeDescriptor);
		void ProcessCurrentTreeNode (PELMETRATreeNodeDescriptor yTreeNodeDescriptor);
	}
}
