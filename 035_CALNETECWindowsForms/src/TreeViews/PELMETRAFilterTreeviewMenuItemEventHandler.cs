/*
 * Serializable delegate taking an Object sender and PELMETRAFilterTreeviewMenuItemEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.TreeViews
{
	[Serializable]
	public delegate void PELMETRAFilterTreeviewMenuItemEventHandler(Object sender, PELMETRAFilterTreeviewMenuItemEventArgs e);
}
