using System;

namespace CALNETEC.HTML
{
	/// <summary>
	/// Specifies the prototype for the BeforeRender-EventHandler.
	/// This event is being trriggered before any HTMLObject is being rendered.
	/// </summary>
	[Serializable()]
	public delegate void HTMLObjectBeforeRenderDelegate(object sender, HTMLObjectBeforeRenderEventArgs yArgs);
	
	/// <summary>
	/// Specifies the prototype for the AfterRender-EventHandler.
	/// This event is being triggered after the rendering process has finished.
	/// The render result is available at the yArgs parameter (RenderedHTML).
	/// </summary>
	[Serializable()]
	public delegate void HTMLObjectAfterRenderDelegate(object sender, HTMLObjectAfterRenderEventArgs yArgs);
	
	/// <summary>
	/// Event Arguments for event 'HTMLObjectEventHandler'
	/// </summary>
	[Serializable()]
	public delegate void HTMLObjectEventHandler(object sender, HTMLObjectEventArgs yArgs);

	/// <summary>
	/// Arguments of the events of a HTMLObject.
	/// </summary>
	[Serializable()]
	public class HTMLObjectEventArgs : EventArgs
	{
	}

	[Serializable()]
	public class HTMLObjectBeforeRenderEventArgs : HTMLObjectEventArgs
	{
	}

	[Serializable()]
	public class HTMLObjectAfterRenderEventArgs : HTMLObjectEventArgs
	{
	}
}
