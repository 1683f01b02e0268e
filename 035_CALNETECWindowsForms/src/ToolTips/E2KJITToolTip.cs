/*
 * JIT tooltip delegate and method enum; None is -1, so the default is Auto (0).
 */
using System;

namespace CALNETEC.Windows.Forms.ToolTips
{
	public delegate void E2KJITToolTipEventHandler (Object ySender, E2KJITToolTipEventArgs e);

	[Serializable]
	public enum E2KJITToolTipMethod 
	{
		None			= -1,
		Auto			= 0,
		EventCall		= 1
	}
}
