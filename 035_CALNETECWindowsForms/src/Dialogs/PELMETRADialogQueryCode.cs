/*
 * Asks the user for a code in a validating dialog that shows a request text above an input box.
 * The constructor sets the caption and icon, clears the designer's sample text and validates at
 * once. The empty box is therefore flagged as an error before the user types anything. Callers
 * read the result through CodeEntered.
 */
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Dialogs {
    public class PELMETRADialogQueryCode : PELMETRADialogWithValidation {
        #region Felder
        private System.ComponentModel.IContainer components;
        private Panel panelBase;
        private GroupBox grpRequest;
        private GroupBox grpCode;
        private CALNETEC.Windows.Forms.Labels.PELMETRAAutoHeightLabel lblRequest;
        private PELMETRATextBox txtCode;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHCode;
        #endregion Felder

        #region PELMETRAProperties
        /// <summary>
        /// Returns the input with surrounding whitespace removed, so "  AB12 " gives "AB12".
        /// </summary>
        public string CodeEntered {
            get { return txtCode.TextTrimmed; }
        }

        public string RequestText {
            get { return lblRequest.Text; }
            set { lblRequest.Text = value; }
        }
        #endregion PELMETRAProperties

        #region Konstruktoren
        /// <summary>
        /// An empty image key falls back to the lock-key image.
        /// </summary>
        public PELMETRADialogQueryCode(string yCaption, string yRequestText = "", string yImageKeyName = "")
            : this() {
            string imageName = PELMETRAImageNames.LOCKING.LockKey;

            if(yImageKeyName != "") {
                imageName = yImageKeyName;
            }

            PELMETRASetCaptionAndIcon(yCaption, imageName);

            RequestText = yRequestText;
            // Clearing replaces the designer's sample code. Validating afterwards reports the
            // empty input immediately.
            txtCode.ClearTextProgrammatically();
            PELMETRAValidateData();
        }

        public PELMETRADialogQueryCode() {
            InitializeComponent();

            if(CALNETECRunMode.Active) {
            }
        }
        #endregion Konstruktoren

        #region benutzerdefinierte Ereignisbehandlungsroutinen
        /// <summary>
        /// A code that is empty after trimming adds an error; the base class's result is returned
        /// unchanged.
        /// </summary>
        protected override bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e) {
            if(txtCode.TextTrimmed == "") {
                yListener.AddError("Codeeingabe erforderlich");
            }

            return base.OnPELMETRAValidateData(yListener, e);
        }

        private void lblRequest_SizeChanged(object sender, EventArgs e) {

        }
        #endregion benutzerdefinierte Ereignisbehandlungsroutinen

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Die einzelnen Komponenten freigeben.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// grpCode is docked to the bottom at a fixed height. grpRequest is added first and so is
        /// docked last, which lets it fill whatever height the code box leaves.
        /// </summary>
        private void InitializeComponent() {
            this.panelBase = new System.Windows.Forms.Panel();
            this.grpRequest = new System.Windows.Forms.GroupBox();
            this.lblRequest = new CALNETEC.Windows.Forms.Labels.PELMETRAAutoHeightLabel();
            this.grpCode = new System.Windows.Forms.GroupBox();
            this.txtCode = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
            this.lblHCode = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBase.SuspendLayout();
            this.grpRequest.SuspendLayout();
            this.grpCode.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.grpRequest);
            this.panelBase.Controls.Add(this.grpCode);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding(8);
            this.panelBase.Size = new System.Drawing.Size(330, 194);
            this.panelBase.TabIndex = 0;
            // 
            // grpRequest
            // 
            this.grpRequest.Controls.Add(this.lblRequest);
            this.grpRequest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpRequest.Location = new System.Drawing.Point(8, 8);
            this.grpRequest.Name = "grpRequest";
            this.grpRequest.Size = new System.Drawing.Size(314, 110);
            this.grpRequest.TabIndex = 0;
            this.grpRequest.TabStop = false;
            // 
            // lblRequest
            // 
            this.lblRequest.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblRequest.Location = new System.Drawing.Point(3, 17);
            this.lblRequest.Name = "lblRequest";
            this.lblRequest.Size = new System.Drawing.Size(308, 14);
            this.lblRequest.TabIndex = 0;
            this.lblRequest.Text = "Code:";
            this.lblRequest.SizeChanged += new System.EventHandler(this.lblRequest_SizeChanged);
            // 
            // grpCode
            // 
            this.grpCode.Controls.Add(this.txtCode);
            this.grpCode.Controls.Add(this.lblHCode);
            this.grpCode.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.grpCode.Location = new System.Drawing.Point(8, 118);
            this.grpCode.Name = "grpCode";
            this.grpCode.Size = new System.Drawing.Size(314, 68);
            this.grpCode.TabIndex = 1;
            this.grpCode.TabStop = false;
            // 
            // txtCode
            // 
            this.txtCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmEventNotifier.SetEventNotification(this.txtCode, true);
            this.txtCode.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCode.Location = new System.Drawing.Point(57, 25);
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new System.Drawing.Size(175, 22);
            this.txtCode.TabIndex = 1;
            this.txtCode.Text = "Code1234567";
            // 
            // lblHCode
            // 
            this.lblHCode.AutoSize = true;
            this.lblHCode.Location = new System.Drawing.Point(6, 28);
            this.lblHCode.Name = "lblHCode";
            this.lblHCode.Size = new System.Drawing.Size(36, 13);
            this.lblHCode.TabIndex = 0;
            this.lblHCode.Text = "Code:";
            // 
            // PELMETRADialogQueryCode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(330, 226);
            this.Controls.Add(this.panelBase);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(346, 265);
            this.Name = "PELMETRADialogQueryCode";
            this.Text = "PELMETRADialogEnterCode";
            this.Controls.SetChildIndex(this.panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.grpRequest.ResumeLayout(false);
            this.grpCode.ResumeLayout(false);
            this.grpCode.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion Vom Windows Form-Designer generierter Code
    }
}
