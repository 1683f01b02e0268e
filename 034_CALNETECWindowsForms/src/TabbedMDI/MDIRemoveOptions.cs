/*
 * Internal options used on removal: whether to keep the form in the cache, and whether to restore
 * its form style.
 */
using System;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
    [Serializable]
    internal enum MDIRemoveOptions
    {
        RemoveFromCache = 0,
        DontRemoveFromCache = 1
    }

    [Serializable]
    internal enum MDIRemoveStyleOptions
    {
        DontRestoreFormStyle = 0,
        RestoreFormStyle = 1
    }
}
