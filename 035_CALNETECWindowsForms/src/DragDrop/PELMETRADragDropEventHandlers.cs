/*
 * Event signatures of the drag-and-drop handling: accepting, highlighting and preserving data,
 * handling drops or pastes from inside or outside, and native clipboard data objects. Each pairs
 * the sender with its own event-args type.
 */
namespace CALNETEC.Windows.Forms.DragDrop
{
    public delegate void PELMETRADragDropAcceptDataEventHandler(object sender, PELMETRADragDropAcceptDataEventArgs e);

    public delegate void PELMETRADragDropExternalItemsAcceptedDropEventHandler(object sender, PELMETRADragDropExternalItemsAcceptedDropEventArgs e);

    public delegate void PELMETRADragDropHandleDropOrPasteEventHandler(object sender, PELMETRADragDropHandleDropOrPasteEventArgs e);

    public delegate void PELMETRADragDropHandleExternalDropOrPasteEventHandler(object sender, PELMETRADragDropHandleExternalDropOrPasteEventArgs e);

    public delegate void PELMETRADragDropHighLightDataEventHandler(object sender, PELMETRADragDropHighLightDataEventArgs e);

    public delegate void PELMETRADragDropPreserveDataEventHandler(object sender, PELMETRADragDropPreserveDataEventArgs e);

    public delegate void NativeClipboardDataObjectEventHandler(object sender, NativeClipboardDataObjectEventArgs e);
}
