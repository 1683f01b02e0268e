using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Controls.Folders
{
	/// <summary>
	/// Properties dialog of a folder node.
	/// </summary>
	public interface IE2KFormEditFolderNode
	{
		void SetFolderNode(PELMETRAFolderNode yNode);

		DialogResult ShowDialog(IWin32Window yParent);
	}
}
