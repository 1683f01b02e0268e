/*
 * Asks for a line number with a spinner. The constructor that takes the line count sets the
 * spinner range to 1 up to max(1, count) and shows the bound in the label. OnPELMETRAValidateData
 * rejects values outside 1 to _maxLineNumber before the base validation runs, and LineNumber reads
 * the spinner directly.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.Viewers
{
    /// <summary>
    /// Asks for the line to go to; only 1 up to the line count given is accepted.
    /// </summary>
    public class PELMETRAFormTextViewerGoto : PELMETRADialogWithValidation
    {
        private System.ComponentModel.IContainer components = null;
        private Panel panelBase;
        private Label lblLine;
        private PELMETRASpinner spnLine;
        /// <summary>
        /// Stays 1 when the parameterless constructor is used.
        /// </summary>
        private int _maxLineNumber = 1;

        /// <summary>
        /// Die gewählte Zeilennummer (ab 1).
        /// </summary>
        public int LineNumber
        {
            get { return spnLine.Value; }
        }

        public PELMETRAFormTextViewerGoto(int yMaxLineNumber)
            : this()
        {
            _maxLineNumber = yMaxLineNumber;
            spnLine.Minimum = 1;
            // Math.Max keeps the maximum at least equal to the minimum. A count of 0 gives a range
            // of 1 to 1 but leaves _maxLineNumber at 0, so validation rejects 1.
            spnLine.Maximum = Math.Max(1, yMaxLineNumber);
            lblLine.Text = string.Format("Zeilennummer (1 - {0}):", _maxLineNumber);
        }

        public PELMETRAFormTextViewerGoto()
        {
            InitializeComponent();
            if (CALNETECRunMode.Active)
            {
                this.Text = "Gehe zu Zeile";
                // Enter accepts the dialog, and this is set only in run mode.
                EnterTriggersAccept = true;
            }
        }

        protected override bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e)
        {
            // The error is recorded, but the base validation still runs.
            if (spnLine.Value < 1 || spnLine.Value > _maxLineNumber)
            {
                yListener.AddError(string.Format("Die Zeilennummer muss zwischen 1 und {0} liegen", _maxLineNumber));
            }
            return base.OnPELMETRAValidateData(yListener, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelBase = new Panel();
            this.lblLine = new Label();
            this.spnLine = new PELMETRASpinner();
            this.panelBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spnLine)).BeginInit();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.spnLine);
            this.panelBase.Controls.Add(this.lblLine);
            this.panelBase.Dock = DockStyle.Fill;
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new Padding(8);
            this.panelBase.TabIndex = 0;
            // 
            // lblLine
            // 
            this.lblLine.Dock = DockStyle.Top;
            this.lblLine.Name = "lblLine";
            this.lblLine.Size = new System.Drawing.Size(260, 20);
            this.lblLine.TabIndex = 0;
            this.lblLine.Text = "Zeilennummer:";
            this.lblLine.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // spnLine
            // 
            this.spnLine.Dock = DockStyle.Top;
            this.spnLine.Name = "spnLine";
            this.spnLine.Size = new System.Drawing.Size(260, 21);
            this.spnLine.TabIndex = 1;
            this.cmEventNotifier.SetEventNotification(this.spnLine, true);
            // 
            // PELMETRAFormTextViewerGoto
            // 
            this.ClientSize = new System.Drawing.Size(300, 110);
            this.Controls.Add(this.panelBase);
            this.Name = "PELMETRAFormTextViewerGoto";
            this.panelBase.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spnLine)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
