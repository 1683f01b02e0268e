/*
 * Declares two text-validation handler delegates that differ only in their argument type:
 * ValidateTextCancelEventArgs or ValidateTextEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Document
{
    [Serializable]
    public delegate void ValidateTextCancelEventHandler(object ySender, ValidateTextCancelEventArgs yArgs);
    [Serializable]
    public delegate void ValidateTextEventHandler(object ySender, ValidateTextEventArgs yArgs);
}
