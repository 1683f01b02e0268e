/*
 * Turns extended list-view styles on or off. Each method reads the current style bits, sets or
 * clears the requested ones, and writes the full set back through SendMessage.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Zusammenfassung für ListViewExtendedHelper.
	/// </summary>
	public class ListViewExtendedHelper {
		private const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;
		private const int LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1037;

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		internal static extern int SendMessage(IntPtr handle, int messg, int wparam, int lparam);

		public static void SetExStyles(ListView yLV, LVS_EX exStyle) {
			LVS_EX styles = (LVS_EX)SendMessage(yLV.Handle, LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
			styles = styles | exStyle;
			// A wParam of 0 means no mask, so lParam replaces every extended style; this is why
			// the current bits are read first.
			int result = SendMessage(yLV.Handle, LVM_SETEXTENDEDLISTVIEWSTYLE, 0,(int)styles);
		}

		public static void RemoveExStyles(ListView yLV, LVS_EX exStyle) {
			LVS_EX styles = (LVS_EX)SendMessage(yLV.Handle, LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
			styles = styles & ~exStyle;
			int result = SendMessage(yLV.Handle, LVM_SETEXTENDEDLISTVIEWSTYLE, 0, (int)styles);
		}
	}
}
