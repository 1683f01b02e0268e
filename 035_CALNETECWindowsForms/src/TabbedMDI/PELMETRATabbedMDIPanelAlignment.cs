/*
 * Panel alignment, where Undefined (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
	[Serializable]
	public enum PELMETRATabbedMDIPanelAlignment
	{
		Undefined   = 0, 
		Horizontal	= 1,
		Vertical	= 2,
	}
}
