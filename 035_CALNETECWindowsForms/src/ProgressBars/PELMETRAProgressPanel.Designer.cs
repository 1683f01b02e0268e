namespace CALNETEC.Windows.Forms.ProgressBars
{
    partial class PELMETRAProgressPanel
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent()
        {
            this.lblTimeInfo = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.panelPGB = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.pgbProgress = new CALNETEC.Windows.Forms.ProgressBars.PELMETRAProgressBar();
            this.lblMessage = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblCaption = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblCountInfo = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.panelPGB.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTimeInfo
            // 
            this.lblTimeInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTimeInfo.AutoSize = true;
            this.lblTimeInfo.BorderColor = System.Drawing.Color.Gainsboro;
            this.lblTimeInfo.Location = new System.Drawing.Point(155, 4);
            this.lblTimeInfo.Name = "lblTimeInfo";
            this.lblTimeInfo.Size = new System.Drawing.Size(42, 13);
            this.lblTimeInfo.TabIndex = 13;
            this.lblTimeInfo.Text = "<Time>";
            this.lblTimeInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTimeInfo.Visible = false;
            // 
            // panelPGB
            // 
            this.panelPGB.BorderColor = System.Drawing.Color.Gainsboro;
            this.panelPGB.Borders = PELMETRABorderStyle.All;
            this.panelPGB.Controls.Add(this.pgbProgress);
            this.panelPGB.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelPGB.Location = new System.Drawing.Point(0, 42);
            this.panelPGB.Name = "panelPGB";
            this.panelPGB.Padding = new System.Windows.Forms.Padding(1);
            this.panelPGB.Size = new System.Drawing.Size(200, 17);
            this.panelPGB.TabIndex = 12;
            // 
            // pgbProgress
            // 
            this.pgbProgress.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pgbProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgbProgress.Location = new System.Drawing.Point(1, 1);
            this.pgbProgress.Name = "pgbProgress";
            this.pgbProgress.Size = new System.Drawing.Size(198, 15);
            this.pgbProgress.TabIndex = 4;
            // 
            // lblMessage
            // 
            this.lblMessage.BorderColor = System.Drawing.Color.Gainsboro;
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMessage.Location = new System.Drawing.Point(0, 21);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(200, 21);
            this.lblMessage.TabIndex = 10;
            this.lblMessage.Text = "<Message>";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCaption
            // 
            this.lblCaption.BorderColor = System.Drawing.Color.Gainsboro;
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCaption.Location = new System.Drawing.Point(0, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(200, 21);
            this.lblCaption.TabIndex = 11;
            this.lblCaption.Text = "<Caption>";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCountInfo
            // 
            this.lblCountInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCountInfo.AutoSize = true;
            this.lblCountInfo.BorderColor = System.Drawing.Color.Gainsboro;
            this.lblCountInfo.Location = new System.Drawing.Point(153, 25);
            this.lblCountInfo.Name = "lblCountInfo";
            this.lblCountInfo.Size = new System.Drawing.Size(47, 13);
            this.lblCountInfo.TabIndex = 14;
            this.lblCountInfo.Text = "<Count>";
            this.lblCountInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCountInfo.Visible = false;
            // 
            // PELMETRAProgressPanel
            // 
            this.Controls.Add(this.lblCountInfo);
            this.Controls.Add(this.lblTimeInfo);
            this.Controls.Add(this.panelPGB);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblCaption);
            this.Name = "PELMETRAProgressPanel";
            this.Size = new System.Drawing.Size(200, 62);
            this.panelPGB.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblCaption;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblMessage;
        private CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelPGB;
        private CALNETEC.Windows.Forms.ProgressBars.PELMETRAProgressBar pgbProgress;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblTimeInfo;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblCountInfo;
    }
}
