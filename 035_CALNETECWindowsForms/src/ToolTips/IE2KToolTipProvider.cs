/*
 * Sets a control's tooltip text, with an optional header parameter.
 */
using System;

namespace CALNETEC.Windows.Forms.ToolTips
{
	public interface IE2KToolTipProvider
	{
		void SetToolTipTextAndHeader (System.Windows.Forms.Control yControl, String yToolTipText, String yToolTipHeader = "");
	}
}
