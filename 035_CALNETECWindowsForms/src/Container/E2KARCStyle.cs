using System;

namespace CALNETEC.Windows.Forms.Container
{
    /// <summary>
    /// What the header of a <see cref="PELMETRAAutoRefreshContainerControl"/> shows besides the caption;
    /// the flags combine.
    /// </summary>
    [Flags]
    public enum E2KARCStyle
    {
        Plain = 0,
        ShowLastRefresh = 1,
        ShowInterval = 2
    }
}
