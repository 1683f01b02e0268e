/*
 * Defines the flow layout item kinds and the handler delegates for single-item, cancelable
 * single-item, multi-item and multi-item drag events.
 */
using System;

namespace CALNETEC.Windows.Forms.FlowLayout
{
    [Serializable]
    public enum FlowLayoutItemTyp
    {
        /// <summary>
        /// Zero value, so an unassigned item type reads as Undefiniert.
        /// </summary>
        Undefiniert = 0,
        Label = 1,
        FlatButton = 2,
        FlatStatedButton = 3,
        LinkLabel = 4
    }

    public delegate void FlowLayoutItemCancelEventHandler(object sender, FlowLayoutItemCancelEventArgs e);
    public delegate void FlowLayoutItemEventHandler(object sender, FlowLayoutItemEventArgs e);
    public delegate void FlowLayoutItemsDragEventHandler(object sender, FlowLayoutItemsDragEventArgs e);
    public delegate void FlowLayoutItemsEventHandler(object sender, FlowLayoutItemsEventArgs e);
}
