/*
 * Shows the folder structure of a desktop node tree in a tree view and lets the user select,
 * create, edit, cut, paste, reorder and delete folders from a context menu. The view keeps no
 * model of its own. PELMETRARefreshFromParent rebuilds every tree node from the manager control's
 * RootNode and reselects its CurrentFolder, and user actions are passed to the manager control,
 * which changes the model and the current folder. Each tree node's Tag points at its desktop node,
 * which is how selections and menu commands find their folder. The manager control must be
 * assigned with PELMETRASetDesktopNodeManagerControl before any selection, refresh, menu or drag
 * action runs. The second class builds the context menu and exposes its items by name.
 */
using CALNETEC.Windows.Forms.Controls.Desktop;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.ClipBoard;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.TreeViews;
using System.Runtime.CompilerServices;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    public class PELMETRADesktopNodeTreeView : PELMETRATreeView
    {
        /// <summary>
        /// Key object under which this event's handlers are stored in the component's Events list.
        /// </summary>
        object _eventKeyPELMETRASelectNodeChanged = new object();

        [Category("PELMETRADesktopNodes")]
        public event PELMETRADesktopNodeEventHandler PELMETRASelectNodeChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRASelectNodeChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRASelectNodeChanged, value); }
        }
        /// <summary>
        /// True when at least one handler is attached.
        /// </summary>
        protected bool IsHookedPELMETRASelectNodeChanged() { return (Events[_eventKeyPELMETRASelectNodeChanged] != null); }
        private void RaisePELMETRASelectNodeChanged(object ySender, PELMETRADesktopNodeEventArgs yArgs)
        {
            // Reads the combined delegate from Events. With no handlers it is null and nothing is
            // raised.
            PELMETRADesktopNodeEventHandler a = (PELMETRADesktopNodeEventHandler)this.Events[_eventKeyPELMETRASelectNodeChanged];
            if (a != null)
            {
                a(ySender, yArgs);
            }
        }

        PELMETRADesktopNodeTreeviewContextMenu _contextMenuStrip = null;

        PELMETRADesktopNodeManagerControl _managerControl = null;
        /// <summary>
        /// OnAfterSelect checks this through Enabled, and the refresh wraps its reselection in
        /// PushPopSection.
        /// </summary>
        StatusStack _uiEvents = new StatusStack();

        PELMETRADesktopRootNode _root = new PELMETRADesktopRootNode();

        public PELMETRADesktopNodeTreeView()
        {
            // Indent, drag-drop, node-count behaviour and the context menu are set up only when
            // CALNETECRunMode.Active is true; otherwise _contextMenuStrip stays null.
            if (CALNETECRunMode.Active)
            {
                this.Indent = 12;
                this.AllowDrop = true;

                this.NodeCountBehaviour = PELMETRATreeViewNodeCountBehaviour.UserCount;

                _contextMenuStrip = new PELMETRADesktopNodeTreeviewContextMenu();
                _contextMenuStrip.PELMETRABeforePopup += _contextMenuStrip_PELMETRABeforePopup;
                _contextMenuStrip.PELMETRAMenuItemClicked += _contextMenuStrip_PELMETRAMenuItemClicked;


                this.ContextMenuStrip = _contextMenuStrip;

            }

        }

        [Browsable(false)]
        public PELMETRADesktopNodeTreeviewContextMenu PELMETRAContextMenu { get { return (_contextMenuStrip); } }

        public void PELMETRASetDesktopNodeManagerControl(PELMETRADesktopNodeManagerControl yMC)
        {
            _managerControl = yMC;
        }

        public void PELMETRASelectURL(string yURL)
        {
            // Resolves the URL against the manager's root. An unknown URL leaves the selection
            // unchanged.
            PELMETRADesktopFolderNode node = PELMETRADesktopFolderNode.FindFolderNodeByURL(_managerControl.RootNode, yURL);
            if (node != null)
            {
                PELMETRASelectNode(node);
            }
        }

        public void PELMETRASelectNode(PELMETRADesktopFolderNode yFolder)
        {
            // A null folder is ignored. Otherwise the manager's current folder is set first, and
            // then PELMETRASelectNodeChanged is raised with that folder.
            if (yFolder != null)
            {

                _managerControl.PELMETRASetCurrentFolder(yFolder);
                RaisePELMETRASelectNodeChanged(this, new PELMETRADesktopNodeEventArgs(yFolder));
            }
        }


        public void PELMETRARefreshFromParent()
        {
            // Calls from other threads are marshalled to the control's thread with a blocking
            // Invoke; this call returns once that run finishes.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(PELMETRARefreshFromParent));
                return;

            }

            try
            {
                // Begin/EndUpdate and Suspend/ResumeLayout bracket the rebuild, and the finally
                // block restores them even if building throws.
                BeginUpdate();
                this.SuspendLayout();

                // The whole tree is rebuilt from the manager's RootNode on every refresh. Earlier
                // tree nodes are discarded, and the new ones come back fully expanded.
                Nodes.Clear();
                PELMETRATreeNode node = PELMETRADesktopNodeBase.PELMETRACreateTreeNode(_managerControl.RootNode);
                PELMETRAAddNode(node);
                PELMETRAShowNodeStateRecursive();


                using (_uiEvents.PushPopSection())
                {
                    // Finds the tree node whose Tag is the current folder; if none matches, no
                    // node is selected.
                    TreeNode n = PELMETRATreeView.PELMETRAFindNodeByTagRecursive(this, _managerControl.CurrentFolder);

                    if (n != null)
                    {
                        SelectedNode = n;
                    }
                }
                // Refreshes the menu item states for the new selection.
                XAbleContextMenu();


            }
            finally
            {
                this.ResumeLayout();
                EndUpdate();
            }


        }


        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);

            // Skipped while a programmatic selection is in progress during
            // PELMETRARefreshFromParent.
            if (_uiEvents.Enabled)
            {
                // A tree node whose Tag is not a folder passes null to the manager.
                _managerControl.PELMETRASetCurrentFolder(e.Node.Tag as PELMETRADesktopFolderNode);
                XAbleContextMenu();
            }
        }

        void XAbleContextMenu()
        {
            // Runs the before-popup logic directly so item states follow the selection even when
            // the menu is not open.
            _contextMenuStrip.OnPELMETRABeforePopup(new CancelEventArgs());
        }

        void _contextMenuStrip_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
        {
            // Properties, cut and delete need a selection. Paste also needs clipboard data stored
            // under the node-array type name that cut uses.
            _contextMenuStrip.biProperties.Visible = (SelectedNode != null);
            _contextMenuStrip.biPaste.Enabled = (SelectedNode != null && PELMETRAClipBoard.ContainsData(typeof(PELMETRADesktopNodeBase[]).ToString()));
            _contextMenuStrip.biCut.Enabled = SelectedNode != null;
            // Top and up are enabled by the selected node's HasAncestor, and down and end by its
            // HasSuccessor.
            _contextMenuStrip.biMoveTop.Enabled = (PELMETRASelectedNode != null && PELMETRASelectedNode.HasAncestor);
            _contextMenuStrip.biMoveUp.Enabled = (PELMETRASelectedNode != null && PELMETRASelectedNode.HasAncestor);
            _contextMenuStrip.biMoveDown.Enabled = (PELMETRASelectedNode != null && PELMETRASelectedNode.HasSuccessor);
            _contextMenuStrip.biMoveEnd.Enabled = (PELMETRASelectedNode != null && PELMETRASelectedNode.HasSuccessor);
            _contextMenuStrip.biDelete.Enabled = SelectedNode != null;
        }

        void _contextMenuStrip_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            // When the selected tree node's Tag is not a folder, no command runs.
            PELMETRADesktopFolderNode yNode = ((SelectedNode as PELMETRATreeNode).Tag as PELMETRADesktopFolderNode);
            if (yNode != null)
            {
                switch (e.ClickedItem.Name)
                {
                    case PELMETRADesktopNodeTreeviewContextMenu.NAME_NEW_FOLDER:
                        _managerControl.PELMETRACreateNewFolder(yNode);
                        break;

                    case PELMETRADesktopNodeTreeviewContextMenu.NAME_OPEN:
                        _managerControl.PELMETRASetCurrentFolder(yNode);
                        break;

                    case PELMETRADesktopNodeTreeviewContextMenu.NAME_PROPERTIES:
                        {
                            // The view is refreshed only when the edit dialog returns OK.
                            if (_managerControl.PELMETRAEditFolder(yNode) == DialogResult.OK)
                            {

                                _managerControl.PELMETRARefreshCurrentFolder();
                            }
                        }
                        break;

                    case PELMETRADesktopNodeTreeviewContextMenu.NAME_CUT:
                        {
                            // A folder without a parent, such as the root, cannot be cut.
                            if (yNode.Parent != null)
                            {
                                List<PELMETRADesktopNodeBase> folders = new List<PELMETRADesktopNodeBase>();
                                folders.Add(yNode);
                                // The folder goes onto the clipboard as a one-element array keyed
                                // by the array type's name and is then detached from its parent;
                                // it reappears in the tree only when pasted.
                                PELMETRAClipBoard.SetData(typeof(PELMETRADesktopNodeBase[]).ToString(), folders.ToArray());
                                yNode.Parent.PELMETRARemoveNodes(folders.ToArray());

                                _managerControl.PELMETRARefreshCurrentFolder();
                            }
                        }
                        break;

                    case PELMETRADesktopNodeTreeviewContextMenu.NAME_PASTE:
                        {
                            if (PELMETRAClipBoard.ContainsData(typeof(PELMETRADesktopNodeBase[]).ToString()) == true)
                            {
                                // The pasted folders are moved into the selected folder, which
                                // then becomes current. The clipboard is cleared afterwards, so a
                                // cut can be pasted only once.
                                PELMETRADesktopNodeBase[] folders = PELMETRAClipBoard.GetData(typeof(PELMETRADesktopNodeBase[]).ToString()) as PELMETRADesktopNodeBase[];
                                if (folders.Length > 0)
                                {
                                    yNode.PELMETRAMoveNodesIntoFolder(folders);
                                    _managerControl.PELMETRASetCurrentFolder(yNode);
                                }
                                PELMETRAClipBoard.Clear();
                            }

                        }
                        break;


                    // Each move asks the manager to reorder the folder, refreshes the current
                    // folder and returns focus to the tree.
                    case PELMETRADesktopNodeTreeviewContextMenu.NAME_MOVE_TOP:
                        _managerControl.PELMETRAMoveFolderNodeTop(yNode);
                        _managerControl.PELMETRARefreshCurrentFolder();
                        this.Focus();
                        break;
                    case PELMETRADesktopNodeTreeviewContextMenu.NAME_MOVE_UP:
                        _managerControl.PELMETRAMoveFolderNodeUp(yNode);
                        _managerControl.PELMETRARefreshCurrentFolder();
                        this.Focus();
                        break;

                    case PELMETRADesktopNodeTreeviewContextMenu.NAME_MOVE_DOWN:
                        _managerControl.PELMETRAMoveFolderNodeDown(yNode);
                        _managerControl.PELMETRARefreshCurrentFolder();
                        this.Focus();
                        break;
                    case PELMETRADesktopNodeTreeviewContextMenu.NAME_MOVE_END:

                        _managerControl.PELMETRAMoveFolderNodeEnd(yNode);
                        _managerControl.PELMETRARefreshCurrentFolder();
                        this.Focus();
                        break;

                    case PELMETRADesktopNodeTreeviewContextMenu.NAME_DELETE:
                        // Delete runs only while the tree has focus and never for a folder without
                        // a parent. The user must answer Yes in a warning dialog before the folder
                        // is removed from its parent.
                        if (Focused == true && yNode.Parent != null)
                        {
                            if (PELMETRADialogQuestion.ShowAndLog(this, "Arbeitsplatz-Ordner löschen", string.Format("Wollen sie den ausgewählten Ordner: '{0}'\r\nwirklich vom Arbeitsplatz löschen?\r\n\r\nAchtung - diese Aktion kann nicht rückgängig gemacht werden!", yNode.Caption), false, PELMETRADialogIcon.Warning) == DialogResult.Yes)
                            {
                                List<PELMETRADesktopNodeBase> folders = new List<PELMETRADesktopNodeBase>();
                                folders.Add(yNode);
                                yNode.Parent.PELMETRARemoveNodes(folders.ToArray());
                                _managerControl.PELMETRARefreshCurrentFolder();
                                this.Focus();
                            }
                        }
                        break;


                }
            }
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);

            // Dragging is handed to the manager's drag-drop handler, with this tree as the source.
            _managerControl.PELMETRADragDropHandler.PELMETRAStartDragging(this);
        }



    }

    /// <summary>
    /// Context menu for the folder tree. The item names also serve as the keys matched in the
    /// tree's click handler.
    /// </summary>
    public class PELMETRADesktopNodeTreeviewContextMenu : PELMETRAContextMenuStrip
    {
        public const string NAME_NEW_FOLDER = "NEW_FOLDER";
        public const string NAME_OPEN = "OPEN";
        public const string NAME_PROPERTIES = "NAME_PROPERTIES";
        public const string NAME_CUT = "CUT";
        public const string NAME_PASTE = "PASTE";
        public const string NAME_MOVE_TOP = "MOVE_TOP";
        public const string NAME_MOVE_UP = "MOVE_UP";
        public const string NAME_MOVE_DOWN = "MOVE_DOWN";
        public const string NAME_MOVE_END = "MOVE_END";
        public const string NAME_DELETE = "DELETE";



        public PELMETRADesktopNodeTreeviewContextMenu()
        {

            // Items are added in display order with their text, shortcut, image and separator
            // flag; the Open item is then marked not possible.
            PELMETRAAddItem(NAME_NEW_FOLDER, "Neuer Ordner", Shortcut.CtrlN, PELMETRAImageNames.WINDOWS.FolderNew7, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_OPEN, "Öffnen", Shortcut.None, "", PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_PROPERTIES, "Eigenschaften", Shortcut.None, PELMETRAImageNames.COMMON.Properties, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_CUT, "Ausschneiden", Shortcut.CtrlX, PELMETRAImageNames.EDIT.Cut, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_PASTE, "Einfügen", Shortcut.CtrlV, PELMETRAImageNames.EDIT.Paste, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_MOVE_TOP, "Erste Zeile", Keys.LButton | Keys.Space | Keys.Control, PELMETRAImageNames.ARROWS.MoveUp2, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_MOVE_UP, "Nach oben", Keys.RButton | Keys.MButton | Keys.Space | Keys.Control, PELMETRAImageNames.ARROWS.MoveUp, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_MOVE_DOWN, "Nach unten", Keys.Back | Keys.Space | Keys.Control, PELMETRAImageNames.ARROWS.MoveDown, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_MOVE_END, "Letzte Zeile", Keys.RButton | Keys.Space | Keys.Control, PELMETRAImageNames.ARROWS.MoveDown2, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_DELETE, "Löschen", Shortcut.CtrlDel, PELMETRAImageNames.EDIT.Delete, PELMETRASeparator.Yes, "");

            this.biOpen.Possible = false;

        }

        /// <summary>
        /// These typed accessors look items up by the name constants, so a constant's value decides
        /// both the menu lookup and the matching click case.
        /// </summary>
        public PELMETRAMenuItem biNewFolder { get { return (this[NAME_NEW_FOLDER]); } }
        public PELMETRAMenuItem biOpen { get { return (this[NAME_OPEN]); } }
        public PELMETRAMenuItem biProperties { get { return (this[NAME_PROPERTIES]); } }
        public PELMETRAMenuItem biCut { get { return (this[NAME_CUT]); } }
        public PELMETRAMenuItem biPaste { get { return (this[NAME_PASTE]); } }
        public PELMETRAMenuItem biMoveTop { get { return (this[NAME_MOVE_TOP]); } }
        public PELMETRAMenuItem biMoveUp { get { return (this[NAME_MOVE_UP]); } }
        public PELMETRAMenuItem biMoveDown { get { return (this[NAME_MOVE_DOWN]); } }
        public PELMETRAMenuItem biMoveEnd { get { return (this[NAME_MOVE_END]); } }
        public PELMETRAMenuItem biDelete { get { return (this[NAME_DELETE]); } }

    }
}
