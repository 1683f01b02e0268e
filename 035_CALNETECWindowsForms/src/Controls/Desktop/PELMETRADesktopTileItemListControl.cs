/*
 * Lists the non-folder nodes of a desktop manager's current folder and answers the selection, drag
 * and paste queries of IE2KDesktopTileItemViewer. A manager control must be passed to
 * PELMETRASetDesktopNodeManagerControl first; until then a refresh only clears the list. Each row
 * wraps one node, and the node's ID is the key that the select and refresh methods use to find
 * rows. Selecting and refreshing go through InvokeOnlyIfRequired first and return early when it
 * reports that it has re-dispatched the call.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    public class PELMETRADesktopTileItemListControl : PELMETRAListControl, IE2KDesktopTileItemViewer
    {
        #region variablen

        private PELMETRADesktopNodeManagerControl _managerControl;

        #endregion

        #region properties
        /// <summary>
        /// Because of the as-cast, this is null whenever the control sits inside any other kind of
        /// parent.
        /// </summary>
        private PELMETRADesktopTileItemViewerControl ParentViewer
        {
            get
            {
                return this.Parent as PELMETRADesktopTileItemViewerControl;
            }
        }
        #endregion
        public PELMETRADesktopTileItemListControl()
            : base()
        {
            // Setup runs only while CALNETECRunMode.Active is true; otherwise the list style,
            // virtual mode, image cache and columns keep their base defaults. The columns are
            // taken from a sample item built with a null node.
            if (CALNETECRunMode.Active)
            {
                ListStyle = PELMETRAListViewStyle.ListView;
                VirtualMode = false;
                UseImageCache = true;
                PELMETRAApplyColumnHeadersFrom(new PELMETRADesktopTileListViewItem(null), true);
            }
        }

        public void PELMETRASetDesktopNodeManagerControl(PELMETRADesktopNodeManagerControl yMC)
        {
            _managerControl = yMC;
        }

        /// <summary>
        /// Macht dieses Control mit den Nodes des aktuellen Ordners des gesetzten Managers gleich; fügt die Items neu hinzu.
        /// Alte Items werden weggeworfen.
        /// </summary>
        public void PELMETRARefreshFromParentManagerControl()
        {
            // The list is cleared before the null check, so calling this without a manager leaves
            // an empty list rather than stale rows.
            PELMETRAClearList();

            if (_managerControl == null)
            {
                return;
            }
            
            // Rows are collected first and then added with a single PELMETRABulkAddItems call
            // instead of one add per node.
            List<PELMETRADesktopTileListViewItem> vItems = new List<PELMETRADesktopTileListViewItem>();

            foreach (PELMETRADesktopNodeBase node in _managerControl.CurrentFolder.Nodes)
            {
                // Folder nodes are skipped, so subfolders never show up here. A folder that holds
                // only subfolders, or nothing, produces an empty array.
                if (!node.IsFolder)
                {
                    vItems.Add(new PELMETRADesktopTileListViewItem(node));
                }
            }

            PELMETRABulkAddItems(vItems.ToArray());
        }

        public PELMETRADesktopNodeBase[] SelectedNodes
        {
            get
            {
                return this.PELMETRAGetSelectedItemTags<PELMETRADesktopNodeBase>();
            }
        }
        public int SelectedItemsCount
        { 
            get
            {
                return PELMETRASelectedItemsCount;
            }
        }

        public void SelectAllItems()
        {
            PELMETRASelectAllItems(false);
        }

        /// <summary>
        /// This has the same source as SelectedNodes: the nodes offered for dragging are exactly
        /// the currently selected ones.
        /// </summary>
        public PELMETRADesktopNodeBase[] GetNodesToDrag()
        {
            return this.PELMETRAGetSelectedItemTags<PELMETRADesktopNodeBase>();
        }

        /// <summary>
        /// Selektiert den Node mit der mitgegebenen ID
        /// </summary>
        /// <param name="yNodeID"></param>
        public void PELMETRASelectNodeByID(Guid yNodeID, bool ySelected = true)
        {
            // When InvokeOnlyIfRequired returns true, it has re-issued this same call with the
            // same arguments, and this invocation stops here.
            if (this.InvokeOnlyIfRequired(() => PELMETRASelectNodeByID(yNodeID, ySelected)))
            {
                return;
            }

            // When ySelected is false, the row is removed from the selection instead of being
            // added. IDs that match no row are passed on to the base methods unchanged.
            if (ySelected)
            {
                PELMETRASelectItemByID(yNodeID, false, false);
            }
            else
            {
                PELMETRAUnselectItemByID(yNodeID, false);
            }
        }

        public void PELMETRASelectNode(PELMETRADesktopNodeBase yNode, bool ySelected = true)
        {
            // The ID is read directly from yNode, so yNode must not be null.
            PELMETRASelectNodeByID(yNode.ID, ySelected);
        }

        public void PELMETRARefreshNode(PELMETRADesktopNodeBase yNode)
        {
            if (this.InvokeOnlyIfRequired(() => PELMETRARefreshNode(yNode)))
            {
                return;
            }
            // Nodes that have no row, such as folders or nodes from another folder, get a null
            // item here, and nothing is refreshed for them.
            PELMETRADesktopTileListViewItem item = PELMETRAGetItem<PELMETRADesktopTileListViewItem>(yNode.ID);
            if (item != null)
            {
                PELMETRARefreshItemByTag(item, yNode);
            }
        }



        public bool PELMETRACanClipboardPaste()
        {
            // Both wrappers call through base., so they reach the inherited implementation instead
            // of calling themselves.
            return base.PELMETRACanClipboardPaste();
        }

        public void PELMETRADoClipboardPaste()
        {
            base.PELMETRADoClipboardPaste();
        }
    }
}
