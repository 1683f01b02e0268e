/*
 * A single-line text box that carries a document tag context ID and can ask its owner for a tag
 * context through a request event. Handlers are stored in the component's Events list under a key
 * private to each instance. PELMETRARaiseRequestForDocumentTagContext sends the caller's args to
 * them, and the reply comes back through those args. When dropped text is transformed, the base
 * override runs first. The args are then handed to PELMETRATransformDocumentTagToContents.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.DocumentTags.TextBoxes
{
    public class PELMETRATextBoxDocumentTagAware : PELMETRATextBox, IE2KTextBoxDocumentTagAware
    {
        /// <summary>
        /// Each instance has its own key object, so one box's handlers are never invoked for
        /// another.
        /// </summary>
        private object _eventKeyPELMETRARequestForDocumentTagContext = new object();
        private Guid _tagContextID = Guid.Empty;

        //----------------------------------------------------
        [Category("PELMETRATextBox")]
        public event PELMETRADocumentTagContextEventHandler PELMETRARequestForDocumentTagContext
        {
            add { Events.AddHandler(_eventKeyPELMETRARequestForDocumentTagContext, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRARequestForDocumentTagContext, value); }
        }

        //----------------------------------------------------
        protected bool IsHookedPELMETRARequestForDocumentTagContext()
        {
            // True as soon as one handler is attached.
            return (Events[_eventKeyPELMETRARequestForDocumentTagContext] != null);
        }

        //----------------------------------------------------
        private void RaisePELMETRARequestForDocumentTagContext(object ySender, PELMETRADocumentTagContextEventArgs yArgs)
        {
            // Without a handler the args are left unchanged, so Handled stays false.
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
            // The ID is only stored; setting it does not raise a request.
            _tagContextID = yTagContextID;
        }

        //--------------------------------
        public void PELMETRARaiseRequestForDocumentTagContext(PELMETRADocumentTagContextEventArgs yArgs)
        {
            // Raised synchronously with this box as sender; the caller reads the result from yArgs
            // afterwards.
            RaisePELMETRARequestForDocumentTagContext(this, yArgs);
        }

        //--------------------------------
        public PELMETRATextBoxDocumentTagAware()
        {
            // This enables drag-and-drop handling so that OnPELMETRADragDropTransformText is called
            // on drops.
            UseTextDragDropHandling = true;
        }

        //--------------------------------
        protected override void OnPELMETRADragDropTransformText(PELMETRATextBoxTextTransformationEventArgs yArgs)
        {
            // The base transformation runs before the tag transformation, which then sees the args
            // as changed by the base.
            base.OnPELMETRADragDropTransformText(yArgs);

            PELMETRADocumentTagContext.PELMETRATransformDocumentTagToContents(this, yArgs);
        }
    }
}
