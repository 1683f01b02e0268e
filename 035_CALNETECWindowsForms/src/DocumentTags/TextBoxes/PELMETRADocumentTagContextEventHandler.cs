/*
 * Signature of a tag aware text box's request for its context.
 */
namespace CALNETEC.Windows.Forms.DocumentTags.TextBoxes
{
    public delegate void PELMETRADocumentTagContextEventHandler(object sender, PELMETRADocumentTagContextEventArgs e);
}
