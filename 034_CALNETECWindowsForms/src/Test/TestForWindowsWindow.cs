/*
 * Lists the windows returned by WindowsWindow.GetWindows, writes the visible ones to the debug
 * log, then brings a window with a given title and class name to the front.
 */
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Test
{
    class testForWindowsWindow
    {
        public static void Main()
        {
            var winList = CALNETEC.Windows.Forms.WindowsWindow.GetWindows();
            foreach (var item in winList)
            {
                if (item.Visible)
                {
                    DebugLog.WriteLine("WW: {0}", item);
                }
            }
            CALNETEC.Windows.Forms.WindowsWindow.BringToFront("Dokument1 - Microsoft Word", "OpusApp");
        }
    }
}
