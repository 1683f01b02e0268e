using System;

namespace CALNETEC.HTML
{
	/// <summary>
	/// Event Arguments for deligate of event 'BeforeCellRenderEvent'.
	/// This event occures before rendering of the cell.
	/// </summary>
	[Serializable()]
	public delegate string HTMLBeforeCellRenderDelegate(object sender, HTMLBeforeCellRenderEventArgs e);

	[Serializable()]
	public class HTMLBeforeCellRenderEventArgs : EventArgs
	{
	}
}
