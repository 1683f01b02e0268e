/*
 * Edits the multi-line text settings of a user-defined variable definition: the default text, the
 * minimum and maximum length, and whether an empty text is allowed. After the base class handles
 * its shared part, the read and write overrides move these fields between
 * `_definition.AsMultiLineText` and the controls. They do so only when the definition's data type
 * is MultiLineText.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Common;

//#CC082010001
//#CC120210101

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    public class E2KUDVMultiLineTextDefinitionControl : E2KUDVDefinitionBaseControl
    {
        #region Variables + Constructors
        private System.ComponentModel.IContainer components;
        private CheckBox chkAllowEmtpty;
        private PELMETRASpinner spnTextMax;
        private PELMETRASpinner spnTextMin;
        private PELMETRATextBox txtTextDefault;
        private PELMETRALabel lblHTextMax;
        private PELMETRALabel lblHTextMin;
        private PELMETRALabel lblHTextDefault;

        public E2KUDVMultiLineTextDefinitionControl()
        {
            InitializeComponent();
            // In run mode the shared edit-text context menu is attached to the default text box
            // only.
            if (CALNETECRunMode.Active)
            {
                this.ctxUDVEditText.PELMETRASetContextMenuStripAndTrapEvents(this.txtTextDefault, true);
            }
        }
        #endregion

        #region Daten ins Control Übertragen bzw. von diesem Übernehmen
        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();
            if (_definition.DataType == E2KUDVDataType.MultiLineText)
            {
                this.txtTextDefault.Text = _definition.AsMultiLineText.Default;
                // The length limits go straight into the spinners' `Value` properties.
                this.spnTextMin.Value = _definition.AsMultiLineText.MinLength;
                this.spnTextMax.Value = _definition.AsMultiLineText.MaxLength;
                this.chkAllowEmtpty.Checked = _definition.AsMultiLineText.AllowEmpty;
            }

        }
        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();
            if (_definition.DataType == E2KUDVDataType.MultiLineText)
            {
                // The default is trimmed on save, so leading and trailing spaces and line breaks
                // are dropped. For example, "abc\r\n" is stored as "abc" and shows that way on the
                // next read.
                _definition.AsMultiLineText.Default = this.txtTextDefault.Text.Trim();
                _definition.AsMultiLineText.MinLength = this.spnTextMin.Value;
                _definition.AsMultiLineText.MaxLength = this.spnTextMax.Value;
                _definition.AsMultiLineText.AllowEmpty = this.chkAllowEmtpty.Checked;
            }

        }
        #endregion

        #region Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The default text box is anchored on all four sides and grows with the control. The
        /// length spinners, their labels and the check box are anchored bottom-left, so they stay
        /// below the text box.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkAllowEmtpty = new System.Windows.Forms.CheckBox();
            this.spnTextMax = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner();
            this.spnTextMin = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner();
            this.txtTextDefault = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
            this.lblHTextMax = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblHTextMin = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblHTextDefault = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.panelCaption.SuspendLayout();
            this.panelContents.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnTextMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnTextMin)).BeginInit();
            this.SuspendLayout();
            // 
            // panelCaption
            // 
            this.panelCaption.Controls.Add(this.lblHTextMax);
            this.panelCaption.Controls.Add(this.lblHTextMin);
            this.panelCaption.Controls.Add(this.lblHTextDefault);
            this.panelCaption.Size = new System.Drawing.Size(120, 221);
            // 
            // panelContents
            // 
            this.panelContents.Controls.Add(this.chkAllowEmtpty);
            this.panelContents.Controls.Add(this.spnTextMax);
            this.panelContents.Controls.Add(this.spnTextMin);
            this.panelContents.Controls.Add(this.txtTextDefault);
            this.panelContents.Size = new System.Drawing.Size(517, 221);
            // 
            // chkAllowEmtpty
            // 
            this.chkAllowEmtpty.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkAllowEmtpty.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkAllowEmtpty, true);
            this.chkAllowEmtpty.Location = new System.Drawing.Point(68, 171);
            this.chkAllowEmtpty.Name = "chkAllowEmtpty";
            this.chkAllowEmtpty.Size = new System.Drawing.Size(96, 17);
            this.chkAllowEmtpty.TabIndex = 3;
            this.chkAllowEmtpty.Text = "Leer zulasssen";
            this.chkAllowEmtpty.UseVisualStyleBackColor = true;
            // 
            // spnTextMax
            // 
            this.spnTextMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmEventNotifier.SetEventNotification(this.spnTextMax, true);
            this.spnTextMax.Location = new System.Drawing.Point(6, 193);
            this.spnTextMax.Name = "spnTextMax";
            this.spnTextMax.Size = new System.Drawing.Size(56, 20);
            this.spnTextMax.TabIndex = 2;
            // 
            // spnTextMin
            // 
            this.spnTextMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmEventNotifier.SetEventNotification(this.spnTextMin, true);
            this.spnTextMin.Location = new System.Drawing.Point(6, 170);
            this.spnTextMin.Name = "spnTextMin";
            this.spnTextMin.Size = new System.Drawing.Size(56, 20);
            this.spnTextMin.TabIndex = 1;
            // 
            // txtTextDefault
            // 
            this.txtTextDefault.AcceptsReturn = true;
            this.txtTextDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmEventNotifier.SetEventNotification(this.txtTextDefault, true);
            this.txtTextDefault.Location = new System.Drawing.Point(6, 3);
            this.txtTextDefault.Multiline = true;
            this.txtTextDefault.Name = "txtTextDefault";
            this.txtTextDefault.PromptText = "<Defaultwert>";
            this.txtTextDefault.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtTextDefault.Size = new System.Drawing.Size(508, 161);
            this.txtTextDefault.TabIndex = 0;
            // 
            // lblHTextMax
            // 
            this.lblHTextMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblHTextMax.AutoSize = true;
            this.lblHTextMax.Location = new System.Drawing.Point(3, 195);
            this.lblHTextMax.Name = "lblHTextMax";
            this.lblHTextMax.Size = new System.Drawing.Size(74, 13);
            this.lblHTextMax.TabIndex = 2;
            this.lblHTextMax.Text = "Maximallänge:";
            // 
            // lblHTextMin
            // 
            this.lblHTextMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblHTextMin.AutoSize = true;
            this.lblHTextMin.Location = new System.Drawing.Point(3, 172);
            this.lblHTextMin.Name = "lblHTextMin";
            this.lblHTextMin.Size = new System.Drawing.Size(71, 13);
            this.lblHTextMin.TabIndex = 1;
            this.lblHTextMin.Text = "Minimallänge:";
            // 
            // lblHTextDefault
            // 
            this.lblHTextDefault.AutoSize = true;
            this.lblHTextDefault.Location = new System.Drawing.Point(3, 6);
            this.lblHTextDefault.Name = "lblHTextDefault";
            this.lblHTextDefault.Size = new System.Drawing.Size(71, 13);
            this.lblHTextDefault.TabIndex = 0;
            this.lblHTextDefault.Text = "Text(Default):";
            // 
            // E2KUDVMultiLineTextDefinitionControl
            // 
            this.Name = "E2KUDVMultiLineTextDefinitionControl";
            this.Size = new System.Drawing.Size(637, 221);
            this.panelCaption.ResumeLayout(false);
            this.panelCaption.PerformLayout();
            this.panelContents.ResumeLayout(false);
            this.panelContents.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnTextMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnTextMin)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

    }
}
