using System;

namespace CALNETEC.Windows.Forms.Dialogs
{
    /// <summary>
    /// The buttons a PELMETRADialogBox shows: one bit per button, the sets are combinations.
    /// Each single button has the same value as the PELMETRADialogBoxResult it reports.
    /// </summary>
    [Flags]
    public enum PELMETRADialogBoxButtons
    {
        OK = 0x0001,
        Yes = 0x0002,
        YesAll = 0x0004,
        No = 0x0008,
        NoNone = 0x0010,
        Cancel = 0x0020,
        Close = 0x0040,
        Abort = 0x0080,
        Retry = 0x0100,
        Ignore = 0x0200,

        OKCancel = OK | Cancel,
        OKClose = OK | Close,
        YesNo = Yes | No,
        YesNoCancel = Yes | No | Cancel,
        AbortRetryIgnore = Abort | Retry | Ignore
    }

    /// <summary>
    /// The button a PELMETRADialogBox was closed with (None: closed without a button).
    /// </summary>
    public enum PELMETRADialogBoxResult
    {
        None = 0,
        OK = PELMETRADialogBoxButtons.OK,
        Yes = PELMETRADialogBoxButtons.Yes,
        YesAll = PELMETRADialogBoxButtons.YesAll,
        No = PELMETRADialogBoxButtons.No,
        NoNone = PELMETRADialogBoxButtons.NoNone,
        Cancel = PELMETRADialogBoxButtons.Cancel,
        Close = PELMETRADialogBoxButtons.Close,
        Abort = PELMETRADialogBoxButtons.Abort,
        Retry = PELMETRADialogBoxButtons.Retry,
        Ignore = PELMETRADialogBoxButtons.Ignore
    }

    /// <summary>
    /// Layout options of a PELMETRADialogBox, combinable.
    /// </summary>
    [Flags]
    public enum PELMETRADialogBoxOptions
    {
        None = 0,
        AdjustHeight = 0x0001,
        AdjustWidth = 0x0002,
        DefaultNo = 0x0004,
        PreferLargeImage = 0x0008
    }
}
