namespace CALNETEC.Windows.Forms.DataImport
{
    partial class PELMETRADialogDataImportFieldDefAssignments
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

        #region Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelBase = new System.Windows.Forms.Panel();
            this.ctlDefinitions = new PELMETRADataImportFieldDefAssigmentsControl();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBase.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.ctlDefinitions);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding(8);
            this.panelBase.Size = new System.Drawing.Size(716, 418);
            this.panelBase.TabIndex = 1;
            // 
            // ctlDefinitions
            // 
            this.ctlDefinitions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlDefinitions.Location = new System.Drawing.Point(8, 8);
            this.ctlDefinitions.Name = "ctlDefinitions";
            this.ctlDefinitions.Size = new System.Drawing.Size(700, 402);
            this.ctlDefinitions.TabIndex = 0;
            // 
            // PELMETRADialogDataImportFieldDefAssignments
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(716, 450);
            this.Controls.Add(this.panelBase);
            this.Name = "PELMETRADialogDataImportFieldDefAssignments";
            this.Text = "PELMETRAFormDataImportFieldDefAssignments";
            this.Controls.SetChildIndex(this.panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelBase;
        private PELMETRADataImportFieldDefAssigmentsControl ctlDefinitions;

    }
}
