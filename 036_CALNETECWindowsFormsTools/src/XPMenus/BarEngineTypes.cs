using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	// The popup contracts, named by the drop-down interfaces of the bar engine.

	/// <summary>
	/// How a popup was closed.
	/// </summary>
	public enum PopupCloseType
	{
	}

	/// <summary>
	/// Where a popup opens relative to its parent.
	/// </summary>
	public enum PopupRelativeAlignment
	{
	}

	public interface IPopupChild
	{
	}

	public interface IPopupParent
	{
	}

	public interface IPopupItem
	{
	}
}

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	// Types of the bar drawing engine, named by the renderer interfaces of this library. The
	// engine is not in the product, so these types carry no behaviour of their own.

	public interface INeedKeyboardMessages
	{
	}

	public interface INeedMouseMoveMessages
	{
	}

	public interface IMouseHookHLProcClient
	{
	}

	public interface IKeyboardProcHookClient
	{
	}

	public interface IThemedControl
	{
	}

	/// <summary>
	/// Draws one bar item.
	/// </summary>
	public class BarItemRenderer
	{
	}

	/// <summary>
	/// The control that shows a bar.
	/// </summary>
	public class BarControlInternal : Control
	{
	}
}
