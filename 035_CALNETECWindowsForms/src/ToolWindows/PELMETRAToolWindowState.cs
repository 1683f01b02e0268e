/*
 * Tool window states; UnKnown is -1, so the default is Idle (0).
 */
using System;


namespace CALNETEC.Windows.Forms.ToolWindows
{
	[Serializable]
	public enum PELMETRAToolWindowState
	{
        UnKnown = -1,
        Idle = 0,
		InSideBar = 1,
		InDockingHost = 2,
	}
}
