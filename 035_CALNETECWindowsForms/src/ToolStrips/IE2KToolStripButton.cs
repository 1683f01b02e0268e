/*
 * Tool strip button contract exposing an auto-stretch flag and the text before auto-stretch.
 */
using System;

namespace CALNETEC.Windows.Forms.ToolStrips
{
	public interface IE2KToolStripButton
	{
		Boolean AutoStretch { get; }

		String TextBeforeAutoStretch { get; }
	}
}
