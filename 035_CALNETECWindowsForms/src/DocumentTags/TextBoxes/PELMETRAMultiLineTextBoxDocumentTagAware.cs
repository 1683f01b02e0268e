/*
 * A multi-line text box that carries a document tag context ID and lets its owner supply a tag
 * context through a request event. The event is kept in the component's Events list under a
 * per-instance key. The public raise method passes the caller's args to the handlers, and the
 * caller reads the answer back from them. On drag-and-drop text transformation the base handling
 * runs first. The args then go to PELMETRATransformDocumentTagToContents.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.DocumentTags.TextBoxes
{
    public class PELMETRAMultiLineTextBoxDocumentTagAware : PELMETRAMultiLineTextBox, IE2KTextBoxDocumentTagAware
    {
        /// <summary>
        /// A key object per instance, so handlers of different boxes are kept apart in Events.
        /// </summary>
        private object _eventKeyPELMETRARequestForDocumentTagContext = new object();
        private Guid _tagContextID = Guid.Empty;

        //----------------------------------------------------
        [Category("PELMETRAMultiLineTextBox")]
        public event PELMETRADocumentTagContextEventHandler PELMETRARequestForDocumentTagContext
        {
            add { Events.AddHandler(_eventKeyPELMETRARequestForDocumentTagContext, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRARequestForDocumentTagContext, value); }
        }

        //----------------------------------------------------
        protected bool IsHookedPELMETRARequestForDocumentTagContext()
        {
            return (Events[_eventKeyPELMETRARequestForDocumentTagContext] != null);
        }

        //----------------------------------------------------
        private void RaisePELMETRARequestForDocumentTagContext(object ySender, PELMETRADocumentTagContextEventArgs yArgs)
        {
            // With no handler nothing happens: TagContext stays null and Handled stays false.
            if (Events[_eventKeyPELMETRARequestForDocumentTagContext] is PELMETRADocumentTagContextEventHandler eh)
            {
                eh(ySender, yArgs);
            }
        }

        //--------------------------------
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid TagContextID
        {
            get { return _tagContextID; }
        }

        //--------------------------------
        public void SetDocumentTagContextID(Guid yTagContextID)
        {
            // Only stores the ID; no request is raised.
            _tagContextID = yTagContextID;
        }

        //--------------------------------
        public void PELMETRARaiseRequestForDocumentTagContext(PELMETRADocumentTagContextEventArgs yArgs)
        {
            // Sender is always this box; after the call the caller checks yArgs.Handled and
            // yArgs.TagContext.
            RaisePELMETRARequestForDocumentTagContext(this, yArgs);
        }

        //--------------------------------
        public PELMETRAMultiLineTextBoxDocumentTagAware()
        {
            UseTextDragDropHandling = true;
        }

        //--------------------------------
        protected override void OnPELMETRADragDropTransformText(PELMETRATextBoxTextTransformationEventArgs yArgs)
        {
            // Base handling first, so the tag transformation works on the args as the base left
            // them.
            base.OnPELMETRADragDropTransformText(yArgs);

            PELMETRADocumentTagContext.PELMETRATransformDocumentTagToContents(this, yArgs);
        }
    }
}
