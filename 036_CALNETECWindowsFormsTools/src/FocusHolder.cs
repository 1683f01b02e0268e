using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// This control is like a button that can be enabled, disabled, and tabbed to programmatically. It's used by
	/// <see cref="TFToggleButton"/> and DataEntryControl to tab over read-only controls. And, it can stay
	/// property grids from scrolling their value areas when a control gets focus.
	/// </summary>
	[ToolboxItem(false), DocumentationExclude]
	public class FocusHolder : System.Windows.Forms.Control
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="FocusHolder"/> class.
        /// </summary>
		public FocusHolder()
		{
			// Selectable lets it take focus through Focus or tabbing even though it draws nothing.
			SetStyle(ControlStyles.Selectable, true);
			TabIndex	= 0;
			// Hidden and 1x1 so it is never seen; code that moves focus here must make it visible
			// first, because hidden controls cannot take focus.
			Visible		= false;
			Size		= new Size(1, 1);
		}
	}
}
