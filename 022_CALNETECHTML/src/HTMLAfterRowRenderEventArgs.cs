using System;

namespace CALNETEC.HTML
{

	/// <summary>
	/// Event Arguments for deligate of event 'AfterRowRenderEvent'.
	/// This event occures after rendering of a row.
	/// </summary>
	[Serializable()]
	public delegate string HTMLAfterRowRenderDelegate(object sender, HTMLAfterRowRenderEventArgs e);
}
