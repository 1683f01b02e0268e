/*
 * A serializable GUI event argument that carries a DocumentGetDocMergerEventArgs payload next to
 * the sender, receiver and channel id handed to the E2KGUIEventArgs base constructor.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Document;

namespace CALNETEC.Windows.Forms.Documents
{
    [Serializable()]
    public class E2KGUIEventDocumentgetDocMergerArgs : CALNETEC.Windows.Forms.GUIEvents.E2KGUIEventArgs
    {
        private DocumentGetDocMergerEventArgs _args;

        public E2KGUIEventDocumentgetDocMergerArgs(string ySender, string yReciever
            , System.Guid yChannelID, DocumentGetDocMergerEventArgs yArgs)
            : base(ySender, yReciever, yChannelID)
        {
            _args = yArgs;
        }

        /// <summary>
        /// This property shares its name with the one on the document-variable event class, but it
        /// returns the DocumentGetDocMergerEventArgs given to the constructor or assigned later.
        /// </summary>
        public DocumentGetDocMergerEventArgs DocumentVariableArgs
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
