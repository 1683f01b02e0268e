namespace CALNETEC.Windows.Forms.DropDowns
{
    partial class PELMETRAEditStringListDropDownPopupForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private CALNETEC.Windows.Forms.ListControls.PELMETRAEditStringListControl ctlEditStringList;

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
            ctlEditStringList = new CALNETEC.Windows.Forms.ListControls.PELMETRAEditStringListControl();
            SuspendLayout();
            // 
            // ctlEditStringList
            // 
            ctlEditStringList.Dock = System.Windows.Forms.DockStyle.Fill;
            ctlEditStringList.Location = new System.Drawing.Point(0, 0);
            ctlEditStringList.Name = "ctlEditStringList";
            ctlEditStringList.Size = new System.Drawing.Size(281, 219);
            ctlEditStringList.TabIndex = 1;
            // 
            // PELMETRAEditStringListDropDownPopupForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            ClientSize = new System.Drawing.Size(281, 219);
            Controls.Add(ctlEditStringList);
            Name = "PELMETRAEditStringListDropDownPopupForm";
            Text = "PELMETRAEditStringListDropDownPopupForm";
            ResumeLayout(false);

        }

        #endregion


    }
}
