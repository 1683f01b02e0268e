namespace CALNETEC.Windows.Forms.Colors
{
    using CALNETEC.Windows.Forms.Labels;
    using CALNETEC.Windows.Forms.Panels;
    using System.Windows.Forms;

    partial class PELMETRADialogSelectColor
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Panel panelBase;
        private PELMETRAColorSelectionPanelControl ctlSelectionPanel;
        private PELMETRAPanel panelTest;
        private Label lblTest;
        private PELMETRAColorPresentationLabel lblBG;
        private PELMETRAColorPresentationLabel lblFG;
        private FlowLayoutPanel panelColorPair;
        private PELMETRALabel lblCaption;
        private PELMETRAPanel panelRest;
        private PELMETRALabel lblReset;
        private PELMETRALabel lblInfoPick;
        private PELMETRALabel lblInfoAllg;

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

        #region Vom Windows Form-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            panelBase = new Panel();
            ctlSelectionPanel = new PELMETRAColorSelectionPanelControl();
            panelTest = new PELMETRAPanel();
            lblInfoAllg = new PELMETRALabel();
            lblInfoPick = new PELMETRALabel();
            panelColorPair = new FlowLayoutPanel();
            lblTest = new Label();
            lblFG = new PELMETRAColorPresentationLabel();
            lblBG = new PELMETRAColorPresentationLabel();
            panelRest = new PELMETRAPanel();
            lblCaption = new PELMETRALabel();
            lblReset = new PELMETRALabel();
            ((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
            panelBase.SuspendLayout();
            panelTest.SuspendLayout();
            panelColorPair.SuspendLayout();
            panelRest.SuspendLayout();
            SuspendLayout();
            // 
            // toolTip
            // 
            toolTip.AutoPopDelay = 10000;
            toolTip.InitialDelay = 500;
            toolTip.ReshowDelay = 100;
            // 
            // panelBase
            // 
            panelBase.Controls.Add(ctlSelectionPanel);
            panelBase.Controls.Add(panelTest);
            panelBase.Dock = DockStyle.Fill;
            panelBase.Location = new System.Drawing.Point(0, 0);
            panelBase.Name = "panelBase";
            panelBase.Padding = new Padding(8);
            panelBase.Size = new System.Drawing.Size(718, 556);
            panelBase.TabIndex = 71;
            // 
            // ctlSelectionPanel
            // 
            ctlSelectionPanel.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            ctlSelectionPanel.Dock = DockStyle.Fill;
            ctlSelectionPanel.Location = new System.Drawing.Point(8, 8);
            ctlSelectionPanel.Name = "ctlSelectionPanel";
            ctlSelectionPanel.Padding = new Padding(1);
            ctlSelectionPanel.SelectionFlags = PELMETRAColorSelectionFlags.All;
            ctlSelectionPanel.Size = new System.Drawing.Size(518, 540);
            ctlSelectionPanel.TabIndex = 0;
            ctlSelectionPanel.ForeColorSelected += new PELMETRAColorSelectedEventHandler(ctlSelectionPanel_ForeColorSelected);
            ctlSelectionPanel.BackColorSelected += new PELMETRAColorSelectedEventHandler(ctlSelectionPanel_BackColorSelected);
            // 
            // panelTest
            // 
            panelTest.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Right | CALNETEC.Windows.Forms.PELMETRABorderStyle.Bottom;
            panelTest.Controls.Add(lblInfoAllg);
            panelTest.Controls.Add(lblInfoPick);
            panelTest.Controls.Add(panelColorPair);
            panelTest.Controls.Add(panelRest);
            panelTest.Dock = DockStyle.Right;
            panelTest.Location = new System.Drawing.Point(526, 8);
            panelTest.Name = "panelTest";
            panelTest.Padding = new Padding(1);
            panelTest.Size = new System.Drawing.Size(184, 540);
            panelTest.TabIndex = 2;
            // 
            // lblInfoAllg
            // 
            lblInfoAllg.Dock = DockStyle.Top;
            lblInfoAllg.ForeColor = System.Drawing.Color.DimGray;
            lblInfoAllg.Location = new System.Drawing.Point(1, 188);
            lblInfoAllg.Name = "lblInfoAllg";
            lblInfoAllg.Padding = new Padding(9);
            lblInfoAllg.Size = new System.Drawing.Size(182, 168);
            lblInfoAllg.TabIndex = 8;
            lblInfoAllg.Text = "<AllgInfo>";
            // 
            // lblInfoPick
            // 
            lblInfoPick.Dock = DockStyle.Top;
            lblInfoPick.ForeColor = System.Drawing.Color.DimGray;
            lblInfoPick.Location = new System.Drawing.Point(1, 112);
            lblInfoPick.Name = "lblInfoPick";
            lblInfoPick.Padding = new Padding(9);
            lblInfoPick.Size = new System.Drawing.Size(182, 76);
            lblInfoPick.TabIndex = 7;
            lblInfoPick.Text = "<PickInfo>";
            lblInfoPick.Visible = false;
            // 
            // panelColorPair
            // 
            panelColorPair.Controls.Add(lblTest);
            panelColorPair.Controls.Add(lblFG);
            panelColorPair.Controls.Add(lblBG);
            panelColorPair.Dock = DockStyle.Top;
            panelColorPair.Location = new System.Drawing.Point(1, 27);
            panelColorPair.Name = "panelColorPair";
            panelColorPair.Padding = new Padding(6, 6, 6, 0);
            panelColorPair.Size = new System.Drawing.Size(182, 85);
            panelColorPair.TabIndex = 3;
            // 
            // lblTest
            // 
            lblTest.Location = new System.Drawing.Point(9, 9);
            lblTest.Margin = new Padding(3);
            lblTest.Name = "lblTest";
            lblTest.Size = new System.Drawing.Size(166, 23);
            lblTest.TabIndex = 0;
            lblTest.Text = "See a Test Here!";
            lblTest.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFG
            // 
            lblFG.BorderStyle = BorderStyle.FixedSingle;
            lblFG.Location = new System.Drawing.Point(9, 38);
            lblFG.Margin = new Padding(3);
            lblFG.Name = "lblFG";
            lblFG.Size = new System.Drawing.Size(79, 33);
            lblFG.TabIndex = 1;
            lblFG.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblBG
            // 
            lblBG.BorderStyle = BorderStyle.FixedSingle;
            lblBG.Location = new System.Drawing.Point(94, 38);
            lblBG.Margin = new Padding(3);
            lblBG.Name = "lblBG";
            lblBG.Size = new System.Drawing.Size(79, 33);
            lblBG.TabIndex = 2;
            lblBG.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelRest
            // 
            panelRest.Controls.Add(lblCaption);
            panelRest.Controls.Add(lblReset);
            panelRest.Dock = DockStyle.Top;
            panelRest.Location = new System.Drawing.Point(1, 1);
            panelRest.Name = "panelRest";
            panelRest.Padding = new Padding(0, 0, 9, 0);
            panelRest.Size = new System.Drawing.Size(182, 26);
            panelRest.TabIndex = 6;
            // 
            // lblCaption
            // 
            lblCaption.BorderMargin = new Padding(1, 0, 1, 0);
            lblCaption.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            lblCaption.Dock = DockStyle.Fill;
            lblCaption.Location = new System.Drawing.Point(0, 0);
            lblCaption.Name = "lblCaption";
            lblCaption.Size = new System.Drawing.Size(114, 26);
            lblCaption.TabIndex = 4;
            lblCaption.Text = "<SelectionMode>";
            lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblReset
            // 
            lblReset.BackColor = System.Drawing.Color.Transparent;
            lblReset.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            lblReset.Dock = DockStyle.Right;
            lblReset.EnableMouseHighLighting = true;
            lblReset.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblReset.ImageKeyName = "EDITING.Undo";
            lblReset.Location = new System.Drawing.Point(114, 0);
            lblReset.Margin = new Padding(3);
            lblReset.Name = "lblReset";
            lblReset.Size = new System.Drawing.Size(59, 26);
            lblReset.TabIndex = 7;
            lblReset.Text = "Reset";
            lblReset.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblReset.Click += new System.EventHandler(lblReset_Click);
            // 
            // PELMETRADialogSelectColor
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            ClientSize = new System.Drawing.Size(718, 588);
            Controls.Add(panelBase);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "PELMETRADialogSelectColor";
            Text = "PELMETRADialogSelectColor";
            Controls.SetChildIndex(panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
            panelBase.ResumeLayout(false);
            panelTest.ResumeLayout(false);
            panelColorPair.ResumeLayout(false);
            panelRest.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
