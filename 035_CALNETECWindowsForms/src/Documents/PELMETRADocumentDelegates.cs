/*
 * Event signatures of the document editor for charset checks, GUI capabilities and document
 * information.
 */
namespace CALNETEC.Windows.Forms.Documents
{
	public delegate void PELMETRADocumentCheckCharsetEventHandler(object sender, PELMETRADocumentCheckCharsetEventArgs e);

	public delegate void PELMETRADocumentGUICapabilitiesEventHandler(object sender, PELMETRADocumentGUICapabilitiesEventArgs e);

	public delegate void PELMETRADocumentInformationEventHandler(object sender, PELMETRADocumentInformationEventArgs e);
}
