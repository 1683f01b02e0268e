/*
 * Hosts a tiled layout panel and a list control over the same desktop nodes and shows one at a
 * time, according to ViewerStyle. Most IE2KDesktopTileItemViewer calls are forwarded to
 * ActiveViewer, the control for the current style. The selected-node array, removal and clipboard
 * operations always go to the tiled panel. PELMETRASetDesktopNodeManagerControl passes the manager
 * control to both children, which refresh from it. Switching the style swaps visibility and
 * z-order and raises PELMETRADesktopTileItemViewerStyleChanged.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    public partial class PELMETRADesktopTileItemViewerControl : PELMETRADataControl, IE2KDesktopTileItemViewer
    {
        /// <summary>
        /// Subscribers live in the inherited Events list under a private key object created once
        /// per instance.
        /// </summary>
        public event EventHandler PELMETRADesktopTileItemViewerStyleChanged
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRADesktopTileItemViewerStyleChanged, value);
            }

            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRADesktopTileItemViewerStyleChanged, value);
            }
        }

        protected bool IsHookedPELMETRADesktopTileItemViewerStyleChanged()
        {
            return (Events[_eventKeyPELMETRADesktopTileItemViewerStyleChanged] != null);
        }

        private void RaisePELMETRADesktopTileItemViewerStyleChanged(object ySender, EventArgs yArgs)
        {
            EventHandler handler = (EventHandler)Events[_eventKeyPELMETRADesktopTileItemViewerStyleChanged];
            if ((handler != null))
            {
                handler(ySender, yArgs);
            }
        }

        public void PELMETRASetDesktopNodeManagerControl(PELMETRADesktopNodeManagerControl yMC)
        {
            // Both children get the same manager control, so either one can take over when the
            // style is switched.
            _managerControl = yMC;

            ctlTilesLayout.PELMETRASetDesktopNodeManagerControl(yMC);
            ctlTilesList.PELMETRASetDesktopNodeManagerControl(yMC);
        }

        public void PELMETRARefreshFromParentManagerControl()
        {
            // Both children refresh, not only the visible one, so a later style switch shows
            // current content.
            ctlTilesLayout.PELMETRARefreshFromParentManagerControl();
            ctlTilesList.PELMETRARefreshFromParentManagerControl();
        }

        public PELMETRADesktopNodeBase[] SelectedNodes
        {
            // This reads the tiled panel even in list view, whereas SelectedItemsCount below asks
            // the active viewer.
            get { return ctlTilesLayout.SelectedNodes; }
        }

        public int SelectedItemsCount 
        { 
            get { return ActiveViewer.SelectedItemsCount; }
        }

        public void SelectAllItems()
        {
            ActiveViewer.SelectAllItems();
        }

        public PELMETRADesktopNodeBase[] GetNodesToDrag()
        {
            return ActiveViewer.GetNodesToDrag();
        }

        public void PELMETRASelectNodeByID(Guid yNodeID, bool ySelected = true)
        {
            ActiveViewer.PELMETRASelectNodeByID(yNodeID, ySelected);
        }

        public void PELMETRASelectNode(PELMETRADesktopNodeBase yNode, bool ySelected = true)
        {
            ActiveViewer.PELMETRASelectNode(yNode, ySelected);
        }

        public void PELMETRARefreshNode(PELMETRADesktopNodeBase yNode)
        {
            ActiveViewer.PELMETRARefreshNode(yNode);
        }

        public void PELMETRARemoveSelectedNodes()
        {
            // Always acts on the tiled panel, passing null, whatever the current style.
            ctlTilesLayout.PELMETRARemoveSelectedNodes(null);
        }

        public bool PELMETRACanClipboardPaste()
        {
            // Paste checks and paste itself go to the tiled panel regardless of the current style.
            return ctlTilesLayout.PELMETRACanClipboardPaste();
        }

        public void PELMETRADoClipboardPaste()
        {
            ctlTilesLayout.PELMETRADoClipboardPaste();
        }

        public IE2KDesktopTileItemViewer ActiveViewer
        {
            get
            {
                // Any style other than ListView selects the tiled panel.
                if (ViewerStyle == PELMETRADesktopTileItemViewerStyle.ListView)
                    return ctlTilesList;
                else
                    return ctlTilesLayout;
            }
        }

        public PELMETRADesktopTileItemLayoutPanel Panel
        {
            get { return ctlTilesLayout; }
        }

        public PELMETRADesktopTileItemListControl List
        {
            get { return ctlTilesList; }
        }


        public PELMETRADesktopTileItemViewerStyle ViewerStyle
        {
            get { return _viewerStyle; }
        }

        public void SetViewerStyle(PELMETRADesktopTileItemViewerStyle yStyle)
        {
            // Setting the same style again does nothing, so the event fires only on a real change.
            // The field is assigned before the switch reads it.
            bool changed = (_viewerStyle != yStyle);
            _viewerStyle = yStyle;
            if (changed)
            {
                switch (_viewerStyle)
                {
                    case PELMETRADesktopTileItemViewerStyle.TiledView:
                        // BringToFront matters because at run time both children are docked Fill
                        // and overlap in the same area.
                        ctlTilesLayout.Visible = true;
                        ctlTilesLayout.BringToFront();
                        ctlTilesList.Visible = false;
                        break;

                    case PELMETRADesktopTileItemViewerStyle.ListView:
                        ctlTilesList.Visible = true;
                        ctlTilesList.BringToFront();
                        ctlTilesLayout.Visible = false;
                        break;
                }

                // The event is raised after visibility has changed, so handlers already see the
                // new ActiveViewer.
                RaisePELMETRADesktopTileItemViewerStyleChanged(this, EventArgs.Empty);
            }
        }


        private object _eventKeyPELMETRADesktopTileItemViewerStyleChanged = new object();

        public PELMETRADesktopTileItemViewerControl()
            : base()
        {
            InitializeComponent();

            if (CALNETECRunMode.Active)
            {
                // In the designer the list is docked right and hidden; at run time both fill the
                // control, and the style's visibility settings decide which one shows.
                ctlTilesLayout.Dock = System.Windows.Forms.DockStyle.Fill;
                ctlTilesList.Dock = System.Windows.Forms.DockStyle.Fill;
            }
        }

        private void lsHeader_PELMETRALabelClicked(object sender, PELMETRALabelStripEventArgs e)
        {
            // Only a label named REFRESH acts: it reloads the list control, passing "CLICK". The
            // tiled panel is not refreshed here.
            if (e.Label.Name == "REFRESH")
            {
                ctlTilesList.PELMETRARefreshList("CLICK");
            }
        }
    }
}
