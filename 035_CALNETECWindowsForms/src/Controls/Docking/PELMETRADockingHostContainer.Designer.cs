using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Controls.Docking
{
    public partial class PELMETRADockingHostContainer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel panelHeader;
        private PELMETRALabel lblClose;
        private PELMETRAPanel panelContents;
        private PELMETRAPanel panelBottom;
        private PELMETRALabel lblCaption;
        private PELMETRALabel lblPosition;
        private ToolTip toolTip;
        private Panel panelControls;
        private PELMETRALabel lblFixTop;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRADockingHostContainer));
            this.panelHeader = new System.Windows.Forms.Panel();
            this.panelControls = new System.Windows.Forms.Panel();
            this.lblPosition = new PELMETRALabel();
            this.lblClose = new PELMETRALabel();
            this.lblCaption = new PELMETRALabel();
            this.panelContents = new PELMETRAPanel();
            this.panelBottom = new PELMETRAPanel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lblFixTop = new PELMETRALabel();
            this.panelHeader.SuspendLayout();
            this.panelControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = System.Drawing.Color.White;
            this.panelHeader.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelHeader.BackgroundImage")));
            this.panelHeader.Controls.Add(this.panelControls);
            this.panelHeader.Controls.Add(this.lblCaption);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(1, 1);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(413, 18);
            this.panelHeader.TabIndex = 0;
            // 
            // panelControls
            // 
            this.panelControls.AutoSize = true;
            this.panelControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelControls.Controls.Add(this.lblFixTop);
            this.panelControls.Controls.Add(this.lblPosition);
            this.panelControls.Controls.Add(this.lblClose);
            this.panelControls.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelControls.Location = new System.Drawing.Point(379, 0);
            this.panelControls.Name = "panelControls";
            this.panelControls.Padding = new System.Windows.Forms.Padding(1);
            this.panelControls.Size = new System.Drawing.Size(34, 18);
            this.panelControls.TabIndex = 3;
            // 
            // lblPosition
            // 
            this.lblPosition.BackColor = System.Drawing.Color.Transparent;
            this.lblPosition.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblPosition.EnableMouseHighLighting = true;
            this.lblPosition.ImageKeyName = "DOCKING.DownArrow";
            this.lblPosition.Location = new System.Drawing.Point(1, 1);
            this.lblPosition.Name = "lblPosition";
            this.lblPosition.Size = new System.Drawing.Size(16, 16);
            this.lblPosition.TabIndex = 2;
            this.toolTip.SetToolTip(this.lblPosition, "Position des Fensters");
            // 
            // lblClose
            // 
            this.lblClose.BackColor = System.Drawing.Color.Transparent;
            this.lblClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblClose.EnableMouseHighLighting = true;
            this.lblClose.ImageKeyName = "DOCKING.DockClose";
            this.lblClose.Location = new System.Drawing.Point(17, 1);
            this.lblClose.Name = "lblClose";
            this.lblClose.Size = new System.Drawing.Size(16, 16);
            this.lblClose.TabIndex = 0;
            this.toolTip.SetToolTip(this.lblClose, "Schließen");
            // 
            // lblCaption
            // 
            this.lblCaption.AutoSize = true;
            this.lblCaption.BackColor = System.Drawing.Color.White;
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblCaption.Location = new System.Drawing.Point(0, 0);
            this.lblCaption.MinimumSize = new System.Drawing.Size(0, 18);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(169, 18);
            this.lblCaption.TabIndex = 1;
            this.lblCaption.Text = "DockingContainer Current Content";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelContents
            // 
            this.panelContents.BorderColor = System.Drawing.Color.Gainsboro;
            this.panelContents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContents.Location = new System.Drawing.Point(1, 19);
            this.panelContents.Name = "panelContents";
            this.panelContents.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.panelContents.Size = new System.Drawing.Size(413, 212);
            this.panelContents.TabIndex = 1;
            // 
            // panelBottom
            // 
            this.panelBottom.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelBottom.BorderColor = System.Drawing.Color.Gainsboro;
            this.panelBottom.Borders = PELMETRABorderStyle.Top;
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(1, 231);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.panelBottom.Size = new System.Drawing.Size(413, 20);
            this.panelBottom.TabIndex = 2;
            // 
            // lblFixTop
            // 
            this.lblFixTop.BackColor = System.Drawing.Color.Transparent;
            this.lblFixTop.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblFixTop.EnableMouseHighLighting = true;
            this.lblFixTop.ImageKeyName = "DOCKING.FixTop";
            this.lblFixTop.Location = new System.Drawing.Point(213, 1);
            this.lblFixTop.Name = "lblFixTop";
            this.lblFixTop.Size = new System.Drawing.Size(18, 35);
            this.lblFixTop.TabIndex = 4;
            // 
            // PELMETRADockingHostContainer
            // 
            this.AllowDrop = true;
            this.BackColor = System.Drawing.Color.White;
            this.Borders = PELMETRABorderStyle.All;
            this.Controls.Add(this.panelContents);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.panelHeader);
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(415, 252);
            this.SplitterActive = true;
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panelControls.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
