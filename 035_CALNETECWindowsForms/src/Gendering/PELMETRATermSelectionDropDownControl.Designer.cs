namespace CALNETEC.Windows.Forms.Gendering
{
    partial class PELMETRATermSelectionDropDownControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.ctxPELMETRATermSelection = new CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuStrip(this.components);
            this.dragDropHandler = new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHandler(this.components);
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // ctxPELMETRATermSelection
            // 
            this.ctxPELMETRATermSelection.Name = "ctxPELMETRATermSelection";
            this.ctxPELMETRATermSelection.Size = new System.Drawing.Size(61, 4);
            // 
            // PELMETRATermSelectionDropDownControl
            // 
            this.Name = "PELMETRATermSelectionDropDownControl";
            this.NothingSelectedText = "<kein Term ausgewählt>";
            this.OpenDropDownOnTextboxClick = true;
            this.Size = new System.Drawing.Size(263, 21);
            this.toolTip.SetToolTip(this, "dummy");
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuStrip ctxPELMETRATermSelection;
        private CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHandler dragDropHandler;
    }
}
