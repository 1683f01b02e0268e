/*
 * Shows a modal information dialog with an icon, a message and optional details in a resizable
 * tool window. The static Show overloads fill in a default caption and icon and then build, show
 * and dispose the form. ShowWithConfirmation skips the dialog entirely once a named confirmation
 * is already recorded. Otherwise it adds a confirmation checkbox before showing the dialog.
 */
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Dialogs {
    public class PELMETRADialogInfo : PELMETRADialogWithCloseBox{
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblIcon;
        private CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel lblText;
        private CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel lblDescription;
        private System.Windows.Forms.Panel panelBase;

        protected override bool OnPELMETRASettingsUseInfoStorage() {
            return false;
        }

        #region static short Show()
        /// <summary>
        /// Overloads without a caption use "Information:". Those without details pass an empty
        /// string, and those without an icon use Info.
        /// </summary>
        public static void Show(IWin32Window yParent, string yMessage) {
            Show(yParent, "Information:", yMessage, PELMETRADialogIcon.Info);
        }
        public static void Show(IWin32Window yParent, string yCaption, string yMessage) {
            Show(yParent, yCaption, yMessage, "", PELMETRADialogIcon.Info);
        }
        public static void Show(IWin32Window yParent, string yCaption, string yMessage, string yDetails) {
            Show(yParent, yCaption, yMessage, yDetails, PELMETRADialogIcon.Info);
        }
        public static void Show(IWin32Window yParent, string yMessage, PELMETRADialogIcon yIcon) {
            Show(yParent, "Information:", yMessage, "", yIcon);
        }
        public static void Show(IWin32Window yParent, string yCaption, string yMessage, PELMETRADialogIcon yIcon) {
            Show(yParent, yCaption, yMessage, "", yIcon);
        }
        public static void Show(IWin32Window yParent, string yCaption, string yMessage, string yDetails, PELMETRADialogIcon yIcon) {
            using(PELMETRADialogInfo dialog = new PELMETRADialogInfo(yCaption, yMessage, yDetails, yIcon)) {
                dialog.ShowDialogCenterParent(yParent);
            }
        }

        /// <summary>
        /// Returns at once, without creating a form, when the confirmation stored under
        /// yConfirmationName is already set. A user who ticked the box therefore never sees this
        /// message again.
        /// </summary>
        public static void ShowWithConfirmation(IWin32Window yParent, string yConfirmationName, string yCaption, string yMessage, string yDetails, PELMETRADialogIcon yIcon) {
            if(E2KGUIManager.DialogConfirmation.Settings.IsConfirmed(yConfirmationName))
                return;

            using(PELMETRADialogInfo dialog = new PELMETRADialogInfo(yCaption, yMessage, yDetails, yIcon)) {
                // Without a parent window the dialog has no owner to stay above, so TopMost keeps
                // it in front of other windows.
                if(yParent == null)
                    dialog.TopMost = true;

                // The checkbox must be set up before ShowDialogCenterParent, because that call
                // blocks until the dialog closes.
                dialog.ShowConfirmationCheckBox(yConfirmationName, "");
                dialog.ShowDialogCenterParent(yParent);
            }
        }

        #endregion static short Show()

        public PELMETRADialogInfo(string yCaption, string yMessage, string yDetails, PELMETRADialogIcon yIcon)
            : this() {
            this.Text = string.Format("{0} - {1}", DialogHeader, yCaption);
            lblIcon.Image = PELMETRAGetDialogIconImage(yIcon);
            lblText.Text = yMessage;
            lblDescription.Text = yDetails;
        }

        /// <summary>
        /// In run mode the close button reads "OK", and KeyPreview lets the form see key presses
        /// before the focused control does.
        /// </summary>
        private PELMETRADialogInfo() {
            InitializeComponent();

            if(CALNETECRunMode.Active) {
                ButtonClose.Text = "OK";
                base.KeyPreview = true;
            }
        }

        /// <summary>
        /// Both labels share this handler. The form grows when the label heights plus padding and
        /// 60 exceed it, for example 29 + 29 + 8 + 8 + 60 = 134. It never shrinks.
        /// </summary>
        private void lblText_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            int desiredHeight = lblText.Height + lblDescription.Height   + panelBase.Padding.Top + panelBase.Padding.Bottom + 60;

            if(desiredHeight > this.Height) {
                this.Height = desiredHeight;
            }
        }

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
        /// The controls are docked from the last added backwards: the icon takes the left edge,
        /// then lblText sits above lblDescription.
        /// </summary>
        private void InitializeComponent() {
            this.lblIcon = new System.Windows.Forms.Label();
            this.lblText = new CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel();
            this.lblDescription = new CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel();
            this.panelBase = new System.Windows.Forms.Panel();
            this.panelBase.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblIcon
            // 
            this.lblIcon.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblIcon.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblIcon.Location = new System.Drawing.Point(8, 8);
            this.lblIcon.Name = "lblIcon";
            this.lblIcon.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.lblIcon.Size = new System.Drawing.Size(20, 118);
            this.lblIcon.TabIndex = 1;
            // 
            // lblText
            // 
            this.lblText.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblText.Location = new System.Drawing.Point(28, 8);
            this.lblText.Name = "lblText";
            this.lblText.Padding = new System.Windows.Forms.Padding(2, 8, 8, 8);
            this.lblText.Size = new System.Drawing.Size(388, 29);
            this.lblText.TabIndex = 2;
            this.lblText.Text = "Fehlertext";
            this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblText.Paint += new System.Windows.Forms.PaintEventHandler(this.lblText_Paint);
            // 
            // lblDescription
            // 
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDescription.Location = new System.Drawing.Point(28, 37);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Padding = new System.Windows.Forms.Padding(2, 8, 8, 8);
            this.lblDescription.Size = new System.Drawing.Size(388, 29);
            this.lblDescription.TabIndex = 3;
            this.lblDescription.Text = "Beschreibung";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblDescription.Paint += new System.Windows.Forms.PaintEventHandler(this.lblText_Paint);
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.lblDescription);
            this.panelBase.Controls.Add(this.lblText);
            this.panelBase.Controls.Add(this.lblIcon);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding(8);
            this.panelBase.Size = new System.Drawing.Size(424, 134);
            this.panelBase.TabIndex = 6;
            // 
            // PELMETRADialogInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(424, 166);
            this.Controls.Add(this.panelBase);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(440, 200);
            this.Name = "PELMETRADialogInfo";
            this.Text = "WinCaus.net - Information";
            this.Controls.SetChildIndex(this.panelBase, 0);
            this.panelBase.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Vom Windows Form-Designer generierter Code
    }
}
