/*
 * Shows the exceptions that ExceptionCollector reports as not acknowledged, in a list sorted by
 * time, with the selected entry's time and message in an info panel and its full text in a
 * read-only detail box. OnLoad attaches to the collector's ListDirty event and starts a refresh.
 * Each refresh runs on a thread-pool thread, clears the list and adds every fetched entry, and
 * each UI change is marshalled back to the UI thread through Invoke. The context menu acknowledges
 * the selected entries or all of them and then refreshes again, and the link copies the info text
 * and details to the clipboard. Dispose detaches the handler that OnLoad attached.
 */
#region Using Directives
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Panels;
#endregion

namespace CALNETEC.Windows.Forms.Exceptions {
	/// <summary>
	/// Summary description for FormExceptionViewer.
	/// </summary>
	public class PELMETRAFormExceptionViewer: PELMETRAFormWithManagedState {
		#region Designer-Felder

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RichTextBox txtDetails;
		private ListViewEx lvExceptions;
		private System.Windows.Forms.ColumnHeader colDatum;
		private System.Windows.Forms.ColumnHeader colText;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ContextMenu ctxException;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem miAcknowledgeSelected;
		private System.Windows.Forms.MenuItem miAcknowledgeAll;
		private System.Windows.Forms.LinkLabel lnkCopyToClipboardExpanded;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.Splitter splitter;
		private PELMETRAPanel panelInfo;

		#endregion

		#region local Variable

		/// <summary>
		/// True while ExceptionCollector_ListDirty is attached to the collector's static ListDirty
		/// event; it stops a second subscription if OnLoad runs again and tells Dispose whether
		/// there is anything to detach.
		/// </summary>
		bool _linked = false;
		/// <summary>
		/// Held for a whole refresh so that two background refreshes, for example one from
		/// ListDirty and one from a menu click, cannot interleave their clear and add steps.
		/// </summary>
		readonly object _refreshLock = new object();
		#endregion
		
		#region Konstruktor [2] 

		/// <summary>
		/// Builds the list view, detail box and info panel. Runtime-only setup is skipped when
		/// CALNETECRunMode.Active is false, so the designer sees the raw layout.
		/// </summary>
		public PELMETRAFormExceptionViewer(): base() {
			//
			// Erforderlich für die Unterstützung des Windows Form-Designers.
			//
			InitializeComponent();

			// Items are sorted on column 0 as dates, which matches the dd.MM.yyyy HH:mm:ss text
			// that AddExceptionInfo writes into that column.
			if(CALNETECRunMode.Active) { 
				// sort by Date
				lvExceptions.Sorters.Add(new ListViewExSorter(0, ListViewExSortType.DateTimeSort));

				// Einen Imagelist zuweisen, der zum ToolBarMenu gehört
				lvExceptions.SmallImageList	= imageList;
				lvExceptions.LargeImageList	= imageList;

				// Placeholder text only; the first refresh after load empties it through
				// ClearList.
				lblInfo.Text = string.Format("Aufgetreten: {0:dd.MM.yyyy, HH:mm:ss} {1}",
					DateTime.Now, "Fehler");
				txtDetails.Text	= "";
			} // if
		} // PELMETRAFormExceptionViewer.Ctor()
		#endregion
		
		#region Methode Dispose()
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing) {
		  if (disposing) {
			if (components != null) {
				components.Dispose();
			} // if
			
			// Detaching from the static event matters because the event's delegate list would
			// otherwise keep this form reachable, and the handler could still fire after disposal.
			if(_linked) {
				_linked = false;
				ExceptionCollector.ListDirty -= new	System.EventHandler(ExceptionCollector_ListDirty);
			} // if
		  } // if
		  
		  base.Dispose(disposing);
		} // PELMETRAFormExceptionViewer.Dispose(bool)
		#endregion

		#region Overrides

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			txtDetails.ReadOnly = true;

			if(!this._linked) {
				ExceptionCollector.ListDirty += new	System.EventHandler(ExceptionCollector_ListDirty);
				this._linked = true;
			} // if

			// Changing the width raises Resize, so lvExceptions_Resize runs once before the first
			// refresh fills the list.
			lvExceptions.Width += 1;
			StartRefreshList(); 
		} // OnLoad()
		#endregion

		#region - Code, der vom Windows Form-Designer generiert wird -
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRAFormExceptionViewer));
			this.lvExceptions = new CALNETEC.Windows.Forms.ListViewEx();
			this.colDatum = new System.Windows.Forms.ColumnHeader();
			this.colText = new System.Windows.Forms.ColumnHeader();
			this.ctxException = new System.Windows.Forms.ContextMenu();
			this.miAcknowledgeSelected = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.miAcknowledgeAll = new System.Windows.Forms.MenuItem();
			this.lnkCopyToClipboardExpanded = new System.Windows.Forms.LinkLabel();
			this.txtDetails = new System.Windows.Forms.RichTextBox();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.panelInfo = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
			this.lblInfo = new System.Windows.Forms.Label();
			this.splitter = new System.Windows.Forms.Splitter();
			this.panelInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// lvExceptions
			// 
			this.lvExceptions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colDatum,
            this.colText});
			this.lvExceptions.ContextMenu = this.ctxException;
			this.lvExceptions.Dock = System.Windows.Forms.DockStyle.Top;
			this.lvExceptions.FullRowSelect = true;
			this.lvExceptions.HideSelection = false;
			this.lvExceptions.Location = new System.Drawing.Point(4, 4);
			this.lvExceptions.MultiSelect = false;
			this.lvExceptions.Name = "lvExceptions";
			this.lvExceptions.Size = new System.Drawing.Size(514, 186);
			this.lvExceptions.TabIndex = 0;
			this.lvExceptions.UseCompatibleStateImageBehavior = false;
			this.lvExceptions.View = System.Windows.Forms.View.Details;
			this.lvExceptions.Resize += new System.EventHandler(this.lvExceptions_Resize);
			this.lvExceptions.SelectedIndexChanged += new System.EventHandler(this.lvExceptions_SelectedIndexChanged);
			// 
			// colDatum
			// 
			this.colDatum.Text = "Datum/Zeit";
			this.colDatum.Width = 180;
			// 
			// colText
			// 
			this.colText.Text = "Beschreibung";
			this.colText.Width = 500;
			// 
			// ctxException
			// 
			this.ctxException.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miAcknowledgeSelected,
            this.menuItem3,
            this.miAcknowledgeAll});
			// 
			// miAcknowledgeSelected
			// 
			this.miAcknowledgeSelected.Index = 0;
			this.miAcknowledgeSelected.Text = "Ausgewählte Bestätigen";
			this.miAcknowledgeSelected.Click += new System.EventHandler(this.miAcknowledgeSelected_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "-";
			// 
			// miAcknowledgeAll
			// 
			this.miAcknowledgeAll.Index = 2;
			this.miAcknowledgeAll.Text = "Alle Bestätigen";
			this.miAcknowledgeAll.Click += new System.EventHandler(this.miAcknowledgeAll_Click);
			// 
			// lnkCopyToClipboardExpanded
			// 
			this.lnkCopyToClipboardExpanded.Dock = System.Windows.Forms.DockStyle.Right;
			this.lnkCopyToClipboardExpanded.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkCopyToClipboardExpanded.Location = new System.Drawing.Point(359, 0);
			this.lnkCopyToClipboardExpanded.Name = "lnkCopyToClipboardExpanded";
			this.lnkCopyToClipboardExpanded.Size = new System.Drawing.Size(155, 30);
			this.lnkCopyToClipboardExpanded.TabIndex = 4;
			this.lnkCopyToClipboardExpanded.TabStop = true;
			this.lnkCopyToClipboardExpanded.Text = "in die Zwischenablage kopieren";
			this.lnkCopyToClipboardExpanded.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lnkCopyToClipboardExpanded.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCopyToClipboardExpanded_LinkClicked);
			// 
			// txtDetails
			// 
			this.txtDetails.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtDetails.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtDetails.Location = new System.Drawing.Point(4, 224);
			this.txtDetails.Name = "txtDetails";
			this.txtDetails.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedBoth;
			this.txtDetails.ShowSelectionMargin = true;
			this.txtDetails.Size = new System.Drawing.Size(514, 358);
			this.txtDetails.TabIndex = 2;
			this.txtDetails.Text = "";
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "SmallWarning.ico");
			this.imageList.Images.SetKeyName(1, "SmallError.ico");
			// 
			// panelInfo
			// 
			this.panelInfo.BackColor = System.Drawing.SystemColors.Window;
			this.panelInfo.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Bottom;
			this.panelInfo.Controls.Add(this.lblInfo);
			this.panelInfo.Controls.Add(this.lnkCopyToClipboardExpanded);
			this.panelInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelInfo.Location = new System.Drawing.Point(4, 193);
			this.panelInfo.Name = "panelInfo";
			this.panelInfo.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.panelInfo.Size = new System.Drawing.Size(514, 31);
			this.panelInfo.TabIndex = 5;
			// 
			// lblInfo
			// 
			this.lblInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblInfo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblInfo.ImageList = this.imageList;
			this.lblInfo.Location = new System.Drawing.Point(0, 0);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblInfo.Size = new System.Drawing.Size(359, 30);
			this.lblInfo.TabIndex = 2;
			this.lblInfo.Text = "Hier steht der Fehlertext";
			this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// splitter
			// 
			this.splitter.BackColor = System.Drawing.Color.SteelBlue;
			this.splitter.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter.Location = new System.Drawing.Point(4, 190);
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(514, 3);
			this.splitter.TabIndex = 1;
			this.splitter.TabStop = false;
			// 
			// PELMETRAFormExceptionViewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(522, 586);
			this.Controls.Add(this.txtDetails);
			this.Controls.Add(this.panelInfo);
			this.Controls.Add(this.splitter);
			this.Controls.Add(this.lvExceptions);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(418, 271);
			this.Name = "PELMETRAFormExceptionViewer";
			this.Padding = new System.Windows.Forms.Padding(4);
			this.Text = "Ausnahmen / Unerwartete Zustände";
			this.panelInfo.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region local Methodes

		/// <summary>
		/// The delegate's BeginInvoke runs RefreshListSync on a thread-pool thread. The invoker
		/// itself is passed as the state object so that EndRefreshList can complete the call.
		/// </summary>
		void StartRefreshList() {
			MethodInvoker mi = new MethodInvoker(this.RefreshListSync);
			mi.BeginInvoke(new AsyncCallback(this.EndRefreshList), mi);
		} // StartRefreshList()

    void EndRefreshList(IAsyncResult yResult) {
      MethodInvoker mi = yResult.AsyncState as MethodInvoker;
      if(mi != null) {
        // EndInvoke completes the asynchronous call begun in StartRefreshList; RefreshListSync
        // catches its own exceptions and only logs them.
        mi.EndInvoke(yResult);
      }
    } // EndRefreshList()

		void RefreshListSync() {
			lock(_refreshLock) {
			try {
				// This runs on the background thread. ClearList and AddExceptionInfo each block in
				// Invoke until the UI thread has applied the change, so the lock covers the whole
				// rebuild and items arrive in the order the collector returns them.
				ClearList();
				ExceptionInfo[] aeis = ExceptionCollector.GetAllNotAcknowledgedExceptions();
				foreach(ExceptionInfo ei in aeis) {
					AddExceptionInfo(ei);
				} // foreach
			} catch(Exception ex) {
				// A failure while rebuilding is only logged, and the list keeps whatever was added
				// before the failure.
				DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			} // try..catch
			} // lock
		} // RefreshListSync()

		void ClearList() {
			// When called from the refresh thread, the method re-enters itself on the UI thread
			// and returns here; Invoke waits until the clear is done.
			if (InvokeRequired) {
				this.Invoke(new MethodInvoker(this.ClearList));
				return;
			} // if
			lvExceptions.Items.Clear();
			lblInfo.Text = "";
			// An index of -1 removes the icon from the info label.
			lblInfo.ImageIndex = -1;
			txtDetails.Text	= "";
		} // ClearList()


		delegate void AddExceptionInfoDelegate(ExceptionInfo yEI);
		void AddExceptionInfo(ExceptionInfo yEI) {
			if (InvokeRequired) {
				this.Invoke(new AddExceptionInfoDelegate(this.AddExceptionInfo), yEI);
				return;
			} // if
			ListViewItem lvitem = new ListViewItem(
				yEI.Thrown.ToString("dd.MM.yyyy HH:mm:ss"),
				(yEI.IsRealException? 1: 0));
			lvitem.SubItems.Add(StringHelpers.GetSingleLine(yEI.Message, "; "));
			// The ExceptionInfo is kept in Tag, where the selection handler and the acknowledge
			// handler read it back.
			lvitem.Tag = yEI;
			lvExceptions.Items.Add(lvitem);
			// Right after ClearList the first added item makes the count 1, so each refresh
			// selects the item at index 0. That selection raises SelectedIndexChanged, which fills
			// the info panel and the details.
			if(lvExceptions.Items.Count == 1) {
				lvExceptions.Items[0].Selected = true;
			}
		} // AddExceptionInfo()


		void HandleCopyToClipboard() {
			System.Text.StringBuilder sb = new StringBuilder();
			// Banner lines are padded to 120 characters with '°'; for example, "° Details: " has
			// 11 characters and gets 109 more.
			sb.AppendLine(
				"°\r\n" +
				string.Format("° {0:dd.MM.yyyy, HH:mm:ss} WinCaus.net - ExceptionCollector-Info ", DateTime.Now) + "\r\n" +
				"°\r\n" + 
				"° ExceptionInfo: ".PadRight(120, '°') + "\r\n\r\n" + 
				lblInfo.Text + "\r\n\r\n" + 
				"° Details: ".PadRight(120, '°') + "\r\n"
				);
			// Details are copied line by line from txtDetails, so the clipboard text matches what
			// is currently shown for the selection.
			foreach(string s in txtDetails.Lines) {
				sb.AppendLine(s);
			}
			PELMETRAClipBoard.SetText(sb.ToString());
		} // HandleCopyToClipboard()
		#endregion

		#region Event Handler

		private void lvExceptions_SelectedIndexChanged(object sender, System.EventArgs e) {
			// MultiSelect is off, so at most one item is selected. The first selected item whose
			// Tag is an ExceptionInfo fills the panel, and the method returns.
			foreach(ListViewItem lvitem in lvExceptions.SelectedItems) {
				ExceptionInfo ei = lvitem.Tag as ExceptionInfo;
				if(ei != null) {
					// The leading spaces leave room for the icon, which lblInfo draws at its
					// middle left.
					lblInfo.Text = string.Format("      {0:dd.MM.yyyy, HH:mm:ss}\r\n      {1}", ei.Thrown, ei.Message);
					lblInfo.ImageIndex = lvitem.ImageIndex;
					txtDetails.Text	= "\r\n" + ei.ToString();
					return;
				} // if
			} // foreach
			// Reached when nothing usable is selected, for example after Items.Clear, so that
			// stale details do not remain.
			lblInfo.Text = "";
			lblInfo.ImageIndex = -1;
			txtDetails.Text	= "";
		} // lvExceptions_SelectedIndexChanged()

		private void ExceptionCollector_ListDirty(object sender, System.EventArgs e) {
			// Skipped while _uiEvents.Enabled is false. The acknowledge handlers wrap their
			// collector call in PushDisable/PopDisable and then start one refresh themselves.
			if(_uiEvents.Enabled) {
				StartRefreshList(); 
			}
		} // ExceptionCollector_ListDirty()


		private void miAcknowledgeSelected_Click(object sender, System.EventArgs e) {
			_uiEvents.PushDisable();
			try {
				ArrayList exceps = new ArrayList();
				foreach(ListViewItem lvItem in lvExceptions.SelectedItems) {
					ExceptionInfo ei = lvItem.Tag as ExceptionInfo;
					if(ei != null) {
						exceps.Add(ei);
					} // if
				} // foreach
				// Only items whose Tag is an ExceptionInfo are passed on. ArrayList.ToArray with
				// the element type yields a typed ExceptionInfo[], so the cast succeeds.
				ExceptionCollector.AcknowledgeException(exceps.ToArray(typeof(ExceptionInfo)) as ExceptionInfo[]);
			} finally {
				// Popping in finally keeps the push and pop balanced even if acknowledging throws;
				// in that case the refresh below is not reached.
				_uiEvents.PopDisable();
			} // try..finally
			StartRefreshList(); 
		} // miAcknowledgeSelected_Click()

		private void miAcknowledgeAll_Click(object sender, System.EventArgs e) {
			_uiEvents.PushDisable();
			try {
				ExceptionCollector.AcknowledgeAllExceptions();
			} finally {
				_uiEvents.PopDisable();
			} // try..finally
			StartRefreshList(); 
		} // miAcknowledgeAll_Click()

		private void lnkCopyToClipboard_Click(object sender, System.EventArgs e) {
			HandleCopyToClipboard();
		}

		private void lnkCopyToClipboardExpanded_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			HandleCopyToClipboard();
		} // lnkCopyToClipboardExpanded_LinkClicked()

    private void lvExceptions_Resize(object sender, EventArgs e) {
      // Runs on every size change of the list, including the one forced in OnLoad, and passes the
      // list to ControlHelpers for its last column.
      ControlHelpers.ResizeLastListViewColumn(lvExceptions);
    } // lvExceptions_Resize()
		#endregion
	} // class FormExceptionViewer
} // namespace CALNETEC.Windows.Forms.Exceptions
