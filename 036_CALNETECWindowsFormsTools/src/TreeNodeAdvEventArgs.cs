using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Tools
{
	// Data of the events of the advanced tree view (TreeViewAdv), named by the event handler
	// delegates of this library. The tree view itself is not in the product, so no event of it
	// carries data here.

	public class TreeNodeAdvEventArgs : EventArgs
	{
	}

	public class TreeNodeAdvEditEventArgs : EventArgs
	{
	}

	public class TreeNodeAdvCancelableEditEventArgs : CancelEventArgs
	{
	}

	public class TreeNodeAdvBeforeEditEventArgs : CancelEventArgs
	{
	}

	public class TreeNodeAdvBeforeCheckEventArgs : CancelEventArgs
	{
	}

	public class TreeNodeAdvPaintEventArgs : EventArgs
	{
	}

	public class TreeNodeAdvPaintBackgroundEventArgs : EventArgs
	{
	}

	public class TreeViewAdvNodeEventArgs : EventArgs
	{
	}

	public class TreeViewAdvCancelableNodeEventArgs : CancelEventArgs
	{
	}

	public class TreeViewAdvCancelableSelectionEventArgs : CancelEventArgs
	{
	}
}
