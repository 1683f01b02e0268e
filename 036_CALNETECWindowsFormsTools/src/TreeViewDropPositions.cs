/*
 * Drop position bit flags, where All combines OnNode, AboveNode and BelowNode as 1 | 2 | 4 = 7.
 */
using System;

namespace CALNETEC.Windows.Forms.Tools
{
	[Flags]
		public enum TreeViewDropPositions 
	{
		None = 0,
		OnNode = 1,
		AboveNode = 2,
		BelowNode = 4,
		All = AboveNode | BelowNode | OnNode

	}

}
