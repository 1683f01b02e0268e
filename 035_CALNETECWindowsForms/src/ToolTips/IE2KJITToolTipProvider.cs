/*
 * Provider exposing a JIT tooltip flag plus text and header getters.
 */
using System;

namespace CALNETEC.Windows.Forms.ToolTips
{
	public interface IE2KJITToolTipProvider
	{
		Boolean UseJITToolTipText { get; }

		String GetJITToolTipText ();
		String GetJITToolTipHeader ();
	}
}
