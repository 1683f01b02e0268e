namespace CALNETEC.Windows.Forms.ListControls {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using CALNETEC.Windows.Forms.ListViews;
    using CALNETEC.Windows.Forms.Panels;
    using CALNETEC.Windows.Forms.Labels;

    partial class PELMETRAListViewItemMoverControl {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.ctlSource = new CALNETEC.Windows.Forms.ListControls.PELMETRAListControl();
            this.ctlSelection = new CALNETEC.Windows.Forms.ListControls.PELMETRAListControl();
            this.panSelection = new CALNETEC.Windows.Forms.Panels.PELMETRAFlowLayoutPanel();
            this.lblMoveUp = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblMoveDown = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.panSource = new CALNETEC.Windows.Forms.Panels.PELMETRAFlowLayoutPanel();
            this.lblSelect = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblUnselect = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblSelectAll = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblUnselectAll = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.panelFooter = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.chkRemoveSelectedItems = new System.Windows.Forms.CheckBox();
            this.panelHeader = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.lblmOperation = new CALNETEC.Windows.Forms.Labels.PELMETRALabelWithMenu();
            this.lblSelectionHead = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panSelection.SuspendLayout();
            this.panSource.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // ctlSource
            // 
            this.ctlSource.Dock = System.Windows.Forms.DockStyle.Left;
            this.ctlSource.Location = new System.Drawing.Point(0, 24);
            this.ctlSource.Name = "ctlSource";
            this.ctlSource.Size = new System.Drawing.Size(260, 271);
            this.ctlSource.TabIndex = 0;
            // 
            // ctlSelection
            // 
            this.ctlSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlSelection.Location = new System.Drawing.Point(288, 24);
            this.ctlSelection.Name = "ctlSelection";
            this.ctlSelection.Size = new System.Drawing.Size(260, 271);
            this.ctlSelection.TabIndex = 1;
            // 
            // panSelection
            // 
            this.panSelection.Controls.Add(this.lblMoveUp);
            this.panSelection.Controls.Add(this.lblMoveDown);
            this.panSelection.Dock = System.Windows.Forms.DockStyle.Right;
            this.panSelection.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.panSelection.Location = new System.Drawing.Point(548, 24);
            this.panSelection.Name = "panSelection";
            this.panSelection.Size = new System.Drawing.Size(28, 271);
            this.panSelection.TabIndex = 2;
            // 
            // lblMoveUp
            // 
            this.lblMoveUp.BackColor = System.Drawing.Color.Transparent;
            this.lblMoveUp.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblMoveUp.EnableMouseHighLighting = true;
            this.lblMoveUp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMoveUp.ImageKeyName = "ARROWS.MoveUp";
            this.lblMoveUp.Location = new System.Drawing.Point(3, 3);
            this.lblMoveUp.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblMoveUp.Name = "lblMoveUp";
            this.lblMoveUp.Size = new System.Drawing.Size(21, 21);
            this.lblMoveUp.TabIndex = 91;
            this.lblMoveUp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMoveUp.Click += new System.EventHandler(this.lblMoveUp_Click);
            // 
            // lblMoveDown
            // 
            this.lblMoveDown.BackColor = System.Drawing.Color.Transparent;
            this.lblMoveDown.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblMoveDown.EnableMouseHighLighting = true;
            this.lblMoveDown.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMoveDown.ImageKeyName = "ARROWS.MoveDown";
            this.lblMoveDown.Location = new System.Drawing.Point(3, 27);
            this.lblMoveDown.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblMoveDown.Name = "lblMoveDown";
            this.lblMoveDown.Size = new System.Drawing.Size(21, 21);
            this.lblMoveDown.TabIndex = 90;
            this.lblMoveDown.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMoveDown.Click += new System.EventHandler(this.lblMoveDown_Click);
            // 
            // panSource
            // 
            this.panSource.Controls.Add(this.lblSelect);
            this.panSource.Controls.Add(this.lblUnselect);
            this.panSource.Controls.Add(this.lblSelectAll);
            this.panSource.Controls.Add(this.lblUnselectAll);
            this.panSource.Dock = System.Windows.Forms.DockStyle.Left;
            this.panSource.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.panSource.Location = new System.Drawing.Point(260, 24);
            this.panSource.Name = "panSource";
            this.panSource.Size = new System.Drawing.Size(28, 271);
            this.panSource.TabIndex = 3;
            // 
            // lblSelect
            // 
            this.lblSelect.BackColor = System.Drawing.Color.Transparent;
            this.lblSelect.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblSelect.EnableMouseHighLighting = true;
            this.lblSelect.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSelect.ImageKeyName = "ARROWS.Forward";
            this.lblSelect.Location = new System.Drawing.Point(3, 3);
            this.lblSelect.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblSelect.Name = "lblSelect";
            this.lblSelect.Size = new System.Drawing.Size(21, 21);
            this.lblSelect.TabIndex = 87;
            this.lblSelect.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSelect.Click += new System.EventHandler(this.lblSelect_Click);
            // 
            // lblUnselect
            // 
            this.lblUnselect.BackColor = System.Drawing.Color.Transparent;
            this.lblUnselect.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblUnselect.EnableMouseHighLighting = true;
            this.lblUnselect.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUnselect.ImageKeyName = "ARROWS.Back";
            this.lblUnselect.Location = new System.Drawing.Point(3, 27);
            this.lblUnselect.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblUnselect.Name = "lblUnselect";
            this.lblUnselect.Size = new System.Drawing.Size(21, 21);
            this.lblUnselect.TabIndex = 89;
            this.lblUnselect.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUnselect.Click += new System.EventHandler(this.lblUnselect_Click);
            // 
            // lblSelectAll
            // 
            this.lblSelectAll.BackColor = System.Drawing.Color.Transparent;
            this.lblSelectAll.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblSelectAll.EnableMouseHighLighting = true;
            this.lblSelectAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSelectAll.ImageKeyName = "ARROWS.FastForward";
            this.lblSelectAll.Location = new System.Drawing.Point(3, 51);
            this.lblSelectAll.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblSelectAll.Name = "lblSelectAll";
            this.lblSelectAll.Size = new System.Drawing.Size(21, 21);
            this.lblSelectAll.TabIndex = 88;
            this.lblSelectAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSelectAll.Click += new System.EventHandler(this.lblSelectAll_Click);
            // 
            // lblUnselectAll
            // 
            this.lblUnselectAll.BackColor = System.Drawing.Color.Transparent;
            this.lblUnselectAll.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblUnselectAll.EnableMouseHighLighting = true;
            this.lblUnselectAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUnselectAll.ImageKeyName = "ARROWS.FastBackward";
            this.lblUnselectAll.Location = new System.Drawing.Point(3, 75);
            this.lblUnselectAll.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblUnselectAll.Name = "lblUnselectAll";
            this.lblUnselectAll.Size = new System.Drawing.Size(21, 21);
            this.lblUnselectAll.TabIndex = 93;
            this.lblUnselectAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUnselectAll.Click += new System.EventHandler(this.lblUnselectAll_Click);
            // 
            // panelFooter
            // 
            this.panelFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelFooter.Location = new System.Drawing.Point(0, 295);
            this.panelFooter.Name = "panelFooter";
            this.panelFooter.Size = new System.Drawing.Size(576, 24);
            this.panelFooter.TabIndex = 4;
            this.panelFooter.Visible = false;
            // 
            // chkRemoveSelectedItems
            // 
            this.chkRemoveSelectedItems.AutoSize = true;
            this.chkRemoveSelectedItems.Location = new System.Drawing.Point(3, 5);
            this.chkRemoveSelectedItems.Name = "chkRemoveSelectedItems";
            this.chkRemoveSelectedItems.Size = new System.Drawing.Size(177, 17);
            this.chkRemoveSelectedItems.TabIndex = 0;
            this.chkRemoveSelectedItems.Text = "verwendete Elemente entfernen";
            this.chkRemoveSelectedItems.UseVisualStyleBackColor = true;
            this.chkRemoveSelectedItems.Click += new System.EventHandler(this.chkRemoveSelectedItems_Click);
            // 
            // panelHeader
            // 
            this.panelHeader.Controls.Add(this.lblmOperation);
            this.panelHeader.Controls.Add(this.lblSelectionHead);
            this.panelHeader.Controls.Add(this.chkRemoveSelectedItems);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(576, 24);
            this.panelHeader.TabIndex = 5;
            // 
            // lblmOperation
            // 
            this.lblmOperation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblmOperation.BackColor = System.Drawing.Color.Transparent;
            this.lblmOperation.BorderColor = System.Drawing.SystemColors.ControlLight;
            this.lblmOperation.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblmOperation.DropDownOnButtonClick = true;
            this.lblmOperation.EnableMouseHighLighting = true;
            this.lblmOperation.Location = new System.Drawing.Point(427, 2);
            this.lblmOperation.Name = "lblmOperation";
            this.lblmOperation.Padding = new System.Windows.Forms.Padding(0, 0, 18, 0);
            this.lblmOperation.Size = new System.Drawing.Size(121, 20);
            this.lblmOperation.TabIndex = 27;
            this.lblmOperation.Text = "Operationen";
            this.lblmOperation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSelectionHead
            // 
            this.lblSelectionHead.AutoSize = true;
            this.lblSelectionHead.Location = new System.Drawing.Point(288, 6);
            this.lblSelectionHead.Name = "lblSelectionHead";
            this.lblSelectionHead.Size = new System.Drawing.Size(110, 13);
            this.lblSelectionHead.TabIndex = 1;
            this.lblSelectionHead.Text = "Ausgewählte Spalten:";
            // 
            // PELMETRAListViemItemMoverControl
            // 
            this.Controls.Add(this.ctlSelection);
            this.Controls.Add(this.panSelection);
            this.Controls.Add(this.panSource);
            this.Controls.Add(this.ctlSource);
            this.Controls.Add(this.panelFooter);
            this.Controls.Add(this.panelHeader);
            this.Name = "PELMETRAListViemItemMoverControl";
            this.Size = new System.Drawing.Size(576, 319);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panSelection.ResumeLayout(false);
            this.panSource.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private PELMETRAListControl ctlSource;
        private PELMETRAListControl ctlSelection;
        private PELMETRAFlowLayoutPanel panSelection;
        private PELMETRAFlowLayoutPanel panSource;
        private PELMETRALabel lblSelectAll;
        private PELMETRALabel lblSelect;
        private PELMETRALabel lblUnselect;
        private PELMETRALabel lblMoveUp;
        private PELMETRALabel lblMoveDown;
        private PELMETRAPanel panelFooter;
        protected PELMETRAPanel panelHeader;
        private CheckBox chkRemoveSelectedItems;
        private PELMETRALabel lblUnselectAll;
        private PELMETRALabel lblSelectionHead;
        private PELMETRALabelWithMenu lblmOperation;
    }
}
