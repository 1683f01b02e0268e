/*
 * Declares the handler signature for document-variable-manipulated events, which carry
 * DocumentVariableManipulatedEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Document
{
    [Serializable]
    public delegate void DocumentVariableManipulatedEventHandler(object ySender, DocumentVariableManipulatedEventArgs yArgs);    
}
