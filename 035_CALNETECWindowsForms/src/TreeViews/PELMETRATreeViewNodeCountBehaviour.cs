/*
 * Node count modes, with NodesCount (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.TreeViews
{
	[Serializable]
	public enum PELMETRATreeViewNodeCountBehaviour
	{
		NodesCount = 0,
		UserCount = 1
	}
}
