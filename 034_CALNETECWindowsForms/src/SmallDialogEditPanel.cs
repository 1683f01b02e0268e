/*
 * Extends SmallDialogPanel into an edit dialog with a bottom bar holding a validation message and
 * Save and Cancel buttons. Subclasses fill in the empty hooks ReadData, WriteData, SaveData,
 * ClearData and OnValidateData. ValidateData runs OnValidateData, shows its message and enables
 * Save only when the data is valid. Validation runs when the panel gains focus, and on each change
 * notification while UIEvents is enabled. Save runs WriteData, validates, then runs SaveData, sets
 * DialogResult to OK and hides; Cancel and the close box set Cancel and hide without writing or
 * saving.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    public class SmallDialogEditPanel : SmallDialogPanel
    {
        private DialogResult _dialogResult;
        protected internal Panel panelControls;
        protected internal Label lblValidationMessage;
        protected internal Button btnSave;
        protected internal Button btnCancel;
        public ChangedNotificationController NotificationController;
        private bool _showControlsPanel = true;
        private ToolTip toolTip;
        private IContainer components;

        #region PropertyAccessors

        [Category("Dialog")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public DialogResult DialogResult
        {
            get
            {
                return _dialogResult;
            }
            set
            {
                _dialogResult = value;
            }
        }

        [Category("Dialog")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        public bool ShowControlsPanel
        {
            get
            {
                return _showControlsPanel;
            }
            set
            {
                _showControlsPanel = value;
                // Hides or shows the whole bar with the message and both buttons, not just the
                // buttons.
                this.panelControls.Visible = value;
            }
        }

        #endregion

        #region fields

        private StatusStack _uiEvents = new StatusStack();
        #endregion

        #region constructor and dispose

        public StatusStack UIEvents
        {
            get
            {
                return this._uiEvents;
            }
        }
		public SmallDialogEditPanel()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates NotificationController; before that
            // call the field is null.
            NotificationController.NotificationEnabled = true;
        }

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelControls = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.lblValidationMessage = new System.Windows.Forms.Label();
            this.NotificationController = new CALNETEC.Windows.Forms.ChangedNotificationController(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelBottom.SuspendLayout();
            this.panelBase.SuspendLayout();
            this.panelTitel.SuspendLayout();
            this.panelControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelClient
            // 
            this.panelClient.Name = "panelClient";
            this.panelClient.Size = new Size(364, 240);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.panelControls);
            this.panelBottom.Location = new Point(0, 240);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new Size(364, 24);
            // 
            // panelBase
            // 
            this.panelBase.Name = "panelBase";
            this.panelBase.Size = new Size(368, 268);
            // 
            // picResizeGrip
            // 
            this.picResizeGrip.Location = new Point(344, 247);
            this.picResizeGrip.Name = "picResizeGrip";
            // 
            // panelTitel
            // 
            this.panelTitel.Name = "panelTitel";
            this.panelTitel.Size = new Size(368, 20);
            // 
            // labelCloseBox
            // 
            this.labelCloseBox.Location = new Point(344, 0);
            this.labelCloseBox.Name = "labelCloseBox";
            // 
            // lblTitel
            // 
            this.lblTitel.Name = "lblTitel";
            this.lblTitel.Size = new Size(344, 20);
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.btnCancel);
            this.panelControls.Controls.Add(this.btnSave);
            this.panelControls.Controls.Add(this.lblValidationMessage);
            this.panelControls.Dock = DockStyle.Fill;
            this.panelControls.Location = new Point(0, 0);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new Size(364, 24);
            this.panelControls.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnCancel.FlatStyle = FlatStyle.System;
            this.btnCancel.Location = new Point(264, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Abbruch";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnSave.FlatStyle = FlatStyle.System;
            this.btnSave.Location = new Point(184, 0);
            this.btnSave.Name = "btnSave";
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "Speichern";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblValidationMessage
            // 
            this.lblValidationMessage.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.lblValidationMessage.BorderStyle = BorderStyle.Fixed3D;
            this.lblValidationMessage.ForeColor = Color.FromArgb(192, 0, 0);
            this.lblValidationMessage.Location = new Point(0, 0);
            this.lblValidationMessage.Name = "lblValidationMessage";
            this.lblValidationMessage.Size = new Size(182, 23);
            this.lblValidationMessage.TabIndex = 0;
            this.lblValidationMessage.TextAlign = ContentAlignment.MiddleLeft;
            this.lblValidationMessage.MouseEnter += new System.EventHandler(this.lblValidationMessage_MouseEnter);
            // 
            // NotificationController
            // 
            this.NotificationController.NotifyChanged += new CALNETEC.Windows.Forms.ChangedNotificationHandler(this.NotificationController_NotifyChanged);
            // 
            // SmallDialogEditPanel
            // 
            this.Name = "SmallDialogEditPanel";
            this.ShowResizeGrip = true;
            this.Size = new Size(368, 288);
            this.panelBottom.ResumeLayout(false);
            this.panelBase.ResumeLayout(false);
            this.panelTitel.ResumeLayout(false);
            this.panelControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private void NotificationController_NotifyChanged(object sender, EventArgs e)
        {
            // Change notifications trigger validation only while UIEvents.Enabled is true;
            // otherwise they are ignored.
            if (this.UIEvents.Enabled)
            {
                ValidateData();
            }
        }
        #region Event-Handlers

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Validating on entry brings the message and the Save button in line with the current
            // data each time focus enters.
            ValidateData();
        }

        public override void OnCloseBoxClicked()
        {
            CancelChangesAndHide();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Empty by default; derived panels override the data hooks they need.
        /// </summary>
        public virtual void ClearData()
        {
        }

        public virtual void ReadData()
        {
        }

        public virtual void WriteData()
        {
        }

        public virtual void SaveData()
        {
        }

        public bool ValidateData()
        {
            string message = "";

            bool isValid = OnValidateData(out message);

            this.lblValidationMessage.Text = message;
            // The Save button stays disabled while the data is invalid, and the message text is
            // shown whatever the result.
            this.btnSave.Enabled = isValid;
            return isValid;
        }

        public virtual bool OnValidateData(out string yMessage)
        {
            // The default accepts everything with an empty message, which clears the label.
            yMessage = "";
            return true;
        }

        private void btnSave_Click(System.Object sender, System.EventArgs e)
        {
            SaveChangesAndHide();
        }

        private void btnCancel_Click(System.Object sender, System.EventArgs e)
        {
            CancelChangesAndHide();
        }

        public void SaveChangesAndHide()
        {
            // WriteData runs first so validation sees the values just taken from the controls. If
            // the data is invalid, the panel stays open and DialogResult is left as it was.
            WriteData();
            if (ValidateData())
            {
                SaveData();
                DialogResult = System.Windows.Forms.DialogResult.OK;
                HideDialogPanel();
            }
        }

        public void CancelChangesAndHide()
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            HideDialogPanel();
        }

        #endregion

        private void lblValidationMessage_MouseEnter(object sender, EventArgs e)
        {
            // Repeats the label text as a tooltip, so a message longer than the fixed 182-pixel
            // label can still be read.
            this.toolTip.SetToolTip(this.lblValidationMessage, this.lblValidationMessage.Text);
        }
    }
}
