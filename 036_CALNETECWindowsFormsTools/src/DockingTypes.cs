using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// A controller of the docking layout. Controllers nest: the controllers among the child
	/// controls of a controller are its children.
	/// </summary>
	public abstract class DockControllerBase : Control
	{
		protected DockControllerBase()
		{
		}

		/// <summary>
		/// The number of child controllers.
		/// </summary>
		[Browsable(false)]
		public int ChildCount
		{
			get
			{
				int count = 0;
				foreach(Control control in Controls)
					if(control is DockControllerBase)
						count++;
				return count;
			}
		}

		/// <summary>
		/// The child controller at the index, counting child controllers only.
		/// </summary>
		public DockControllerBase GetChildAt(int index)
		{
			int i = 0;
			foreach(Control control in Controls)
			{
				DockControllerBase child = control as DockControllerBase;
				if(child == null)
					continue;
				if(i == index)
					return child;
				i++;
			}
			throw new ArgumentOutOfRangeException("index");
		}
	}

	/// <summary>
	/// The controller that hosts docked windows.
	/// </summary>
	public class DockHostController : DockControllerBase
	{
		public DockHostController()
		{
		}
	}

	/// <summary>
	/// Where a window is docked.
	/// </summary>
	public class DockInfo
	{
	}

	// Data of the events of the docking layout, named by the event handler delegates of this
	// library. The docking manager is not in the product, so no event of it carries data here.

	public class AutoHideAnimationEventArgs : EventArgs
	{
	}

	public class ControllerChangedEventArgs : EventArgs
	{
	}

	public class DockActivationChangedEventArgs : EventArgs
	{
	}

	public class DockAllowEventArgs : EventArgs
	{
	}

	public class DockContextMenuEventArgs : EventArgs
	{
	}

	public class DockStateChangeEventArgs : EventArgs
	{
	}

	public class DockStateUnavailableEventArgs : EventArgs
	{
	}

	public class DockVisibilityChangedEventArgs : EventArgs
	{
	}

	public class DragAllowEventArgs : EventArgs
	{
	}

	public class QueryAllowedPositionsEventArgs : EventArgs
	{
	}

	public class SplitterHostEventArgs : EventArgs
	{
	}
}
