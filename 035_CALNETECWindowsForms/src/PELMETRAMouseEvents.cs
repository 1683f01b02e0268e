using System;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// The mouse events a <see cref="PELMETRAMouseEventsProvider"/> redirects to its target; the flags combine.
    /// </summary>
    [Flags]
    public enum PELMETRAMouseEvents
    {
        None = 0,
        Click = 1,
        DoubleClick = 2,
        Move = 4,
        Enter = 8,
        Leave = 16
    }
}
