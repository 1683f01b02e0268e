namespace CALNETEC.Windows.Forms.Colors
{
    using System.Windows.Forms;

    partial class PELMETRAFormKnownColorsList
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Panel panelBase;
        private PELMETRAColorListControl lstColors;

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
            lstColors = new PELMETRAColorListControl();
            ((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
            panelBase.SuspendLayout();
            SuspendLayout();
            // 
            // panelBase
            // 
            panelBase.Controls.Add(lstColors);
            panelBase.Dock = DockStyle.Fill;
            panelBase.Location = new System.Drawing.Point(0, 0);
            panelBase.Name = "panelBase";
            panelBase.Padding = new Padding(8);
            panelBase.Size = new System.Drawing.Size(643, 527);
            panelBase.TabIndex = 70;
            // 
            // lstColors
            // 
            lstColors.Dock = DockStyle.Fill;
            lstColors.Location = new System.Drawing.Point(8, 8);
            lstColors.Name = "lstColors";
            lstColors.Size = new System.Drawing.Size(627, 511);
            lstColors.TabIndex = 0;
            // 
            // PELMETRAFormKnownColorsList
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(643, 559);
            Controls.Add(panelBase);
            Margin = new Padding(2, 0, 2, 0);
            Name = "PELMETRAFormKnownColors";
            Text = "Benannte Farben";
            Controls.SetChildIndex(panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
            panelBase.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
