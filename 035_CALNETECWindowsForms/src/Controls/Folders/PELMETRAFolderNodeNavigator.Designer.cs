using System;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms.Controls.Folders
{
	partial class PELMETRAFolderNodeNavigator
	{
		#region Designer generated code
		private IContainer components = null;
		private PELMETRALabel lblBack;
		private PELMETRALabel lblForward;
		private PELMETRALabel lblUp;
		private PELMETRAPanel panelHistory;
		private PELMETRALabel lblHistory;
		private PELMETRAPanel panelURL;
		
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
