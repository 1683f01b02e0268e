/*
 * Event data carrying one folder node, exposed read-only through Node.
 */
using System;

namespace CALNETEC.Windows.Forms.Controls.Folders
{
	[Serializable]
	public class PELMETRAFolderNodeEventArgs: EventArgs
	{
		private PELMETRAFolderNode _node;

		public PELMETRAFolderNodeEventArgs(PELMETRAFolderNode yFolder) {
			_node = yFolder;
		}

		public PELMETRAFolderNode Node {
			get {
				return _node;
			}
		}
	}
}
