/*
 * A serializable GUI event argument that carries a DocumentVariableHandleEventArgs payload
 * alongside the sender, receiver and channel id, which the E2KGUIEventArgs base constructor takes.
 * The payload reference is stored as passed and can be swapped later through DocumentVariableArgs.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Document;


namespace CALNETEC.Windows.Forms.Documents
{
    [Serializable()]
    public class E2KGUIEventDocumentVariableArgs : CALNETEC.Windows.Forms.GUIEvents.E2KGUIEventArgs
    {
        private DocumentVariableHandleEventArgs _args;

        public E2KGUIEventDocumentVariableArgs(string ySender, string yReciever, System.Guid yChannelID, DocumentVariableHandleEventArgs yArgs)
            : base(ySender, yReciever, yChannelID)
        {
            _args = yArgs;
        }

        public DocumentVariableHandleEventArgs DocumentVariableArgs
        {
            get
            {
                return _args;
            }
            set
            {
                _args = value;
            }
        }

    }

}
