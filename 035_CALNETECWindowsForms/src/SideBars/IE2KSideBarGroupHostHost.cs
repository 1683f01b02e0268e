/*
 * Host contract raising a mouse-activate event and accepting PELMETRASideBarToolWindowGroupHost
 * instances.
 */
using System;

namespace CALNETEC.Windows.Forms.SideBars
{
	public interface IE2KSideBarGroupHostHost
	{
		event System.EventHandler PELMETRAMouseActivate;
		void PELMETRAAddSideBarGroupHost (PELMETRASideBarToolWindowGroupHost yGroupHost);
	}
}
