/*
 * Serializable delegate taking an Object sender and PELMETRAFilterTreeViewSelectedNodeEventArgs.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TreeViews
{
	[Serializable]
	public delegate void PELMETRAFilterTreeViewSelectedNodeHandler(Object sender, PELMETRAFilterTreeViewSelectedNodeEventArgs e);
}
