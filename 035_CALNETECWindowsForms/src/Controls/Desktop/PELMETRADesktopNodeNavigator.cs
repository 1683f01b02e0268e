/*
 * Provides a navigation bar for a desktop folder tree held by a manager control. It has back,
 * forward, history and up buttons plus a breadcrumb strip from the root to the current folder.
 * PELMETRASetDesktopNodeManagerControl must be called before any selection or refresh, because
 * most methods dereference _mc directly. Every selection goes through SelectNode: it checks that
 * the folder lies under the root, optionally records its URL in a most-recently-used history,
 * makes the manager show the folder, and raises PELMETRASelectNodeChanged. Back and forward move
 * _historyIndex through that history without recording new entries. PELMETRARefreshFromParent
 * rebuilds the breadcrumbs and button states.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    public partial class PELMETRADesktopNodeNavigator : PELMETRAUserControl
    {
        #region Panel History
        [System.ComponentModel.Category("PELMETRADesktopNodes")]
        public event PELMETRADesktopNodeEventHandler PELMETRASelectNodeChanged
        {
            // Handlers are kept in the control's Events list under a per-instance key object
            // instead of in a delegate field.
            add { base.Events.AddHandler(_eventKeyPELMETRASelectNodeChanged, value); }
            remove { base.Events.RemoveHandler(_eventKeyPELMETRASelectNodeChanged, value); }
        }

        private object _eventKeyPELMETRASelectNodeChanged = new object();

        protected bool IsHookedPELMETRASelectNodeChanged()
        {
            return base.Events[_eventKeyPELMETRASelectNodeChanged] != null;
        }

        private void RaisePELMETRASelectNodeChanged(object ySender, PELMETRADesktopNodeEventArgs yArgs)
        {
            // The pattern match means nothing is raised when no handler is attached.
            if (base.Events[_eventKeyPELMETRASelectNodeChanged] is PELMETRADesktopNodeEventHandler yPELMETRASelectNodeChanged)
            {
                yPELMETRASelectNodeChanged(ySender, yArgs);
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Category("PELMETRADesktopNodes")]
        public bool ShowHistory
        {
            get { return _showHistory; }
            set 
            {
                _showHistory = value;
                // Only back, forward and history are toggled; the up button stays visible.
                XShowHistory();
            }
        }

        private bool _showHistory = true;

        private void XShowHistory()
        {
            if (this.InvokeRequired)
            {
                // Re-runs the method on the control's UI thread and then returns, so the labels
                // are touched only from that thread.
                this.Invoke(new MethodInvoker(XShowHistory));
                return;
            }
            this.lblBack.Visible = _showHistory;
            this.lblForward.Visible = _showHistory;
            this.lblHistory.Visible = _showHistory;
        }
        #endregion


        public void PELMETRASetDesktopNodeManagerControl(PELMETRADesktopNodeManagerControl yMC)
        {
            _mc = yMC;
        }
        private PELMETRADesktopNodeManagerControl _mc;
        private CALNETEC.Windows.Forms.Settings.E2KMRUNamesCollection _history;
        private PELMETRALabelStrip lsURL;
        private PELMETRAContextMenuStrip ctxHistory;
        /// <summary>
        /// Position in the history list, where 0 is the newest entry; back increments it and
        /// forward decrements it.
        /// </summary>
        private int _historyIndex;

        public PELMETRADesktopNodeNavigator()
        {
            InitializeComponent();
            // The history, the history menu and the URL strip are created only when this flag is
            // set. Otherwise they stay null, and the methods that use them cannot run.
            if (CALNETEC.Common.CALNETECRunMode.Active)
            {
                // The history is persisted under the settings key
                // "PELMETRADesktopNodeNavigator.History".
                _history = new CALNETEC.Windows.Forms.Settings.E2KMRUNamesCollection(40, E2KGUIManager.GUISettings.PELMETRASettingsInfosScopeType, typeof(PELMETRADesktopNodeNavigator).Name + ".History");

                this.ctxHistory = new PELMETRAContextMenuStrip(this._components);
                this.ctxHistory.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(ctxHistory_PELMETRAMenuItemClicked);
                this.lsURL = new PELMETRALabelStrip("tsURL");
                this.lsURL.Dock = DockStyle.Fill;
                this.lsURL.LabelsLayout.BorderMargin = Padding.Empty;
                this.panelURL.Controls.Add(this.lsURL);
            }
        }

       
        public void PELMETRARefreshFromParent()
        { 
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(PELMETRARefreshFromParent));
                return;
            }
            // The breadcrumbs are rebuilt before the button states are recomputed from the
            // manager's current folder.
            ShowURLInToolstrip();
            XAbleControls();
        }

        public bool PELMETRASelectURL(string yURL)
        {
            // Requires PELMETRASetDesktopNodeManagerControl to have been called first; _mc and its
            // root node are dereferenced without a check.
            PELMETRADesktopFolderNode f = PELMETRADesktopFolderNode.FindFolderNodeByURL(_mc.RootNode, yURL);
            if (f != null)
            {
                return PELMETRASelectNode(f);
            }
            return false;
        }

        public bool PELMETRASelectNode(PELMETRADesktopFolderNode yFolder)
        {
            // Public selection always records the folder in the history.
            return SelectNode(yFolder, true);
        }

        private bool SelectURLOhneHistory(string yURL)
        {
            // Used by back and forward, so moving through the history does not add entries or
            // reset _historyIndex.
            PELMETRADesktopFolderNode f = PELMETRADesktopFolderNode.FindFolderNodeByURL(_mc.RootNode, yURL);
            if (f != null)
            {
                return SelectNode(f, false);
            }
            return false;
        }

        private bool SelectNode(PELMETRADesktopFolderNode yFolder, bool yInHistory)
        {
            bool bSelected = false;
            // The folder is accepted only if it is the root or lies within the root's subtree by
            // ID; otherwise nothing changes and false is returned.
            if (yFolder != null && _mc.RootNode != null && (_mc.RootNode.ID == yFolder.ID || _mc.RootNode.ContainsFolderIDRecursive(yFolder.ID)))
            {
                if (yInHistory)
                {
                    _history.MRUList.AddItem(new CALNETEC.Windows.Forms.Settings.E2KMRUNamesCollection.MRUInfo(yFolder.URL, ""), 30);
                    // A new visit moves the index back to the newest entry, so forward is disabled
                    // afterwards.
                    _historyIndex = 0;
                }
                // The manager's current folder is set and refreshed before the event is raised, so
                // handlers see the new folder in the event args.
                _mc.SetCurrentFolderOnlyForNavigationControl(yFolder);
                _mc.PELMETRARefreshCurrentFolder();
                RaisePELMETRASelectNodeChanged(this, new PELMETRADesktopNodeEventArgs(_mc.CurrentFolder));
                bSelected = true;
            }
            return bSelected;
        }

        private void XAbleControls()
        { 
            // Enabled only when the current folder has a folder parent, so it is disabled at the
            // root.
            lblUp.Enabled = _mc.CurrentFolder != null && _mc.CurrentFolder.ParentFolder != null;

            // For example, with 3 entries, index 0 enables back and disables forward, index 1
            // enables both, and index 2 (the oldest) disables back.
            lblBack.Enabled = _history.MRUList.InnerList.Count > 1 && _historyIndex < _history.MRUList.InnerList.Count - 1;
            lblForward.Enabled = _historyIndex > 0;

            lblHistory.Enabled = _history.MRUList.InnerList.Count > 0;
        }

        private void ShowURLInToolstrip()
        { 
            // The strip is cleared and rebuilt from the root on each refresh, so it always starts
            // at the top of the tree.
            lsURL.PELMETRAClearAndDisposeControls();
            ShowURLInToolstrip(this._mc.RootNode);
        }

        private void ShowURLInToolstrip(PELMETRADesktopFolderNode yFolder)
        {
            // Adds one breadcrumb label per folder on the path, with the folder as its Tag.
            PELMETRALabelWithMenu lblm = this.lsURL.PELMETRAAddLabelWithMenu(
                yFolder.Caption,
                yFolder.Caption,
                yFolder.ImageKeyName,
                "",
                "",
                true,
                PELMETRALabelStripAlignment.Left,
                PELMETRALabelStripDisplayStyle.ImageAndText);
            lblm.UseBorderHighLighting = true;
            lblm.UseDropDownHighlight = true;
            lblm.UseDropDownSlimImage = true;
            lblm.DropDownOnButtonClick = false;
            lblm.HideDropDownImageIfNoMenu = true;
            lblm.Tag = yFolder;
            lblm.Click += new EventHandler(lblm_ButtonClick);

            // The drop-down lists the folder's whole subtree, not just its direct children,
            // because FillMenu recurses.
            foreach (PELMETRADesktopFolderNode f in ((PELMETRADesktopFolderNode)lblm.Tag).Folders)
            {
                this.FillMenu(f, lblm);
            }

            // The path stops at the current folder, or at the first label when no manager is set.
            if (_mc == null || yFolder.ID == _mc.CurrentFolderID)
            { 
                // done
            }
            else
            { 
                // end in one of child urls
                foreach (PELMETRADesktopFolderNode fc in yFolder.Folders)
                {
                    // Descends into each child whose terminated URL is a prefix of the current
                    // folder's. There is no break, so every matching child extends the path.
                    if (_mc.CurrentFolder.URLTerminated.StartsWith(fc.URLTerminated))
                    {
                        ShowURLInToolstrip(fc);
                    }
                }
            }
        }

        private void lblm_ButtonClick(object sender, EventArgs e)
        {
            PELMETRALabelWithMenu lbl = sender as PELMETRALabelWithMenu;
            PELMETRASelectNode(lbl.Tag as PELMETRADesktopFolderNode);
        }

        private void lblm_PELMETRAContextMenuBeforePopup(object sender, EventArgs e)
        {
            PELMETRALabelWithMenu lbl = sender as PELMETRALabelWithMenu;
            PELMETRADesktopFolderNode yFolder = lbl.Tag as PELMETRADesktopFolderNode;
            // Empties the menu and refills it from the folder's current subfolders, so it reflects
            // the tree at the moment it opens.
            lbl.PELMETRAContextMenu.PELMETRAClearItemsAndDispose();
            foreach (PELMETRADesktopFolderNode f in yFolder.Folders)
            {
                this.FillMenu(f, lbl);
            }
        }

        /// <summary>
        /// Two overloads build the same recursive menu: this one attaches the top level to a
        /// breadcrumb label, the other nests items under a menu item. Clicking any item selects its
        /// folder through m_Click.
        /// </summary>
        private void FillMenu(PELMETRADesktopFolderNode n, PELMETRALabelWithMenu lblm)
        {
            PELMETRAMenuItem m = lblm.PELMETRAAddItem(n.Caption, n.Caption, Shortcut.None, n.ImageKeyName, PELMETRASeparator.No, ""); 
            m.Tag = n;
            m.Click += new EventHandler(m_Click);
            foreach (PELMETRADesktopFolderNode sk in n.Folders)
            {
                FillMenu(sk, m);
            }
        }

        private void FillMenu(PELMETRADesktopFolderNode n, PELMETRAMenuItem yItem)
        {
            PELMETRAMenuItem m = yItem.PELMETRAAddItem(n.Caption, n.Caption, Shortcut.None, n.ImageKeyName, PELMETRASeparator.No, "");
            m.Tag = n;
            m.Click += new EventHandler(m_Click);
            foreach (PELMETRADesktopFolderNode sk in n.Folders)
            {
                FillMenu(sk, m);
            }
        }

       

        private void m_Click(object sender, EventArgs e)
        {
            PELMETRAMenuItem mi = sender as PELMETRAMenuItem; 
            PELMETRASelectNode(mi.Tag as PELMETRADesktopFolderNode);
        }

        private void lblBack_Click(object sender, EventArgs e)
        {
            if (_history.MRUList.InnerList.Count > 1
                && _historyIndex < _history.MRUList.InnerList.Count-1)
            { 
                // Back moves to an older entry; a new visit resets the index to the newest
                // entry at 0.
                _historyIndex++;
                // Selects without recording a history entry, so the list stays as it is and only
                // the index moves.
                this.SelectURLOhneHistory(_history.MRUList.InnerList[_historyIndex].Name);
            }
        }

        private void lblForward_Click(object sender, EventArgs e)
        {
            if (_history.MRUList.InnerList.Count > 1
                && _historyIndex > 0)
            {
                // Moves toward the newest entry at index 0.
                _historyIndex--;
                this.SelectURLOhneHistory(_history.MRUList.InnerList[_historyIndex].Name);
            }
        }

        private void lblHistory_Click(object sender, EventArgs e)
        {
            // The menu is rebuilt from the stored names each time it opens.
            this.ctxHistory.Items.Clear();

            foreach (string url in _history.GetNamesListe())
            {
                PELMETRAMenuItem m = this.ctxHistory.PELMETRAAddItem(url, url, Keys.None, "", PELMETRASeparator.No, "");
                // The entry that matches the current folder's URL is checked and shown as the
                // default item.
                if (url == this._mc.CurrentFolder.URL)
                {
                    this.ctxHistory.SetDefaultItem(m);
                    m.Checked = true;
                }
            }
            // Nothing is shown when the history is empty.
            if (ctxHistory.Items.Count > 0)
            {
                this.ctxHistory.Show(lblHistory, new Point(0, this.lblHistory.Bottom));            
            }
        }

        private void ctxHistory_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            // Uses the item's Name, which was set to the URL when the item was added; this goes
            // through PELMETRASelectURL and so adds a history entry.
            this.PELMETRASelectURL(e.ClickedItem.Name);
        }

        private void lblUp_Click(object sender, EventArgs e)
        {
            // Going up adds no history entry and does not rebuild the breadcrumbs here; only the
            // event is raised.
            this._mc.PELMETRASetParentFolder();
            RaisePELMETRASelectNodeChanged(this, new PELMETRADesktopNodeEventArgs(_mc.CurrentFolder));
        }
    }    
}
