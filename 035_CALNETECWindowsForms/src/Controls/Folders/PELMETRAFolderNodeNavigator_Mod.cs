/*
 * Provides folder navigation: back, forward, history and up buttons, plus a breadcrumb strip
 * showing the path from the root to the current folder. Selections go through an
 * IE2KFolderNodeManagerControl, which must be supplied with PELMETRASetFolderNodeManagerControl
 * before any selection or refresh. Visited URLs are kept in an MRU collection, and _historyIndex
 * is the position within it, where index 0 is treated as the most recent entry. A normal selection
 * records history and raises PELMETRASelectNodeChanged. Back, forward and the up button move
 * without adding history entries.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Windows.Forms.Panels;


namespace CALNETEC.Windows.Forms.Controls.Folders
{
	public partial class PELMETRAFolderNodeNavigator : PELMETRAUserControl
	{
		#region Events
		/// <summary>
		/// Handlers live in the control's Events list under a private key object. Raising fetches
		/// the delegate each time, so nothing happens when no handler is attached.
		/// </summary>
		[Category("PELMETRAFolderNodes")]
		public event PELMETRAFolderNodeEventHandler PELMETRASelectNodeChanged
		{
			add	{ Events.AddHandler(_eventKeyPELMETRASelectNodeChanged, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRASelectNodeChanged, value); }
		}
		protected bool IsHookedPELMETRASelectNodeChanged() { return Events[_eventKeyPELMETRASelectNodeChanged] != null; }
		private void RaisePELMETRASelectNodeChanged(object ySender, PELMETRAFolderNodeEventArgs yArgs) { if (Events[_eventKeyPELMETRASelectNodeChanged] is PELMETRAFolderNodeEventHandler h) h(ySender, yArgs); }
		#endregion

		#region Eigenschaften FolderNodeManager, ShowHistory
		IE2KFolderNodeManagerControl _mc;
		
		[Browsable(true), DefaultValue(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRAFolderNodes")]
		public bool ShowHistory
		{
			get { return _showHistory; }
			set
			{
				_showHistory = value;
				XShowHistory();
			}
		}
		/// <summary>
		/// Re-invokes itself on the UI thread when called from another thread. Only back, forward
		/// and history are hidden; the up button stays visible.
		/// </summary>
		private void XShowHistory()
		{
			if(InvokeRequired == true)
			{
				Invoke(new MethodInvoker(XShowHistory));
				return;
			}
			lblBack.Visible = _showHistory;
			lblForward.Visible = _showHistory;
			lblHistory.Visible = _showHistory;
		}
		/// <summary>
		/// Stores the manager that supplies RootNode and CurrentFolder and performs folder changes.
		/// Every selection, refresh and the up button rely on it.
		/// </summary>
		public void PELMETRASetFolderNodeManagerControl(IE2KFolderNodeManagerControl yMC)
		{
			_mc = yMC;
		}
		#endregion
		#region EventKeys f. KeyedCollection
		private object _eventKeyPELMETRASelectNodeChanged = new object();
		#endregion
		#region PELMETRASelectNode
		private E2KMRUNamesCollection _history;
		private PELMETRALabelStrip lsURL;
		private PELMETRAContextMenuStrip ctxHistory;
		private bool _showHistory = true;
		/// <summary>
		/// Offset into the MRU list: 0 is the newest entry, and back increases it. A new recorded
		/// selection resets it to 0.
		/// </summary>
		private int _historyIndex = 0;
		#endregion

		#region Konstruktor
		public PELMETRAFolderNodeNavigator()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

			// The history, context menu and breadcrumb strip are created only when
			// CALNETECRunMode.Active is set; the other members assume they exist.
			if(CALNETECRunMode.Active)
			{
				_history = new E2KMRUNamesCollection(40);

				ctxHistory = new PELMETRAContextMenuStrip(_components);
				ctxHistory.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(ctxHistory_PELMETRAMenuItemClicked);
				lsURL = new PELMETRALabelStrip("tsURL");
				lsURL.Dock = DockStyle.Fill;
				lsURL.LabelsLayout.BorderMargin = new Padding(0);
				panelURL.Controls.Add(lsURL);
			}
		}
		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region PELMETRASelectNode
		public void PELMETRARefreshFromParent()
		{
			if(InvokeRequired == true)
			{
				Invoke(new MethodInvoker(PELMETRARefreshFromParent));
				return;
			}
			ShowURLInToolstrip();
			XAbleControls();
		}
		/// <summary>
		/// If no folder under the root matches the URL, nothing is selected and no event is raised.
		/// </summary>
		public void PELMETRASelectURL(string yURL)
		{
			PELMETRAFolderNode node = PELMETRAFolderNode.PELMETRAFindFolderByURL(_mc.RootNode, yURL);
			if(node != null)
			{
				PELMETRASelectNode(node);
			}
		}
		public void PELMETRASelectNode(PELMETRAFolderNode yFolder)
		{
			SelectNode(yFolder, true);
		}
		private void SelectURLOhneHistory(string yURL)
		{
			PELMETRAFolderNode node = PELMETRAFolderNode.PELMETRAFindFolderByURL(_mc.RootNode, yURL);
			if(node != null)
			{
				SelectNode(node, false);
			}
		}
		/// <summary>
		/// With yInHistory, the URL is added to the MRU and the index returns to 0. The manager
		/// then switches to and refreshes the folder. The event carries the manager's CurrentFolder
		/// rather than yFolder. A null folder does nothing.
		/// </summary>
		private void SelectNode(PELMETRAFolderNode yFolder, bool yInHistory)
		{
			if(yFolder != null)
			{
				if(yInHistory)
				{
					_history.MRUList.AddItem(new E2KMRUNamesCollection.MRUInfo(yFolder.URL, ""), 30);
					_historyIndex = 0;
				}
				_mc.PELMETRASetCurrentFolder(yFolder, false, false);
				_mc.PELMETRARefreshCurrentFolder();
				RaisePELMETRASelectNodeChanged(this, new PELMETRAFolderNodeEventArgs(_mc.CurrentFolder));
			}
		}
		#endregion
		#region Helper
		/// <summary>
		/// Up needs a current folder with a parent. Back needs at least two entries and an older
		/// one beyond the index. Forward needs an index above 0.
		/// </summary>
		private void XAbleControls()
		{
			lblUp.Enabled = _mc.CurrentFolder != null && _mc.CurrentFolder.Parent != null;
			lblBack.Enabled = _history.MRUList.InnerList.Count > 1 && _historyIndex < _history.MRUList.InnerList.Count - 1;
			lblForward.Enabled = _historyIndex > 0;
			lblHistory.Enabled = _history.MRUList.InnerList.Count > 0;
		}
		private void ShowURLInToolstrip()
		{
			lsURL.PELMETRAClearAndDisposeControls();
			ShowURLInToolstrip(_mc.RootNode);
		}
		/// <summary>
		/// Adds a breadcrumb label for yFolder whose drop-down menu lists its whole subfolder tree,
		/// then recurses into the child on the path toward the current folder.
		/// </summary>
		private void ShowURLInToolstrip(PELMETRAFolderNode yFolder)
		{
			PELMETRALabelWithMenu lblm;
			lblm = lsURL.PELMETRAAddLabelWithMenu(yFolder.Caption, yFolder.Caption, yFolder.ImageKeyName,	"","", true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
			lblm.UseBorderHighLighting = true;
			lblm.UseDropDownHighlight = true;
			lblm.UseDropDownSlimImage = true;
			lblm.DropDownOnButtonClick = false;
			lblm.HideDropDownImageIfNoMenu = true;
			lblm.Tag = yFolder;
			lblm.Click += new EventHandler(lblm_ButtonClick);
			foreach(PELMETRAFolderNode n in (lblm.Tag as PELMETRAFolderNode).Folders)
			{
				FillMenu(n, lblm);
			}
			// The current folder is the last breadcrumb, so recursion ends there.
			if(_mc == null || yFolder.ID == _mc.CurrentFolderID)
			{
				return;
			}
			foreach(PELMETRAFolderNode n in yFolder.Folders)
			{
				// Only children whose terminated URL is a prefix of the current folder's are
				// followed, so just the path from root to current is shown.
				if(_mc.CurrentFolder.URLTerminated.StartsWith(n.URLTerminated))
				{
					ShowURLInToolstrip(n);
				}
			}
		}
		private void lblm_ButtonClick(object sender, EventArgs e)
		{
			PELMETRALabelWithMenu lblm = sender as PELMETRALabelWithMenu;
			PELMETRASelectNode(lblm.Tag as PELMETRAFolderNode);
		}
		private void lblm_PELMETRAContextMenuBeforePopup(object sender, EventArgs e)
		{
			PELMETRALabelWithMenu lblm = sender as PELMETRALabelWithMenu;			
			PELMETRAFolderNode folder = lblm.Tag as PELMETRAFolderNode;
			lblm.PELMETRAContextMenu.PELMETRAClearItemsAndDispose();
			foreach(PELMETRAFolderNode n in folder.Folders)
			{
				FillMenu(n, lblm);
			}
		}
		/// <summary>
		/// Adds the folder to the label's menu, then recurses through the menu-item overload below,
		/// giving one nested submenu per folder level.
		/// </summary>
		private void FillMenu(PELMETRAFolderNode n, PELMETRALabelWithMenu lblm)
		{
			PELMETRAMenuItem item = lblm.PELMETRAAddItem(n.Caption, n.Caption, Shortcut.None, n.ImageKeyName, PELMETRASeparator.No, "");
			item.Tag = n;
			item.Click += new EventHandler(m_Click);
			foreach(PELMETRAFolderNode nChild in n.Folders)
			{
				FillMenu(nChild, item);
			}
		}
		private void FillMenu(PELMETRAFolderNode n, PELMETRAMenuItem yItem)
		{
			PELMETRAMenuItem item = yItem.PELMETRAAddItem(n.Caption, n.Caption, Shortcut.None, n.ImageKeyName, PELMETRASeparator.No, "");
			item.Tag = n;
			item.Click += new EventHandler(m_Click);
			foreach(PELMETRAFolderNode nChild in n.Folders)
			{
				FillMenu(nChild, item);
			}
		}
		private void m_Click(object sender, EventArgs e)
		{
			PELMETRAMenuItem item = sender as PELMETRAMenuItem;
			PELMETRASelectNode(item.Tag as PELMETRAFolderNode);
		}
		private void lblBack_Click(object sender, EventArgs e)
		{
			// Example with three entries at index 0: back moves to index 1, then 2, and then stops
			// because 2 < 2 fails. The URL is selected without recording it again.
			if(_history.MRUList.InnerList.Count > 1 && _historyIndex < _history.MRUList.InnerList.Count - 1)
			{
				_historyIndex++;
				SelectURLOhneHistory(_history.MRUList.InnerList[_historyIndex].Name);
			}
		}
		private void lblForward_Click(object sender, EventArgs e)
		{
			if(_history.MRUList.InnerList.Count > 1 && _historyIndex > 0)
			{
				_historyIndex--;
				SelectURLOhneHistory(_history.MRUList.InnerList[_historyIndex].Name);
			}
		}
		/// <summary>
		/// The menu is rebuilt on every click from the current history. The entry equal to the
		/// current folder's URL is checked, and an empty history shows no menu.
		/// </summary>
		private void lblHistory_Click(object sender, EventArgs e)
		{
			ctxHistory.Items.Clear();
			foreach(string s in _history.GetNamesListe())
			{
				PELMETRAMenuItem item = ctxHistory.PELMETRAAddItem(s, s, System.Windows.Forms.Keys.None, "", PELMETRASeparator.No, "");
				if(s == _mc.CurrentFolder.URL)
				{
					ctxHistory.SetDefaultItem(item);
					item.Checked = true;
				}
			}
			if(ctxHistory.Items.Count > 0)
			{
				ctxHistory.Show(lblHistory, new Point(0, lblHistory.Bottom));
			}
		}
		/// <summary>
		/// Selecting from the menu goes through PELMETRASelectURL, so it records a new history
		/// entry and resets the index.
		/// </summary>
		private void ctxHistory_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
		{
			PELMETRASelectURL(e.ClickedItem.Name);
		}
		/// <summary>
		/// The manager changes the folder itself; no history entry or event comes from here.
		/// </summary>
		private void lblUp_Click(object sender, EventArgs e)
		{
			_mc.PELMETRASetParentFolder();
		}
		#endregion
	}
}
