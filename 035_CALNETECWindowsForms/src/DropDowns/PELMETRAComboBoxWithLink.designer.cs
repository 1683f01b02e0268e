namespace CALNETEC.Windows.Forms.DropDowns
{
    partial class PELMETRAComboBoxWithLink
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.LinkLabel lnkText;
        private PELMETRAComboBox cmbText;
        private System.Windows.Forms.ToolTip toolTip;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lnkText = new System.Windows.Forms.LinkLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.cmbText = new PELMETRAComboBox();
            this.SuspendLayout();
            // 
            // lnkText
            // 
            this.lnkText.AutoSize = true;
            this.lnkText.BackColor = System.Drawing.SystemColors.Window;
            this.lnkText.LinkColor = System.Drawing.Color.Navy;
            this.lnkText.Location = new System.Drawing.Point(1, 3);
            this.lnkText.Name = "lnkText";
            this.lnkText.Size = new System.Drawing.Size(0, 13);
            this.lnkText.TabIndex = 0;
            this.lnkText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkText_LinkClicked);
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 100;
            this.toolTip.ReshowDelay = 100;
            // 
            // cmbText
            // 
            this.cmbText.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbText.FormattingEnabled = true;
            this.cmbText.Location = new System.Drawing.Point(0, 0);
            this.cmbText.Name = "cmbText";
            this.cmbText.Size = new System.Drawing.Size(121, 21);
            this.cmbText.TabIndex = 1;
            this.cmbText.TextChanged += new System.EventHandler(this.cmbText_TextChanged);
            this.cmbText.Enter += new System.EventHandler(this.cmbText_Enter);
            this.cmbText.Leave += new System.EventHandler(this.cmbText_Leave);
            // 
            // PELMETRAComboBoxWithLink
            // 
            this.Controls.Add(this.lnkText);
            this.Controls.Add(this.cmbText);
            this.Name = "PELMETRAComboBoxWithLink";
            this.Size = new System.Drawing.Size(121, 21);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
