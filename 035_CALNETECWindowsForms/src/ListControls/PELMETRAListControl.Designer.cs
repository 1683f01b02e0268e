using System.Drawing;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ToolStrips;

namespace CALNETEC.Windows.Forms.ListControls
{
	partial class PELMETRAListControl
    {
        private System.ComponentModel.IContainer components;

		private PELMETRAListView listView;
		private PELMETRAToolStrip toolStrip;

		private void InitializeComponent()
        {
            this.listView = new CALNETEC.Windows.Forms.ListViews.PELMETRAListView();
            this.toolStrip = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip();
            this.panelListe.SuspendLayout();
            this.panelDetails.SuspendLayout();
            this.panelContents.SuspendLayout();
            this.panelDetailsIdle.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelListe
            // 
            this.panelListe.Controls.Add(this.listView);
            this.panelListe.Size = new System.Drawing.Size(644, 336);
            this.panelListe.Controls.SetChildIndex(this.listView, 0);
            this.panelListe.Controls.SetChildIndex(this.pgbBusy, 0);
            // 
            // panelDetails
            // 
            this.panelDetails.Location = new System.Drawing.Point(0, 339);
            this.panelDetails.Size = new System.Drawing.Size(644, 80);
            // 
            // panelContents
            // 
            this.panelContents.Size = new System.Drawing.Size(644, 419);
            // 
            // panelHeader
            // 
            this.panelHeader.Size = new System.Drawing.Size(644, 0);
            // 
            // panelListFilter
            // 
            this.panelListFilter.Size = new System.Drawing.Size(644, 0);
            // 
            // panelMessages
            // 
            this.panelMessages.Size = new System.Drawing.Size(644, 0);
            // 
            // pgbBusy
            // 
            this.pgbBusy.Size = new System.Drawing.Size(644, 4);
            // 
            // splitterDetails
            // 
            this.splitterDetails.Location = new System.Drawing.Point(0, 336);
            this.splitterDetails.Size = new System.Drawing.Size(644, 3);
            // 
            // listView
            // 
            this.listView.AllowColumnReorder = true;
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(644, 336);
            this.listView.TabIndex = 1;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            // 
            // toolStrip
            // 
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.Right;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.toolStrip.Location = new System.Drawing.Point(610, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.OverrideBackColor = Color.Empty;
            this.toolStrip.Padding = new System.Windows.Forms.Padding(2, 0, 1, 0);
            this.toolStrip.Size = new System.Drawing.Size(34, 419);
            this.toolStrip.TabIndex = 3;
            this.toolStrip.Visible = false;
            // 
            // PELMETRAListControl
            // 
            this.Controls.Add(this.toolStrip);
            this.Name = "PELMETRAListControl";
            this.Size = new System.Drawing.Size(644, 419);
            this.Controls.SetChildIndex(this.toolStrip, 0);
            this.Controls.SetChildIndex(this.panelHeader, 0);
            this.Controls.SetChildIndex(this.panelListFilter, 0);
            this.Controls.SetChildIndex(this.panelMessages, 0);
            this.Controls.SetChildIndex(this.panelContents, 0);
            this.panelListe.ResumeLayout(false);
            this.panelDetails.ResumeLayout(false);
            this.panelContents.ResumeLayout(false);
            this.panelDetailsIdle.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
