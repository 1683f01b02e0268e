/*
 * Event signatures for the document tag controls; each pairs the sender with an event-args object
 * of its own type.
 */
namespace CALNETEC.Windows.Forms.DocumentTags
{
	public delegate void PELMETRADocumentTagDescriptorEventHandler(object sender, PELMETRADocumentTagDescriptorEventArgs e);

	public delegate void PELMETRADocumentTagGetDescriptorEventHandler(object sender, PELMETRADocumentTagGetDescriptorEventArgs e);

	public delegate void PELMETRADocumentTagSelectedEventHandler(object sender, PELMETRADocumentTagSelectedEventArgs e);

	/// <summary>
	/// The split button's popup hands this args type to OnPELMETRAGetAvailableDocumentTagList when
	/// it asks for the available tags.
	/// </summary>
	public delegate void PELMETRADocumentTagListEventHandler(object sender, PELMETRADocumentTagListEventArgs e);

	public delegate void PELMETRADocumentTagsEditTagEventHandler(object sender, PELMETRADocumentTagsEditTagEventArgs e);

	public delegate void PELMETRADocumentTagsGetMergerEventHandler(object sender, PELMETRADocumentTagsGetMergerEventArgs e);
}
