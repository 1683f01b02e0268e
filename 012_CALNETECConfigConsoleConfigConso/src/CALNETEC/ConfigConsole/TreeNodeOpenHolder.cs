using System;
using System.Collections;
using System.Windows.Forms;

namespace CALNETEC.ConfigConsole
{
	/// <summary>
	/// Holds which nodes of a tree are open (expanded), by node text, so that a saved tree state can
	/// be put back on a newly built tree.
	/// </summary>
	[Serializable]
	public sealed class TreeNodeOpenHolder
	{
		private string _text = string.Empty;
		private bool _open;
		private ArrayList _subHolders = new ArrayList();

		public TreeNodeOpenHolder()
		{
		}

		/// <summary>
		/// Takes the open state of yNode and all nodes below it; what was held before is dropped.
		/// </summary>
		public void SaveTree(TreeNode yNode)
		{
			_text = yNode.Text;
			_open = yNode.IsExpanded;
			_subHolders.Clear();
			foreach (TreeNode subNode in yNode.Nodes) {
				TreeNodeOpenHolder subHolder = new TreeNodeOpenHolder();
				subHolder.SaveTree(subNode);
				_subHolders.Add(subHolder);
			}
		}

		/// <summary>
		/// Expands yNode if it was open, then the sub nodes whose text matches a held sub node. Nodes
		/// held as closed are left as they are.
		/// </summary>
		public void RestoreTree(TreeNode yNode)
		{
			if (_open) {
				yNode.Expand();
			}
			foreach (TreeNode subNode in yNode.Nodes) {
				foreach (TreeNodeOpenHolder subHolder in _subHolders) {
					if (subHolder._text == subNode.Text) {
						subHolder.RestoreTree(subNode);
						break;
					}
				}
			}
		}
	}
}
