using System;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.DragDrop;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    /// <summary>
    /// The control that owns a desktop (root node, current folder, drag and drop) as seen by the
    /// navigator, the tree view and the tile views it hands itself to through
    /// PELMETRASetDesktopNodeManagerControl.
    /// </summary>
    public interface PELMETRADesktopNodeManagerControl
    {
        PELMETRADesktopRootNode RootNode { get; }

        PELMETRADesktopFolderNode CurrentFolder { get; }

        Guid CurrentFolderID { get; }

        PELMETRADragDropHandler PELMETRADragDropHandler { get; }

        /// <summary>
        /// Makes yFolder the current folder and refreshes all views.
        /// </summary>
        void PELMETRASetCurrentFolder(PELMETRADesktopFolderNode yFolder);

        /// <summary>
        /// Makes yFolder the current folder without sending it back to the navigation control,
        /// which has already shown it.
        /// </summary>
        void SetCurrentFolderOnlyForNavigationControl(PELMETRADesktopFolderNode yFolder);

        void PELMETRASetParentFolder();

        void PELMETRARefreshCurrentFolder();

        DialogResult PELMETRACreateNewFolder(PELMETRADesktopFolderNode yParentFolder);

        DialogResult PELMETRAEditFolder(PELMETRADesktopNodeBase yNode);

        void PELMETRAMoveFolderNodeTop(PELMETRADesktopFolderNode yNode);

        void PELMETRAMoveFolderNodeUp(PELMETRADesktopFolderNode yNode);

        void PELMETRAMoveFolderNodeDown(PELMETRADesktopFolderNode yNode);

        void PELMETRAMoveFolderNodeEnd(PELMETRADesktopFolderNode yNode);
    }
}
