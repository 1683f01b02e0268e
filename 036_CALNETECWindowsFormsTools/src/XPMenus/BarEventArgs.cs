using System;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	// Data of events of the bar engine, named by the event handler delegates of this library.
	// The bar engine that raises them is not in the product, so none of them carries data here.

	public class BarItemClickedEventArgs : EventArgs
	{
	}

	public class CanDragDropEventArgs : EventArgs
	{
	}

	public class ComboBoxBarItemInitListBoxEventArgs : EventArgs
	{
	}

	public class ContainmentChangedEventArgs : EventArgs
	{
	}

	public class DockBarPaintEventArgs : EventArgs
	{
	}

	public class SubMenuPaintEventArgs : EventArgs
	{
	}
}
