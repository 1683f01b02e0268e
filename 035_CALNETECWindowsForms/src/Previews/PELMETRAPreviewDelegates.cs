/*
 * Declares the position of a details pane, the list view style of previews and the row style
 * flags. It also declares handler delegates for preview item, list item, icon list item, operation
 * and grid link events.
 */
using CALNETEC.Common;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Previews {
    [Serializable]
    public enum PELMETRADetailsStyle {

        /// <summary>
        /// Off is 0, so an unset value of this type is Off.
        /// </summary>
        Off,

        Bottom,

        Right

    }// PELMETRADetailsStyle

    public delegate void PELMETRAPreviewGridLinkClickedEventHandler( object sender, PELMETRAPreviewGridLinkClickedEventArgs e );

    public delegate void PELMETRAPreviewIconListItemEventHandler( object sender, PELMETRAPreviewIconListItemEventArgs e );

    public delegate void PELMETRAPreviewItemEventHandler( object sender, PELMETRAPreviewItemEventArgs e );

    public delegate void PELMETRAPreviewListItemEventHandler( object sender, PELMETRAPreviewListItemEventArgs e );

    [Serializable]
    public enum PELMETRAPreviewListViewStyle {
        ListView,
        CheckedListView,
    }// PELMETRAPreviewListViewStyle

    public delegate void PELMETRAPreviewOperationItemEventHandler( object sender, PELMETRAPreviewOperationItemEventArgs e );

    /// <summary>
    /// These are bit flags combined with |; for example, AutoSize | SuppressEmpty | SplitToLines is
    /// 0x01 + 0x02 + 0x20 = 0x23. None is 0 and carries no option.
    /// </summary>
    [Serializable]
    [Flags]
    public enum PELMETRAPreviewRowStyle {
        None = 0,
        AutoSize = 0x01,
        SuppressEmpty = 0x02,
        Invoke = 0x04,

        CaptionSameFont = 0x08,
        CaptionSameColor = 0x10,
        SplitToLines = 0x20,
        TabsToBlanks = 0x40,
        NotifyEmpty = 0x080,

        NegativValuesInRed = 0x1000,
        SuppressGridLines = 0x2000,
        PreserveOneEmptyLine = 0x4000
    }// PELMETRAPreviewRowStyle
}
