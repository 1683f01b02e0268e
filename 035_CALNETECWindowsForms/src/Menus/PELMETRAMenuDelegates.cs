using CALNETEC.Common;
using System;
using System.Windows.Forms;
using F = CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.Menus {
    public delegate void PELMETRAContextMenuBeforePopupEventHandler( object sender, PELMETRAContextMenuBeforePopupEventArgs e );

    public delegate void PELMETRAContextMenuHandleOperationEventHandler( object sender, PELMETRAContextMenuHandleOperationEventArgs e );

    public delegate void PELMETRAContextMenuItemClickedEventHandler( object sender, PELMETRAContextMenuItemClickedEventArgs e );

    public delegate void PELMETRAMenuItemClickedEventHandler( object sender, PELMETRAMenuItemClickedEventArgs e );

    public delegate void PELMETRAMenuItemEventHandler( object sender, PELMETRAMenuItemEventArgs e );

    public delegate void PELMETRAMenuItemHandledEventHandler( object sender, PELMETRAMenuItemHandledEventArgs e );

    /// <summary>
    /// Well-known URL names that menu items may carry; applications match on these exact strings.
    /// </summary>
    public static class PELMETRAMenuItemProvider {

        // standard name for a menu item URL that is handled
        // by applications with a new operation and a refresh of data
        public const string URL_GLOBAL_NEW = "URL_GLOBAL_NEW";

        // standard name for a menu item URL that is handled
        // by applications with a create operation
        public const string URL_GLOBAL_CREATE = "URL_GLOBAL_CREATE";

    }

    [Serializable]
    public enum PELMETRAMenuToolStripItemAvailability {

        None,

        CorrespondAvailableOnly,

        CorrespondEnableOnly,

        /// <summary>
        /// The member spellings, including odd casing, are part of the public API and stored
        /// values; renaming breaks callers.
        /// </summary>
        CorrespondAvailAbleAndEnabled,

        SetAvaliableToEnabled,

        SetEnabledToAvailable


    }// PELMETRAMenuToolStripItemAvailability

    [Serializable]
    public enum PELMETRASeparator {
        /// <summary>
        /// Yes is 0, so an unset PELMETRASeparator value means a separator is requested.
        /// </summary>
        Yes,
        No
    }// PELMETRASeparator

}
