using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// The colours of the Office 2003 look, as the system's professional colour table gives them
	/// for the current theme.
	/// </summary>
	public static class Office2003Colors
	{
		public static Color DockBarColorLight
		{
			get { return ProfessionalColors.ToolStripPanelGradientBegin; }
		}

		public static Color GroupBarItemTextColor
		{
			get { return SystemColors.ControlText; }
		}

		public static Color MenuItemHotColorLight
		{
			get { return ProfessionalColors.ButtonSelectedGradientBegin; }
		}

		public static Color MenuItemPressedColorLight
		{
			get { return ProfessionalColors.ButtonPressedGradientBegin; }
		}
	}
}
