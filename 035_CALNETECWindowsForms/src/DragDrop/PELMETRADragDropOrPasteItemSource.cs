namespace CALNETEC.Windows.Forms.DragDrop
{
    /// <summary>
    /// Where an item dropped or pasted from outside comes from.
    /// </summary>
    public enum PELMETRADragDropOrPasteItemSource
    {
        Undefiniert,
        SimpleFile,
        OutlookItem
    }
}
