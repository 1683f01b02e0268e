/*
 * Tab bar classes 0 to 4, where Start (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.Ribbons
{
	[Serializable]
	public enum PELMETRARibbonTabBarClass
	{
		Start			= 0,
		Normal			= 1,
		View			= 2,
		Tools			= 3,
		Userdefined		= 4
	}
}
