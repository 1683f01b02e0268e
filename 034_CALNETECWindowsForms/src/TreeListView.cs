/*
 * Defines the tree list view's enums for item bound portions, action source and expand trigger. It
 * also declares handler delegates for before-label-edit, label edit, cancelable and general item
 * events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    [Serializable]
    public enum TreeListViewItemBoundsPortion  
    { 
        Entire    = 0,   // Gesamte Zeile
        Icon      = 1,
        Label     = 2,
        ItemOnly  = 3,
        PlusMinus = 4,
        /// <summary>
        /// Stands apart from the sequential values 0 to 4 of the other members.
        /// </summary>
        StateImage = 99
    }

    [Serializable]
    public enum TreeListViewAction
    {
        ByKeyboard,
        ByMouse,
        Collapse,
        Expand,
        Unknown
    }

    [Serializable]
    public enum TreeListViewExpandMethod
    {
        IconDbleClick,
        EntireItemDbleClick,
        ItemOnlyDbleClick,
        /// <summary>
        /// The last member; with no explicit values the members number 0 to 3, so None is 3, not
        /// zero.
        /// </summary>
        None
    }

    public delegate void TreeListViewBeforeLabelEditEventHandler(object sender, TreeListViewBeforeLabelEditEventArgs e);
    public delegate void TreeListViewCancelEventHandler(object sender, TreeListViewCancelEventArgs e);
    public delegate void TreeListViewEventHandler (object sender, TreeListViewEventArgs e);
    public delegate void TreeListViewLabelEditEventHandler(object sender, TreeListViewLabelEditEventArgs e);
}
