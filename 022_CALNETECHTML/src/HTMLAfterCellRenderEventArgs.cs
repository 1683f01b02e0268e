using System;

namespace CALNETEC.HTML
{
	/// <summary>
	/// Event Arguments for deligate of event 'AfterCellRenderEvent'.
	/// This event occures after rendering of the cell.
	/// </summary>
	[Serializable()]
	public delegate string HTMLAfterCellRenderDelegate(object sender, HTMLAfterCellRenderEventArgs e);

	[Serializable()]
	public class HTMLAfterCellRenderEventArgs : EventArgs
	{
	}
}
