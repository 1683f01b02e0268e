using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.Dialogs
{
    /// <summary>
    /// Dialog that validates its data: every change reported by the controls on cmEventNotifier
    /// validates again, shows the first error or warning in the message label and enables OK
    /// only while the data is valid. OK (or Enter with EnterTriggersAccept) validates, writes and
    /// saves the data and closes the dialog with DialogResult.OK.
    /// </summary>
    public class PELMETRADialogWithValidation : PELMETRADialogBase
    {
        private Panel panelCloseBar;
        private Panel panelLayout;
        private Label lblMessage;
        private Button btnOK;
        private Button btnCancel;
        private bool _enterTriggersAccept;

        public PELMETRADialogWithValidation()
            : base()
        {
            InitializeCloseBar();
            if (CALNETECRunMode.Active)
            {
                cmEventNotifier.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(cmEventNotifier_PELMETRAEventOccurred);
            }
        }

        private void InitializeCloseBar()
        {
            this.panelCloseBar = new Panel();
            this.panelLayout = new Panel();
            this.lblMessage = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.panelCloseBar.SuspendLayout();
            this.panelLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.AutoEllipsis = true;
            this.lblMessage.Dock = DockStyle.Fill;
            this.lblMessage.ForeColor = Color.Maroon;
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnOK
            // 
            this.btnOK.Dock = DockStyle.Right;
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(90, 24);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Dock = DockStyle.Right;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(90, 24);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // panelLayout
            // 
            this.panelLayout.Controls.Add(this.lblMessage);
            this.panelLayout.Controls.Add(this.btnOK);
            this.panelLayout.Controls.Add(this.btnCancel);
            this.panelLayout.Dock = DockStyle.Fill;
            this.panelLayout.Name = "panelLayout";
            // 
            // panelCloseBar
            // 
            this.panelCloseBar.Controls.Add(this.panelLayout);
            this.panelCloseBar.Dock = DockStyle.Bottom;
            this.panelCloseBar.Name = "panelCloseBar";
            this.panelCloseBar.Padding = new Padding(6, 4, 8, 4);
            this.panelCloseBar.Size = new Size(300, 32);
            this.panelCloseBar.TabIndex = 99;
            // 
            // PELMETRADialogWithValidation
            // 
            this.Controls.Add(this.panelCloseBar);
            this.CancelButton = this.btnCancel;
            this.panelLayout.ResumeLayout(false);
            this.panelCloseBar.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Button ButtonOK
        {
            get { return btnOK; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Button ButtonCancel
        {
            get { return btnCancel; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MessageLabelVisible
        {
            get { return lblMessage.Visible; }
            set { lblMessage.Visible = value; }
        }

        /// <summary>
        /// Whether Enter presses OK (the form's AcceptButton).
        /// </summary>
        [DefaultValue(false)]
        [Category("PELMETRADialog")]
        public bool EnterTriggersAccept
        {
            get { return _enterTriggersAccept; }
            set
            {
                _enterTriggersAccept = value;
                AcceptButton = value ? btnOK : null;
            }
        }

        /// <summary>
        /// Adds a control to the close bar, beside the buttons.
        /// </summary>
        protected void panelLayout_Controls_Add(Control yControl)
        {
            panelLayout.Controls.Add(yControl);
        }

        #endregion

        #region Validation

        /// <summary>
        /// The base rule: valid when the listener holds no error.
        /// </summary>
        protected virtual bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e)
        {
            return (yListener.LastError == null);
        }

        /// <summary>
        /// Validates, shows the first error (else the first warning) and enables OK only when
        /// valid. A disposed dialog reports false.
        /// </summary>
        public bool PELMETRAValidateData()
        {
            if (IsDisposed || Disposing) return false;
            if (InvokeRequired)
            {
                return (bool)Invoke(new Func<bool>(PELMETRAValidateData));
            }

            CheckErrorListener listener = new CheckErrorListener();
            bool isValid = OnPELMETRAValidateData(listener, PELMETRANotificationEventArgs.Validate(this));

            if (listener.LastError != null)
                lblMessage.Text = listener.Errors[0].Message;
            else if (listener.LastWarning != null)
                lblMessage.Text = listener.Warnings[0].Message;
            else
                lblMessage.Text = "";

            btnOK.Enabled = isValid;
            return isValid;
        }

        public bool PELMETRAValidateData(CheckErrorListener yListener)
        {
            return OnPELMETRAValidateData(yListener, PELMETRANotificationEventArgs.Validate(this));
        }

        /// <summary>
        /// A change of the data; changes while the UI events are suppressed (clear, read) are
        /// ignored.
        /// </summary>
        protected virtual void OnPELMETRAEventNotification(PELMETRANotificationEventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                PELMETRAValidateData();
            }
        }

        public void PELMETRAEventNotificationCallValidate()
        {
            OnPELMETRAEventNotification(PELMETRANotificationEventArgs.Validate(this));
        }

        public void PELMETRASetDataChanged()
        {
            OnPELMETRAEventNotification(PELMETRANotificationEventArgs.Validate(this));
        }

        private void cmEventNotifier_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
        {
            OnPELMETRAEventNotification(e);
        }

        #endregion

        #region Accept

        /// <summary>
        /// Validates; only valid data is written and saved, and the dialog then closes with
        /// DialogResult.OK.
        /// </summary>
        public void PELMETRASaveChangesAndHide()
        {
            if (PELMETRAValidateData())
            {
                PELMETRAWriteData();
                PELMETRASaveData();
                DialogResult = DialogResult.OK;
                if (!Modal)
                    Hide();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            PELMETRASaveChangesAndHide();
        }

        #endregion
    }
}
