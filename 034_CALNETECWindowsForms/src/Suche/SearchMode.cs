/*
 * Bit flags for search options whose values are powers of two so they can combine; for example,
 * Reverse | CaseSensitive gives 0x000A.
 */
using System;

namespace CALNETEC.Windows.Forms.Suche
{
    [Serializable]
    [Flags()]
    public enum SearchMode
    {
        None = 0x0000,
        ResetSuche = 0x0001,
        Reverse = 0x0002,
        RegexSearch = 0x0004,
        CaseSensitive = 0x0008,
        Replace = 0x0010,
        ReplaceAll = 0x0020
    }
}
