/*
 * A top-most form titled "Notizen" whose only content is a PELMETRAClipboardControl that fills it.
 * The control loads and saves the notes itself. In run mode, the form's icon is taken from the
 * image list.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Notes;
using CALNETEC.Windows.Forms.Forms;

namespace CALNETEC.Windows.Forms.Notes
{
    public class PELMETRAFormClipboard : PELMETRAFormWithManagedState
    {
        private System.ComponentModel.IContainer components;
        private PELMETRAClipboardControl ctlClipboard;

        public PELMETRAFormClipboard()
        {
            InitializeComponent();

            if (CALNETECRunMode.Active)
            {
                this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.OFFICE.Comment);
            }
        }

        /// <summary>
        /// ctlClipboard is a child control, so base.Dispose also disposes it, and that disposal
        /// stores the notes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.ctlClipboard = new CALNETEC.Windows.Forms.Notes.PELMETRAClipboardControl();
            this.SuspendLayout();
            // 
            // ctlClipboard
            // 
            this.ctlClipboard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlClipboard.Location = new System.Drawing.Point(0, 0);
            this.ctlClipboard.Name = "ctlClipboard";
            this.ctlClipboard.Size = new System.Drawing.Size(472, 521);
            this.ctlClipboard.TabIndex = 0;
            // 
            // PELMETRAFormClipboard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(472, 521);
            this.Controls.Add(this.ctlClipboard);
            this.Name = "FormClipboard";
            this.Text = "Notizen";
            this.TopMost = true;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
