using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Form that shows a docked control as an MDI child (tabbed document); the control fills it
	/// and gives it its caption.
	/// </summary>
	public class DockingWrapperForm : Form
	{
		public DockingWrapperForm(Control yDockedControl)
		{
			Text = yDockedControl.Text;
			yDockedControl.Dock = DockStyle.Fill;
			Controls.Add(yDockedControl);
		}
	}
}
