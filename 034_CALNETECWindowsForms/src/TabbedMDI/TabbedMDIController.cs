/*
 * Defines the tabbed MDI panel alignment and the tab insertion side, plus handler delegates for
 * controller popup menu and tab group events.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
    [Serializable]
    public enum TabbedMDIPanelAlignment
    {
        /// <summary>
        /// As the first member, this has value zero, so an unset alignment is Undefined.
        /// </summary>
        Undefined,
        Horizontal,
        Vertical
    }

    [Serializable]
    public enum TabbedMDITabInsertAt
    { 
        None,
        Left,
        Right
    }

    public delegate void TabbedMDIControllerPopupMenuEventHandler(object sender, TabbedMDIControllerPopupMenuEventArgs e);
    public delegate void TabbedMDITabGroupEventHandler(object sender, TabbedMDITabGroupEventArgs e);
}
