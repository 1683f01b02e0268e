namespace CALNETEC.Windows.Forms.DropDowns
{
    partial class PELMETRAEditNameValuePairsDropDownPopupForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private CALNETEC.Windows.Forms.ListControls.PELMETRAEditNameValuePairsListControl ctlEditNameValues;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ctlEditNameValues = new CALNETEC.Windows.Forms.ListControls.PELMETRAEditNameValuePairsListControl();
            SuspendLayout();
            // 
            // ctlEditStringList
            // 
            ctlEditNameValues.Dock = System.Windows.Forms.DockStyle.Fill;
            ctlEditNameValues.Location = new System.Drawing.Point(0, 0);
            ctlEditNameValues.Name = "ctlEditStringList";
            ctlEditNameValues.Size = new System.Drawing.Size(281, 219);
            ctlEditNameValues.TabIndex = 1;
            // 
            // PELMETRAEditNameValuePairsDropDownPopupForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            ClientSize = new System.Drawing.Size(281, 219);
            Controls.Add(ctlEditNameValues);
            Name = "PELMETRAEditNameValuePairsDropDownPopupForm";
            Text = "PELMETRAEditNameValuePairsDropDownPopupForm";
            ResumeLayout(false);

        }

        #endregion


    }
}
