namespace CALNETEC.Windows.Forms.Validation
{
    partial class PELMETRAValidationErrorsTiledControl
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panelERVErrorsTop;
        private System.Windows.Forms.Label lblHERVErrors;
        private CALNETEC.Windows.Forms.Previews.PELMETRAPreviewTiledListControl lvwValidationResults;

        private void InitializeComponent()
        {
            this.panelERVErrorsTop = new System.Windows.Forms.Panel();
            this.lblHERVErrors = new System.Windows.Forms.Label();
            this.lvwValidationResults = new CALNETEC.Windows.Forms.Previews.PELMETRAPreviewTiledListControl();
            this.panelERVErrorsTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelERVErrorsTop
            // 
            this.panelERVErrorsTop.Controls.Add(this.lblHERVErrors);
            this.panelERVErrorsTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelERVErrorsTop.Location = new System.Drawing.Point(0, 0);
            this.panelERVErrorsTop.Name = "panelERVErrorsTop";
            this.panelERVErrorsTop.Size = new System.Drawing.Size(329, 22);
            this.panelERVErrorsTop.TabIndex = 9;
            // 
            // lblHERVErrors
            // 
            this.lblHERVErrors.BackColor = System.Drawing.SystemColors.Info;
            this.lblHERVErrors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblHERVErrors.ForeColor = System.Drawing.Color.Maroon;
            this.lblHERVErrors.Location = new System.Drawing.Point(0, 0);
            this.lblHERVErrors.Name = "lblHERVErrors";
            this.lblHERVErrors.Size = new System.Drawing.Size(329, 22);
            this.lblHERVErrors.TabIndex = 0;
            this.lblHERVErrors.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lvwValidationResults
            // 
            this.lvwValidationResults.AutoSizeColumns = 1;
            this.lvwValidationResults.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lvwValidationResults.ColumnWidth = 308;
            this.lvwValidationResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwValidationResults.ItemAlignment = System.Windows.Forms.ListViewAlignment.Top;
            this.lvwValidationResults.Location = new System.Drawing.Point(0, 22);
            this.lvwValidationResults.Name = "lvwValidationResults";
            this.lvwValidationResults.Size = new System.Drawing.Size(329, 125);
            this.lvwValidationResults.TabIndex = 0;
            // 
            // PELMETRAValidationErrorsTiledControl
            // 
            this.Controls.Add(this.lvwValidationResults);
            this.Controls.Add(this.panelERVErrorsTop);
            this.Name = "PELMETRAValidationErrorsTiledControl";
            this.Size = new System.Drawing.Size(329, 147);
            this.panelERVErrorsTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
