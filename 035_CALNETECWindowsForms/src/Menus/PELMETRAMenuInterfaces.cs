using CALNETEC.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Menus {

    /// <summary>
    /// Provides a context menu for a URL key.
    /// </summary>
    public interface IE2KContextMenuProvider {

        PELMETRAContextMenuStrip GetPELMETRAContextMenu( string yURL );

    }// IE2KContextMenuProvider

    /// <summary>
    /// interface that CustomTextBox control depends on
    /// </summary>
    public interface IE2KEditTextContextMenu {

        bool IsDisposingOrDisposed { get; }

        void PELMETRASetContextMenuStripAndTrapEvents
        (
            Control c,
            bool yAssignContextMenu
        );

        /// <summary>
        /// Records the focused control for the menu.
        /// </summary>
        void PELMETRASetFocusedControlAndXAble( Control c );

        void PELMETRACloseSucheForm();

    }// IE2KEditTextContextMenu

    /// <summary>
    /// interface implemented by custom text boxes
    /// which are managed by the custom text box menu owner
    /// <br />
    /// interface that CustomTextBox uses to get values of its owner CustomTextBoxMenuOwner
    /// </summary>
    public interface IE2KEditTextContextMenuOwner {

        PELMETRAContextMenuEditText PELMETRAEditTextContextMenu { get; }

        ToolTip PELMETRAToolTip { get; }

    }// IE2KEditTextContextMenuOwner

    /// <summary>
    /// Menu event chain: the BeforePopup of a ContextMenuStrip calls OnPELMETRABeforePopup, which
    /// triggers OnE2KXAbleMenuItems; PELMETRAEventsOwner lets events pass up to the parent handler
    /// in the tree.
    /// </summary>
    public interface IE2KMenuEventsHandler {

        #region trapped menu events

        #region triggers
        /// <summary>
        /// triggered by OnPELMETRABeforePopup
        /// </summary>
        /// <param name="e"></param>
        void OnE2KXAbleMenuItems( PELMETRAMenuItemEventArgs e );

        /// <summary>
        /// triggered by BeforePopup of ContextMenuStrip
        /// </summary>
        /// <param name="e"></param>
        void OnPELMETRABeforePopup( CancelEventArgs e );

        /// <summary>
        /// triggered by OnMenuItemClicked
        /// </summary>
        /// <param name="e"></param>
        void OnPELMETRAMenuItemClicked( PELMETRAMenuItemClickedEventArgs e );

        /// <summary>
        /// returns parent owner for propathing events on tree level
        /// </summary>
        /// <returns></returns>
        IE2KMenuEventsHandler PELMETRAEventsOwner { get; }

        #endregion triggers

        #endregion trapped menu events

    }// IE2KMenuEventsHandler

    /// <summary>
    /// Contract for a menu item node that holds named child items, with lookup by name at one level
    /// or recursively.
    /// </summary>
    public interface IE2KMenuItem {

        Guid ID { get; }

        #region indexer to name

        /// <summary>
        /// Indexer lookup by item name.
        /// </summary>
        PELMETRAMenuItem this[ string yName ] { get; }

        #endregion indexer to name

        #region get items

        /// <summary>
        /// get single level child element by name
        /// </summary>
        /// <param name="yName"></param>
        /// <returns></returns>
        PELMETRAMenuItem PELMETRAGetItem( string yName );

        /// <summary>
        /// get subset as array
        /// </summary>
        /// <returns></returns>
        PELMETRAMenuItem[] PELMETRAGetItemsArray();

        /// <summary>
        /// get subset of ToolStripItems as array
        /// </summary>
        /// <returns></returns>
        ToolStripItem[] GetItemsArray();

        /// <summary>
        /// get single level child element by name
        /// </summary>
        /// <param name="yName"></param>
        /// <returns></returns>
        PELMETRAMenuItem PELMETRAGetItemRecursive( string yName );

        #endregion

        #region add/insert items

        /// <summary>
        /// helper method that checks the visiblity state of object member Separator 
        /// of all menu items and forces visible/invisible state if needed
        /// <br />
        /// called by expand or collapse to reset the state after dynamic changed menu 
        /// content e. g. shortcuts that is already equal to separator setting were pressed
        /// </summary>
        void PELMETRACheckSeparatorVisiblity();

        /// <summary>
        /// inseparator
        /// </summary>
        /// <param name="yItem"></param>
        /// <returns></returns>
        PELMETRAMenuItem PELMETRAAddItem( PELMETRAMenuItem yItem );

        /// <summary>
        /// inseparator
        /// </summary>
        /// <param name="yIndex"></param>
        /// <param name="yItem"></param>
        /// <returns></returns>
        PELMETRAMenuItem PELMETRAInsertItem( int yIndex, PELMETRAMenuItem yItem );

        /// <summary>
        /// inseparator
        /// </summary>
        /// <param name="yName"></param>
        /// <param name="yText"></param>
        /// <param name="yShortcut"></param>
        /// <param name="yImageKeyPath"></param>
        /// <param name="ySeparator"></param>
        /// <param name="yToolTipText"></param>
        /// <returns></returns>
        PELMETRAMenuItem PELMETRAAddItem
        (
            string yName ,
            string yText ,
            Shortcut yShortcut ,
            string yImageKeyPath ,
            PELMETRASeparator ySeparator ,
            string yToolTipText
        );

        /// <summary>
        /// add/insert an item to parent..also of subtree level
        /// </summary>
        /// <param name="yParentName"></param>
        /// <param name="yName"></param>
        /// <param name="yText"></param>
        /// <param name="yShortcut"></param>
        /// <param name="yImageKeyPath"></param>
        /// <param name="ySeparator"></param>
        /// <param name="yToolTipText"></param>
        /// <returns></returns>
        PELMETRAMenuItem PELMETRAAddItemTo
        (
            string yParentName ,
            string yName ,
            string yText ,
            Shortcut yShortcut ,
            string yImageKeyPath ,
            PELMETRASeparator ySeparator ,
            string yToolTipText
        );

        /// <summary>
        /// add set of items to parent..also of subtree level
        /// uses node-specific PELMETRAAddItemTo methods
        /// </summary>
        /// <param name="yParentName"></param>
        /// <param name="yItems"></param>
        /// <returns></returns>
        PELMETRAMenuItem PELMETRAAddItemsTo
        (
            string yParentName ,
            IEnumerable<PELMETRAMenuItem> yItems ,
            bool yClone
        );

        #endregion

    }// IE2KMenuItem

    /// <summary>
    /// Looks menu items up by name, whereas IE2KMenuItemProvider looks them up by URL; both share
    /// the method name GetPELMETRAMenuItem.
    /// </summary>
    public interface IE2KMenuItemByNameProvider {

        PELMETRAMenuItem GetPELMETRAMenuItem( string yName );

    }// IE2KMenuItemByNameProvider

    public interface IE2KMenuItemProvider {

        PELMETRAMenuItem GetPELMETRAMenuItem( string yURL );

    }// IE2KMenuItemProvider

}
