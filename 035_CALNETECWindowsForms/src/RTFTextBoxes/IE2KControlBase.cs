using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// The members of a Control that a caller holding only the interface needs: placement, state
	/// and z-order.
	/// </summary>
	public interface IE2KControlBase
	{
		bool ContainsFocus { get; }
		Control.ControlCollection Controls { get; }
		bool Enabled { get; set; }
		bool IsHandleCreated { get; }
		Point Location { get; set; }
		string Name { get; set; }
		Control Parent { get; set; }
		Size Size { get; set; }
		int TabIndex { get; set; }
		bool Visible { get; set; }
		void BringToFront();
		void SendToBack();
	}
}
