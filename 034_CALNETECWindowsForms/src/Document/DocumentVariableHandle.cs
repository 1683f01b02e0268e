/*
 * Declares the delegate for events carrying DocumentVariableHandleEventArgs, invoked with the
 * sender and those arguments.
 */
using System;

namespace CALNETEC.Windows.Forms.Document
{
    [Serializable]
    public delegate void DocumentVariableHandleEventHandler(object sender, DocumentVariableHandleEventArgs yArgs);    
}
