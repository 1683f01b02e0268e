using System;

namespace CALNETEC.HTML
{
	/// <summary>
	/// Event Arguments for deligate of event 'BeforeRowRenderEvent'.
	/// This event occures before rendering of a row.
	/// </summary>
	[Serializable()]
	public delegate string HTMLBeforeRowRenderDelegate(object sender, HTMLBeforeRowRenderEventArgs e);
}
