namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    partial class PELMETRADialogSelectDesktopFolder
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

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode muss nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelBase = new System.Windows.Forms.Panel();
            this.ctlTreeView = new CALNETEC.Windows.Forms.Controls.Desktop.PELMETRADesktopNodeTreeViewSparse();
            this.lblHeader = new CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel();
            this.lblFooter = new CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBase.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.ctlTreeView);
            this.panelBase.Controls.Add(this.lblHeader);
            this.panelBase.Controls.Add(this.lblFooter);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panelBase.Size = new System.Drawing.Size(472, 322);
            this.panelBase.TabIndex = 0;
            // 
            // ctlTreeView
            // 
            this.ctlTreeView.AllowDrop = true;
            this.ctlTreeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlTreeView.DragDropAutoExpand = true;
            this.ctlTreeView.DragDropAutoFocus = true;
            this.ctlTreeView.DragDropHoverMode = CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropHoverMode.Select;
            this.ctlTreeView.Location = new System.Drawing.Point(4, 12);
            this.ctlTreeView.Name = "ctlTreeView";
            this.ctlTreeView.ShowNodeCount = true;
            this.ctlTreeView.ShowSelectedNodeBold = true;
            this.ctlTreeView.Size = new System.Drawing.Size(464, 298);
            this.ctlTreeView.TabIndex = 1;
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Location = new System.Drawing.Point(4, 4);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Padding = new System.Windows.Forms.Padding(4);
            this.lblHeader.Size = new System.Drawing.Size(464, 8);
            this.lblHeader.TabIndex = 0;
            // 
            // lblFooter
            // 
            this.lblFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblFooter.Location = new System.Drawing.Point(4, 310);
            this.lblFooter.Name = "lblFooter";
            this.lblFooter.Padding = new System.Windows.Forms.Padding(4);
            this.lblFooter.Size = new System.Drawing.Size(464, 8);
            this.lblFooter.TabIndex = 9;
            // 
            // PELMETRADialogSelectDesktopFolder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(472, 354);
            this.Controls.Add(this.panelBase);
            this.Name = "PELMETRADialogSelectDesktopFolder";
            this.Text = "Bitte wählen sie den Ordner...";
            this.Controls.SetChildIndex(this.panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelBase;
        private PELMETRADesktopNodeTreeViewSparse ctlTreeView;
        private CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel lblHeader;
        private CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel lblFooter;
    }
}
