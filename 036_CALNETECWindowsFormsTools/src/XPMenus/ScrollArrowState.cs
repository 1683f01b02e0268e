/*
 * Scroll arrow bit flags 1, 2 and 4, so zero names no member.
 */
using System;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	[Flags]
	[DocumentationExclude]
	
	public enum ScrollArrowState
	{
		Up = 1, 
		Down = 2,
		Disabled = 4
	}
}
