/*
 * Bit flags for node dirtiness, where Full equals NodeInfo combined with SubNodes (0b11).
 */
using System;

namespace CALNETEC.ConfigConsole.ConfigConsole
{
    [Flags]
    public enum ConsoleNodeDirtyTypes : uint
    {
        Clean     = 0b_0,
        NodeInfo  = 0b_1,
        SubNodes  = 0b_10,
        Full      = 0b_11,
    }
}
