/*
 * Tree selection modes numbered from zero, so the default value is Single.
 */
using System;

namespace CALNETEC.Windows.Forms.Tools
{
	public enum TreeSelectionMode 
	{
		Single,
		MultiSelectSameLevel,
		MultiSelectAll
	}    
}
