namespace CALNETEC.Windows.Forms.Colors
{
    partial class PELMETRAWordBackColorPickerControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, verwaltete Ressourcen sollen gelöscht werden; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            ctlBackColorStrip = new PELMETRABackColorStripPanel();
            lblResetColor = new PELMETRAColorLabel();
            lblPreview = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)ctlBackColorStrip).BeginInit();
            SuspendLayout();
            // 
            // ctlBackColorStrip
            // 
            ctlBackColorStrip.BackColor = System.Drawing.Color.White;
            ctlBackColorStrip.Dock = System.Windows.Forms.DockStyle.Top;
            ctlBackColorStrip.Location = new System.Drawing.Point(0, 0);
            ctlBackColorStrip.MaximumSize = new System.Drawing.Size(154, 94);
            ctlBackColorStrip.MinimumSize = new System.Drawing.Size(154, 94);
            ctlBackColorStrip.Name = "ctlBackColorStrip";
            ctlBackColorStrip.Size = new System.Drawing.Size(154, 94);
            ctlBackColorStrip.TabIndex = 1;
            // 
            // lblResetColor
            // 
            lblResetColor.BorderMargin = new System.Windows.Forms.Padding(1);
            lblResetColor.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            lblResetColor.DisplayColor = System.Drawing.Color.White;
            lblResetColor.Dock = System.Windows.Forms.DockStyle.Top;
            lblResetColor.EnableMouseHighLighting = true;
            lblResetColor.FrameColor = System.Drawing.Color.Gainsboro;
            lblResetColor.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblResetColor.Location = new System.Drawing.Point(0, 94);
            lblResetColor.Name = "lblResetColor";
            lblResetColor.Padding = new System.Windows.Forms.Padding(22, 0, 0, 0);
            lblResetColor.Size = new System.Drawing.Size(153, 23);
            lblResetColor.TabIndex = 6;
            lblResetColor.Text = "Keine Farbe";
            lblResetColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblResetColor.UseBorderHighLighting = true;
            lblResetColor.Click += new System.EventHandler(lblResetColor_Click);
            // 
            // lblPreview
            // 
            lblPreview.BackColor = System.Drawing.Color.White;
            lblPreview.Dock = System.Windows.Forms.DockStyle.Top;
            lblPreview.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblPreview.Location = new System.Drawing.Point(0, 117);
            lblPreview.Name = "lblPreview";
            lblPreview.Size = new System.Drawing.Size(153, 60);
            lblPreview.TabIndex = 7;
            lblPreview.Text = "Textvorschau";
            lblPreview.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PELMETRAWordBackColorPickerControl
            // 
            Controls.Add(lblPreview);
            Controls.Add(lblResetColor);
            Controls.Add(ctlBackColorStrip);
            Name = "PELMETRAWordBackColorPickerControl";
            Size = new System.Drawing.Size(153, 177);
            ((System.ComponentModel.ISupportInitialize)ctlBackColorStrip).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private PELMETRABackColorStripPanel ctlBackColorStrip;
        private PELMETRAColorLabel lblResetColor;
        private System.Windows.Forms.Label lblPreview;
    }
}
