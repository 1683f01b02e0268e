using CALNETEC.Common;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListViews {
    public delegate void PELMETRAListViewClearListEventHandler( object sender, PELMETRAListViewClearListEventArgs e );

    public delegate void PELMETRAListViewClickEventHandler( object sender, PELMETRAListViewClickEventArgs e );

    /// <summary>
    /// Members take their default positional values starting at 0, so Standard is the default of an
    /// unset field.
    /// </summary>
    [Serializable]
    public enum PELMETRAListViewColumnCheckBoxType {
        Standard,
        Readonly,
        Light
    }// PELMETRAListViewColumnCheckBoxType

    [Serializable]
    public enum PELMETRAListViewColumnDataType {
        Undefined,
        Integer,
        Decimal,
        DateTime,
        Timespan,
        Text
    }// PELMETRAListViewColumnDataType

    public delegate void PELMETRAListViewColumnEventHandler( object sender, PELMETRAListViewColumnEventArgs e );

    [Serializable]
    public enum PELMETRAListViewColumnType {

        /// <summary>
        /// Members are numbered by position; inserting one in the middle shifts every later value.
        /// </summary>
        Standard,

        /// <summary>
        /// The first column of the check box version (not carried)
        /// </summary>
        StateImage,

        /// <summary>
        /// The second column of the check box version (not carried)
        /// </summary>
        CheckBox,

        /// <summary>
        /// Contains an image key path that is used to draw the item of the column
        /// if the item does not contain an image key path
        /// </summary>
        ImageKeyPath,

        /// <summary>
        /// Contains the name of a category (not yet carried)
        /// </summary>
        Category,

        /// <summary>
        /// Used for a reserved column carrying a flag image,
        /// ordered but can't be sorted,
        /// visible but never scrolled,
        /// on top right corner being displayed in top of order
        /// </summary>
        FlagImage,

        /// <summary>
        /// Used for a reserved column carrying a flag image that is visible while mouse is in column,
        /// ordered but can't be sorted,
        /// visible but never scrolled,
        /// on top right corner being displayed in top of order
        /// </summary>
        MouseOverImage,

        /// <summary>
        /// Used for a reserved column carrying a background color,
        /// ordered but can't be sorted,
        /// never visible, never scrolled,
        /// only used for direction
        /// </summary>
        Color,

        /// <summary>
        /// Used for a reserved column carrying font appearance,
        /// ordered but can't be sorted,
        /// never visible, never scrolled,
        /// only used for direction
        /// </summary>
        PreserveColor

    }// PELMETRAListViewColumnType

    [Serializable]
    public enum PELMETRAListViewDoubleClickExpandBehaviour {
        Never,

        CheckItem,

        /// <summary>
        /// Always is fixed at 3, so the value 2 is unassigned; stored or serialized values depend
        /// on these numbers, so existing members must keep them.
        /// </summary>
        Always = 3
    }// PELMETRAListViewDoubleClickExpandBehaviour

    [Serializable]
    public enum PELMETRAListViewDragDropHoverMode {

        None,

        Select,

        Hover,

    }// PELMETRAListViewDragDropHoverMode

    /// <summary>
    /// The Serializable attribute here sits on a delegate type, unlike the other handler signatures
    /// in this file.
    /// </summary>
    [Serializable]
    public delegate void PELMETRAListViewDragDropOperationEventHandler( object sender, PELMETRAListViewDragDropOperationEventArgs e );

    [Serializable]
    public enum PELMETRAListViewDragDropSupport {

        None,

        /// <summary>
        /// standard event drag start, veification, process
        /// </summary>
        Native,

        DragDropHandler,

    }// PELMETRAListViewDragDropSupport

    [Serializable]
    [Flags]
    public enum PELMETRAListViewEditorCallWriteData {
        /// <summary>
        /// Flags enum: a host may combine several triggers, e.g. EditControlLostFocus |
        /// EditControlValidated = 0x03; None (0) means no trigger is set.
        /// </summary>
        None = 0,   // No WriteData required
        EditControlLostFocus = 0x01,
        EditControlValidated = 0x02,
        EditControlLeave = 0x04,
        /// <summary>
        /// Each new trigger must take the next free single bit (0x10) so combinations stay
        /// distinct.
        /// </summary>
        HandleUpDownArrowsKeyDown = 0x08,
    }// PELMETRAListViewEditorCallWriteData

    public delegate void PELMETRAListViewEditorColumnEventHandler( object sender, PELMETRAListViewEditorColumnEventArgs e );

    [Serializable]
    public enum PELMETRAListViewEditorColumnType {
        TextBox,
        ComboBox,
        CheckBox,
        DateDropDown,
        IntegerTextBox,
        CurrencyTextBox,
        DecimalTextBox,
        PercentTextBox,
        MultiLineTextDropDown,
        MultiLineTextPopupControl,
        ListDropDown,

        // display only --> are not used to create editing controls
        Label,
        CheckedLabel,
        StateLabel,
        LabelWithMenu,

        // custom can be used directly as enum elements inheriting custom base edit control
        Custom = 100
    }// PELMETRAListViewEditorColumnType

    public delegate void PELMETRAListViewEditorEventHandler( object sender, PELMETRAListViewEditorEventArgs e );

    [Serializable]
    public enum PELMETRAListViewEditorFocusMode {

        Direct,

        DelayTimer,

        UserDefined,

    }// PELMETRAListViewEditorFocusMode

    public delegate void PELMETRAListViewEditorItemEventHandler( object sender, PELMETRAListViewEditorItemEventArgs e );

    [Serializable]
    public enum PELMETRAListViewImageColumnClickType {
        ImageOnly,
        FullColumn,
    }// PELMETRAListViewImageColumnClickType

    public delegate void PELMETRAListViewItemEditorEventHandler( object sender, PELMETRAListViewItemEditorEventArgs e );

    public delegate void PELMETRAListViewItemEventHandler( object sender, PELMETRAListViewItemEventArgs e );

    public delegate void PELMETRAListViewItemHandledEventHandler( object sender, PELMETRAListViewItemEventArgs e );

    [Serializable]
    public enum PELMETRAListViewItemOperationType {
        Undefined,
        SelectionChange,
        Open,
        Print,
        Delete,
        Refresh,
        OpenProperties,
        Change,
        /// <summary>
        /// New operation kinds are appended at the end so existing numeric values stay unchanged.
        /// </summary>
        SingleSelect,
    }// PELMETRAListViewItemOperationType

    public delegate void PELMETRAListViewItemPreviewEventHandler( object sender, PELMETRAListViewItemPreviewEventArgs e );

    public delegate void PELMETRAListViewItemsEventHandler( object sender, PELMETRAListViewItemsEventArgs e );

    public delegate void PELMETRAListViewKeyEventHandler( object sender, PELMETRAListViewKeyEventArgs e );

    public delegate void PELMETRAListViewRefreshListEventHandler( object sender, PELMETRAListViewRefreshListEventArgs e );

    public delegate void PELMETRAListViewSelectedItemsEventHandler( object sender, PELMETRAListViewSelectedItemsEventArgs e );

    [Serializable]
    public enum PELMETRAListViewSelectionMove {
        /// <summary>
        /// None (0) is the default, meaning no selection move.
        /// </summary>
        None,
        FirstIndex,
        PreviousIndex,
        NextIndex,
        LastIndex,
        SameIndex,
    }// PELMETRAListViewSelectionMove

    [Serializable]
    public enum PELMETRAListViewSelectionRange {
        /// <summary>
        /// None (0) is the default of an unset range.
        /// </summary>
        None,
        SelectedElements,
        CheckedElements,
        AllElements,
    }// PELMETRAListViewSelectionRange

    [Serializable]
    public enum PELMETRAListViewStyle {

        Undefined,

        ListView,

        TreeListView,

        CheckedListView,

    }// PELMETRAListViewStyle

    [Serializable]
    public enum PELMETRATreeListViewState {
        Undefined,
        Collapsed,
        Expanded,
    }// PELMETRATreeListViewState
}
