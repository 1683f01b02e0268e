using CALNETEC.Windows.Forms;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.E2KGUIManagerExtensions
{
	public static class E2KGUIManagerExtensions
	{
		/// <summary>Liefert true falls Shift-Taste oder liefert false falls Alt-Taste gedrueckt ist ansonsten den gegebenen Wert
		/// </summary>
		/// <param name="yValue">Bisher gewuenschter boolischer Wert.</param>
		public static bool E2XModifyWithShiftOrAlt(this bool yValue)
		{
			// Shift wins when both Shift and Alt are pressed.
			if (E2KGUIManager.IsShiftPressed)
				return true;
			
			if (E2KGUIManager.IsAltPressed)
				return false;
			
			return yValue;
		}
	}
}
