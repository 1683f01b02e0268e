/*
 * Node styles 0 to 3, with Undefined (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.TreeViews
{
	[Serializable]
	public enum PELMETRATreeViewNodeStyle
	{
		Undefined		= 0,
		Collapsed		= 1,
		Expanded		= 2,
		FullyExpanded	= 3
	}
}
