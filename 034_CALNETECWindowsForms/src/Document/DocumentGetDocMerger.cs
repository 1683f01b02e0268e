/*
 * Declares the delegate type that handlers use for events carrying DocumentGetDocMergerEventArgs.
 */
using System;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Document
{
    [Serializable]
    public delegate void DocumentGetDocMergerEventHandler(object ySender, DocumentGetDocMergerEventArgs yArgs);
}
