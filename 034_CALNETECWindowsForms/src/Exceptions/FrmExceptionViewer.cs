/*
 * Shows the exception collector's unacknowledged entries in a sortable list with a details pane,
 * and lets the user acknowledge selected or all entries or copy the shown details to the
 * clipboard. On load the form subscribes once to the static ExceptionCollector.ListDirty event and
 * starts a refresh. Each refresh runs RefreshListSync on a thread-pool thread, which clears and
 * refills the list under _refreshLock, while ClearList and AddExceptionInfo marshal every control
 * change back to the UI thread. Selecting a row fills the two text boxes from the ExceptionInfo
 * kept in the item's Tag. Acknowledging brackets the collector call with _uiEvents and then
 * refreshes once itself.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.Exceptions
{
	/// <summary>
	/// Zusammenfassende Beschreibung für FrmExceptionViewer.
	/// </summary>
	public class FrmExceptionViewer : System.Windows.Forms.Form
	{
		#region private fields
		/// <summary>
		/// True while ExceptionCollector_ListDirty is attached to the static ListDirty event;
		/// OnLoad sets it and Dispose clears it, so the handler is added at most once and removed
		/// only if it was added.
		/// </summary>
		private bool				_linked = false;

		/// <summary>
		/// Read by ExceptionCollector_ListDirty through Enabled, which only refreshes while it is
		/// true; the acknowledge handlers bracket their collector calls with PushDisable and
		/// PopDisable.
		/// </summary>
		private StatusStack _uiEvents = new StatusStack(true);

		/// <summary>
		/// Serializes list refreshes so that clearing and refilling are not interleaved.
		/// </summary>
		private readonly object _refreshLock = new object();

		private System.Windows.Forms.Panel panListe;
		private XPCollapsibleGroupBox grpDetails;
		private System.Windows.Forms.TextBox txtInfos;
		private System.Windows.Forms.TextBox txtDetails;
		/// <summary>
		/// Each row holds the date text and a single-line message and is sorted by a DateTimeSort
		/// on column 0; its Tag holds the ExceptionInfo that the selection and acknowledge handlers
		/// read back.
		/// </summary>
		private ListViewEx lvExceptions;
		private System.Windows.Forms.ColumnHeader colDatum;
		private System.Windows.Forms.ColumnHeader colText;
		/// <summary>
		/// AddExceptionInfo uses index 1 for entries whose IsRealException is true and index 0
		/// otherwise.
		/// </summary>
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ContextMenu ctxException;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem miAcknowledgeSelected;
		private System.Windows.Forms.MenuItem miAcknowledgeAll;
		/// <summary>
		/// Listed with txtInfos in grpDetails.CollapsedControls; lnkCopyToClipboardExpanded sits at
		/// the same spot, and both links end in HandleCopyToClipboard, one via Click and the other
		/// via LinkClicked.
		/// </summary>
		private System.Windows.Forms.LinkLabel lnkCopyToClipboardCollapsed;
		private System.Windows.Forms.SplitContainer splitContainer;
		private System.Windows.Forms.LinkLabel lnkCopyToClipboardExpanded;

		private System.ComponentModel.IContainer components;
		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public FrmExceptionViewer()
		{
			InitializeComponent();

			// Initialize listview
			this.lvExceptions.Sorters.Add(new ListViewExSorter(0,ListViewExSortType.DateTimeSort));
			this.lvExceptions.SmallImageList = this.imageList;
			this.lvExceptions.LargeImageList = this.imageList;

			// Initialbelegung der Details / Informationstextboxen
			this.txtInfos.Text = String.Format("Aufgetreten: {0:dd.MM.yyyy, HH:mm:ss}\r\n{1}",DateTime.Now,"YYY");
			this.txtDetails.Text = "";
		}

		/// <summary>
		/// Bereinigung der Ressourcen
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// A static event keeps a reference to this form, so without unhooking here the
				// collector would keep the disposed form reachable and keep calling its handler.
				if (_linked)
				{
					this._linked = false;
					CALNETEC.Common.Exceptions.ExceptionCollector.ListDirty -=new EventHandler(this.ExceptionCollector_ListDirty );
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmExceptionViewer));
			this.panListe = new System.Windows.Forms.Panel();
			this.lvExceptions = new CALNETEC.Windows.Forms.ListViewEx();
			this.colDatum = new System.Windows.Forms.ColumnHeader();
			this.colText = new System.Windows.Forms.ColumnHeader();
			this.ctxException = new System.Windows.Forms.ContextMenu();
			this.miAcknowledgeSelected = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.miAcknowledgeAll = new System.Windows.Forms.MenuItem();
			this.grpDetails = new CALNETEC.Windows.Forms.XPCollapsibleGroupBox();
			this.lnkCopyToClipboardCollapsed = new System.Windows.Forms.LinkLabel();
			this.txtDetails = new System.Windows.Forms.TextBox();
			this.txtInfos = new System.Windows.Forms.TextBox();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.lnkCopyToClipboardExpanded = new System.Windows.Forms.LinkLabel();
			this.panListe.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grpDetails)).BeginInit();
			this.grpDetails.SuspendLayout();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// panListe
			// 
			this.panListe.Controls.Add(this.lvExceptions);
			this.panListe.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panListe.Location = new System.Drawing.Point(0, 0);
			this.panListe.Name = "panListe";
			this.panListe.Size = new System.Drawing.Size(514, 265);
			this.panListe.TabIndex = 0;
			// 
			// lvExceptions
			// 
			this.lvExceptions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colDatum,
            this.colText});
			this.lvExceptions.ContextMenu = this.ctxException;
			this.lvExceptions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvExceptions.FullRowSelect = true;
			this.lvExceptions.Location = new System.Drawing.Point(0, 0);
			this.lvExceptions.Name = "lvExceptions";
			this.lvExceptions.ReadOnly = false;
			this.lvExceptions.Size = new System.Drawing.Size(514, 265);
			this.lvExceptions.SortedColumn = 0;
			this.lvExceptions.TabIndex = 0;
			this.lvExceptions.UseCompatibleStateImageBehavior = false;
			this.lvExceptions.View = System.Windows.Forms.View.Details;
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
			// grpDetails
			// 
			this.grpDetails.AllowDrop = true;
			this.grpDetails.BackColor = System.Drawing.SystemColors.Control;
			this.grpDetails.CollapsedControls = new string[] {
        "lnkCopyToClipboardCollapsed",
        "txtInfos"};
			this.grpDetails.Controls.Add(this.lnkCopyToClipboardExpanded);
			this.grpDetails.Controls.Add(this.lnkCopyToClipboardCollapsed);
			this.grpDetails.Controls.Add(this.txtDetails);
			this.grpDetails.Controls.Add(this.txtInfos);
			this.grpDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpDetails.Location = new System.Drawing.Point(0, 0);
			this.grpDetails.Name = "grpDetails";
			this.grpDetails.Size = new System.Drawing.Size(514, 116);
			this.grpDetails.SizeCollapsed = new System.Drawing.Size(0, 96);
			this.grpDetails.SizeExpanded = new System.Drawing.Size(352, 152);
			this.grpDetails.TabIndex = 1;
			this.grpDetails.TabStop = false;
			this.grpDetails.Text = "Informationen";
			// 
			// lnkCopyToClipboardCollapsed
			// 
			this.lnkCopyToClipboardCollapsed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkCopyToClipboardCollapsed.AutoSize = true;
			this.lnkCopyToClipboardCollapsed.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkCopyToClipboardCollapsed.Location = new System.Drawing.Point(333, 0);
			this.lnkCopyToClipboardCollapsed.Name = "lnkCopyToClipboardCollapsed";
			this.lnkCopyToClipboardCollapsed.Size = new System.Drawing.Size(155, 13);
			this.lnkCopyToClipboardCollapsed.TabIndex = 3;
			this.lnkCopyToClipboardCollapsed.TabStop = true;
			this.lnkCopyToClipboardCollapsed.Text = "in die Zwischenablage kopieren";
			this.lnkCopyToClipboardCollapsed.Click += new System.EventHandler(this.lnkCopyToClipboard_Click);
			// 
			// txtDetails
			// 
			this.txtDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDetails.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtDetails.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtDetails.Location = new System.Drawing.Point(8, 17);
			this.txtDetails.Multiline = true;
			this.txtDetails.Name = "txtDetails";
			this.txtDetails.ReadOnly = true;
			this.txtDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDetails.Size = new System.Drawing.Size(498, 91);
			this.txtDetails.TabIndex = 2;
			// 
			// txtInfos
			// 
			this.txtInfos.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtInfos.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtInfos.Location = new System.Drawing.Point(8, 17);
			this.txtInfos.Multiline = true;
			this.txtInfos.Name = "txtInfos";
			this.txtInfos.ReadOnly = true;
			this.txtInfos.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtInfos.Size = new System.Drawing.Size(498, 91);
			this.txtInfos.TabIndex = 1;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.Location = new System.Drawing.Point(4, 4);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.Controls.Add(this.panListe);
			this.splitContainer.Panel1MinSize = 90;
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.Controls.Add(this.grpDetails);
			this.splitContainer.Panel2MinSize = 90;
			this.splitContainer.Size = new System.Drawing.Size(514, 387);
			this.splitContainer.SplitterDistance = 265;
			this.splitContainer.SplitterWidth = 6;
			this.splitContainer.TabIndex = 4;
			// 
			// lnkCopyToClipboardExpanded
			// 
			this.lnkCopyToClipboardExpanded.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkCopyToClipboardExpanded.AutoSize = true;
			this.lnkCopyToClipboardExpanded.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkCopyToClipboardExpanded.Location = new System.Drawing.Point(333, 0);
			this.lnkCopyToClipboardExpanded.Name = "lnkCopyToClipboardExpanded";
			this.lnkCopyToClipboardExpanded.Size = new System.Drawing.Size(155, 13);
			this.lnkCopyToClipboardExpanded.TabIndex = 4;
			this.lnkCopyToClipboardExpanded.TabStop = true;
			this.lnkCopyToClipboardExpanded.Text = "in die Zwischenablage kopieren";
			this.lnkCopyToClipboardExpanded.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCopyToClipboardExpanded_LinkClicked);
			// 
			// FrmExceptionViewer
			// 
			this.ClientSize = new System.Drawing.Size(522, 395);
			this.Controls.Add(this.splitContainer);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(418, 271);
			this.Name = "FrmExceptionViewer";
			this.Padding = new System.Windows.Forms.Padding(4);
			this.Text = "Ausnahmen / Unerwartete Zustände";
			this.panListe.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grpDetails)).EndInit();
			this.grpDetails.ResumeLayout(false);
			this.grpDetails.PerformLayout();
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Ereignisbehandlung

		/// <summary>
		/// Wenn die overrideable-Version des AnzeigeEreignis nicht überladen wird, muss 
		/// durch den Anwender das it Show des Formulars die Verbindung hergestellt werden.
		/// Andererseits könnte nach jedem Show-Befehl durch Anwender des Formulars eine 
		/// weitere Verbindung hergestellt werden.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The guard keeps repeated loads from attaching the handler twice, which would start
			// two refreshes per ListDirty.
			if (!this._linked)
			{
				this._linked = true;
				CALNETEC.Common.Exceptions.ExceptionCollector.ListDirty +=new EventHandler(this.ExceptionCollector_ListDirty );
			}
			StartRefreshList();

		}

		/// <summary>
		/// Aktualisiert die dargestellte Liste asynchron
		/// </summary>
		private void StartRefreshList()
		{
			// The delegate's BeginInvoke runs RefreshListSync on a thread-pool thread, so the UI
			// thread is not blocked while the collector is queried; the delegate is passed as
			// async state so EndRefreshList can complete the call.
			MethodInvoker yWorkFunc = new MethodInvoker(RefreshListSync);
			yWorkFunc.BeginInvoke(new AsyncCallback(EndRefreshList),yWorkFunc);
		}

		private void EndRefreshList(IAsyncResult yResult)
		{
			MethodInvoker yWorkMethod = yResult.AsyncState as MethodInvoker;
			if (yWorkMethod != null)
			{
				// EndInvoke completes the asynchronous call started in StartRefreshList; failures
				// inside the refresh are already caught and logged in RefreshListSync.
				yWorkMethod.EndInvoke(yResult);
			}
		}

		/// <summary>
		/// Aktualisiert die dargestellte Liste synchron
		/// </summary>
		private void RefreshListSync()
		{
			try
			{
				// The lock keeps overlapping refreshes, for example one from OnLoad and one from
				// ListDirty, from interleaving their clear and add steps, which could leave
				// entries listed twice.
				lock (this._refreshLock)
				{
					ClearList();
					foreach (CALNETEC.Common.Exceptions.ExceptionInfo yInfo in CALNETEC.Common.Exceptions.ExceptionCollector.GetAllNotAcknowledgedExceptions())
					{
						this.AddExceptionInfo(yInfo);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including one passed back through Invoke, ends this refresh with
				// only a log entry; the list may then stay partly filled until the next refresh.
				DebugLog.WriteLine("Fehler:\r\n{0}",new ExceptionInfo(ex));
			}

		}

		/// <summary>
		/// Löscht die Einträge in der Liste
		/// </summary>
		private void ClearList()
		{
			// Called from the worker thread, so it re-enters itself on the UI thread via Invoke,
			// which waits until the clear is done and thus keeps it ordered before the following
			// adds.
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(ClearList));
				return;
			}

			this.lvExceptions.Items.Clear();
		}

		private delegate void AddExceptionInfoDelegate(CALNETEC.Common.Exceptions.ExceptionInfo yEI);

		/// <summary>
		/// Fügt eine Ausnahmeninformation in die Liste ein
		/// </summary>
		/// <param name="yEI"></param>
		private void AddExceptionInfo(ExceptionInfo yEI)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new AddExceptionInfoDelegate(AddExceptionInfo),new object[]{yEI});
				return;
			}

			// The first cell is the throw time as day.month.year hours:minutes:seconds, which the
			// DateTimeSort sorter orders.
			ListViewItem yItem = new ListViewItem(
				yEI.Thrown.ToString("dd.MM.yyyy HH:mm:ss"),
				yEI.IsRealException?1:0);
			yItem.SubItems.Add(StringHelpers.GetSingleLine(yEI.Message,"; "));
			yItem.Tag = yEI;
			lvExceptions.Items.Add(yItem);
		}

		/// <summary>
		/// copy current information to clipboard
		/// </summary>
		private void HandleCopyToClipboard()
		{
			// Section headers are padded to 120 characters with '°', e.g. "° Details: " has 11
			// characters and gets 109 appended; the copied text is whatever the two text boxes
			// show at that moment.
			Clipboard.SetText(
				"°\r\n" +
				String.Format("° {0:dd.MM.yyyy, HH:mm:ss} WinCaus.net - ExceptionCollector-Info ",DateTime.Now) + 
				"\r\n°\r\n" +
				("° ExceptionInfo: ").PadRight(120,'°') + "\r\n\r\n" + this.txtInfos.Text
				+ "\r\n\r\n" +
				("° Details: ").PadRight(120,'°') + "\r\n\r\n" + this.txtDetails.Text +
				""
				);

		}
		#endregion
		#region UI-Ereignisse

		private void lvExceptions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string yWorkInfo = "";
			string yWorkDetail = "";
			// Only the first selected item carrying an ExceptionInfo is shown; with no such
			// selection both boxes are set to empty strings.
			foreach(ListViewItem yItem in this.lvExceptions.SelectedItems)
			{
				ExceptionInfo yInfo = yItem.Tag as ExceptionInfo;
				if (yInfo != null)
				{
					yWorkInfo = String.Format("Aufgetreten: {0:dd.MM.yyyy, HH:mm:ss}\r\n{1}",yInfo.Thrown,yInfo.Message);
					yWorkDetail = yInfo.ToString();
					break;
				}
			}
			this.txtInfos.Text = yWorkInfo;
			this.txtDetails.Text = yWorkDetail;
		}

		private void ExceptionCollector_ListDirty(object sender, System.EventArgs e)
		{
			if (this._uiEvents.Enabled)
			{
				this.StartRefreshList();
			}
		}

		private void miAcknowledgeSelected_Click(object sender, System.EventArgs e)
		{
			// The pop sits in finally so the push and pop stay balanced even if the collector
			// throws; the refresh after it runs only when nothing escaped.
			this._uiEvents.PushDisable();
			try
			{
				ArrayList yList = new ArrayList();
				foreach(ListViewItem yItem in this.lvExceptions.SelectedItems)
				{
					ExceptionInfo yInfo = yItem.Tag as ExceptionInfo;
					if (yInfo != null)
					{
						yList.Add(yInfo);
					}
				}
				// With no selected rows an empty array is passed to the collector.
				CALNETEC.Common.Exceptions.ExceptionCollector.AcknowledgeException(yList.ToArray(typeof(ExceptionInfo)) as ExceptionInfo[]);
			}
			finally
			{
				this._uiEvents.PopDisable();
			}
			StartRefreshList();
		}

		private void miAcknowledgeAll_Click(object sender, System.EventArgs e)
		{
			// Same disable and refresh pattern as miAcknowledgeSelected_Click, applied to every
			// entry.
			this._uiEvents.PushDisable();
			try
			{
				CALNETEC.Common.Exceptions.ExceptionCollector.AcknowledgeAllExceptions();
			}
			finally
			{
				this._uiEvents.PopDisable();
			}
			StartRefreshList();
		}

		private void lnkCopyToClipboard_Click(object sender, System.EventArgs e)
		{
			this.HandleCopyToClipboard();
		}
		private void lnkCopyToClipboardExpanded_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.HandleCopyToClipboard();
		}

		#endregion
	}
}
