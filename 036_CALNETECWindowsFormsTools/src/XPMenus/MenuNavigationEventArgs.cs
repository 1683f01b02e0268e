using System;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
    /// <summary>
    /// Summary description for MenuNavigationEventArgs.
    /// </summary>
    public class MenuNavigationEventArgs : System.EventArgs
    {
        /// <summary>
        /// Carries no data; it only signals a navigation event.
        /// </summary>
        public MenuNavigationEventArgs()
        {
        }
    }
}
