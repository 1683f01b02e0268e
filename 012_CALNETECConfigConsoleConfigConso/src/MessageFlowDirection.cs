/*
 * Bit flags that can be combined, so FlowSubNodes combined with FlowParent gives 3.
 */
using System;

namespace CALNETEC.ConfigConsole.ConfigConsole
{
    [Flags]
    public enum MessageFlowDirection
    {
        NoFurtherFlow = 0,
        FlowSubNodes = 1,
        FlowParent = 2,
        FlowContentNodes = 4,
    }
}
