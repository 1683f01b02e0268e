/*
 * Edits the plain-text part of a user-defined variable definition: default text, minimum and
 * maximum length, and whether an empty value is allowed. OnPELMETRAReadData copies these from the
 * definition into the controls and OnPELMETRAWriteData copies them back, each after its base call
 * and only when DataType is Text.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    public class E2KUDVTextDefinitionControl : E2KUDVDefinitionBaseControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chkAllowEmtpty;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner spnTextMax;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner spnTextMin;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtTextDefault;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHTextMax;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHTextMin;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHTextDefault;

        public E2KUDVTextDefinitionControl() : base()
        {
            InitializeComponent();
            // In active run mode the edit-text context menu is bound to the default text box, the
            // only free-text input on this control.
            if( CALNETEC.Common.CALNETECRunMode.Active )
            {
                this.ctxUDVEditText.PELMETRASetContextMenuStripAndTrapEvents( this.txtTextDefault, true );
            }
        }

        #region Overrides
        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();
            // For any other data type the controls keep their previous values.
            if( _definition.DataType == E2KUDVDataType.Text )
            {
                this.txtTextDefault.Text = _definition.AsText.Default;
                this.spnTextMin.Value = _definition.AsText.MinLength;
                this.spnTextMax.Value = _definition.AsText.MaxLength;
                this.chkAllowEmtpty.Checked = _definition.AsText.AllowEmpty;
            }
        }

        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();
            if( _definition.DataType == E2KUDVDataType.Text )
            {
                // Leading and trailing blanks are dropped on write, so " abc " is stored as "abc".
                _definition.AsText.Default = txtTextDefault.Text.Trim();
                _definition.AsText.MinLength = spnTextMin.Value;
                _definition.AsText.MaxLength = spnTextMax.Value;
                _definition.AsText.AllowEmpty = chkAllowEmtpty.Checked;
            }
        }
        #endregion Overrides

        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		
        #region Vom Designer generierter Code

        /// <summary>
        /// Every input control is registered with cmEventNotifier. The spinners are wrapped in
        /// BeginInit/EndInit, and layout stays suspended until all controls are placed.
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
            this.panelCaption.Size = new System.Drawing.Size(120, 86);
            // 
            // panelContents
            // 
            this.panelContents.Controls.Add(this.chkAllowEmtpty);
            this.panelContents.Controls.Add(this.spnTextMax);
            this.panelContents.Controls.Add(this.spnTextMin);
            this.panelContents.Controls.Add(this.txtTextDefault);
            this.panelContents.Size = new System.Drawing.Size(517, 86);
            // 
            // chkAllowEmtpty
            // 
            this.chkAllowEmtpty.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkAllowEmtpty, true);
            this.chkAllowEmtpty.Location = new System.Drawing.Point(117, 31);
            this.chkAllowEmtpty.Name = "chkAllowEmtpty";
            this.chkAllowEmtpty.Size = new System.Drawing.Size(96, 17);
            this.chkAllowEmtpty.TabIndex = 3;
            this.chkAllowEmtpty.Text = "Leer zulasssen";
            this.chkAllowEmtpty.UseVisualStyleBackColor = true;
            // 
            // spnTextMax
            // 
            this.cmEventNotifier.SetEventNotification(this.spnTextMax, true);
            this.spnTextMax.Location = new System.Drawing.Point(6, 53);
            this.spnTextMax.Name = "spnTextMax";
            this.spnTextMax.Size = new System.Drawing.Size(56, 20);
            this.spnTextMax.TabIndex = 2;
            // 
            // spnTextMin
            // 
            this.cmEventNotifier.SetEventNotification(this.spnTextMin, true);
            this.spnTextMin.Location = new System.Drawing.Point(6, 30);
            this.spnTextMin.Name = "spnTextMin";
            this.spnTextMin.Size = new System.Drawing.Size(56, 20);
            this.spnTextMin.TabIndex = 1;
            // 
            // txtTextDefault
            // 
            this.txtTextDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmEventNotifier.SetEventNotification(this.txtTextDefault, true);
            this.txtTextDefault.Location = new System.Drawing.Point(6, 3);
            this.txtTextDefault.Name = "txtTextDefault";
            this.txtTextDefault.PromptText = "<Defaultwert>";
            this.txtTextDefault.Size = new System.Drawing.Size(508, 20);
            this.txtTextDefault.TabIndex = 0;
            // 
            // lblHTextMax
            // 
            this.lblHTextMax.AutoSize = true;
            this.lblHTextMax.Location = new System.Drawing.Point(3, 55);
            this.lblHTextMax.Name = "lblHTextMax";
            this.lblHTextMax.Size = new System.Drawing.Size(74, 13);
            this.lblHTextMax.TabIndex = 2;
            this.lblHTextMax.Text = "Maximallänge:";
            // 
            // lblHTextMin
            // 
            this.lblHTextMin.AutoSize = true;
            this.lblHTextMin.Location = new System.Drawing.Point(3, 32);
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
            // E2KUDVTextDefinitionControl
            // 
            this.Name = "E2KUDVTextDefinitionControl";
            this.Size = new System.Drawing.Size(637, 86);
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
