using System;

namespace CALNETEC.Windows.Forms.DocumentTags.TextBoxes
{
    /// <summary>
    /// A text box that turns a dropped document tag into its contents: it names its tag context by
    /// ID and, where the ID finds none, asks its handlers for the context.
    /// </summary>
    public interface IE2KTextBoxDocumentTagAware
    {
        Guid TagContextID { get; }
        void PELMETRARaiseRequestForDocumentTagContext(PELMETRADocumentTagContextEventArgs yArgs);
    }
}
