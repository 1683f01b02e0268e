namespace CALNETEC.Windows.Forms.DataObjects
{
    partial class PELMETRADataObjectMonitorForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelControls = new System.Windows.Forms.Panel();
            this.trackBarFormSize = new System.Windows.Forms.TrackBar();
            this.timerReshow = new System.Windows.Forms.Timer(this.components);
            this.dbpOpenForms = new PELMETRAFormPreviewLayoutPanelObsolete();
            this.toolStrip = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip();
            this.panelControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarFormSize)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControls
            // 
            this.panelControls.BackColor = System.Drawing.Color.Transparent;
            this.panelControls.Controls.Add(this.toolStrip);
            this.panelControls.Controls.Add(this.trackBarFormSize);
            this.panelControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControls.Location = new System.Drawing.Point(0, 0);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(625, 28);
            this.panelControls.TabIndex = 4;
            // 
            // trackBarFormSize
            // 
            this.trackBarFormSize.Dock = System.Windows.Forms.DockStyle.Right;
            this.trackBarFormSize.Location = new System.Drawing.Point(468, 0);
            this.trackBarFormSize.Maximum = 100;
            this.trackBarFormSize.Name = "trackBarFormSize";
            this.trackBarFormSize.Size = new System.Drawing.Size(157, 28);
            this.trackBarFormSize.TabIndex = 9;
            this.trackBarFormSize.TabStop = false;
            this.trackBarFormSize.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarFormSize.Scroll += new System.EventHandler(this.trackBar1_Scroll);
            // 
            // timerReshow
            // 
            this.timerReshow.Enabled = true;
            this.timerReshow.Interval = 500;
            this.timerReshow.Tick += new System.EventHandler(this.timerReshow_Tick);
            // 
            // dbpOpenForms
            // 
            this.dbpOpenForms.AllowDrop = true;
            this.dbpOpenForms.AutoScroll = true;
            this.dbpOpenForms.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.dbpOpenForms.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dbpOpenForms.Location = new System.Drawing.Point(0, 28);
            this.dbpOpenForms.Name = "dbpOpenForms";
            this.dbpOpenForms.Size = new System.Drawing.Size(625, 370);
            this.dbpOpenForms.TabIndex = 0;
            this.dbpOpenForms.PELMETRADashboardPanelAdded += new CALNETEC.Windows.Forms.Panels.Dashboard.PELMETRADashboardPanelEventHandler(this.dbpOpenViewers_DashboardPanelAdded);
            this.dbpOpenForms.PELMETRADashboardPanelRemoved += new System.EventHandler(this.dbpOpenViewers_DashboardPanelRemoved);
            // 
            // toolStrip
            // 
            this.toolStrip.BackColor = System.Drawing.Color.White;
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(468, 28);
            this.toolStrip.TabIndex = 10;
            this.toolStrip.Text = "toolStrip";
            // 
            // PELMETRADataObjectMonitorForm
            // 
            this.ClientSize = new System.Drawing.Size(625, 398);
            this.Controls.Add(this.dbpOpenForms);
            this.Controls.Add(this.panelControls);
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(544, 164);
            this.Name = "PELMETRADataObjectMonitorForm";
            this.Text = "Geöffnete Fenster";
            this.panelControls.ResumeLayout(false);
            this.panelControls.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarFormSize)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    	private PELMETRAFormPreviewLayoutPanelObsolete dbpOpenForms;
    	private System.Windows.Forms.Panel panelControls;
    	private System.Windows.Forms.TrackBar trackBarFormSize;
    	private CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip toolStrip;
        private System.Windows.Forms.Timer timerReshow;

    }
}
