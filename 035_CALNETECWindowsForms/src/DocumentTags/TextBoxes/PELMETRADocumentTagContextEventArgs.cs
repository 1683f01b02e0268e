/*
 * Event data for asking a handler to supply a document tag context, optionally identified by an
 * ID. Assigning TagContext also marks the request as handled.
 */
using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.DocumentTags.TextBoxes
{
    [Serializable]
    public class PELMETRADocumentTagContextEventArgs : HandledEventArgs
    {
        private PELMETRADocumentTagContext _tagContext = null;
        /// <summary>
        /// Stays Guid.Empty when the parameterless constructor is used.
        /// </summary>
        private Guid _tagContextID = Guid.Empty;

        //--------------------------------
        public PELMETRADocumentTagContextEventArgs()
        {
        }

        //--------------------------------
        public PELMETRADocumentTagContextEventArgs(Guid yTagContextID)
        {
            _tagContextID = yTagContextID;
        }

        //--------------------------------
        public PELMETRADocumentTagContext TagContext
        {
            get { return _tagContext; }
            set 
            {
                _tagContext = value;
                // This is set even when null is assigned, so assigning null still counts as
                // handled.
                Handled = true;  // wird als Anzeichen dafür genommen, dass der anfordernde Aufruf erfolgreich bearbeitet wurde.
            }
        }

        //--------------------------------
        public Guid TagContextID
        {
            get { return _tagContextID; }
        }
    }
}
