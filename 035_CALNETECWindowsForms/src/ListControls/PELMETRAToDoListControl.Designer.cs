namespace CALNETEC.Windows.Forms.ListControls
{
    partial class PELMETRAToDoListControl
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.itemEditor = new CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemEditor(this.components);
            this.panelContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelListe
            // 
            this.panelListe.Size = new System.Drawing.Size(616, 247);
            // 
            // panelDetails
            // 
            this.panelDetails.Location = new System.Drawing.Point(0, 250);
            this.panelDetails.Size = new System.Drawing.Size(616, 165);
            // 
            // panelContents
            // 
            this.panelContents.Location = new System.Drawing.Point(0, 4);
            this.panelContents.Size = new System.Drawing.Size(616, 415);
            // 
            // PELMETRAToDoListControl
            // 
            this.Name = "PELMETRACheckedEditListControl";
            this.panelContents.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemEditor itemEditor;
    }
}
