using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	// Types of the CommandBar docking framework, named by the interfaces of this library. The
	// framework is not in the product, so these types carry no behaviour of their own.

	/// <summary>
	/// A toolbar that docks in a CommandDockBar.
	/// </summary>
	public class CommandBar : Control
	{
	}

	/// <summary>
	/// The area along an edge of a form in which command bars dock.
	/// </summary>
	public class CommandDockBar : Panel
	{
	}

	/// <summary>
	/// The component that keeps the command bars and dock bars of a form.
	/// </summary>
	public class CommandBarController : Component
	{
		/// <summary>
		/// The command bars of a controller.
		/// </summary>
		public class CommandBarsCollection : CollectionBase
		{
		}
	}
}
