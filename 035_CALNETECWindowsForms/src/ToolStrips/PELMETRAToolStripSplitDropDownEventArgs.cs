using System;

namespace CALNETEC.Windows.Forms.ToolStrips
{
	/// <summary>
	/// Tells which part of a split drop-down button the event comes from.
	/// </summary>
	public class PELMETRAToolStripSplitDropDownEventArgs : EventArgs
	{
		private PELMETRAToolStripSplitDropDownSource _source;

		public PELMETRAToolStripSplitDropDownEventArgs(PELMETRAToolStripSplitDropDownSource ySource)
		{
			_source = ySource;
		}

		public PELMETRAToolStripSplitDropDownSource Source
		{
			get { return _source; }
		}
	}
}
