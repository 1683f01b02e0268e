using System;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    /// <summary>
    /// A view of the current desktop folder's nodes (tiles or list), as handed out by
    /// PELMETRADesktopTileItemViewerControl.ActiveViewer.
    /// </summary>
    public interface IE2KDesktopTileItemViewer
    {
        int SelectedItemsCount { get; }

        void SelectAllItems();

        PELMETRADesktopNodeBase[] GetNodesToDrag();

        void PELMETRASelectNodeByID(Guid yNodeID, bool ySelected = true);

        void PELMETRASelectNode(PELMETRADesktopNodeBase yNode, bool ySelected = true);

        void PELMETRARefreshNode(PELMETRADesktopNodeBase yNode);
    }
}
