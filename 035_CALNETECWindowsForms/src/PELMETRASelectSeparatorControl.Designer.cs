using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    partial class PELMETRASelectSeparatorControl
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
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtOther = new System.Windows.Forms.TextBox();
            this.cmbSep = new CALNETEC.Windows.Forms.DropDowns.PELMETRAIconedListDropDown();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbSep)).BeginInit();
            this.SuspendLayout();
            // 
            // txtOther
            // 
            this.txtOther.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmEventNotifier.SetEventNotification(this.txtOther, true);
            this.txtOther.Location = new System.Drawing.Point(124, 0);
            this.txtOther.Name = "txtOther";
            this.txtOther.Size = new System.Drawing.Size(76, 20);
            this.txtOther.TabIndex = 1;
            this.txtOther.Visible = false;
            // 
            // cmbSep
            // 
            this.cmbSep.BackColor = System.Drawing.Color.White;
            this.cmbSep.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmEventNotifier.SetEventNotification(this.cmbSep, true);
            this.cmbSep.ImageRightAligned = true;
            this.cmbSep.Location = new System.Drawing.Point(0, 0);
            this.cmbSep.Name = "cmbSep";
            this.cmbSep.Size = new System.Drawing.Size(140, 21);
            this.cmbSep.TabIndex = 0;
            // 
            // PELMETRASelectSeparatorControl
            // 
            this.Controls.Add(this.txtOther);
            this.Controls.Add(this.cmbSep);
            this.Name = "PELMETRASelectSeparatorControl";
            this.Size = new System.Drawing.Size(200, 21);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbSep)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox txtOther;

        private DropDowns.PELMETRAIconedListDropDown cmbSep;

        #endregion
    }
}
