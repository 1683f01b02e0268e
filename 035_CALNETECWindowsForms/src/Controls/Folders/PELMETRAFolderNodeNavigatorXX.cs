/*
 * Provides a navigation bar for a folder tree held by an IE2KFolderNodeManagerControl: back,
 * forward, history and up labels plus a breadcrumb toolstrip of split buttons. Selecting a folder
 * from the breadcrumb, its drop-down menus, the history menu or a URL goes through SelectNode.
 * SelectNode records the URL in the history list, tells the manager to switch to and refresh the
 * current folder, and raises PELMETRASelectNodeChanged. Back and forward step _historyIndex
 * through that list without adding entries. PELMETRARefreshFromParent rebuilds the breadcrumb and
 * button states after the manager's folder changes.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Menus;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Settings;

namespace CALNETEC.Windows.Forms.Controls.Folders {
	/// <summary>
	/// Navigation bar for a folder tree: back/forward/history/up buttons plus a breadcrumb strip.
	/// The manager must be set with PELMETRASetFolderNodeManagerControl before any navigation or
	/// refresh, since every path dereferences it.
	/// </summary>
	public class PELMETRAFolderNodeNavigatorXX : PELMETRAUserControl
	{
		#region Declarations

		IE2KFolderNodeManagerControl _mc;
		E2KMRUNamesCollection _history;
		private Windows.Forms.Labels.PELMETRALabel lblBack;
		private Windows.Forms.Labels.PELMETRALabel lblForward;
		private Windows.Forms.Labels.PELMETRALabel lblUp;
		private Windows.Forms.Panels.PELMETRAPanel panelHistory;
		private Windows.Forms.Labels.PELMETRALabel lblHistory;
		private Windows.Forms.Panels.PELMETRAPanel panelURL;
		PELMETRAToolStrip tsURL;
		PELMETRAContextMenuStrip ctxHistory;
		/// <summary>
		/// Position in the history list of the entry being shown: 0 is the entry added by the
		/// latest recorded selection, and going back raises it.
		/// </summary>
		int _historyIndex;
		#endregion

		#region Constructor
		public PELMETRAFolderNodeNavigatorXX()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Builds the history, its context menu and the breadcrumb toolstrip only at run time;
			// at design time these fields stay null.
			if (CALNETECRunMode.Active)
			{
				_history = new E2KMRUNamesCollection(40);

				ctxHistory = new PELMETRAContextMenuStrip(_components);
				ctxHistory.PELMETRAMenuItemClicked += ctxHistory_PELMETRAMenuItemClicked;

				tsURL = new PELMETRAToolStrip();
				tsURL.AutoSize = false;
				tsURL.GripStyle = ToolStripGripStyle.Hidden;
				tsURL.Dock = DockStyle.Fill;
				panelURL.Controls.Add(tsURL);
			}
		}
		#endregion

		#region Event PELMETRASelectNodeChanged
		/// <summary>
		/// Das Ereignis das ausgelöst wird, wenn ein neuer Knoten ausgewählt wird.
		/// </summary>
		[System.ComponentModel.Category("PELMETRAFolderNodes")]
		public event PELMETRAFolderNodeEventHandler PELMETRASelectNodeChanged
        {
            // Handlers are kept in the control's Events list under a per-instance key object.
            add { Events.AddHandler(_eventKeyPELMETRASelectNodeChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRASelectNodeChanged, value); }
        }
        private object _eventKeyPELMETRASelectNodeChanged = new object();
        protected bool IsHookedPELMETRASelectNodeChanged()
        {
            return (Events[_eventKeyPELMETRASelectNodeChanged] != null);
        }
        private void RaisePELMETRASelectNodeChanged(object ySender, PELMETRAFolderNodeEventArgs yArgs)
        {
            PELMETRAFolderNodeEventHandler handler = (PELMETRAFolderNodeEventHandler)Events[_eventKeyPELMETRASelectNodeChanged];
            if (handler != null) handler(ySender, yArgs);
        }
		#endregion

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(true)]
		[Category("PELMETRAFolderNodes")]
		public bool ShowHistory
		{
			get
			{
				return _showHistory;
			}
			set
			{
				_showHistory = value;
				XShowHistory();
			}
		}
		private bool _showHistory = true;

		/// <summary>
		/// Marshals to the UI thread when called from another thread, then shows or hides back,
		/// forward and history together; the up label stays visible.
		/// </summary>
		private void XShowHistory()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(XShowHistory));
				return;
			}

			lblBack.Visible = _showHistory;
			lblForward.Visible = _showHistory;
			lblHistory.Visible = _showHistory;
		}


		#region PELMETRASetFolderNodeManagerControl
		public void PELMETRASetFolderNodeManagerControl(IE2KFolderNodeManagerControl yMC)
		{
			_mc = yMC;
		}
		#endregion

		#region PELMETRARefreshFromParent
		/// <summary>
		/// Rebuilds the breadcrumb and the enabled state of the buttons on the UI thread;
		/// SelectNode itself does not call this.
		/// </summary>
		public void PELMETRARefreshFromParent() {

			if (InvokeRequired) {
				Invoke(new MethodInvoker(PELMETRARefreshFromParent));
				return;
			}
			
			this.ShowURLInToolstrip();
			this.XAbleControls();
		}
		#endregion

		/// <summary>
		/// Looks the URL up from the manager's root; an unknown URL is ignored silently. Selecting
		/// through here records the URL in the history.
		/// </summary>
		public void PELMETRASelectURL(string yURL) {

			PELMETRAFolderNode yFolder = PELMETRAFolderNode.PELMETRAFindFolderByURL(_mc.RootNode, yURL);
			if (yFolder != null) {
				this.PELMETRASelectNode(yFolder);
			}
		}

		/// <summary>
		/// Setzt einen Knoten.
		/// </summary>
		public void PELMETRASelectNode(PELMETRAFolderNode yFolder)
		{
			SelectNode(yFolder, true);
		}

		/// <summary>
		/// Used by back and forward so that revisiting an entry neither adds it to the history nor
		/// resets _historyIndex.
		/// </summary>
		private void SelectURLOhneHistory(string yURL)
		{
			PELMETRAFolderNode yFolder = PELMETRAFolderNode.PELMETRAFindFolderByURL(_mc.RootNode, yURL);
			if (yFolder != null)
			{
				SelectNode(yFolder, false);
			}
		}

		/// <summary>
		/// A null folder does nothing. With yInHistory the URL is added to the history list and
		/// _historyIndex reset to 0, so forward becomes unavailable. The event carries the
		/// manager's CurrentFolder after the switch, not yFolder itself.
		/// </summary>
		private void SelectNode(PELMETRAFolderNode yFolder, bool yInHistory)
		{
			if (yFolder != null)
			{
				if (yInHistory)
				{
					_history.MRUList.AddItem(new E2KMRUNamesCollection.MRUInfo(yFolder.URL, ""), 30);
					_historyIndex = 0;
				}

				_mc.PELMETRASetCurrentFolder(yFolder, false, false);

				_mc.PELMETRARefreshCurrentFolder();

				RaisePELMETRASelectNodeChanged(this, new PELMETRAFolderNodeEventArgs(_mc.CurrentFolder));
			}
		}
		#region XAbleControls
		/// <summary>
		/// With three history entries: at index 0 back is enabled and forward disabled; at index 2
		/// back is disabled and forward enabled. Up is enabled only when the current folder has a
		/// parent.
		/// </summary>
		private void XAbleControls() {
			this.lblUp.Enabled = _mc.CurrentFolder != null && _mc.CurrentFolder.Parent != null;

			this.lblBack.Enabled = _history.MRUList.InnerList.Count > 1 && _historyIndex < _history.MRUList.InnerList.Count - 1;
			this.lblForward.Enabled = _historyIndex > 0;
			this.lblHistory.Enabled = _history.MRUList.InnerList.Count > 0;
		}

		#endregion

		#region ShowURLInToolstrip
		/// <summary>
		/// Clears the strip and rebuilds the breadcrumb, starting at the manager's root.
		/// </summary>
		private void ShowURLInToolstrip() {
			this.tsURL.Items.Clear();
			ShowURLInToolstrip(_mc.RootNode);
		}

		/// <summary>
		/// Adds a split button for this folder, then recurses into each child whose URLTerminated
		/// is a prefix of the current folder's, stopping at the current folder. For current
		/// './Docs/A' this yields buttons for the root, Docs and A.
		/// </summary>
		private void ShowURLInToolstrip(PELMETRAFolderNode yFolder) {
			PELMETRAToolStripSplitDropDownButton b = this.tsURL.PELMETRAAddSplitDropDownButton(yFolder.Caption, yFolder.Caption, ToolStripItemDisplayStyle.ImageAndText, yFolder.ImageKeyName, "");
			b.Tag = yFolder;
			b.ButtonClick += tsdd_ButtonClick;
			b.DropDownOpening += tsdd_DropDownOpening;

			if (_mc != null && yFolder.ID != _mc.CurrentFolderID) {
				foreach (PELMETRAFolderNode n in yFolder.Folders) {
					if (_mc.CurrentFolder.URLTerminated.StartsWith(n.URLTerminated)) {
						ShowURLInToolstrip(n);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the drop-down on every opening from the folder's live children, so changes to
		/// the tree show up without refreshing the breadcrumb; each child brings its whole subtree
		/// as nested menu items.
		/// </summary>
		void tsdd_DropDownOpening(object sender, EventArgs e)
		{
			PELMETRAToolStripSplitDropDownButton tsdd = sender as PELMETRAToolStripSplitDropDownButton;
			PELMETRAFolderNode yFolder = tsdd.Tag as PELMETRAFolderNode;

			tsdd.DropDownItems.Clear();

			foreach (PELMETRAFolderNode n in yFolder.Folders) {
				this.FillMenu(n, tsdd);
			}
		}

		/// <summary>
		/// The top level of the drop-down is added to the split button; deeper levels go through
		/// the PELMETRAMenuItem overload below.
		/// </summary>
		private void FillMenu(PELMETRAFolderNode n, PELMETRAToolStripSplitDropDownButton tsdd) {
			PELMETRAMenuItem x = tsdd.PELMETRAAddItem(n.Caption, n.Caption, Shortcut.None, n.ImageKeyName);
			x.Tag = n;
			x.Click += new EventHandler(m_Click);

			foreach (PELMETRAFolderNode yFolder in n.Folders) {
				this.FillMenu(yFolder, x);
			}
		}

		private void FillMenu(PELMETRAFolderNode n, PELMETRAMenuItem yItem) {
			PELMETRAMenuItem x = yItem.PELMETRAAddItem(n.Caption, n.Caption, Shortcut.None, n.ImageKeyName, PELMETRASeparator.No, "");
			x.Tag = n;
			x.Click += new EventHandler(m_Click);

			foreach (PELMETRAFolderNode yFolder in n.Folders) {
				this.FillMenu(yFolder, x);
			}
		}

		/// <summary>
		/// Menu clicks and breadcrumb button clicks both select with history.
		/// </summary>
		private void m_Click(object sender, EventArgs e) {
			PELMETRAMenuItem m = sender as PELMETRAMenuItem;
			this.PELMETRASelectNode(m.Tag as PELMETRAFolderNode);
		}

		private void tsdd_ButtonClick(object sender, EventArgs e) {
			PELMETRAToolStripSplitDropDownButton tsdd = sender as PELMETRAToolStripSplitDropDownButton;
			this.PELMETRASelectNode(tsdd.Tag as PELMETRAFolderNode);
		}

		#endregion

		#region Navigation

		/// <summary>
		/// Goes back one step toward older entries by raising the index, guarded the same way
		/// XAbleControls enables the label.
		/// </summary>
		private void lblBack_Click(object sender, EventArgs e)
		{
			if (_history.MRUList.InnerList.Count > 1 && _historyIndex < _history.MRUList.InnerList.Count - 1)
			{
				_historyIndex++;
				SelectURLOhneHistory(_history.MRUList.InnerList[_historyIndex].Name);
			}
		}

		/// <summary>
		/// Goes forward toward the newest entry at index 0.
		/// </summary>
		private void lblForward_Click(object sender, EventArgs e)
		{
			if (_history.MRUList.InnerList.Count > 1 && _historyIndex > 0)
			{
				_historyIndex--;
				SelectURLOhneHistory(_history.MRUList.InnerList[_historyIndex].Name);
			}
		}

		/// <summary>
		/// Lists the history names afresh on each click, checking and making default the entry
		/// equal to the current folder's URL. The menu opens just below the label, and not at all
		/// when the history is empty.
		/// </summary>
		private void lblHistory_Click(object sender, EventArgs e)
		{
			ctxHistory.Items.Clear();

			foreach (string n in _history.GetNamesListe())
			{
				PELMETRAMenuItem m = ctxHistory.PELMETRAAddItem(n, n, Keys.None, "", PELMETRASeparator.No, "");

				if (n == _mc.CurrentFolder.URL)
				{
					ctxHistory.SetDefaultItem(m);
					m.Checked = true;
				}
			}

			if (ctxHistory.Items.Count > 0)
				ctxHistory.Show(lblHistory, new Point(0, lblHistory.Bottom));
		}

		/// <summary>
		/// The clicked item's Name is read as the URL, and selecting it records it in the history
		/// again.
		/// </summary>
		void ctxHistory_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
		{
			this.PELMETRASelectURL(e.ClickedItem.Name);
		}

		/// <summary>
		/// Moving up is left entirely to the manager; no history entry is added here.
		/// </summary>
		private void lblUp_Click(object sender, EventArgs e)
		{
			_mc.PELMETRASetParentFolder();
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region From Designer

		private IContainer components;

		// NOTE: The following procedure is required by the Windows.Forms Designer
		// It can be modified using the Windows.Forms Designer. 
		// Do not modify it using the code editor.
		private void InitializeComponent()
		{
			this.lblBack = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblForward = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblUp = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.panelHistory = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
			this.lblHistory = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.panelURL = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
			this.panelHistory.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblBack
			// 
			this.lblBack.BackColor = System.Drawing.Color.White;
			this.lblBack.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblBack.EnableMouseHighLighting = true;
			this.lblBack.ImageKeyName = "ARROWS.NavLeft";
			this.lblBack.Location = new System.Drawing.Point(0, 0);
			this.lblBack.Name = "lblBack";
			this.lblBack.Size = new System.Drawing.Size(22, 24);
			this.lblBack.TabIndex = 0;
			this.lblBack.Click += new System.EventHandler(this.lblBack_Click);
			// 
			// lblForward
			// 
			this.lblForward.BackColor = System.Drawing.Color.White;
			this.lblForward.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblForward.EnableMouseHighLighting = true;
			this.lblForward.ImageKeyName = "ARROWS.NavRight";
			this.lblForward.Location = new System.Drawing.Point(22, 0);
			this.lblForward.Name = "lblForward";
			this.lblForward.Size = new System.Drawing.Size(22, 24);
			this.lblForward.TabIndex = 1;
			this.lblForward.Click += new System.EventHandler(this.lblForward_Click);
			// 
			// lblUp
			// 
			this.lblUp.BackColor = System.Drawing.Color.White;
			this.lblUp.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblUp.EnableMouseHighLighting = true;
			this.lblUp.ImageKeyName = "ARROWS.NavUp";
			this.lblUp.Location = new System.Drawing.Point(66, 0);
			this.lblUp.Name = "lblUp";
			this.lblUp.Size = new System.Drawing.Size(22, 24);
			this.lblUp.TabIndex = 2;
			this.lblUp.Click += new System.EventHandler(this.lblUp_Click);
			// 
			// panelHistory
			// 
			this.panelHistory.AutoSize = true;
			this.panelHistory.Controls.Add(this.lblUp);
			this.panelHistory.Controls.Add(this.lblHistory);
			this.panelHistory.Controls.Add(this.lblForward);
			this.panelHistory.Controls.Add(this.lblBack);
			this.panelHistory.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelHistory.Location = new System.Drawing.Point(0, 0);
			this.panelHistory.Name = "panelHistory";
			this.panelHistory.Size = new System.Drawing.Size(88, 24);
			this.panelHistory.TabIndex = 3;
			// 
			// lblHistory
			// 
			this.lblHistory.BackColor = System.Drawing.Color.White;
			this.lblHistory.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblHistory.EnableMouseHighLighting = true;
			this.lblHistory.ImageKeyName = "DOCKING.DockBottom";
			this.lblHistory.Location = new System.Drawing.Point(44, 0);
			this.lblHistory.Name = "lblHistory";
			this.lblHistory.Size = new System.Drawing.Size(22, 24);
			this.lblHistory.TabIndex = 3;
			this.lblHistory.Click += new System.EventHandler(this.lblHistory_Click);
			// 
			// panelURL
			// 
			this.panelURL.BorderColor = System.Drawing.Color.Silver;
			this.panelURL.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.panelURL.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelURL.Location = new System.Drawing.Point(88, 0);
			this.panelURL.Name = "panelURL";
			this.panelURL.Padding = new System.Windows.Forms.Padding(1);
			this.panelURL.Size = new System.Drawing.Size(508, 24);
			this.panelURL.TabIndex = 4;
			// 
			// PELMETRAFolderNodeNavigator
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.panelURL);
			this.Controls.Add(this.panelHistory);
			this.MinimumSize = new System.Drawing.Size(0, 24);
			this.Name = "PELMETRAFolderNodeNavigator";
			this.Size = new System.Drawing.Size(596, 24);
			this.panelHistory.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
