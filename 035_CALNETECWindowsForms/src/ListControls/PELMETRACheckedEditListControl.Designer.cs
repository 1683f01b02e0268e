using System.Drawing;
using System.Windows.Forms;
namespace CALNETEC.Windows.Forms.ListControls
{
    partial class PELMETRACheckedEditListControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemEditor itemEditor;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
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
            // PELMETRACheckedEditListControl
            //
            this.Name = "PELMETRACheckedEditListControl";
            this.panelContents.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
