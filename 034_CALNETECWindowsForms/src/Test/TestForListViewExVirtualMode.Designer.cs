namespace CALNETEC.Windows.Forms.Test
{
	partial class TestForListViewExVirtualMode
	{
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestForListViewExVirtualMode));
			this.panTop = new System.Windows.Forms.Panel();
			this.btStopLoad = new System.Windows.Forms.Button();
			this.btLoadData = new System.Windows.Forms.Button();
			this.cbTableName = new System.Windows.Forms.ComboBox();
			this.btSelect = new System.Windows.Forms.Button();
			this.txtConnectionString = new System.Windows.Forms.TextBox();
			this.panBottom = new System.Windows.Forms.Panel();
			this.lbInfo = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.anzahlErmittelnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.lvData = new CALNETEC.Windows.Forms.ListViewEx();
			this.panTop.SuspendLayout();
			this.panBottom.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panTop
			// 
			this.panTop.Controls.Add(this.btStopLoad);
			this.panTop.Controls.Add(this.btLoadData);
			this.panTop.Controls.Add(this.cbTableName);
			this.panTop.Controls.Add(this.btSelect);
			this.panTop.Controls.Add(this.txtConnectionString);
			this.panTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panTop.Location = new System.Drawing.Point(0, 0);
			this.panTop.Name = "panTop";
			this.panTop.Size = new System.Drawing.Size(741, 72);
			this.panTop.TabIndex = 1;
			// 
			// btStopLoad
			// 
			this.btStopLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btStopLoad.Enabled = false;
			this.btStopLoad.Location = new System.Drawing.Point(463, 39);
			this.btStopLoad.Name = "btStopLoad";
			this.btStopLoad.Size = new System.Drawing.Size(266, 23);
			this.btStopLoad.TabIndex = 3;
			this.btStopLoad.Text = "Laden stoppen";
			this.btStopLoad.UseVisualStyleBackColor = true;
			this.btStopLoad.Click += new System.EventHandler(this.btStopLoad_Click);
			// 
			// btLoadData
			// 
			this.btLoadData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.btLoadData.Enabled = false;
			this.btLoadData.Location = new System.Drawing.Point(12, 38);
			this.btLoadData.Name = "btLoadData";
			this.btLoadData.Size = new System.Drawing.Size(400, 23);
			this.btLoadData.TabIndex = 3;
			this.btLoadData.Text = "Daten laden";
			this.btLoadData.UseVisualStyleBackColor = true;
			this.btLoadData.Click += new System.EventHandler(this.btLoadData_Click);
			// 
			// cbTableName
			// 
			this.cbTableName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbTableName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTableName.FormattingEnabled = true;
			this.cbTableName.Location = new System.Drawing.Point(463, 12);
			this.cbTableName.Name = "cbTableName";
			this.cbTableName.Size = new System.Drawing.Size(266, 21);
			this.cbTableName.TabIndex = 2;
			this.cbTableName.SelectedIndexChanged += new System.EventHandler(this.cbTableName_SelectedIndexChanged);
			// 
			// btSelect
			// 
			this.btSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSelect.Location = new System.Drawing.Point(418, 10);
			this.btSelect.Name = "btSelect";
			this.btSelect.Size = new System.Drawing.Size(39, 23);
			this.btSelect.TabIndex = 1;
			this.btSelect.Text = "...";
			this.btSelect.UseVisualStyleBackColor = true;
			this.btSelect.Click += new System.EventHandler(this.btSelect_Click);
			// 
			// txtConnectionString
			// 
			this.txtConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtConnectionString.Location = new System.Drawing.Point(12, 12);
			this.txtConnectionString.Name = "txtConnectionString";
			this.txtConnectionString.ReadOnly = true;
			this.txtConnectionString.Size = new System.Drawing.Size(400, 20);
			this.txtConnectionString.TabIndex = 0;
			// 
			// panBottom
			// 
			this.panBottom.Controls.Add(this.lbInfo);
			this.panBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panBottom.Location = new System.Drawing.Point(0, 695);
			this.panBottom.Name = "panBottom";
			this.panBottom.Size = new System.Drawing.Size(741, 32);
			this.panBottom.TabIndex = 2;
			// 
			// lbInfo
			// 
			this.lbInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbInfo.Location = new System.Drawing.Point(0, 0);
			this.lbInfo.Name = "lbInfo";
			this.lbInfo.Size = new System.Drawing.Size(741, 32);
			this.lbInfo.TabIndex = 0;
			this.lbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "Akt16_256.ico");
			this.imageList1.Images.SetKeyName(1, "AktChange.ico");
			this.imageList1.Images.SetKeyName(2, "AktDuplizieren.ico");
			this.imageList1.Images.SetKeyName(3, "AktElts.ico");
			this.imageList1.Images.SetKeyName(4, "AktExtern.ico");
			this.imageList1.Images.SetKeyName(5, "AktFreigabe.ico");
			this.imageList1.Images.SetKeyName(6, "AktIndex.ico");
			this.imageList1.Images.SetKeyName(7, "Aktion.ico");
			this.imageList1.Images.SetKeyName(8, "AktionAlias.ico");
			this.imageList1.Images.SetKeyName(9, "AktionAliasNeu.ico");
			this.imageList1.Images.SetKeyName(10, "AktionReporting.ico");
			this.imageList1.Images.SetKeyName(11, "AktLocked.ico");
			this.imageList1.Images.SetKeyName(12, "AktLockOpen.ico");
			this.imageList1.Images.SetKeyName(13, "AktNeu.ico");
			this.imageList1.Images.SetKeyName(14, "AktSchnellzugriff.ico");
			this.imageList1.Images.SetKeyName(15, "AktSuche.ico");
			this.imageList1.Images.SetKeyName(16, "Aktverb2.ico");
			this.imageList1.Images.SetKeyName(17, "aktverbind.ico");
			this.imageList1.Images.SetKeyName(18, "AktZeichen.ico");
			this.imageList1.Images.SetKeyName(19, "AlleAnzeigen.ico");
			this.imageList1.Images.SetKeyName(20, "AllenAntworten.ico");
			this.imageList1.Images.SetKeyName(21, "Anlage.ico");
			this.imageList1.Images.SetKeyName(22, "AnsichtAus.ico");
			this.imageList1.Images.SetKeyName(23, "AnsichtFloat.ico");
			this.imageList1.Images.SetKeyName(24, "AnsichtRechts.ico");
			this.imageList1.Images.SetKeyName(25, "AnsichtUnten.ico");
			this.imageList1.Images.SetKeyName(26, "AntwortBereitstellen.ico");
			this.imageList1.Images.SetKeyName(27, "Antworten.ico");
			this.imageList1.Images.SetKeyName(28, "Anwaelte.ico");
			this.imageList1.Images.SetKeyName(29, "Anwalt.ico");
			this.imageList1.Images.SetKeyName(30, "Arbeitsplatz.ico");
			this.imageList1.Images.SetKeyName(31, "Arbeitswoche.ico");
			this.imageList1.Images.SetKeyName(32, "Archivium.ico");
			this.imageList1.Images.SetKeyName(33, "Assembly.ico");
			this.imageList1.Images.SetKeyName(34, "Aufgabe.ico");
			this.imageList1.Images.SetKeyName(35, "AufgabeAnKontakt.ico");
			this.imageList1.Images.SetKeyName(36, "AufgabeAnPerson.ico");
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 500;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.anzahlErmittelnToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(162, 26);
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
			// 
			// anzahlErmittelnToolStripMenuItem
			// 
			this.anzahlErmittelnToolStripMenuItem.Name = "anzahlErmittelnToolStripMenuItem";
			this.anzahlErmittelnToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
			this.anzahlErmittelnToolStripMenuItem.Text = "Anzahl ermitteln";
			// 
			// lvData
			// 
			this.lvData.ContextMenuStrip = this.contextMenuStrip1;
			this.lvData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvData.FullRowSelect = true;
			this.lvData.HideSelection = false;
			this.lvData.Location = new System.Drawing.Point(0, 72);
			this.lvData.Name = "lvData";
			this.lvData.ReadOnly = false;
			this.lvData.Size = new System.Drawing.Size(741, 623);
			this.lvData.SmallImageList = this.imageList1;
			this.lvData.SortedColumn = 0;
			this.lvData.TabIndex = 0;
			this.lvData.UseCompatibleStateImageBehavior = false;
			this.lvData.View = System.Windows.Forms.View.Details;
			this.lvData.VirtualMode = true;
			this.lvData.SelectedIndexChanged += new System.EventHandler(this.lvData_SelectedIndexChanged);
			// 
			// TestForListViewExVirtualMode
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(741, 727);
			this.Controls.Add(this.lvData);
			this.Controls.Add(this.panBottom);
			this.Controls.Add(this.panTop);
			this.Name = "TestForListViewExVirtualMode";
			this.Text = "TestForListViewExVirtualMode";
			this.panTop.ResumeLayout(false);
			this.panTop.PerformLayout();
			this.panBottom.ResumeLayout(false);
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private CALNETEC.Windows.Forms.ListViewEx lvData;
		private System.Windows.Forms.Panel panTop;
		private System.Windows.Forms.ComboBox cbTableName;
		private System.Windows.Forms.Button btSelect;
		private System.Windows.Forms.TextBox txtConnectionString;
		private System.Windows.Forms.Button btStopLoad;
		private System.Windows.Forms.Button btLoadData;
		private System.Windows.Forms.Panel panBottom;
		private System.Windows.Forms.Label lbInfo;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem anzahlErmittelnToolStripMenuItem;
	}
}
