using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    partial class PELMETRADesktopNodeNavigator
    {
        private System.ComponentModel.IContainer components;

        private PELMETRALabel lblBack;
        private PELMETRALabel lblForward;
        private PELMETRALabel lblUp;
        private PELMETRAPanel panelHistory;
        private PELMETRALabel lblHistory;
        private PELMETRAPanel panelURL;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblBack = new PELMETRALabel();
            this.lblForward = new PELMETRALabel();
            this.lblUp = new PELMETRALabel();

            this.panelHistory = new PELMETRAPanel();
            this.lblHistory = new PELMETRALabel();
            this.panelURL = new PELMETRAPanel();
            this.panelHistory.SuspendLayout();
            this.SuspendLayout();

            // 
            // lblBack
            // 
            this.lblBack.BackColor = System.Drawing.Color.White;
            this.lblBack.Dock = DockStyle.Left;
            this.lblBack.EnableMouseHighLighting = true;
            this.lblBack.ImageKeyName = "ARROWS.NavLeft";
            this.lblBack.Location = new System.Drawing.Point(0, 0);
            this.lblBack.Name = "lblBack";
            this.lblBack.Size = new System.Drawing.Size(22, 26);
            this.lblBack.TabIndex = 0;
            this.lblBack.Click += new EventHandler(this.lblBack_Click);
            // 
            // lblForward
            // 
            this.lblForward.BackColor = System.Drawing.Color.White;
            this.lblForward.Dock = DockStyle.Left;
            this.lblForward.EnableMouseHighLighting = true;
            this.lblForward.ImageKeyName = "ARROWS.NavRight";
            this.lblForward.Location = new System.Drawing.Point(22, 0);
            this.lblForward.Name = "lblForward";
            this.lblForward.Size = new System.Drawing.Size(22, 26);
            this.lblForward.TabIndex = 1;
            this.lblForward.Click += new EventHandler(this.lblForward_Click);
            // 
            // lblUp
            // 
            this.lblUp.BackColor = System.Drawing.Color.White;
            this.lblUp.Dock = DockStyle.Left;
            this.lblUp.EnableMouseHighLighting = true;
            this.lblUp.ImageKeyName = "ARROWS.NavUp";
            this.lblUp.Location = new System.Drawing.Point(66, 0);
            this.lblUp.Name = "lblUp";
            this.lblUp.Size = new System.Drawing.Size(22, 26);
            this.lblUp.TabIndex = 2;
            this.lblUp.Click += new EventHandler(this.lblUp_Click);
            //
            // panelHistory
            // 
            this.panelHistory.AutoSize = true;
            this.panelHistory.Controls.Add(this.lblUp);
            this.panelHistory.Controls.Add(this.lblHistory);
            this.panelHistory.Controls.Add(this.lblForward);
            this.panelHistory.Controls.Add(this.lblBack);
            this.panelHistory.Dock = DockStyle.Left;
            this.panelHistory.Location = new System.Drawing.Point(2, 2);
            this.panelHistory.Name = "panelHistory";
            this.panelHistory.Size = new System.Drawing.Size(88, 26);
            this.panelHistory.TabIndex = 3;
            //
            // lblHistory
            // 
            this.lblHistory.BackColor = System.Drawing.Color.White;
            this.lblHistory.Dock = DockStyle.Left;
            this.lblHistory.EnableMouseHighLighting = true;
            this.lblHistory.ImageKeyName = "DOCKING.DockBottom";
            this.lblHistory.Location = new System.Drawing.Point(44, 0);
            this.lblHistory.Name = "lblHistory";
            this.lblHistory.Size = new System.Drawing.Size(22, 26);
            this.lblHistory.TabIndex = 3;
            this.lblHistory.Click += new EventHandler(this.lblHistory_Click);
            //             
            // panelURL
            // 
            this.panelURL.BorderColor = System.Drawing.Color.Silver;
            this.panelURL.Borders = PELMETRABorderStyle.All;
            this.panelURL.Dock = DockStyle.Fill;
            this.panelURL.Location = new System.Drawing.Point(90, 2);
            this.panelURL.Name = "panelURL";
            this.panelURL.Padding = new Padding(1);
            this.panelURL.Size = new System.Drawing.Size(504, 26);
            this.panelURL.TabIndex = 4;
            // 
            // PELMETRADesktopNodeNavigator
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelURL);
            this.Controls.Add(this.panelHistory);
            this.MinimumSize = new System.Drawing.Size(0, 30);
            this.Name = "PELMETRADesktopNavigator";
            this.Padding = new Padding(2);
            this.Size = new System.Drawing.Size(596, 30);
            this.panelHistory.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
