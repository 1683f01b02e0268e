namespace CALNETEC.Windows.Forms.ToolWindows
{
    partial class PELMETRAFormCollapsibleToolWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // _PELMETRAFormCollapsibleToolWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(686, 399);
            this.PELMETRACaption = "";
            this.LabelTopMostVisible = false;
            this.Name = "PELMETRACollapsibleToolWindowForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.ResumeLayout(false);

        }

        #endregion


    }
}
