/*
 * Shows a modal error dialog with an icon, a message and a description. When an ExceptionListener
 * holding caught exceptions is passed, it also shows the listener's full text in a read-only box
 * with a link that copies that text to the clipboard. The static Show and ShowIfExceptions
 * overloads fill in defaults and all reach the private five-argument Show. That Show builds the
 * dialog through the public constructor, shows it centred on the parent and disposes it. The
 * constructor picks the layout, and a shared Paint handler grows the window so the labels and the
 * box fit.
 */
using System.Windows.Forms;
using CALNETEC.Common;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.ClipBoard;

namespace CALNETEC.Windows.Forms.Dialogs {
    public class PELMETRADialogError : PELMETRADialogWithCloseBox {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblIcon;
        private CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel lblText;
        private CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel lblDescription;
        private TextBox txtException;
        private CALNETEC.Windows.Forms.Labels.PELMETRALinkLabel lblCopyClipboard;
        private System.Windows.Forms.Panel panelBase;

        protected override bool OnPELMETRASettingsUseInfoStorage() {
            return false;
        }

        #region static short Show()
        /// <summary>
        /// Each public Show overload fills in missing arguments and forwards them: details default
        /// to an empty string, the listener to null and the icon to Error. The listener-only
        /// overload instead passes a fixed German heading as details.
        /// </summary>
        public static void Show(IWin32Window yParent, string yErrorMessage) {
            Show(yParent, yErrorMessage, "", null, PELMETRADialogIcon.Error);
        }
        public static void Show(IWin32Window yParent, string yErrorMessage, string yErrorDetails) {
            Show(yParent, yErrorMessage, yErrorDetails, null, PELMETRADialogIcon.Error);
        }
        public static void Show(IWin32Window yParent, string yErrorMessage, PELMETRADialogIcon yIcon) {
            Show(yParent, yErrorMessage, "", null, yIcon);
        }
        public static void Show(IWin32Window yParent, string yErrorMessage, string yErrorDetails, PELMETRADialogIcon yIcon) {
            Show(yParent, yErrorMessage, yErrorDetails, null, yIcon);
        }
        public static void Show(IWin32Window yParent, string yErrorMessage, ExceptionListener yListener) {
            Show(yParent, yErrorMessage, "Informationen zum aufgetretenen Ausnahmefehler:", yListener);
        }
        public static void Show(IWin32Window yParent, string yErrorMessage, string yErrorDetails, ExceptionListener yListener) {
            Show(yParent, yErrorMessage, yErrorDetails, yListener, PELMETRADialogIcon.Error);
        }

        /// <summary>
        /// The using block disposes the dialog once the modal ShowDialogCenterParent call returns,
        /// so each call builds and releases its own form.
        /// </summary>
        private static void Show(IWin32Window yParent, string yErrorMessage, string yErrorDetails, ExceptionListener yListener, PELMETRADialogIcon yIcon) {
            using(PELMETRADialogError dialog = new PELMETRADialogError(yErrorMessage, yErrorDetails, yListener, yIcon)) {
                dialog.ShowDialogCenterParent(yParent);
            }
        }
        #endregion Meldungen

        #region static short ShowIfExceptions()
        public static bool ShowIfExceptions(IWin32Window yParent, string yErrorMessage, ExceptionListener yListener) {
            return ShowIfExceptions(yParent, (LogChannel)null, yErrorMessage, yListener);
        }
        public static bool ShowIfExceptions(IWin32Window yParent, string yErrorMessage, string yErrorDetails, ExceptionListener yListener) {
            return ShowIfExceptions(yParent, null, yErrorMessage, yErrorDetails, yListener);
        }
        public static bool ShowIfExceptions(IWin32Window yParent, LogChannel yLogChannel, string yErrorMessage, ExceptionListener yListener) {
            return ShowIfExceptions(yParent, yLogChannel, yErrorMessage, "Informationen zum aufgetretenen Ausnahmefehler: ", yListener);
        }
        /// <summary>
        /// Returns true only when the listener is non-null and has caught exceptions. In that case
        /// it logs them to the given channel, or through the parameterless overload when the
        /// channel is null, and then shows the dialog modally. A null listener, or one without
        /// exceptions, shows nothing and returns false.
        /// </summary>
        public static bool ShowIfExceptions(IWin32Window yParent, LogChannel yLogChannel, string yErrorMessage, string yErrorDetails, ExceptionListener yListener) {
            if(yListener != null && yListener.HasCatchedExceptions) {
                if(yLogChannel == null) {
                    yListener.DebugLogIfCatchedExceptions();
                }
                else {
                    yListener.DebugLogIfCatchedExceptions(yLogChannel);
                }

                Show(yParent, yErrorMessage, yErrorDetails, yListener, PELMETRADialogIcon.Error);
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// The parameterless constructor runs first and builds the controls; this body then fills
        /// them. It switches between an exception layout, with the text box and copy link visible,
        /// and a plain layout that shows only the message and the details.
        /// </summary>
        public PELMETRADialogError(string yErrorMessage, string yErrorDetails, ExceptionListener yListener, PELMETRADialogIcon yIcon)
            : this() {
            this.Text = string.Format("{0} - Fehler", DialogHeader);
            lblIcon.Image = PELMETRAGetDialogIconImage(yIcon);
            lblText.Text = yErrorMessage;

            if(yListener != null && yListener.HasCatchedExceptions) {
                yListener.DebugLogIfCatchedExceptions();
                // With empty details the description holds only the exception message lines.
                // Otherwise the details come first, followed by a CRLF and the messages, so "Save
                // failed" with one caught exception gives two lines.
                if(yErrorDetails == "") {
                    lblDescription.Text = yListener.GetMessagesLinesOfCatchedExceptions(true);
                }
                else {
                    lblDescription.Text = yErrorDetails + "\r\n" + yListener.GetMessagesLinesOfCatchedExceptions(true);
                }
                // The text box gets the listener's full ToString output, which is also what the
                // copy link later puts on the clipboard.
                txtException.Text = yListener.ToString();

                txtException.Visible = true;
                lblCopyClipboard.Visible = true;
                // Rewrites the title set above, turning "header - Fehler" into "header -
                // Ausnahmefehler" when exceptions are shown.
                this.Text = this.Text.Replace("Fehler", "Ausnahmefehler");
            }
            else {
                lblDescription.Text = yErrorDetails;
                txtException.Visible = false;
                lblCopyClipboard.Visible = false;
            }
        }

        private PELMETRADialogError() {
            InitializeComponent();

            if(CALNETECRunMode.Active) {
            }
        }

        private void lblCopyClipboard_Click(object sender, System.EventArgs e) {
            PELMETRAClipBoard.SetText(txtException.Text);
        }

        /// <summary>
        /// Both labels use this handler, so it runs whenever either label repaints after its
        /// auto-sized text changes height. The exception box and the copy link count only when the
        /// box has text. With the designer sizes, 29 + 29 + 150 + 20 + 8 + 8 + 60 gives 304.
        /// </summary>
        private void lblText_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            int desiredHeight = lblText.Height + lblDescription.Height + (txtException.Text != "" ? txtException.Height : 0) + (txtException.Text != "" ? lblCopyClipboard.Height : 0) + panelBase.Padding.Top + panelBase.Padding.Bottom + 60;

            // The handler only grows the form and never shrinks it, so a window the user has
            // enlarged keeps its size.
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
        /// Docking runs from the last added control to the first. lblIcon therefore takes the left
        /// edge, and lblText, lblDescription and lblCopyClipboard stack from the top in that order.
        /// txtException fills what remains. SetChildIndex(panelBase, 0) makes the panel fill
        /// whatever the form's other docked controls leave.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRADialogError));
            this.lblIcon = new System.Windows.Forms.Label();
            this.lblText = new CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel();
            this.lblDescription = new CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel();
            this.txtException = new System.Windows.Forms.TextBox();
            this.lblCopyClipboard = new CALNETEC.Windows.Forms.Labels.PELMETRALinkLabel();
            this.panelBase = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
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
            this.lblIcon.Size = new System.Drawing.Size(20, 224);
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
            // txtException
            // 
            this.txtException.BackColor = System.Drawing.SystemColors.Window;
            this.txtException.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtException.Location = new System.Drawing.Point(28, 86);
            this.txtException.MinimumSize = new System.Drawing.Size(4, 150);
            this.txtException.Multiline = true;
            this.txtException.Name = "txtException";
            this.txtException.ReadOnly = true;
            this.txtException.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtException.Size = new System.Drawing.Size(388, 150);
            this.txtException.TabIndex = 4;
            this.txtException.Text = resources.GetString("txtException.Text");
            // 
            // lblCopyClipboard
            // 
            this.lblCopyClipboard.BackColor = System.Drawing.Color.Transparent;
            this.lblCopyClipboard.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblCopyClipboard.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCopyClipboard.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblCopyClipboard.Location = new System.Drawing.Point(28, 66);
            this.lblCopyClipboard.Name = "lblCopyClipboard";
            this.lblCopyClipboard.Size = new System.Drawing.Size(388, 20);
            this.lblCopyClipboard.TabIndex = 5;
            this.lblCopyClipboard.Text = "Text in die Zwischenablage kopieren...";
            this.lblCopyClipboard.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblCopyClipboard.Click += new System.EventHandler(this.lblCopyClipboard_Click);
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.txtException);
            this.panelBase.Controls.Add(this.lblCopyClipboard);
            this.panelBase.Controls.Add(this.lblDescription);
            this.panelBase.Controls.Add(this.lblText);
            this.panelBase.Controls.Add(this.lblIcon);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding(8);
            this.panelBase.Size = new System.Drawing.Size(424, 240);
            this.panelBase.TabIndex = 6;
            // 
            // PELMETRADialogError
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(424, 272);
            this.Controls.Add(this.panelBase);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(440, 200);
            this.Name = "PELMETRADialogError";
            this.Text = "WinCaus.net - Fehler";
            this.Controls.SetChildIndex(this.panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.panelBase.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion Vom Windows Form-Designer generierter Code
    }
}
