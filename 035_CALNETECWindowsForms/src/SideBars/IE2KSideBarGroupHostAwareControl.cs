/*
 * Group-host-aware control contract: exposes a ribbon tab bar, takes open and close calls, and
 * returns a Boolean from OnPELMETRAPreventGroupHostClose.
 */
using System;

using CALNETEC.Windows.Forms.SideBars;
using CALNETEC.Windows.Forms.Ribbons;

namespace CALNETEC.Windows.Forms.SideBars
{
	public interface IE2KSideBarGroupHostAwareControl 
	{
		PELMETRARibbonTabBar PELMETRAGetExposedRibbonTabBar ();

		void OnPELMETRASideBarGroupHostOpen ();

		void OnPELMETRASideBarGroupHostClose ();

		Boolean OnPELMETRAPreventGroupHostClose();
	}
}
